/*
 * Player health. The maximum is read from the player controller each time it is needed, and hits
 * are ignored during an invulnerability window. On death, the player is hidden and its physics
 * disabled until a timed respawn restores full health. Heal, SetCurrentHp and the respawn are the
 * other ways health changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class HealthController : MonoBehaviour
{
    private HealthController instance;
    private int maxHealth;
    private int currentHealth;
    private int healAmount;
    private Transform respawnPos;
    [SerializeField] private int respawnTime;
    [SerializeField] private float iframe;
    private float iframeCooldown;

    private float reviveTime;
    
    private Rigidbody2D playerRb;
    public HealthBarController healthBar;
    public PlayerController playerController;
    public GameObject reviveCanvas;
    public TextMeshProUGUI countDownReviveText;

    // Start is called before the first frame update
    void Awake() {
        instance = this;
    }
    void Start()
    {
        playerRb = GetComponent<Rigidbody2D>();
        maxHealth = playerController.GetHealth();
        currentHealth = maxHealth;
        healthBar.updateBar(currentHealth, maxHealth);
    }

    // Update is called once per frame
    void Update()
    {   
        CountDownRevive();
        // This keeps decreasing past zero; TakeDame only checks that it is zero or below.
        iframeCooldown -= Time.deltaTime;
    }
    public void TakeDame(int dame)
    {
        GetMaxHP();
        // A hit landing within iframe seconds of the last accepted hit is dropped entirely,
        // including its death check.
        if(iframeCooldown <= 0)
        {
            currentHealth -= dame;
            if(currentHealth <= 0)
            {
                Death();
            }
            iframeCooldown = iframe;
            healthBar.updateBar(currentHealth, maxHealth);
        }
    }
    public void GetFullHP()
    {
        GetMaxHP();
        currentHealth = maxHealth;
    }
    /// <summary>
    /// Heals 50 when 50 or more is missing, then redraws the health bar.
    /// </summary>
    public void Heal()
    {
        // If less than 50 is missing, health is unchanged: with a max of 200, 140 becomes 190
        // while 170 stays 170. GetMaxHP also refreshes maxHealth, so the bar uses the current
        // maximum.
        if(currentHealth == GetMaxHP())
        {
            healAmount = 0;
            healthBar.updateBar(currentHealth, maxHealth);
        }
        else if(currentHealth <= GetMaxHP() - 50)
        {
            healAmount = 50;
            currentHealth += healAmount;
            healthBar.updateBar(currentHealth, maxHealth);
        }
        else if(currentHealth > GetMaxHP() - 50)
        {
            healthBar.updateBar(currentHealth, maxHealth);
        }
    }
    public int GetCurrentHealth()
    {
        return currentHealth;
    }
    public void SetCurrentHp(int amount)
    {
        // Adds to current health rather than replacing it; PlayerController uses this to raise
        // current health when the maximum increases.
        currentHealth += amount;
    }
    public int GetMaxHP()
    {
        // Assigns as well as returns, so callers use it to keep maxHealth in step with upgrades.
        return maxHealth = playerController.GetHealth();
    }
    public void Death()
    {
        StartCoroutine(Respawn(respawnTime));
    }
    void CountDownRevive()
    {   
        reviveTime -= Time.deltaTime;
        // reviveTime also keeps falling when no respawn is running; the text only shows while
        // reviveCanvas is active.
        countDownReviveText.text = "Revive In: " + ((int)reviveTime).ToString();
    }
    //Coroutine here
    public IEnumerator Respawn(float respawnTime)
    {
        playerRb.simulated = false;
        playerRb.velocity = new Vector2(0,0);
        transform.localScale = new Vector3(0,0,0);

        reviveCanvas.SetActive(true);
        reviveTime = respawnTime;
        yield return new WaitForSeconds(respawnTime);

        GetFullHP();
        healthBar.updateBar(currentHealth, maxHealth);
        transform.localScale = new Vector3(1,1,1);
        playerRb.simulated = true;
        reviveCanvas.SetActive(false);
    }
}
