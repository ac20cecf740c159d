/*
 * Heal potion on the H key with a cooldown. Pressing H while the potion is ready heals the player.
 * The timer then counts up from zero to cooldown, and a fill image shows the progress, full when
 * the potion is ready again.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpPotionCooldown : MonoBehaviour
{
    public UnityEngine.UI.Image fillBar;
    [SerializeField] private float timer;
    [SerializeField] private float cooldown = 45f;
    private bool isOnCD = false;
    private HealthBarController instance;
    private HealthController healthController;
    // Start is called before the first frame update
    void Awake() {
        healthController = GameObject.FindGameObjectWithTag("Player").GetComponent<HealthController>();
    }
    void Start()
    {
        timer = cooldown;
    }

    // Update is called once per frame
    void Update()
    {
       if(isOnCD == false)
       {
            if(Input.GetKeyDown(KeyCode.H))
            {
                Healing();
                isOnCD = true;
                timer = 0;
            }
       }

       if(isOnCD == true)
       {
            timer += Time.deltaTime;
            if(timer >= cooldown)
            {
                isOnCD = false;
            }
       }
       // Both values are truncated before dividing, so the bar moves in whole seconds: with
       // cooldown 45 and timer 22.9, the fill is 22/45.
       updateBar((int)timer, (int)cooldown);
    }

    public void updateBar(int currentValue, int maxValue)
    {
        fillBar.fillAmount = (float)currentValue / maxValue;
    }
    void Healing()
    {
        healthController.Heal();
    }
}
