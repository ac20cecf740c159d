/*
 * Enemy variant that the player's attack damages. Like the first enemy controller, it walks to the
 * tower, chases the player within 5 units and attacks within 2 units of either target. It also
 * plays the enemy-death sound and keeps no Rigidbody reference. Awake finds the audio manager by
 * tag so it is ready before Start looks up the popup generator, player and tower.
 */
using UnityEngine;

public class EnemyController2 : MonoBehaviour
{
    [SerializeField] int health;
    [SerializeField] int damage;
    [SerializeField] int movSpeed;
    [SerializeField] float attackRange;
    public float atkRate;
    /// <summary>
    /// Starting at 1 means no attack animation fires during the first second of game time, even if
    /// a target is already in range.
    /// </summary>
    float nextAtkTime = 1f;
    
    public LayerMask playerMask;
    public LayerMask towerMask;
    public Transform attackPoint;
    Animator animator;
    AudioManger audioManger;
    bool isChasing;
    bool isAttacking;
    GameObject player;
    GameObject tower;
    GameObject damagePopUpGenerator;

    void Awake() 
    {
        audioManger = GameObject.FindGameObjectWithTag("Audio").GetComponent<AudioManger>(); 
    }// Start is called before the first frame update
    void Start()
    {   
        damagePopUpGenerator = GameObject.FindWithTag("DamePopUp");
        animator = GetComponent<Animator>();
        player = GameObject.FindWithTag("Player");
        tower = GameObject.FindWithTag("Tower");
    }

    // Update is called once per frame
    void Update()
    {
        // The player check runs first and clears isAttacking when the player is out of range; only
        // the tower check below can set it again.
        if(Vector2.Distance(transform.position, player.transform.position) <= 2f)
        {
            if(Time.time >= nextAtkTime)
            {
                animator.SetTrigger("Attack");
                nextAtkTime = Time.time + atkRate;
            }
            isAttacking = true;
        }
        else
        {
            isAttacking = false;
        }

        // Being near the tower also stops movement, keeping the player check's result otherwise.
        if(Vector2.Distance(transform.position, tower.transform.position) <= 2f)
        {
            if(Time.time >= nextAtkTime)
            {
                animator.SetTrigger("Attack");
                nextAtkTime = Time.time + atkRate;
            }
            isAttacking = true;
        }
        TrackingTarget();
    }
    /// <summary>
    /// The chase state turns on when the player comes within 5 units and off at 5 or more. The
    /// enemy's horizontal position picks a scale of -1 or 1 to face the player; when the x values
    /// are equal, nothing moves on that frame.
    /// </summary>
    void TrackingTarget()
    {
        if(isChasing == true)
        {
            if(this.transform.position.x > player.transform.position.x && isAttacking == false)
            {
                transform.localScale = new Vector3(-1,1,1);
                transform.position = Vector2.MoveTowards(transform.position, player.transform.position, movSpeed * Time.deltaTime);
            }
            if(this.transform.position.x < player.transform.position.x && isAttacking == false)
            {
                transform.localScale = new Vector3(1, 1, 1);
                transform.position = Vector2.MoveTowards(transform.position, player.transform.position, movSpeed * Time.deltaTime);
            }
            if(Vector2.Distance(transform.position, player.transform.position) >= 5)
            {
                isChasing = false;
            }
        }
        else if(isChasing == false && isAttacking == false)
        {

            if(Vector2.Distance(transform.position, player.transform.position) >= 5)
            {
                transform.position = Vector2.MoveTowards(transform.position, tower.transform.position, movSpeed * Time.deltaTime);
                isChasing = false;
            }
            else
            {
                isChasing = true;
            }
        }
    }
    void Attack()
    {
        // Damage goes to the tagged player and tower; the overlap circles only decide whether each
        // one is hit.
        Collider2D player = Physics2D.OverlapCircle(attackPoint.position, attackRange, playerMask);
        if(player != null)
        {   
            this.player.GetComponent<HealthController>().TakeDame(damage);
        }
        Collider2D tower = Physics2D.OverlapCircle(attackPoint.position, attackRange, towerMask);
        if(tower != null)
        {
            this.tower.GetComponent<TowerController>().TakeDame(damage);
        }
    }
    public void TakeDamage(int dame)
    {
        animator.SetTrigger("Hurt");
        health -= dame;
        Vector2 pos = new Vector2(transform.position.x, transform.position.y + 2f);
        string popUpText = dame.ToString();
        damagePopUpGenerator.GetComponent<DamagePopUpGenerator>().CreatePopUp(pos, popUpText);
        // Example: health 10 and a hit of 30 gives -20, and -20 + 30 > 0, so Die runs. A later hit
        // of 5 gives -25, and -25 + 5 is not above zero, so Die does not run again.
        if(health <= 0 && health + dame > 0)
        {
            Die();
        }
    }
    void Die()
    {
        // The death sound plays on the shared effects source before the 0.5 second destroy delay.
        audioManger.playSFX(audioManger.EnemyDead);
        animator.SetTrigger("Dead");
        Destroy(gameObject ,0.5f);
    }
    public int GetHealth()
    {
        return health;
    }
    public int GetDame()
    {
        return damage;
    }
    public void increaseDame(int amount)
    {
        damage += amount;
    }
    public void increaseHp(int amount)
    {
        health += amount;
    }
}
