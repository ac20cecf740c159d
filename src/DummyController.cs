/*
 * Training target that takes hits: it shows each damage number one unit above itself, pays out
 * coins equal to the damage, plays a hurt animation and destroys itself once health reaches zero
 * or below.
 */
using UnityEngine;


public class DummyController : MonoBehaviour
{
    public int maxHealth = 9999999;
    [SerializeField] private int currentHealth;
    public Animator dummyAnimator;
    public DamagePopUpGenerator damagePopUpGenerator;
    public CoinController coinController;
    // Start is called before the first frame update
    void Start()
    {   
        currentHealth = maxHealth;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void TakeDame(int dame)
    {
        currentHealth -= dame;
        Vector2 pos = new Vector2(transform.position.x, transform.position.y + 1f); 
        string popUpText = dame.ToString();
        damagePopUpGenerator.CreatePopUp(pos, popUpText);
        
        // A hit of 15 adds 15 coins, so coin income scales with the player's attack.
        coinController.IncreaseCoin(dame);

        dummyAnimator.SetTrigger("Hurt");
        if(currentHealth <= 0)
        {
            Dead();
        }
    }
    void Dead()
    {
        Destroy(gameObject);
    }
}
