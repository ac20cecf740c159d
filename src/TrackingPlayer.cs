using UnityEngine;

/// <summary>
/// Moves this object straight toward the Player-tagged object at movSpeed units per second.
/// </summary>
public class TrackingPlayer : MonoBehaviour
{
    protected float posX;
    protected float posY;
    [SerializeField]
    public float movSpeed;
    GameObject player;
    Vector2 playerPos;
    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
    }

    // Update is called once per frame
    void Update()
    {
        playerPos.x = player.transform.position.x;
        playerPos.y = player.transform.position.y;

        // MoveTowards never overshoots, so the object stops exactly on the player's position.
        transform.position = Vector2.MoveTowards(transform.position, player.transform.position, movSpeed * Time.deltaTime);
    }
}
