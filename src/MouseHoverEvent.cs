/*
 * Fills a cost line and a description line when the pointer enters an upgrade button and blanks
 * both when it leaves; the cost comes from price and the stat amount from getStat, which are
 * separate UpgradeButton references.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class MouseHoverEvent : MonoBehaviour
{   
    [SerializeField]
   private UpgradeButton getStat;
    public Button  UpgradeBtn;
    public UpgradeButton price;
   public TextMeshProUGUI  Description;
   public TextMeshProUGUI CostText;
   // Start is called before the first frame update
   void Start()
   {
       
   }

   // Update is called once per frame
   void Update()
   {
      
   }

   public void changeWhenHoverAtkUpBtn(){
     CostText.text = "Cost: "+ price.GetPrice().ToString() +" gold";
     Description.text = "Increase Attack by "+ getStat.GetAtkUpAmount().ToString();
     
   }
   public void changeWhenHoverHpUpBtn(){
     CostText.text = "Cost: "+ price.GetPrice().ToString()+" gold";
     Description.text = "Increase Health by "   + getStat.GetHealthUpAmount().ToString();
     
   }

   /// <summary>
   /// Both leave handlers clear the same two texts, so either works for any button's exit.
   /// </summary>
   public void changeWhenLeaveAtkUpBtn(){
     CostText.text = "";
     Description.text = "";
   }
   public void changeWhenLeaveHpUpBtn(){
     CostText.text = "";
     Description.text = "";
   }
   

}
