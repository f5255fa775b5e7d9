/*
 * Runs one selectable minion in a 2D Unity scene. Update copies joystick input into
 * horizontalInput and handles facing and walk animation. FixedUpdate turns that input into force,
 * checks for ground with a downward box cast, runs the coyote-time and jump-delay timers, and
 * looks for crates ahead of the minion. The button handlers only set flags or start coroutines, so
 * a jump impulse is applied on the next selected FixedUpdate. LiftBox parents a crate to the
 * minion and enlarges its collider, and DropBox undoes that. When a "Character"-tagged collider
 * stays in its trigger, TransformIntoAlly freezes that player for the bite and then makes the
 * minion an ally.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class MinionController : MonoBehaviour
{
    /// <summary>
    /// Written in Update only while selected. FixedUpdate and Flip read it, and its sign decides
    /// which way the minion faces.
    /// </summary>
    private float horizontalInput;

    public Joystick jsMovement;

    /// <summary>
    /// Gates input, movement, crate scanning and both button handlers. An unselected minion still
    /// runs its ground check and fall animation.
    /// </summary>
    public bool isSelected;

    [SerializeField]
    private float jumpForce = 256f;

    [SerializeField]
    private bool isFacingRight = true;

    public float thrust = 700f;

    public float maxHorizontalVelocity = 6.1f;

    /// <summary>
    /// Set by ButtonClickJump, then consumed and cleared by the next selected FixedUpdate.
    /// </summary>
    private bool isJumpButtonPressed;

    [HideInInspector]
    public bool isOnGround;

    /// <summary>
    /// Seconds after a jump during which ButtonClickJump ignores presses.
    /// </summary>
    public float jumpDelay = 0.45f;

    private float jumpDelayTimer;

    private bool isNoLongerInJumpDelay = true;

    private bool startJumpDelayTimer;

    /// <summary>
    /// Seconds after leaving the ground during which a jump is still accepted.
    /// </summary>
    public float coyoteJumpAllowedTime = 0.14f;

    private float coyoteJumpTimer;

    [HideInInspector]
    public bool isCoyoteJumpAllowed;

    /// <summary>
    /// Saved at the end of each FixedUpdate. If it is true on an airborne step, the minion has just
    /// left the ground, which opens the coyote window.
    /// </summary>
    private bool wasOnGroundLastFrame;

    public Transform groundCheck;

    /// <summary>
    /// Start ORs these masks into groundLayerMask, which the ground, ceiling and drop-area queries
    /// then use.
    /// </summary>
    public LayerMask[] groundLayer;

    /// <summary>
    /// False makes Update, FixedUpdate and both button handlers return early. LiftBox, DropBox,
    /// StopAllMovement and RespawnComplete toggle it.
    /// </summary>
    [HideInInspector]
    public bool isAlive = true;

    /// <summary>
    /// LiftBox copies its localPosition onto the lifted crate, and the ceiling-clearance overlap is
    /// centred on its world position.
    /// </summary>
    public Transform holdingBoxCenterPos;

    /// <summary>
    /// DropBox moves the crate here, and the drop-obstacle overlap is centred on it.
    /// </summary>
    public Transform dropBoxCenterPos;

    /// <summary>
    /// Computed in FixedUpdate whenever a crate is ahead; ButtonClickAbility reads it to refuse a
    /// lift.
    /// </summary>
    public bool isCeilingTooLowToLiftBox;

    /// <summary>
    /// Recomputed each selected FixedUpdate while a MoveableBox is parented to the minion;
    /// ButtonClickAbility reads it to refuse a drop.
    /// </summary>
    public bool isObstacleInFrontToDropBox;

    public bool isAlly;

    /// <summary>
    /// OnTriggerStay2D keeps starting TransformIntoAlly every physics step until isAlly becomes
    /// true 0.8 s later, so this flag keeps the bite sound to a single play.
    /// </summary>
    private bool haveConvertToAllySoundsAlreadyPlayed = false;

    /// <summary>
    /// Cleared on landing, so only one jump sound plays per airborne stretch.
    /// </summary>
    private bool isJumpSoundPlaying = false;

    private Rigidbody2D rb2D;

    private BoxCollider2D boxCollider;

    private Animator anmtr;

    /// <summary>
    /// Unit base size for the probe boxes. It is scaled to 0.4 by 0.7 for the ceiling check and 0.7
    /// by 0.5 for the drop check.
    /// </summary>
    private Vector3 hardCodedBoxColliderSize = new Vector3(1f, 1f, 0f);

    private RaycastHit2D[] frontRayCastHitResults;

    /// <summary>
    /// The crate ahead with the smallest vertical offset. It is cleared when the front cast finds
    /// nothing, and LiftBox acts on it.
    /// </summary>
    [HideInInspector]
    public GameObject boxAtFront;

    /// <summary>
    /// Seconds of continuous horizontal input against a crate before its x freeze is lifted so it
    /// can be pushed.
    /// </summary>
    public float pushDelay = .5f;

    private float pushingObjectTimer;

    public UnityEvent OnMinionDeath;

    /// <summary>
    /// Captured in Start so DropBox can undo LiftBox's enlargement. The ground cast also uses it,
    /// so carrying a crate does not widen ground detection.
    /// </summary>
    [HideInInspector]
    public Vector2 originalBoxCollider2DSize;

    [HideInInspector]
    public Vector2 originalBoxCollider2DOffset;

    /// <summary>
    /// Combined bitmask of groundLayer. LayerMask converts to int implicitly, which is why the OR
    /// works on the array elements.
    /// </summary>
    private int groundLayerMask;

    // Start is called before the first frame update
    void Start()
    {
        rb2D = GetComponent<Rigidbody2D>();

        boxCollider = GetComponent<BoxCollider2D>();

        anmtr = GetComponent<Animator>();

        // Must be read before any LiftBox changes the collider; otherwise the values DropBox
        // restores would already be enlarged.
        originalBoxCollider2DSize = boxCollider.size;

        originalBoxCollider2DOffset = boxCollider.offset;

        // For example, entries for layers 8 and 9 give 256 | 512 = 768.
        for (int i = 0; i < groundLayer.Length; i++)
        {
            groundLayerMask = groundLayerMask | groundLayer[i];
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!isAlive) return;
        if (isSelected)
        {
            horizontalInput = jsMovement.thrust;

            Flip();

            // Approximately treats tiny joystick values as zero, so tiny drift does not start the
            // walk animation.
            if (!Mathf.Approximately(horizontalInput, 0f))
            {
                anmtr.SetBool("isWalking", true);
            }
            else
            {
                anmtr.SetBool("isWalking", false);
            }
        }
    }

    /// <summary>
    /// Flags both animators and freezes the biting player by clearing its PlayerController.isAlive
    /// for 0.8 s. It then marks the minion as an ally and disables the first trigger BoxCollider2D
    /// found on the minion or its children, so the minion stops sensing the character.
    /// </summary>
    private IEnumerator TransformIntoAlly(Animator vampireAnimator)
    {
        anmtr.SetBool("isBeingBit", true);
        vampireAnimator.SetBool("isBiting", true);
        vampireAnimator.GetComponent<PlayerController>().isAlive = false;
        
        if (!haveConvertToAllySoundsAlreadyPlayed)
        {
            SFXManager.instance.PlayOneShot("bite");
            haveConvertToAllySoundsAlreadyPlayed = true;
        }
        
        yield return new WaitForSeconds(.8f);

        vampireAnimator.GetComponent<PlayerController>().isAlive = true;
        isAlly = true;
        vampireAnimator.SetBool("isBiting", false);
        anmtr.SetBool("isBeingBit", false);
        anmtr.SetBool("isBit", true);

        BoxCollider2D[] colliders = GetComponentsInChildren<BoxCollider2D>();
        // Only the first trigger collider found is disabled; the break skips any others.
        foreach (BoxCollider2D collider in colliders)
        {
            if (collider.isTrigger)
            {
                collider.enabled = false;
                break;
            }
        }

    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        // The isAlly test stops conversion once it has finished. A dashing player is tagged "Bat",
        // so it does not match here.
        if (collision.CompareTag("Character") && !isAlly)
        {
            Animator vampireAnimator = collision.gameObject.GetComponent<Animator>();
            StartCoroutine(TransformIntoAlly(vampireAnimator));
        }
    }

    /// <summary>
    /// Accepts a press only while selected, outside the jump delay, and either grounded or inside
    /// the coyote window. It just records the press.
    /// </summary>
    public void ButtonClickJump()
    {
        if (!isAlive) return;

        if (isSelected)
        {
            if (isOnGround || isCoyoteJumpAllowed)
            {
                if (isNoLongerInJumpDelay)
                {
                    isJumpButtonPressed = true;
                }
            }
        }
    }

    /// <summary>
    /// Reverses LiftBox. The crate goes back to the BoxBeforeLifted layer with x and rotation
    /// frozen, is placed at dropBoxCenterPos and unparented. The minion's collider is restored and
    /// the minion is frozen for 0.333 s while the drop animation plays.
    /// </summary>
    private IEnumerator DropBox(Transform moveableBoxTransform)
    {
        anmtr.SetBool("isDroppingBox", true);

        isAlive = false;
        moveableBoxTransform.GetComponent<SpriteRenderer>().enabled = false;

        // Re-freezing x keeps the dropped crate in place until the pushing logic in FixedUpdate
        // unfreezes it.
        moveableBoxTransform.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionX
            | RigidbodyConstraints2D.FreezeRotation;

        moveableBoxTransform.GetComponent<Rigidbody2D>().isKinematic = false;
        // Returning the crate to this layer makes the front box cast find it again.
        moveableBoxTransform.gameObject.layer = LayerMask.NameToLayer("BoxBeforeLifted");
        moveableBoxTransform.position = dropBoxCenterPos.position;
        // Both the Transform and the Rigidbody2D positions are set, so the physics body matches
        // the new spot right away.
        moveableBoxTransform.gameObject.GetComponent<Rigidbody2D>().position = dropBoxCenterPos.position;
        moveableBoxTransform.SetParent(null);
        anmtr.SetBool("isBoxOnTop", false);

        boxCollider.offset = originalBoxCollider2DOffset;
        boxCollider.size = originalBoxCollider2DSize;

        yield return new WaitForSeconds(.333f);
        anmtr.SetBool("isDroppingBox", false);         
        isAlive = true;
        moveableBoxTransform.GetComponent<SpriteRenderer>().enabled = true;
    }

    /// <summary>
    /// Picks up boxAtFront. The crate's x freeze is cleared, it is parented to the minion at
    /// holdingBoxCenterPos and made kinematic, and it moves to the BoxAfterLifted layer so the
    /// front cast no longer finds it. The minion's collider grows upward to cover the crate, and
    /// the minion is frozen for 0.333 s.
    /// </summary>
    private IEnumerator LiftBox()
    {

        anmtr.SetBool("isLiftingBox", true);

        isAlive = false;
        boxAtFront.GetComponent<SpriteRenderer>().enabled = false;
        Rigidbody2D curBoxRb2d = boxAtFront.GetComponent<Rigidbody2D>();
        curBoxRb2d.constraints &= ~RigidbodyConstraints2D.FreezePositionX;
        // The offset is added to rather than assigned, which is why DropBox restores the saved
        // original instead of subtracting.
        boxCollider.offset += new Vector2(0.2f, 1.6f);
        boxCollider.size = new Vector2(2.35f, 6.3f);
        boxAtFront.transform.SetParent(transform);
        boxAtFront.transform.localPosition = holdingBoxCenterPos.localPosition;
        // Kinematic, so gravity and collisions no longer push the crate away from the minion while
        // it is parented.
        curBoxRb2d.isKinematic = true;
        boxAtFront.layer = LayerMask.NameToLayer("BoxAfterLifted");
        SFXManager.instance.PlayOneShotRandomizedPitch("liftcrate");
        anmtr.SetBool("isBoxOnTop", true);

        yield return new WaitForSeconds(.333f);
        anmtr.SetBool("isLiftingBox", false);
        isAlive = true;
        boxAtFront.GetComponent<SpriteRenderer>().enabled = true;

    }

    /// <summary>
    /// Drop takes priority over lift: a crate found among the children is dropped and the method
    /// returns, so one press never does both. A minion still holding a crate lifts no other.
    /// </summary>
    public void ButtonClickAbility()
    {
        if (!isAlive) return;

        if (isSelected)
        {
            // GetComponentsInChildren also returns the minion's own Transform, so its tag is
            // tested too.
            Transform[] childTransforms = GetComponentsInChildren<Transform>();

            if (!isObstacleInFrontToDropBox)
            {
                foreach (Transform t in childTransforms)
                {
                    if (t.CompareTag("MoveableBox"))
                    {
                        Debug.Log("Unparenting Moveable box!");
                        StartCoroutine(DropBox(t));
                        return; // can't lift + drop box at the same time, so this suffices
                    }
                }
            }

            // The GetComponentInChildren check stops a second lift while a crate is already
            // parented here.
            if (boxAtFront && !isCeilingTooLowToLiftBox && !transform.GetComponentInChildren<MoveableBox>())
            {
                StartCoroutine(LiftBox());
            }
        }
    }

    private void FixedUpdate()
    {
        if (!isAlive) return;

        // Uses the saved collider size scaled by localScale. Abs on x is needed because Flip makes
        // scale.x negative. The cast probes 0.2 units down.
        RaycastHit2D hit = Physics2D.BoxCast(rb2D.position, 
                            new Vector2(originalBoxCollider2DSize.x * Mathf.Abs(transform.localScale.x),
                                        originalBoxCollider2DSize.y * transform.localScale.y), 
                            0f, 
                            Vector2.down, 
                            0.2f, 
                            groundLayerMask);

        isOnGround = (hit.collider != null);

        if (isOnGround)
        {
            anmtr.SetBool("isJumpingRise", false);
            anmtr.SetBool("isJumpingFall", false);
            isJumpSoundPlaying = false;
            coyoteJumpTimer = 0f;
        }
        else
        {
            // Trace at a 0.02 s step. The first airborne step opens the window and the timer
            // reaches 0.02; each step adds 0.02 until it reaches 0.16. The following step sees
            // 0.16 > 0.14, resets the timer and closes the window, so about eight airborne steps
            // still accept a jump.
            if (wasOnGroundLastFrame)
            {
                isCoyoteJumpAllowed = true;
            }
            else if (coyoteJumpTimer > coyoteJumpAllowedTime)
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
            // The force is added first and horizontal speed is clamped afterwards, so thrust sets
            // acceleration and maxHorizontalVelocity caps speed.
            rb2D.AddForce(new Vector2(horizontalInput * thrust, 0f));

            if (rb2D.velocity.x > maxHorizontalVelocity)
            {
                rb2D.velocity = new Vector2(maxHorizontalVelocity, rb2D.velocity.y);
            }
            else if (rb2D.velocity.x < -maxHorizontalVelocity)
            {
                rb2D.velocity = new Vector2(-maxHorizontalVelocity, rb2D.velocity.y);
            }

            // for box interaction - raycast detect box in front
            frontRayCastHitResults = Physics2D.BoxCastAll(rb2D.position + new Vector2(0.1f * transform.localScale.x, 0f), 
                                                          new Vector2(boxCollider.size.x * Mathf.Abs(transform.localScale.x),
                                                                    boxCollider.size.y * transform.localScale.y), 0f, new Vector2(1f, 0f) * transform.localScale.x,
                                                        0.1f, 
                                                        LayerMask.GetMask("BoxBeforeLifted"));

            if (frontRayCastHitResults.Length != 0)
            {
                Debug.Log(frontRayCastHitResults.Length.ToString() + " objects in front of the minion");
                // Ground-layer geometry at the holding position means there is no room overhead,
                // so ButtonClickAbility will refuse to lift.
                if (Physics2D.OverlapBox(holdingBoxCenterPos.position, new Vector2(hardCodedBoxColliderSize.x * 0.4f, hardCodedBoxColliderSize.y * 0.7f), 0f, groundLayerMask))
                {
                    isCeilingTooLowToLiftBox = true;
                }
                else
                {
                    isCeilingTooLowToLiftBox = false;
                }

                // Starts at 64 as an upper bound. For example, crates at vertical offsets 1.2 and
                // 0.1 leave the one at 0.1 as boxAtFront.
                float closestDistance = 64f;

                foreach (RaycastHit2D result in frontRayCastHitResults)
                {

                    if (result.collider.gameObject.layer == LayerMask.NameToLayer("BoxBeforeLifted"))
                    {
                        Debug.Log("There is a box in front");

                        if (Mathf.Abs(result.collider.gameObject.transform.position.y - transform.position.y) < closestDistance)
                        {
                            boxAtFront = result.collider.gameObject;
                            closestDistance = Mathf.Abs(result.collider.gameObject.transform.position.y - transform.position.y);
                        }
                    }
                }

                // remove/add box pos.x freeze, depending whether player is pressing horizontal input or otherwise
                if (boxAtFront)
                {
                    // With pushDelay 0.5 and a 0.02 s step, input held against the crate for about
                    // 26 steps unfreezes its x. Releasing the input refreezes it at once and
                    // resets the count.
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
            else
            {
                pushingObjectTimer = 0f;

                // Nothing ahead: the last crate gets its x and rotation freeze back unless it has
                // been lifted since, in which case its layer has changed. Then it is forgotten.
                if (boxAtFront)
                {
                    if (boxAtFront.layer == LayerMask.NameToLayer("BoxBeforeLifted"))
                    {
                        boxAtFront.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionX
                            | RigidbodyConstraints2D.FreezeRotation;
                    }
                    boxAtFront = null;
                }
            }

            // descriminate moveable box against ground hit
            if (transform.GetComponentInChildren<MoveableBox>())
            {
                // Checks whether ground-layer geometry occupies the spot where a dropped crate
                // would land.
                Collider2D isObstacleInFrontToDropBoxResult = Physics2D.OverlapBox(
                    dropBoxCenterPos.position,
                    new Vector2(hardCodedBoxColliderSize.x * 0.7f, hardCodedBoxColliderSize.y * 0.5f), 
                    0f,
                    groundLayerMask);

                if (isObstacleInFrontToDropBoxResult)
                {
                    Debug.Log("There's an obstacle in front!: " + isObstacleInFrontToDropBoxResult.gameObject);
                    isObstacleInFrontToDropBox = true;

                    // GetComponentInParent also checks the hit object itself, so a collider
                    // belonging to this minion or its children does not count as an obstacle.
                    if (isObstacleInFrontToDropBoxResult.gameObject.GetComponentInParent<MinionController>() == this)
                    {
                        Debug.Log("But the obstacle is actually myself");
                        isObstacleInFrontToDropBox = false;
                    }
                    
                } else
                {
                    /* Otherwise, check about player's direction  */
                    Collider2D isObstacleInFrontToDropBoxResult2 = Physics2D.OverlapBox(
                                                                    dropBoxCenterPos.position,
                                                                    hardCodedBoxColliderSize * 0.7f,
                                                                    0f,
                                                                    LayerMask.GetMask("Character"));

                    if (isObstacleInFrontToDropBoxResult2)
                    {
                        // see if the player is similarly lined up with box
                        if (transform.localScale.x * isObstacleInFrontToDropBoxResult2.gameObject.transform.localScale.x > 0)
                        {
                            isObstacleInFrontToDropBox = isObstacleInFrontToDropBoxResult2.gameObject.GetComponent<PlayerController>().isGroundLayerObjectAtFront;
                        } else
                        {
                            isObstacleInFrontToDropBox = isObstacleInFrontToDropBoxResult2.gameObject.GetComponent<PlayerController>().isGroundLayerObjectAtBack;
                        }
                    }
                    else
                    {
                        isObstacleInFrontToDropBox = false;
                    }
                }

            }

            //---------------
            // box interaction ended
            //---------------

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

                // Starts the jump delay; ButtonClickJump refuses presses until the delay below
                // finishes.
                startJumpDelayTimer = true;

                rb2D.AddForce(new Vector2(0f, jumpForce), ForceMode2D.Impulse);
            }
        }

        // Inside FixedUpdate, Time.deltaTime returns the fixed step. With jumpDelay 0.45 at 0.02
        // s, the delay lasts about 23 steps.
        if (startJumpDelayTimer)
        {
            jumpDelayTimer += Time.deltaTime;
            if (jumpDelayTimer < jumpDelay)
            {
                isNoLongerInJumpDelay = false;
            }
            else
            {
                startJumpDelayTimer = false;
                jumpDelayTimer = 0f;
                isNoLongerInJumpDelay = true;
            }
        }

        // A vertical speed of exactly 0 in the air leaves the previous rise or fall flags
        // unchanged.
        if (rb2D.velocity.y > 0f && !isOnGround)
        {
            anmtr.SetBool("isJumpingRise", true);
            anmtr.SetBool("isJumpingFall", false);
        }
        else if (rb2D.velocity.y < 0f && !isOnGround)
        {
            anmtr.SetBool("isJumpingFall", true);
            anmtr.SetBool("isJumpingRise", false);
        }

        wasOnGroundLastFrame = isOnGround;
    }

    /// <summary>
    /// Mirrors the minion by negating localScale.x, which also moves children such as
    /// dropBoxCenterPos to the other side. Zero input keeps the current facing.
    /// </summary>
    private void Flip()
    {
        if ((isFacingRight && horizontalInput < 0f) || (!isFacingRight && horizontalInput > 0f))
        {
            Vector3 newScale = transform.localScale;
            isFacingRight = !isFacingRight;
            newScale.x *= -1;
            transform.localScale = newScale;
        }
    }

    /// <summary>
    /// Only clears isAlive. The Rigidbody2D keeps simulating, so the minion can still fall, but it
    /// gets no input forces.
    /// </summary>
    public void StopAllMovement()
    {
        isAlive = false;
    }

    public void RespawnComplete()
    {
        isAlive = true;
    }

}
