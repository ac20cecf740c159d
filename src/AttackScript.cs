using UnityEngine;

/// <summary>
/// Fires the attack animation on this object's own Animator every frame the left mouse button is
/// held.
/// </summary>
public class AttackScript : MonoBehaviour
{
    PlayerController playerController;
    Animator atk_animator;

    // Start is called before the first frame update
    void Start()
    {
        atk_animator = GetComponent<Animator>();
        playerController = new PlayerController();
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetMouseButton(0))
        {
            Attack();
        }
    }
    public void Attack()
    {
        atk_animator.SetTrigger("Attack");
    }
}
