/*
 * Enemy that walks to the tower, switches to chasing the player within 5 units, and stops to
 * attack within 2 units of either target. Update sets the attack flag and fires the attack
 * animation on a cooldown. TrackingTarget then moves the enemy using that flag and the chase flag.
 * Start finds the popup generator, player and tower by tag. Attack applies damage to targets, and
 * TakeDamage receives hits.
 */
using UnityEngine;
public class EnemyController : MonoBehaviour
{   
    [SerializeField] float attackCooldown;
    [SerializeField] int damage;
    [SerializeField] int health;
    [SerializeField] int movSpeed;
    [SerializeField] float attackRange;
    public LayerMask playerMask;
    public LayerMask towerMask;
    public Transform attackPoint;
    public float atkRate;
    /// <summary>
    /// Earliest Time.time at which the next attack animation may fire. The player and tower checks
    /// share it, so an enemy near both still attacks only once per atkRate seconds.
    /// </summary>
    float nextAtkTime = 0f;
    bool isChasing;
    bool isAttacking;
    private EnemyController instance;
    Animator animator;
    Rigidbody2D rb;
    [SerializeField] GameObject player;
    [SerializeField] GameObject tower;
    [SerializeField] GameObject damagePopUpGenerator;
    void Awake() {
        instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {   
        animator = GetComponent<Animator>();
        rb = GetComponent<Rigidbody2D>();
        damagePopUpGenerator = GameObject.FindWithTag("DamePopUp");
        player = GameObject.FindWithTag("Player");
        tower = GameObject.FindWithTag("Tower");
    }

    // Update is called once per frame
    void Update()
    {
        // The 2-unit trigger distance is fixed in code; attackRange only sizes the hit circle in
        // Attack.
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
    /// While chasing, the enemy steps toward the player and faces it by flipping its X scale,
    /// unless it is attacking. Once the player is 5 or more units away, it stops chasing. When
    /// neither chasing nor attacking, it walks to the tower if the player is at least 5 units away.
    /// Otherwise it starts chasing on this frame and moves from the next frame.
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
                // Moving toward the tower does not change localScale, so the facing set at spawn
                // or by the last chase step stays.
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
        // The overlap tests only decide whether to deal damage. The damage goes to the player and
        // tower objects found by tag, not to the overlapped colliders.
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
    void OnDrawGizmosSelected()
    {
        Gizmos.DrawSphere(attackPoint.position, attackRange);
    }
    /// <summary>
    /// Damage and the popup apply even during the short delay before a dead enemy is destroyed;
    /// only the hit that takes health to zero or below calls Die.
    /// </summary>
    public void TakeDamage(int dame)
    {
        animator.SetTrigger("Hurt");
        health -= dame;
        Vector2 pos = new Vector2(transform.position.x, transform.position.y + 2f);
        string popUpText = dame.ToString();
        damagePopUpGenerator.GetComponent<DamagePopUpGenerator>().CreatePopUp(pos, popUpText);
        if(health <= 0 && health + dame > 0)
        {
            Die();
        }
    }
    void Die()
    {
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
