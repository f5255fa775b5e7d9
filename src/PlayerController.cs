/*
 * Runs the player character. It uses the same joystick, jump, coyote-time, jump-delay and
 * crate-pushing scheme as the minion, with a bat dash added. Update tracks the idle timer and dash
 * cooldown. FixedUpdate handles ground and front probes, movement and the dash, which moves the
 * body with MovePosition and gravity off until it covers totalBatDashDistance or its front cast
 * hits something. Start freezes the player for a 1.5 s spawn sequence that leaves open-coffin
 * objects behind. MinionController reads isGroundLayerObjectAtFront and isGroundLayerObjectAtBack
 * and writes isAlive during a bite.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class PlayerController : MonoBehaviour
{
    public bool isSelected = true;

    private float horizontalInput;

    public Joystick jsMovement;

    [SerializeField]
    private float jumpForce = 256f;

    [SerializeField]
    private bool isFacingRight = true;

    public float thrust = 700f;

    public float maxHorizontalVelocity = 6.37f;

    private bool isJumpButtonPressed;

    [HideInInspector]
    public bool isOnGround;

    public float jumpDelay = 0.45f;

    private float jumpDelayTimer;

    private bool isNoLongerInJumpDelay = true;

    private bool startJumpDelayTimer;

    public float coyoteJumpAllowedTime = 0.14f;

    private float coyoteJumpTimer;

    [HideInInspector]
    public bool isCoyoteJumpAllowed;

    private bool wasOnGroundLastFrame;

    public Transform groundCheck;

    public LayerMask[] groundLayer;

    public Transform frontCheck;

    public Transform backCheck;

    /// <summary>
    /// The last BoxBeforeLifted hit in the front cast; each matching result overwrites it.
    /// </summary>
    private GameObject boxAtFront;

    /// <summary>
    /// True when a circle of radius 0.2 at frontCheck overlaps ground layers. MinionController uses
    /// it to decide whether a crate can be dropped.
    /// </summary>
    [HideInInspector]
    public bool isGroundLayerObjectAtFront;

    public bool isGroundLayerObjectAtBack;

    public float pushDelay = .5f;

    private float pushingObjectTimer;

    public float totalBatDashDistance = 5f;

    /// <summary>
    /// Seconds since the last dash started. It is counted in Update only while isBatDashInCooldown
    /// is set, and once it exceeds batDashDelay the dash is allowed again.
    /// </summary>
    [HideInInspector]
    public float batDashTimer;

    public float batDashDelay = 3f;

    public bool isBatDashAllowed = true;

    /// <summary>
    /// Displacement per second applied through MovePosition. At 10 units/s and a 0.02 s step the
    /// body moves 0.2 per step, so a 5-unit dash takes 25 steps.
    /// </summary>
    public Vector2 batDashVelocity = new Vector2(10f, 0f);

    /// <summary>
    /// Recorded at the button press; the dash ends when distance from it reaches
    /// totalBatDashDistance.
    /// </summary>
    private Vector2 positionBeforeBatDash = Vector2.zero;

    private bool isBatDashInCooldown;

    [HideInInspector]
    public bool isBatDashButtonPressed;

    /// <summary>
    /// Set when the front cast hits anything during a dash; the dash end check then stops the dash
    /// on that same step.
    /// </summary>
    private bool collidedMidBatDash;

    public float batDashThrust = 1200;

    public UnityEvent OnPlayerDeath;

    [HideInInspector]
    public bool isAlive = true;

    private bool isDashSoundPlaying = false;

    private bool isJumpSoundPlaying = false;

    private Rigidbody2D rb2D;

    private BoxCollider2D boxCollider;

    private Animator anmtr;

    /// <summary>
    /// Reset by horizontal input, accepted jump presses and accepted dash presses.
    /// </summary>
    private float tooIdleTimer;

    public float tooIdleTimeThreshold = 4f;

    [HideInInspector]
    public RaycastHit2D[] frontRayCastHitResults;

    public GameObject openCoffinPrefab;

    private int groundLayerMask;

    // Start is called before the first frame update
    void Start()
    {        
        rb2D = GetComponent<Rigidbody2D>();

        boxCollider = GetComponent<BoxCollider2D>();

        anmtr = GetComponent<Animator>();

        for (int i = 0; i < groundLayer.Length; i++)
        {
            groundLayerMask = groundLayerMask | groundLayer[i];
        }

        // Both coroutines start together: SpawnCoffin drops one coffin at 1.4 s and
        // PlaySpawnAnimation drops another at 1.5 s.
        StartCoroutine(PlaySpawnAnimation());
        StartCoroutine(SpawnCoffin());
    }

    // Update is called once per frame
    void Update()
    {
        if (!isAlive) return;

        tooIdleTimer += Time.deltaTime;       

        if (isSelected)
        {
            horizontalInput = jsMovement.thrust;
            
            Flip();

            if (!Mathf.Approximately(horizontalInput, 0f))
            {
                tooIdleTimer = 0f;
                anmtr.SetBool("isWalking", true);
            } else
            {
                anmtr.SetBool("isWalking", false);
            }
        }


        if (isBatDashInCooldown)
        {
            batDashTimer += Time.deltaTime;
        }

        if (batDashTimer > batDashDelay)
        {
            isBatDashAllowed = true;
        }

        // PlayTooIdleAnimation raises the idle flag; this branch lowers it on the first frame the
        // timer is back under the threshold.
        if (tooIdleTimer >= tooIdleTimeThreshold)
        {
            StartCoroutine(PlayTooIdleAnimation());
        } else 
        {
            anmtr.SetBool("isIdlingTooLong", false);
        }
        
    }

    public void ButtonClickJump()
    {
        if (!isAlive) return;

        if (isSelected)
        {
            // Same acceptance rules as the minion's jump. An accepted press also resets the idle
            // timer.
            if (isOnGround || isCoyoteJumpAllowed)
            {
                if (isNoLongerInJumpDelay)
                {
                    tooIdleTimer = 0f;
                    isJumpButtonPressed = true;
                }
            }
        }
    }

    public void ButtonClickBatDash()
    {
        if (!isAlive) return;

        // A dash is refused while the front cast already reports something ahead, so the player
        // cannot start a dash against a wall or crate.
        if (isSelected && isBatDashAllowed && frontRayCastHitResults.Length == 0)
        {
            tooIdleTimer = 0f;
            positionBeforeBatDash = rb2D.position;
            isBatDashButtonPressed = true;
        }
    }

    private void FixedUpdate()
    {
        if (!isAlive) return;


        // Both probes use radius 0.2 around their check points, refreshed every physics step while
        // alive.
        isGroundLayerObjectAtFront = Physics2D.OverlapCircle(frontCheck.position, .2f, groundLayerMask) != null;

        isGroundLayerObjectAtBack = Physics2D.OverlapCircle(backCheck.position, .2f, groundLayerMask) != null;
        

        // Uses the current collider size, which nothing here enlarges, scaled by localScale with
        // Abs on x for the flipped case.
        RaycastHit2D hit = Physics2D.BoxCast(rb2D.position, 
                                            new Vector2(boxCollider.size.x * Mathf.Abs(transform.localScale.x),
                                                        boxCollider.size.y * transform.localScale.y),
                                            0f,
                                            Vector2.down,
                                            .2f, 
                                            groundLayerMask);

        isOnGround = (hit.collider != null);

        if (isOnGround)
        {
            anmtr.SetBool("isJumpingRise", false);
            anmtr.SetBool("isJumpingFall", false);
            isJumpSoundPlaying = false;
            coyoteJumpTimer = 0f;
        } else
        {
            if (wasOnGroundLastFrame)
            {
                isCoyoteJumpAllowed = true;
            } else if (coyoteJumpTimer > coyoteJumpAllowedTime)
            {
                coyoteJumpTimer = 0f;
                isCoyoteJumpAllowed = false;
            }

            if (isCoyoteJumpAllowed)
            {
                coyoteJumpTimer += Time.fixedDeltaTime;
            }
        }

        if (isSelected)
        {
            // Input force and the speed clamp are skipped while dashing, so MovePosition alone
            // drives the body.
            if (!isBatDashButtonPressed)
            {
                rb2D.AddForce(new Vector2(horizontalInput * thrust, 0f));

                if (rb2D.velocity.x > maxHorizontalVelocity)
                {
                    rb2D.velocity = new Vector2(maxHorizontalVelocity, rb2D.velocity.y);
                }
                else if (rb2D.velocity.x < -maxHorizontalVelocity)
                {
                    rb2D.velocity = new Vector2(-maxHorizontalVelocity, rb2D.velocity.y);
                }
            }


            //---
            // for box interaction
            //---


            // set box pos.x to freeze, if player would touch a box in front while pressing a variety of horizontal inputs
            frontRayCastHitResults = Physics2D.BoxCastAll(rb2D.position,
                                                        new Vector2(boxCollider.size.x * Mathf.Abs(transform.localScale.x),
                                                                    boxCollider.size.y * transform.localScale.y), 0f,
                                                        new Vector2(1f, 0f) * Mathf.Sign(transform.localScale.x),
                                                        0.2f,
                                                        LayerMask.GetMask("BoxBeforeLifted") | LayerMask.GetMask("BoxAfterLifted") | LayerMask.GetMask("Ground") | LayerMask.GetMask("MovingPlatform") | LayerMask.GetMask("SpikeHazard"));

            Debug.DrawLine(rb2D.position - boxCollider.size * 0.5f * transform.localScale.x, rb2D.position + boxCollider.size * 0.5f * transform.localScale.x);



            if (frontRayCastHitResults.Length != 0)
            {
                if (isBatDashButtonPressed)
                {
                    Debug.Log("collided to box mid bat dash!");
                    collidedMidBatDash = true;
                }



                foreach (RaycastHit2D result in frontRayCastHitResults)
                {
                    if (result.collider.gameObject.layer == LayerMask.NameToLayer("BoxBeforeLifted"))
                    {
                        Debug.DrawLine(rb2D.position - boxCollider.size * 0.5f * transform.localScale.x, rb2D.position + boxCollider.size * 0.5f * transform.localScale.x, Color.red);
                        Debug.Log("There is a box in front");
                        boxAtFront = result.collider.gameObject;

                        // remove/add box pos.x freeze, depending whether player is pressing horizontal input or otherwise
                        if (!Mathf.Approximately(horizontalInput, 0f))
                        {
                            pushingObjectTimer += Time.fixedDeltaTime;

                            if (pushingObjectTimer > pushDelay)
                            {
                                Debug.Log("Removing box's x position freeze in front");
                                boxAtFront.GetComponent<Rigidbody2D>().constraints &= ~RigidbodyConstraints2D.FreezePositionX;
                            }
                        }
                        else
                        {
                            pushingObjectTimer = 0f;
                            boxAtFront.GetComponent<Rigidbody2D>().constraints |= RigidbodyConstraints2D.FreezePositionX;
                        }
                    }
                    
                }
            } else
            {
                pushingObjectTimer = 0f;

                // Reset box pos.x freeze, if player stopped vs a box at the front
                if (boxAtFront)
                {
                    if (boxAtFront.layer == LayerMask.NameToLayer("BoxBeforeLifted"))
                    {
                        // Unlike the minion, only the x freeze is OR'ed back; other constraints
                        // are left as they were.
                        boxAtFront.GetComponent<Rigidbody2D>().constraints |= RigidbodyConstraints2D.FreezePositionX;
                    }
                    boxAtFront = null;
                }
            }


            // jump input sequence
            if (isJumpButtonPressed)
            {
                if (!isJumpSoundPlaying)
                {
                    SFXManager.instance.PlayOneShotRandomizedPitchJump("jump");
                    isJumpSoundPlaying = true;
                }

                isJumpButtonPressed = false;

                // to prevent the player from jumping multiple times in succession in the air to fly
                isOnGround = false;

                startJumpDelayTimer = true;

                rb2D.AddForce(new Vector2(0f, jumpForce), ForceMode2D.Impulse);
            }

            // bat dash input sequence
            if (isBatDashButtonPressed)
            {

                // Plays the dash sound once per dash; isDashSoundPlaying is cleared when the dash
                // ends.
                if (isBatDashInCooldown && !isDashSoundPlaying)
                {
                    SFXManager.instance.PlayOneShot("dash");
                    isDashSoundPlaying = true;
                }

                anmtr.SetBool("isBatDashing", true);
                

                // Gravity is off for the whole dash, so the path stays horizontal.
                rb2D.gravityScale = 0f;

                isBatDashInCooldown = true;

                isBatDashAllowed = false;

                batDashTimer = 0f;

                // While tagged "Bat", the player no longer matches MinionController's "Character"
                // trigger test, so dashing through a minion does not bite it.
                transform.gameObject.tag = "Bat";


                if (isFacingRight)
                {
                    rb2D.MovePosition(rb2D.position + batDashVelocity * Time.fixedDeltaTime);


                } else
                {
                    rb2D.MovePosition(rb2D.position - batDashVelocity * Time.fixedDeltaTime);
                }


                // Ends the dash once the straight-line distance from the start point reaches
                // totalBatDashDistance, or on a front-cast hit during the dash.
                if ((positionBeforeBatDash - rb2D.position).magnitude >= totalBatDashDistance || collidedMidBatDash == true)
                {
                    anmtr.SetBool("isBatDashing", false);
   

                    // Gravity is set back to a fixed 6 rather than to whatever it was before the
                    // dash.
                    rb2D.gravityScale = 6f;

                    isBatDashButtonPressed = false;

                    isDashSoundPlaying = false;

                    collidedMidBatDash = false;

                    transform.gameObject.tag = "Character";
                }
                

                

            }
        }

        if (startJumpDelayTimer)
        {
            jumpDelayTimer += Time.deltaTime;
            if (jumpDelayTimer < jumpDelay)
            {
                isNoLongerInJumpDelay = false;
            } else
            {
                startJumpDelayTimer = false;
                jumpDelayTimer = 0f;
                isNoLongerInJumpDelay = true;
            }
        }

        if (rb2D.velocity.y > 0 && !isOnGround)
        {
            anmtr.SetBool("isJumpingRise", true);
            anmtr.SetBool("isJumpingFall", false);
        } else if (rb2D.velocity.y < 0 && !isOnGround)
        {
            anmtr.SetBool("isJumpingFall", true);
            anmtr.SetBool("isJumpingRise", false);
        }
        

        wasOnGroundLastFrame = isOnGround;
    }

    private void Flip()
    {
        // Facing is locked during a dash, so the MovePosition direction cannot reverse midway.
        if (isBatDashButtonPressed) return;

        if ((isFacingRight && horizontalInput < 0f) || (!isFacingRight && horizontalInput > 0f))
        {
            Vector3 newScale = transform.localScale;
            isFacingRight = !isFacingRight;
            newScale.x *= -1;
            transform.localScale = newScale;
        }
    }


    /// <summary>
    /// Keeps the player frozen for 1.5 s during the spawn animation, then leaves an open coffin at
    /// the player's position and shifts the player right on x.
    /// </summary>
    private IEnumerator PlaySpawnAnimation()
    {
        isAlive = false;
        anmtr.SetBool("isSpawning", true);

        yield return new WaitForSeconds(1.5f);
        isAlive = true;


        anmtr.SetBool("isSpawning", false);

        GameObject tempOpenCoffin;

        tempOpenCoffin = Instantiate(openCoffinPrefab);
        // Parenting, zeroing the local position and unparenting puts the coffin at the player's
        // world position without it following the player afterwards.
        tempOpenCoffin.transform.parent = transform;
        tempOpenCoffin.transform.localPosition = new Vector3(0f, 0f, 0f);
        tempOpenCoffin.transform.parent = null;

        transform.position += new Vector3(0.385f, 0f, 0f);
        rb2D.position += new Vector2(0.385f, 0f);
    }

    /// <summary>
    /// Leaves an open coffin at the player's position after 1.4 s, while the spawn freeze is still
    /// in effect.
    /// </summary>
    private IEnumerator SpawnCoffin()
    {
        yield return new WaitForSeconds(1.4f);

        GameObject tempOpenCoffin;

        tempOpenCoffin = Instantiate(openCoffinPrefab);
        tempOpenCoffin.transform.parent = transform;
        tempOpenCoffin.transform.localPosition = new Vector3(0f, 0f, 0f);
        tempOpenCoffin.transform.parent = null;
    }

    private IEnumerator PlayTooIdleAnimation()
    {
        anmtr.SetBool("isIdlingTooLong", true);

        // to prevent repeated calls to this method
        yield return new WaitForSeconds(2f);
        // Once the timer drops below the threshold, Update clears isIdlingTooLong on its next
        // frame.
        tooIdleTimer = 0;
    }
}
