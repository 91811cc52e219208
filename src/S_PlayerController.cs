/*
 * Drives a 2D platformer character from keys bound in the GameManager. Update only samples those
 * keys into bool fields. FixedUpdate then refreshes the wall, ceiling and ground flags with box
 * casts against groundLayer, runs the movement and dash, jump, crouch and interaction handlers on
 * those flags, and finally sets animation triggers and sprite facing. The dash and its cooldown
 * are timed by two coroutines that clear their flags, and the controller registers itself on the
 * GameManager in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_PlayerController : MonoBehaviour
{
    [SerializeField] private float movementSpeed = 3f;
    [SerializeField] private float dashSpeed = 10f;
    [SerializeField] private float crouchSpeed = 4f;
    [SerializeField] private float jumpHeight = 3f;
    [SerializeField] private float jumpThreshold = 4f;
    /// <summary>
    /// Counted from the start of a dash, so with the defaults 0.7 and 0.25 the next dash can begin
    /// 0.45 seconds after the previous one ends.
    /// </summary>
    public float dashCooldown = 0.7f;
    [SerializeField] private float dashDuration = 0.25f;    
    [SerializeField] private float movementMultiplier = 1f;

    private Animator Animator;
    private SpriteRenderer spriteRenderer;
    private Rigidbody2D rb2d;
    private CapsuleCollider2D cC2D;
    private GameManager gameManager;
    /// <summary>
    /// Horizontal input of the current fixed step: -1, 0 or 1, forced to 0 when pushing into an
    /// adjacent wall. HandleAnimations reads it to choose walking or idle.
    /// </summary>
    int movementX;

    public LayerMask groundLayer;

    public AudioSource audioSourceDead;
    public AudioSource audioSourceDamage;

    private bool jumpInput;
    private bool moveRightInput;
    private bool moveLeftInput;
    private bool crouchInput;
    private bool actionInput;
    private bool dashInput;

    /// <summary>
    /// Set together when a dash starts: dashing lasts dashDuration and drives a fixed velocity,
    /// dashCoolingdown lasts dashCooldown and blocks a new dash, and each is cleared by its own
    /// coroutine.
    /// </summary>
    private bool dashCoolingdown;
    private bool dashing;

    private Vector2 movementVector;
    private bool isGrounded;
    private bool nextToWallRight;
    private bool nextToWallLeft;
    private bool nextToCeiling;
    [SerializeField] private bool isCrouched;

    private bool dashPossible;
    [SerializeField] private float dashDirection;

    [SerializeField] private AudioClip dashSound;

    public GameObject selectedInteractableGO;

    private Coroutine dashCoroutine;

    /// <summary>
    /// Last nonzero horizontal direction, which keeps the sprite facing while idle; it starts at 0,
    /// which faces right.
    /// </summary>
    private int lastMovementDir;

    // UI
    public GameObject dashSlider;

    private void Awake()
    {
        //Add references
        rb2d = GetComponent<Rigidbody2D>();
        cC2D = GetComponent<CapsuleCollider2D>();
        gameManager = GameManager.Instance;
        Animator = GetComponent<Animator>();
        spriteRenderer = GetComponent<SpriteRenderer>();

        // The dash cooldown bar stays hidden until the first dash shows it.
        dashSlider.SetActive(false);
    }

    private void Start()
    {
        // Exposes this instance through the GameManager, which TurretShooting uses to locate the
        // player.
        GameManager.Instance.PlayerController = this;
    }

    public void Jump()
    {
    }

    public void Crouch()
    {
    }

    public void Interact()
    {
    }

    //Update
    private void Update()
    {
        // Keys are read every rendered frame but consumed in FixedUpdate, so a held key is seen by
        // each fixed step until the next frame overwrites it.
        GetInput();
    }

    private void FixedUpdate()
    {
        // Probes run first so the handlers below act on this step's contact flags.
        CheckWallProximity();
        CheckGrounded();

        HandleMovement();
        HandleJump();
        HandleCrouch();
        HandleAction();


        // Runs last so it sees this step's movementX and isCrouched; the facing it sets is what
        // the next step's dash reads.
        HandleAnimations();
    }

    private void HandleAnimations()
    {
        if (isGrounded)
        {
            // Idle is only triggered when standing; a crouched player without input keeps the
            // crouch animation.
            if (movementX == 0)
            {
                if (!isCrouched) Animator.SetTrigger("Set Idle");
            }
            else
            {
                if (isCrouched) Animator.SetTrigger("Set Crouching");
                else Animator.SetTrigger("Set Walking");
            }
        }
        else
        {
            // Between -jumpThreshold and jumpThreshold no trigger fires, so near a jump's apex the
            // previous airborne animation keeps playing; with the default 4, a vertical speed of 2
            // changes nothing.
            if (rb2d.velocity.y > jumpThreshold)
            {
                if (!isCrouched)
                {
                    Animator.SetTrigger("Unset Crouching");
                    Animator.SetTrigger("Set Jumping Up");
                }
            }
            else if (rb2d.velocity.y < -jumpThreshold)
            {
                if (!isCrouched)
                {
                    Animator.SetTrigger("Unset Crouching");
                    Animator.SetTrigger("Set Falling Down");
                }
            }
        }

        if (movementX > 0) lastMovementDir = 1;
        else if (movementX < 0) lastMovementDir = -1;
        spriteRenderer.flipX = lastMovementDir < 0;
    }

    //Check if the player is touching a wall
    private void CheckWallProximity()
    {
        // A box 0.9 times the collider, swept 0.1 sideways; shrinking it keeps the floor under the
        // feet from counting as a wall. At unit scale a 0.5 wide collider shrinks 0.025 per side,
        // so walls within 0.075 of its side register.
        RaycastHit2D raycastHitRight = Physics2D.BoxCast(cC2D.bounds.center, cC2D.bounds.size * 0.9f, 0, Vector2.right, 0.1f, groundLayer);
        Color bRaycast;
        if (raycastHitRight.collider != null)
        {
            nextToWallRight = true;
            bRaycast = Color.green;
        }
        else
        {
            nextToWallRight = false;
            bRaycast = Color.red;
        }
        // The ray is only a Scene view aid, green when the cast hit; its length is not the cast
        // distance.
        Debug.DrawRay(cC2D.bounds.center, Vector2.right * (cC2D.bounds.extents.y + 0.2f), bRaycast);

        RaycastHit2D raycastHitLeft = Physics2D.BoxCast(cC2D.bounds.center, cC2D.bounds.size * 0.9f, 0, Vector2.left, 0.1f, groundLayer);
        if (raycastHitLeft.collider != null)
        {
            nextToWallLeft = true;
            bRaycast = Color.green;
        }
        else
        {
            nextToWallLeft = false;
            bRaycast = Color.red;
        }
        Debug.DrawRay(cC2D.bounds.center, Vector2.left * (cC2D.bounds.extents.y + 0.2f), bRaycast);
        //Check the ceiling
        // 0.6 reaches from the crouched box's top (0.165 below the position) past the standing capsule's (0.41 above).
        RaycastHit2D raycastHitUp = Physics2D.BoxCast(cC2D.bounds.center, cC2D.bounds.size * 0.9f, 0, Vector2.up, 0.6f, groundLayer);
        if (raycastHitUp.collider != null)
        {
            nextToCeiling = true;
            bRaycast = Color.green;
        }
        else
        {
            nextToCeiling = false;
            bRaycast = Color.red;
        }
        Debug.DrawRay(cC2D.bounds.center, Vector2.up * (cC2D.bounds.extents.y + 0.2f), bRaycast);
    }

    private void CheckGrounded()
    {
        // The 0.8 box starts a tenth of the height above the collider's bottom, so at unit scale
        // the 0.1 sweep reaches 0.01 below a standing 0.9 tall capsule and 0.07 below a crouched
        // 0.3 one.
        RaycastHit2D raycastHit = Physics2D.BoxCast(cC2D.bounds.center, cC2D.bounds.size * 0.8f, 0, Vector2.down, 0.1f, groundLayer);
        Color bRaycast;
        if (raycastHit.collider != null)
        {
            isGrounded = true;
            bRaycast = Color.green;
        }
        else
        {
            isGrounded = false;
            bRaycast = Color.red;
        }

        Debug.DrawRay(cC2D.bounds.center, Vector2.down * (cC2D.bounds.extents.y + 0.2f), bRaycast);
    }

    private void GetInput()
    {
        // GetKey reports held state, not presses, so each action repeats while its key stays down.
        jumpInput = Input.GetKey(gameManager.jump);
        moveRightInput = Input.GetKey(gameManager.right);
        moveLeftInput = Input.GetKey(gameManager.left);
        crouchInput = Input.GetKey(gameManager.crouch);
        actionInput = Input.GetKey(gameManager.action);
        dashInput = Input.GetKey(gameManager.dash);
    }

    private void HandleAction()
    {
        if (actionInput && selectedInteractableGO != null)
        {
            selectedInteractableGO.GetComponent<I_Interactable>().Interact();
            // Used up until Update reads the keys again, so fixed steps that share a frame act once.
            actionInput = false;
        }
    }

    private void HandleMovement()
    {
        // Opposite keys cancel: holding both gives -1 + 1 = 0.
        movementX = 0;
        if (moveLeftInput)
        {
            movementX--;
        }
        if (moveRightInput)
        {
            movementX++;
        }

        // Vertical speed is kept so walking does not cancel gravity or a jump in progress.
        float currentVerticalVelocity = rb2d.velocity.y;

        // Les mouvements horizontaux sont stoppés si le joueur est en diagonale d'un mur
        if ((movementX > 0 && nextToWallRight)
            || (movementX < 0 && nextToWallLeft))
        {
            movementX = 0;
            dashDirection = 0;
        }

        // A dash overrides other horizontal control and zeroes vertical speed each step, so the
        // player travels level for dashDuration in the direction the sprite faced after the
        // previous step.
        if (dashing)
        {
            if (!spriteRenderer.flipX)
            {
                rb2d.velocity = new Vector2(dashSpeed, 0);
            }
            else if (spriteRenderer.flipX)
            {
                rb2d.velocity = new Vector2(-dashSpeed, 0);
            }
        }
        else if (isCrouched)
        {
            rb2d.velocity = new Vector2(movementX * crouchSpeed, currentVerticalVelocity);
        }
        else
        {
            rb2d.velocity = new Vector2(movementX * movementSpeed, currentVerticalVelocity);
        }



        // A dash starts when the key is held, the cooldown has lapsed and the player is standing;
        // its velocity applies from the next fixed step, because the branch above already ran.
        if (dashInput && !dashCoolingdown && !isCrouched)
        {
            dashing = true;
            dashCoolingdown = true;
            StartCoroutine(Dashing(dashDuration));
            StartCoroutine(WaitDashCooldown(dashCooldown));
            GetComponent<AudioSource>().PlayOneShot(dashSound);
            dashSlider.SetActive(true);
            dashSlider.GetComponent<DashSliderManager>().isDashingOnCD = true;
        }
    }

    /// <summary>
    /// Once dashDuration has elapsed, HandleMovement returns to walking or crouching velocity.
    /// </summary>
    private IEnumerator Dashing(float time)
    {
        yield return new WaitForSeconds(time);
        dashing = false;
    }

    private IEnumerator WaitDashCooldown(float time)
    {
        yield return new WaitForSeconds(time);
        dashCoolingdown = false;
    }

    private void HandleJump()
    {
        // Vertical velocity is set to jumpHeight rather than added, so every jump starts at the
        // same speed; it is reapplied on each step the ground probe still hits while the key is
        // held.
        if (jumpInput && isGrounded)
        {
            var currentHorizontalVelocity = rb2d.velocity.x;
            rb2d.velocity = new Vector2(currentHorizontalVelocity, jumpHeight);
        }
    }
    private void HandleCrouch()
    {
        if (crouchInput)
        {
            // Holding the key while already crouched changes nothing.
            if (isCrouched) return;
        }

        if (crouchInput && !isCrouched)
        {
            Animator.SetTrigger("Set Crouching");
            isCrouched = true;
            // The smaller capsule sits lower so its bottom stays near the standing one's: crouched
            // -0.3 - 0.15 = -0.45, standing -0.04 - 0.45 = -0.49.
            cC2D.offset = new Vector2(0, -0.3f);
            cC2D.size = new Vector2(0.3f, 0.3f);
        }

        if (!crouchInput && isCrouched)
        {
            // Standing up waits while the ceiling probe hits; the player stays crouched and the
            // check repeats each step until the space above clears.
            if (!nextToCeiling)
            {
                Animator.SetTrigger("Unset Crouching");
                cC2D.offset = new Vector2(0, -0.04f);
                cC2D.size = new Vector2(0.5f, 0.9f);
                isCrouched = false;
            }
            else Debug.Log("CANT STAND");
        }
    }
}
