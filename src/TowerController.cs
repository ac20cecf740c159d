/*
 * Tracks tower health: TakeDame subtracts damage, shows a popup above the tower and flags game
 * over at zero or below; Update then plays the game-over sound, destroys the tower, shows the
 * game-over screen and freezes time.
 */
using UnityEngine;
using UnityEngine.UI;

public class TowerController : MonoBehaviour
{
    public DamagePopUpGenerator damagePopUpGenerator;

    
    [SerializeField]
     private int currentHealth;
    public int maxHealth = 150;
    public GameObject GameOverUI;
    private bool isOver;
    private AudioManger AudioManger;

    void Awake(){
        // Needs a scene object tagged Audio with an AudioManger component; it is looked up once
        // here.
        AudioManger = GameObject.FindGameObjectWithTag("Audio").GetComponent<AudioManger>();
    }

    void Start(){
        currentHealth = maxHealth;
    }

    void Update(){
        if(isOver){
              AudioManger.playSFX(AudioManger.GameOver);
              Destroy(gameObject);
              GameOverUI.SetActive(true);
              Time.timeScale = 0;
        }
    }

    public void TakeDame(int dame){
          
          currentHealth -= dame;
          Vector2 pos = new Vector2(transform.position.x, transform.position.y +4f);
          string txt = dame.ToString();
          damagePopUpGenerator.CreatePopUp(pos, txt);
          if (currentHealth <= 0)
          {
               isOver = true;
          }
    }

    public void restoreFullHP(){
          currentHealth = maxHealth;
    }   

}
