/*
 * Drives the player from keyboard input: Update moves and flips the sprite unless an evade, heavy
 * attack or interaction is running, starts the Evade coroutine on Space, and feeds the animator.
 * Movement writes the Rigidbody2D velocity and remembers the last facing in savedHorizontal and
 * savedVertical, which Evade falls back on when no direction is held.
 */
using System.Collections;
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    #region Variables
    public PlayerStats stats;

    public Rigidbody2D rb;
    public GameObject spriteHolder;
    public Animator animator;

    public float horizontal;
    public float vertical;

    private float savedHorizontal;
    private float savedVertical;

    private bool isMoving;
    private bool isRunning;
    #endregion

    #region Update
    private void Update()
    {
        // While any of these flags is set, velocity is left to Evade, PlayerAttacks.HeavyAttack or
        // PlayerInteractor, and the axes keep their last values.
        if (stats.isEvading == false && stats.isPerformingHeavyAttack == false && stats.isInteracting == false)
        {
            Movement();
            Rotation();
        }

        // Player Dash Input
        if (Input.GetKeyDown(KeyCode.Space) && stats.readyToEvade == true && stats.isPerformingHeavyAttack == false && stats.isInteracting == false && isMoving && isRunning)
        {
            // A dash needs the player both moving and running, so outside town Shift must be up
            // and in town it must be held.
            StartCoroutine(Evade());
        }

        AnimationsUpdate();
    }
    #endregion

    // Player movement
    #region Movement
    private void Movement()
    {
        // Player movement (Horizontal-Vertical axis)
        // DASH Input Buffer
        if (stats.isEvading == false)
        {
            horizontal = Input.GetAxisRaw("Horizontal");
            vertical = Input.GetAxisRaw("Vertical");
        }

        // Run
        if (stats.inTown == true)
        {
            if (Input.GetKey(KeyCode.LeftShift))
            {
                isRunning = true;
            }
            else if (!Input.GetKey(KeyCode.LeftShift))
            {
                isRunning = false;
            }
        }

        // Outside town Shift is inverted: running is the default and holding Shift walks.
        if (stats.inTown == false)
        {
            if (Input.GetKey(KeyCode.LeftShift))
            {
                isRunning = false;
            }
            else if (!Input.GetKey(KeyCode.LeftShift))
            {
                isRunning = true;
            }
        }

        if (isRunning)
        {
            // normalized keeps diagonals at straight-line speed. Example: currentMoveSpeed 2 gives
            // 2 units per second walking and 6 running.
            rb.linearVelocity = new Vector2(horizontal, vertical).normalized * stats.currentMoveSpeed * 3;
        }
        else
        {
            rb.linearVelocity = new Vector2(horizontal, vertical).normalized * stats.currentMoveSpeed;
        }

        // The saved pair keeps the last direction held: moving purely sideways clears
        // savedVertical and purely up or down clears savedHorizontal, while a diagonal keeps both.
        if (vertical != 0)
        {
            savedVertical = vertical;
        }
        else if (horizontal != 0)
        {
            savedVertical = 0;
        }

        if (horizontal != 0)
        {
            savedHorizontal = horizontal;
        }
        else if (vertical != 0)
        {
            savedHorizontal = 0;
        }
    }
    #endregion

    #region Evade
    // Dash coroutine
    private IEnumerator Evade()
    {
        stats.isEvading = true;
        stats.readyToEvade = false;
        stats.elapsedEvadeTime = 0;
        YieldInstruction evade = new();

        // Disables player attack triggers
        gameObject.transform.Find("Hitbox").gameObject.SetActive(false);

        // The dash starts at speed 8 and loses 2.5 times its speed per second; at 60 frames per
        // second that is about 4% a frame, near 4.8 after 0.2 s.
        stats.evadeMoveSpeed = 8;

        while (stats.elapsedEvadeTime < stats.evadeCooldown)
        {
            yield return evade;
            stats.elapsedEvadeTime += Time.deltaTime;

            // Dash slow down
            stats.evadeMoveSpeed -= Time.deltaTime * stats.evadeMoveSpeed * 2.5f;

            // horizontal and vertical are not re-read while evading, so the dash keeps the input
            // held when it began, falling back to the saved facing when none was held.
            if (stats.elapsedEvadeTime < stats.evadeTime)
            {
                // Override normal player movement when dashing
                if (horizontal != 0 || vertical != 0)
                {
                    rb.linearVelocity = new Vector2(horizontal, vertical).normalized * stats.evadeMoveSpeed;
                }
                else if (savedHorizontal != 0)
                {
                    rb.linearVelocity = new Vector2(savedHorizontal, 0).normalized * stats.evadeMoveSpeed;
                }
                else if (savedVertical != 0)
                {
                    rb.linearVelocity = new Vector2(0, savedVertical).normalized * stats.evadeMoveSpeed;
                }
            }

            // Enables player attack triggers after dash
            if (stats.elapsedEvadeTime > stats.evadeTime)
            {
                gameObject.transform.Find("Hitbox").gameObject.SetActive(true);
                // From here until evadeCooldown passes, Update resumes normal movement while
                // readyToEvade stays false.
                stats.isEvading = false;
            }

            // Dash cooldown
            if (stats.elapsedEvadeTime > stats.evadeCooldown)
            {
                stats.readyToEvade = true;
                break;
            }
        }
    }
    #endregion

    // Player rotation
    #region Rotation
    // Change direction based on horizontal axis change
    private void Rotation()
    {
        // The ±0.01 dead zone leaves the last facing in place when no horizontal key is held.
        if (horizontal > 0.01)
        {
            spriteHolder.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else if (horizontal < -0.01)
        {
            spriteHolder.transform.localScale = new Vector3(-1f, 1f, 1f);
        }
    }
    #endregion

    #region Animation
    private void AnimationsUpdate()
    {
        #region Walking Rotation
        // Rotation check
        if (stats.isPerformingHeavyAttack)
        {
            horizontal = 0;
            vertical = 0;
        }

        // isMoving follows the actual velocity, so a dash or any other push counts as moving, and
        // zero velocity also clears isRunning, which blocks a dash from standing still.
        if (rb.linearVelocity.x != 0 || rb.linearVelocity.y != 0)
        {
            isMoving = true;

            // Shift runs only in town; outside town it walks, as Movement sets it.
            if (Input.GetKey(KeyCode.LeftShift) && stats.inTown)
            {
                isRunning = true;
            }
            if (Input.GetKeyUp(KeyCode.LeftShift) && stats.inTown)
            {
                isRunning = false;
            }
        }
        if (rb.linearVelocity.x == 0 && rb.linearVelocity.y == 0)
        {
            isMoving = false;
            isRunning = false;
        }
        #endregion

        animator.SetBool("isMoving", isMoving);
        animator.SetBool("isRunning", isRunning);
        animator.SetBool("isEvading", stats.isEvading);
    }
    #endregion
}
