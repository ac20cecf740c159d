/*
 * Toggles the shop panel with the P key or through the public OpenAndCloseShop. Both flip the same
 * isOpen flag, so the keyboard and the button stay in step.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopButton : MonoBehaviour
{
    public Button shopButton;
    public GameObject shopUI;
    /// <summary>
    /// Starts false, so the panel is expected to begin hidden; the code never reads the panel's
    /// real active state.
    /// </summary>
    private bool isOpen = false;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.P))
        {
            if(isOpen == false)
            {
                OpenShop();
                isOpen = true;
            }
            else
            {
                CloseShop();
                isOpen = false;
            }
        }
    }
    void OpenShop()
    {
        shopUI.SetActive(true);
    }
    void CloseShop()
    {
        shopUI.SetActive(false);
    }
    public void OpenAndCloseShop()
    {
        if(isOpen == false)
            {
                OpenShop();
                isOpen = true; 
            }
            else
            {
                CloseShop();
                isOpen = false; 
            }
    }
}
