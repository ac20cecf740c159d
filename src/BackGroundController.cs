using UnityEngine;

public class BackGroundController : MonoBehaviour
{
    private float startPos;
    private float moving;
    private float length;

    [SerializeField]
    private float speed = 5f;

    public float parallaxEffect;

    void Start()
    {
        startPos = transform.position.x;
        length = GetComponent<SpriteRenderer>().bounds.size.x;
    }

    void FixedUpdate()
    {
        moving += speed * Time.deltaTime * parallaxEffect;
        // When the offset passes the sprite's width, the offset resets so the background snaps
        // back to its start and loops.
        if (length < moving) {
            moving = 0;
            transform.position = new Vector3(0, transform.position.y , transform.position.z);
        }
        transform.position = new Vector3(startPos + moving, transform.position.y, transform.position.z);
    }
}
