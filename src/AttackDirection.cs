/*
 * Each frame, this mirrors the attack hitboxes to whichever side of the player the mouse is on. It
 * compares the mouse's screen x with the player's position, which the main camera projects to
 * screen space.
 */
using UnityEngine;

public class AttackDirection : MonoBehaviour
{
   [SerializeField] private GameObject player;
   public GameObject HitboxPos;
   [SerializeField] private Transform weaponHitbox;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        MouseFollowWithOffset();

    }
    private void MouseFollowWithOffset()
    {

        Vector3 mousePos = Input.mousePosition;
        Vector3 playerPos = Camera.main.WorldToScreenPoint(player.transform.position);

        // A mouse left of the player gives a 180° turn about Y, which flips both hitbox objects
        // and their children to the left; otherwise the rotation is reset.
        if (mousePos.x < playerPos.x)
        {
            HitboxPos.transform.rotation = Quaternion.Euler(0, -180, 0);
            weaponHitbox.transform.rotation = Quaternion.Euler(0, -180, 0);
        }
        else
        {
            HitboxPos.transform.rotation = Quaternion.Euler(0, 0, 0);
            weaponHitbox.transform.rotation = Quaternion.Euler(0, 0, 0);
        }
    }
}
