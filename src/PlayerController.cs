/*
 * Player input, movement and combat. Update handles clicked attacks and reads inputs, while
 * FixedUpdate turns the player toward the mouse and applies velocity. Function keys toggle auto
 * attack and teleport between the arena and the room, swapping the camera confiner's bounds.
 * Attacks hit enemies and the dummy inside a circle at attackPoint, and public methods let
 * upgrades raise damage or health.
 */
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using UnityEngine.UI;


public class PlayerController : MonoBehaviour
{

    private PlayerController instance;
    [SerializeField] private float movSpeed;
    public float atkRate = 2f;
    [SerializeField] private int damage; 
    [SerializeField] private int health;
    /// <summary>
    /// Earliest time for the next attack. Clicks and auto attack both read and set it, so switching
    /// modes cannot shorten the gap; with atkRate 2 the gap is 0.5 seconds.
    /// </summary>
    private float nextAtkTime = 0f;
    protected float posX;
    protected float posY;
    private Animator animator;
    protected bool isRun;
    protected bool isRight;
    private bool isAutoAttack = false;
    private Rigidbody2D rb;
    
    private Vector2 movement;
    private Camera cam;
    [SerializeField] private CinemachineConfiner confiner;
    public Transform attackPoint;
    public float attackRange = 0.3f;
    public LayerMask enemyLayer;
    public LayerMask dummyLayer;
    [SerializeField] private Transform weaponHitbox;
    [SerializeField] private GameObject teleportArena;
    [SerializeField] private GameObject teleportRoom;
    [SerializeField] private PolygonCollider2D RoomColider;
    [SerializeField] private PolygonCollider2D ArenaColider;
    [SerializeField] private Toggle autoAttackBox;
    [SerializeField] private HealthBarController healthBarController;
    [SerializeField] private HealthController healthController;
    private SpriteRenderer playerSpriteRenderer;
    private AudioManger AudioManger;
    

    void Awake() {
        instance = this;
        this.AudioManger = GameObject.FindGameObjectWithTag("Audio").GetComponent<AudioManger>();
    }
    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
        rb = GetComponent<Rigidbody2D>();
        cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        playerSpriteRenderer = GetComponent<SpriteRenderer>();    
    }

    // Update is called once per frame
    void Update()
    {   
        // Clicks are ignored while auto attack is on, and GetMouseButtonDown needs a fresh press
        // for each attack.
        if(Time.time >= nextAtkTime && Input.GetMouseButtonDown(0) && !isAutoAttack)
        {
            Attack();
            nextAtkTime = Time.time + 1f / atkRate;
        }
        ProcessInputs();
    }

    void FixedUpdate()
    {
        adjustPlayerFacingDirection();
        Move();
    }
    void ProcessInputs()
    {
        // Raw axes are -1, 0 or 1 with no smoothing, so velocity jumps straight to movSpeed.
        // Diagonal input gives a speed of about 1.41 × movSpeed.
        float moveX = Input.GetAxisRaw("Horizontal");
        float moveY = Input.GetAxisRaw("Vertical");

        animator.SetFloat("moveX", moveX);
        animator.SetFloat("moveY", moveY);

        movement = new Vector2(moveX, moveY);
        // F1 flips the UI toggle, and AutoAttack reads that toggle, so clicking the toggle and
        // pressing F1 have the same effect.
        if (Input.GetKeyDown(KeyCode.F1))
        {
            if(autoAttackBox.isOn == false)
            {
                autoAttackBox.isOn = true;
            }
            else
            {
                autoAttackBox.isOn = false;
            }
        }
        if(Input.GetKeyDown(KeyCode.F2))
        {
            Teleport(teleportArena.transform.position);
            // The confiner shape changes with the teleport so the camera stays within the new
            // area's bounds.
            confiner.m_BoundingShape2D = ArenaColider;
        }
        if(Input.GetKeyDown(KeyCode.F3))
        {
            Teleport(teleportRoom.transform.position);
            confiner.m_BoundingShape2D = RoomColider;
        }
        AutoAttack();

    }
    void adjustPlayerFacingDirection()
    {
        Vector2 mousePos = Input.mousePosition;
        Vector2 playerPos = cam.WorldToScreenPoint(transform.position);

        if(mousePos.x < playerPos.x)
        {
            playerSpriteRenderer.flipX = true;
            isRight = false;
        }
        else
        {   
            playerSpriteRenderer.flipX = false;
            isRight = true;
        }   
        
    }
    void Teleport(Vector2 teleportPoint)
    {
        transform.position = teleportPoint;
    }
    public int GetDamage()
    {
        return damage;
    }
    public int GetHealth()
    {
        return health;
    }
    public void IncreaseAtk(int IncreaseAmount)
    {
        damage += IncreaseAmount;
    }
    /// <summary>
    /// Raises maximum and current health by the same amount and redraws the bar: 100 of 150 plus 20
    /// becomes 120 of 170.
    /// </summary>
    public void IncreaseHealth(int IncreaseAmount)
    {
        health += IncreaseAmount;
        healthController.SetCurrentHp(IncreaseAmount);
        healthBarController.updateBar(healthController.GetCurrentHealth(), health);
        
    }
    void Move()
    {
        rb.velocity = new Vector2(movement.x * movSpeed, movement.y * movSpeed);
    }
    void Attack()
    {
        this.AudioManger.playSFX(this.AudioManger.Slash);
        animator.SetTrigger("Attack");
        // Every enemy collider in the circle takes damage and needs an EnemyController2 component,
        // but only one dummy is hit per swing.
        Collider2D[] enemies = Physics2D.OverlapCircleAll(attackPoint.position, attackRange, enemyLayer);
        foreach(Collider2D enemy in enemies)
        {
            enemy.GetComponent<EnemyController2>().TakeDamage(damage);
        }
        Collider2D dummy = Physics2D.OverlapCircle(attackPoint.position, attackRange, dummyLayer);
        if(dummy != null)
        {
            dummy.GetComponent<DummyController>().TakeDame(damage);
        }
    }
    void OnDrawGizmosSelected()
    {   
        Gizmos.DrawSphere(attackPoint.position, attackRange);
    }
    /// <summary>
    /// Runs every frame from ProcessInputs. While the toggle is on, it starts a new one-check
    /// coroutine each frame, so auto attack fires whenever the shared cooldown has passed.
    /// </summary>
    public void AutoAttack()
    {
       if(autoAttackBox.isOn == true)
       {
            StartCoroutine(AutoAttackFuntion());
            isAutoAttack = true;
       }
       else
       {
            StopCoroutine(AutoAttackFuntion());
            isAutoAttack = false;
       }
    }

    IEnumerator AutoAttackFuntion()
    {
        if(Time.time >= nextAtkTime)
        {
            Attack();
            // The auto attack gap is 1 / atkRate, as for clicks.
            nextAtkTime = Time.time + 1f / atkRate;
        }
        yield return null;
    }
}
