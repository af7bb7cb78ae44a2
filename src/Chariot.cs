/*
 * Runs a rideable cart along Rail colliders on layer 29. When a Player enters chariotZone, the
 * cart parents the player, disables the carts in chariotsToDestroyOnActive and starts taking
 * input. FixedUpdate raycasts down to find the rail below and, while airborne, seats the rail's
 * dummy at the nearest point. LateUpdate integrates vertical motion, drives speed from input,
 * measures velocity from actual movement, aligns rotation with the dummy and updates sounds. Die
 * releases the player, explodes the pieces, has SpawnChariot respawn listed carts and deactivates
 * the object; OnEnable restores the start state.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Chariot : MonoBehaviour
{
    /// <summary>
    /// Its trigger-enter event is hooked in Awake; a Player entering boards the cart.
    /// </summary>
    public DummyManager chariotZone;
    public Rail currentRail;
    /// <summary>
    /// Input lerps the target speed between these: full left gives minSpeed, none gives normalSpeed
    /// and full right gives maxSpeed.
    /// </summary>
    public float minSpeed;
    public float normalSpeed;
    public float maxSpeed;

    public float jumpSpeed = 10;
    public float angleVariation = 10;
    public float gravity = 10;

    /// <summary>
    /// Set when the player boards and cleared by Die; without it the cart only falls under gravity.
    /// </summary>
    public bool isActive = false;
    /// <summary>
    /// Horizontal speed driven by input and fed to the rail dummy; kept while airborne.
    /// </summary>
    float currentSpeed;

    PlayerManager player;
    InputManager _inputs;
    Rigidbody2D rb;

    /// <summary>
    /// Measured velocity from the position change in each LateUpdate; its y also carries gravity
    /// and jump integration between frames.
    /// </summary>
    public Vector2 speed = Vector2.zero;
    Vector3 lastPosition;
    public Transform posDummy;
    public bool grounded;
    public bool useGravity;
    bool wasGroundedLastFrame;
    public Transform backWheel;
    public Transform frontWheel;

    /// <summary>
    /// Set by a ground collision; blocks the move and zeroes speed for one LateUpdate, then clears.
    /// </summary>
    bool stopThisFrame = false;

    /// <summary>
    /// Start adds this cart, so Die also schedules its own respawn.
    /// </summary>
    public List<Chariot> chariotsToRespawnOnDestroy = new List<Chariot>();
    public List<Chariot> chariotsToDestroyOnActive = new List<Chariot>();
    [Range(0f, 1f)]
    public float rotationAlpha = 0.6f;

    bool isAlive = true;

    public GameObject explosion;
    public Transform explosionPosition;

    public AnimationCurve angleSpeedCurve;

    /// <summary>
    /// Time the cart last left the ground; a landing more than a second later snaps the rotation
    /// instead of easing it.
    /// </summary>
    private float lastTimeGrounded;

    private Vector3 startPosition;
    private Quaternion startRotation;

    private ExplodePiece[] pieces;

    public AudioSource landSound;
    public AudioSource rollSound;
    public AudioSource brakeSound;

    /// <summary>
    /// Inspector volumes captured in Start; the sources start muted and are scaled up to these.
    /// </summary>
    private float rollStartVolume;
    private float brakeStartVolume;
    private float landStartVolume;

    public ParticlePlayer breakParticles;
    public ParticlePlayer LandParticles;

    int kn;
    Vector3 tangent;
    float alpha;

    private bool physicsMove;

    private bool cancelSpeed;

    /// <summary>
    /// The start transform is captured here, before any movement, for OnEnable and OnDisable to
    /// restore.
    /// </summary>
    void Awake()
    {
        if (chariotZone)
        {
            chariotZone.onTriggerEnterEvent += OnPlayerEnter;
        }
        startRotation = transform.rotation;
        startPosition = transform.position;
        lastPosition = transform.position;
    }

    void Start()
    {
        // Includes inactive children, so pieces are found even when disabled.
        pieces = GetComponentsInChildren<ExplodePiece>(true);
        rb = GetComponent<Rigidbody2D>();

        if (chariotsToDestroyOnActive.Contains(this))
        {
            chariotsToDestroyOnActive.Remove(this);
        }

        if (!chariotsToRespawnOnDestroy.Contains(this))
        {
            chariotsToRespawnOnDestroy.Add(this);
        }

        if (rollSound)
        {
            rollStartVolume = rollSound.volume;
            rollSound.volume = 0;
        }

        if (brakeSound)
        {
            brakeStartVolume = brakeSound.volume;
            brakeSound.volume = 0;
        }

        if (landSound)
        {
            landStartVolume = landSound.volume;
            landSound.volume = 0;
        }
    }

    /// <summary>
    /// Resets the cart for reuse after Deactivate and respawn. On the first enable it runs before
    /// Start, so pieces is still null there.
    /// </summary>
    private void OnEnable()
    {
        transform.rotation = startRotation;
        transform.position = startPosition;
        lastPosition = startPosition;
        currentSpeed = 0;

        // Gravity waits a second after each enable, so an unboarded cart holds still before
        // falling.
        Invoke("EnableGravity", 1f);

        if (breakParticles)
        {
            breakParticles.deactivate(false);
        }

        isAlive = true;
        currentRail = null;
        Collider2D[] c = GetComponentsInChildren<Collider2D>();
        if (c != null)
        {
            for (int i = 0; i < c.Length; i++)
            {
                c[i].enabled = true;
            }
        }
        if (pieces != null)
        {
            for (int i = 0; i < pieces.Length; i++)
            {
                pieces[i].gameObject.SetActive(true);
            }
        }
    }

    void EnableGravity()
    {
        useGravity = true;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("DeathZone"))
        {
            Die();
        }
    }

    private void OnDisable()
    {
        transform.position = startPosition;
        transform.rotation = startRotation;
    }

    public void Reactivate()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Runs only for the first Player entry while inactive; later entries are ignored until Die
    /// clears isActive.
    /// </summary>
    void OnPlayerEnter(Collider2D other)
    {
        if (other.CompareTag("Player") && !isActive)
        {
            for (int i = 0; i < chariotsToDestroyOnActive.Count; i++)
            {
                chariotsToDestroyOnActive[i].gameObject.SetActive(false);
            }

            isActive = true;
            player = other.GetComponent<PlayerManager>();
            if (player)
            {
               player.SendMessage("OnBecameBlocked", SendMessageOptions.DontRequireReceiver);

                _inputs = player.GetComponent<InputManager>();
                player._states.inChariot = true;
                player._states.chariot = this;
                player._states.Orient = false;
                if (player._states.facing != 1)
                {
                    player.flip(true, true);
                }

                // Parenting carries the player along with the cart's position and rotation.
                player.transform.SetParent(transform);
            }
        }
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.collider.gameObject.layer == LayerMask.NameToLayer("ground"))
        {
            Debug.Log("Hit Ground");
            speed = Vector2.zero;
            stopThisFrame = true;
            if (col.contacts.Length > 0)
            {
                // A ground contact whose normal is not pointing clearly up (y below 0.1) while
                // off a rail counts as a wall or roof hit and destroys the cart.
                if (col.contacts[0].normal.y < 0.1f && currentRail == null)
                {
                    //Hit a wall or a roof
                    Die();
                }
            }
        }
    }

    /// <summary>
    /// Ejects the rider, explodes the pieces, disables every child collider, schedules respawns
    /// after 3.5 s and hides this object after 3 s.
    /// </summary>
    public void Die()
    {
        isAlive = false;
        grounded = false;
        isActive = false;
        useGravity = false;
        currentSpeed = 0;

        if (player)
        {
            player._states.chariot = null;
            player._states.inChariot = false;
            player.transform.SetParent(null);
            player.GetComponent<CharacterController2D>().SetVerticalForce(10f);

            player.transform.DORotate(Vector3.zero, 0.2f);
            // z is reset because riding a rail copies the dummy's z onto the cart and its child.
            player.transform.position = new Vector3(player.transform.position.x, player.transform.position.y, 0);
            player = null;
        }

        if (explosion)
        {
            Instantiate(explosion, explosionPosition.position, explosionPosition.rotation);
        }

        if (pieces != null)
        {
            for (int i = 0; i < pieces.Length; i++)
            {
                // Each piece gets an explosion point shifted up to 1.5 units sideways.
                pieces[i].Explode(pieces[i].transform.position + new Vector3(Random.Range(-1.5f, 1.5f), 0, 0), 400f, 2.9f, 500f);
            }
        }

        Collider2D[] c = GetComponentsInChildren<Collider2D>();
        if (c != null)
        {
            for (int i = 0; i < c.Length; i++)
            {
                c[i].enabled = false;
            }
        }

        for (int i = 0; i < chariotsToRespawnOnDestroy.Count; i++)
        {
            Debug.Log("Invoke Respawn");
            SpawnChariot.instance.RespawnChariot(chariotsToRespawnOnDestroy[i].gameObject, 3.5f);
        }

        Invoke("Deactivate", 3f);
    }

    void Deactivate()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Casts 1.5 units down from 0.5 above the cart, shifted ahead by one step of currentSpeed,
    /// against layer 29 only; a hit reaches at most 1 unit below the cart's origin.
    /// </summary>
    void FixedUpdate()
    {
        RaycastHit2D hit = Physics2D.Raycast((Vector2)transform.position + Vector2.up * 0.5f + Vector2.right * currentSpeed * Time.fixedDeltaTime, Vector2.down, 1.5f, 1 << 29);

        if (hit.collider != null && hit.collider.GetComponent<Rail>() != null)
        {
            if (currentRail == null)
            {
                currentRail = hit.collider.GetComponent<Rail>();
            }
            // While airborne, each hit re-seats the dummy at the nearest rail point with zero
            // speed, ready for landing; while grounded the current rail is kept.
            if (!grounded)
            {
                currentRail = hit.collider.GetComponent<Rail>();
                currentRail.line.FindNearestPointWorld(hit.point, 15, ref kn, ref tangent, ref alpha);
                currentRail.dummy.distance = currentRail.railLength * alpha;
                currentRail.dummy.speed = 0;
            }
        }
        else
        {
            // No rail below clears the rail, which ungrounds the cart in MoveVertically.
            currentRail = null;
        }

    }

    void LateUpdate()
    {
        // A dead cart, or an unboarded one resting on the ground, is not moved.
        if (!isAlive || (!isActive && grounded))
        {
            return;
        }
        Vector3 targetPos = transform.position;

        // Vertical motion runs first so MoveHorizontally sees this frame's grounded state.
        MoveVertically(ref targetPos);
        if (isActive && player)
        {
            MoveHorizontally(ref targetPos);
        }
        if (currentRail)
        {
            targetPos.z = currentRail.dummy.transform.position.z;
        }

        if (!stopThisFrame)
        {
            transform.position = targetPos;
        }


        if (Time.deltaTime != 0)
        {
            speed = (transform.position - lastPosition) / Time.deltaTime;
        }

        if (stopThisFrame)
        {
            speed = Vector2.zero;
        }

        if (cancelSpeed)
        {
            speed.y = 0;
            cancelSpeed = false;
        }

        if (grounded)
        {
            Quaternion last = currentRail.dummy.transform.rotation;

            // A landing with speed.y below 3 plays the land sound scaled by impact: speed.y -6
            // gives volume 0.6, capped at landStartVolume; then vertical speed is zeroed.
            if (!wasGroundedLastFrame && speed.y < 3f)
            {
                if (landSound && speed.y < 0)
                {
                    landSound.volume = Mathf.Clamp(Mathf.Abs(speed.y) / 10f, 0f, landStartVolume);
                    landSound.Play();
                }
                if (LandParticles)
                {
                    LandParticles.activate();
                }
                speed.y = 0;
            }

            // After more than a second airborne, the rotation snaps to the dummy's; otherwise it
            // eases toward it by a Slerp factor of 10·deltaTime.
            if (!wasGroundedLastFrame && Time.time - lastTimeGrounded > 1)
            {
                transform.rotation = last;
            }
            else
            {
                transform.rotation = Quaternion.Slerp(transform.rotation, last, Time.deltaTime * 10);
            }
        }

        lastPosition = transform.position;

        if (wasGroundedLastFrame && !grounded)
        {
            lastTimeGrounded = Time.time;
        }
        wasGroundedLastFrame = grounded;
        stopThisFrame = false;

        SetSounds();
    }

    /// <summary>
    /// Roll volume eases to currentSpeed/maxSpeed of its start volume, using the same ratio as the
    /// lerp factor: speed 5 of 10 moves halfway to half volume. Off the ground or without a rider,
    /// the roll and brake sounds stop and are muted.
    /// </summary>
    private void SetSounds()
    {
        if (rollSound)
        {
            if (grounded && isActive)
            {
                if (!rollSound.isPlaying)
                {
                    rollSound.Play();
                }

                float rollTargetVolume = Mathf.Lerp(0, rollStartVolume, currentSpeed / maxSpeed);
                rollSound.volume = Mathf.Lerp(rollSound.volume, rollTargetVolume, currentSpeed / maxSpeed);
            }
            else
            {
                rollSound.Stop();
                rollSound.volume = 0;
            }
        }

        if (grounded && isActive)
        {
            

            if (rollSound)
            {
                if (!rollSound.isPlaying)
                {
                    rollSound.Play();
                }

                float rollTargetVolume = Mathf.Lerp(0, rollStartVolume, currentSpeed / maxSpeed);
                rollSound.volume = Mathf.Lerp(rollSound.volume, rollTargetVolume, currentSpeed / maxSpeed);
            }
            if(brakeSound && !brakeSound.isPlaying)
            {
                brakeSound.Play();
            }
        }
        else
        {
            if (rollSound)
            {
                rollSound.Stop();
                rollSound.volume = 0;
            }
            if(brakeSound)
            {
                brakeSound.Stop();
                brakeSound.volume = 0;
            }
        }
    }

    /// <summary>
    /// When grounded, input picks a target speed that currentSpeed eases toward at factor
    /// 3·deltaTime, the dummy is driven at that speed and the cart follows the dummy's x. When
    /// airborne, currentSpeed is kept as momentum unless a ground hit stopped the cart.
    /// </summary>
    void MoveHorizontally(ref Vector3 targetPos)
    {
        if (grounded)
        {
            if (!wasGroundedLastFrame)
            {
                // On the landing frame, the dummy is placed at the rail point one frame ahead at
                // the measured x speed and given that speed.
                currentRail.line.FindNearestPointWorld(transform.position + Vector3.right * Time.deltaTime * speed.x, 15, ref kn, ref tangent, ref alpha);
                alpha = Mathf.Clamp(alpha, 0, 100);
                currentRail.dummy.distance = currentRail.railLength * alpha;
                currentRail.dummy.speed = speed.x;
            }

            float targetSpeed = normalSpeed;

            float xInput = _inputs.h;
            if (xInput < 0)
            {
                // Example: normalSpeed 8, minSpeed 4 and input -0.5 give a target of 6.
                targetSpeed = Mathf.Lerp(normalSpeed, minSpeed, -xInput);
                if (brakeSound && isActive)
                {
                    if (!brakeSound.isPlaying)
                    {
                        brakeSound.Play();
                    }
                    // Brake volume grows as the target approaches minSpeed, reaching
                    // brakeStartVolume when the target equals minSpeed.
                    float brakeTargetVolume = Mathf.Lerp(0, brakeStartVolume, minSpeed / targetSpeed);
                    brakeSound.volume = Mathf.Lerp(brakeSound.volume, brakeTargetVolume, 5 * Time.deltaTime);
                }
                Debug.Log("breaking");
                if (breakParticles)
                {
                    breakParticles.activate();
                }
                else
                {
                    Debug.Log("no parts");
                }
            }
            else if (xInput > 0)
            {
                targetSpeed = Mathf.Lerp(normalSpeed, maxSpeed, xInput);
                if (breakParticles)
                {
                    breakParticles.deactivate(false);
                }
            }
            else if (breakParticles)
            {
                breakParticles.deactivate(false);
            }

            if (xInput >= 0 || !isActive)
            {
                if (brakeSound)
                {
                    brakeSound.volume = Mathf.Lerp(brakeSound.volume, 0, 5 * Time.deltaTime);
                }
            }

            currentSpeed = Mathf.Lerp(currentSpeed, targetSpeed, Time.deltaTime * 3f);

            currentRail.dummy.speed = currentSpeed;


            // Within 0.5 units the cart snaps to the dummy's x; further away it moves by
            // currentSpeed until it catches up.
            if (Mathf.Abs(currentRail.dummy.transform.position.x - transform.position.x) < 0.5f)
            {
                targetPos.x = currentRail.dummy.transform.position.x;
            }
            else
            {
                targetPos.x = targetPos.x + (currentSpeed * Time.deltaTime);
            }
        }
        else
        {
            if (stopThisFrame)
            {
                currentSpeed = 0;
            }
            targetPos.x = targetPos.x + (currentSpeed * Time.deltaTime);
            if (brakeSound)
            {
                brakeSound.volume = Mathf.Lerp(brakeSound.volume, 0, 5 * Time.deltaTime);
            }
            if (breakParticles)
            {
                breakParticles.deactivate(false);
            }
        }
    }

    /// <summary>
    /// Integrates gravity and jumps into speed.y, then lands on or stays at the current rail
    /// dummy's height; grounded is updated here each frame.
    /// </summary>
    void MoveVertically(ref Vector3 pos)
    {
        // An unboarded cart stays where it is until EnableGravity runs.
        if (!useGravity && !isActive)
        {
            return;
        }

        if (grounded && player && isActive && _inputs && _inputs.jumpTouchDown)
        {
            speed.y = jumpSpeed;
        }

        if (useGravity)
        {
            speed.y -= gravity * Time.deltaTime; //Part of the falling Acceleration
        }

        pos.y = transform.position.y + (speed.y * Time.deltaTime);

        // Stays glued to the rail while already grounded and not rising faster than 0.1.
        if (wasGroundedLastFrame && speed.y < 0.1f && currentRail != null)
        {
            pos.y = currentRail.dummy.transform.position.y;
            grounded = true;
        }
        else
        {
            if (currentRail != null)
            {
                // Falling to or below the dummy's height lands the cart on it.
                if (pos.y <= currentRail.dummy.transform.position.y)
                {
                    grounded = true;
                    pos.y = currentRail.dummy.transform.position.y;

                    // When the snap lifts the cart faster than 3 units per second, lastPosition is
                    // shifted so the speed measured in LateUpdate equals speed.y instead of the
                    // snap.
                    if (((pos.y - transform.position.y) / Time.deltaTime) > 3)
                    {
                        lastPosition.y = pos.y - (speed.y * Time.deltaTime);
                    }
                }
                else
                {
                    grounded = false;
                }
            }
            else
            {
                grounded = false;
            }
        }
    }
}
