/*
 * Moves the player from axis input, keeps a facing, and on the Jump button switches on the sword
 * collider for that facing. Update feeds direction, attacking and speed to the Animator every
 * frame. ResetAttacking, called from outside this class, ends the attack and hides all four
 * colliders. Enemy contact causes damage only while not attacking, and touching the goat loads the
 * End scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Character : MonoBehaviour
{
    public float speed = 5f;

    public BoxCollider2D colliderFront;
    public BoxCollider2D colliderBack;
    public BoxCollider2D colliderRight;
    public BoxCollider2D colliderLeft;
    private BoxCollider2D selfCollider;
    private float characterSpeed;
    private int direction;
    private bool attacking;
    private bool flipSide;
    private Animator anim;
    private SpriteRenderer spriteRenderer;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        selfCollider = GetComponent<BoxCollider2D>();

        // The sword colliders start hidden, so nothing is hit before the first attack.
        colliderFront.gameObject.SetActive(false);
        colliderBack.gameObject.SetActive(false);
        colliderRight.gameObject.SetActive(false);
        colliderLeft.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
        float hInput = Input.GetAxis("Horizontal");
        float vInput = Input.GetAxis("Vertical");

        characterSpeed = 0;

        // Vertical input wins over horizontal, so diagonal input moves only up or down. The
        // direction codes are 0 for down, 1 for up and 2 for side.
        if (vInput != 0)
        {
            // up/down
            if (vInput > 0)
            {
                // up
                direction = 1;
            }
            else
            {
                // down
                direction = 0;
            }
            
            flipSide = false;
            // Signed displacement for this frame; with speed 5, input -1 and 0.02 s per frame it
            // is -0.1 units.
            characterSpeed = speed * Time.deltaTime * vInput;
            transform.Translate(characterSpeed * Vector3.up);
        }
        else if (hInput != 0)
        {
            // side
            direction = 2;

            if (hInput < 0)
            {
                flipSide = true;
            }
            else
            {
                flipSide = false;
            }

            characterSpeed = speed * Time.deltaTime * hInput;
            transform.Translate(characterSpeed * Vector3.right);
        }

        // direction and flipSide keep their last values while idle, so the attack uses the last
        // facing. Colliders switched on earlier stay on until ResetAttacking.
        if (Input.GetButtonDown("Jump"))
        {
            attacking = true;

            if (direction == 0)
            {
                // front collider
                colliderFront.gameObject.SetActive(true);
            }
            else if (direction == 1)
            {
                // back collider
                colliderBack.gameObject.SetActive(true);
            }
            else if (flipSide)
            {
                // left collider
                colliderLeft.gameObject.SetActive(true);
            }
            else
            {
                // right collider
                colliderRight.gameObject.SetActive(true);
            }
        }


        spriteRenderer.flipX = flipSide;
        anim.SetBool("Attacking", attacking);
        // The absolute value makes down or left movement read as motion.
        anim.SetFloat("Speed", Mathf.Abs(characterSpeed));
        anim.SetInteger("Direction", direction);
    }

    public void ResetAttacking()
    {
        attacking = false;

        colliderFront.gameObject.SetActive(false);
        colliderBack.gameObject.SetActive(false);
        colliderRight.gameObject.SetActive(false);
        colliderLeft.gameObject.SetActive(false);
    }

    private void TakeDamage()
    {
        Debug.Log("Damage");
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.CompareTag("Enemy"))
        {
            // attacking stays true until ResetAttacking, so contact at any point during the attack
            // causes no damage.
            if (!attacking)
            {
                TakeDamage();
            }
        }

        if(collision.gameObject.CompareTag("Goat"))
        {
            SceneManager.LoadScene("End");
        }
    }
}
