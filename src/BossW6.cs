/*
 * Runs a boss encounter scene. An intro coroutine brings the player in through a portal, frames
 * the camera on a zone, and lowers and raises a cage before handing control back. After that,
 * public methods such as StartTeleport, MissilesRain, FlyUp and StartFall carry out the attacks,
 * and several of them fire the animator's "Next" trigger when they finish. Touching the boss
 * during a hit phase registers a hit; at any other time it shows a shield. Update refreshes the
 * ground checks, velocity and facing each frame, and every turn of the model is a tween with id
 * "BossRot", killed before a new one starts. A player respawn resets the scene state, and
 * BeginEndingCinematic plays the closing sequence through to the credits scene.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Ez.Pooly;
using UnityEngine;

public class BossW6 : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, but only while it still points to this object, so a
    /// newer instance is not wiped out.
    /// </summary>
    public static BossW6 instance;

    /// <summary>
    /// Animator parameter names are hashed once here, so each SetBool and SetTrigger call avoids a
    /// string lookup.
    /// </summary>
    private static readonly int state_grounded = Animator.StringToHash("Grounded");
    private static readonly int state_Hit = Animator.StringToHash("Hit");
    private static readonly int state_NextPhase = Animator.StringToHash("NextPhase");
    private static readonly int state_Next = Animator.StringToHash("Next");

    /// <summary>
    /// World-space velocity of the boss body, derived in Update from how far it moved since the
    /// previous frame.
    /// </summary>
    private Vector3 vel = Vector3.zero;
    [HideInInspector] public bool jump = false;
    public CanvasGroup BlackScreen;
    [HideInInspector] public bool spin = true;
    private Vector3 lastPos;
    public bool isHit;
    [HideInInspector] public bool death = false;
    /// <summary>
    /// Reads false while OrientTo or OrientToVelocity has just begun a turn, and true when no turn
    /// was needed.
    /// </summary>
    private bool isfacing;
    public bool inHitPhase = true;
    public bool lookAtPlayer = true;

    private bool isActive;
    private CameraController cam;

    public int currentPhase = 0;

    [Header("Boss Definition")]
    public GameObject bossObject;

    public BossControllerW2 boss;

    public float jumpSpeed = 15f;
    /// <summary>
    /// 1 means facing toward +x and -1 toward -x; OrientTo and OrientToVelocity map these to
    /// rightAngle and leftAngle yaw on the model.
    /// </summary>
    public int facing = 1;
    public float rightAngle = 15f;
    public float leftAngle = 155f;
    public float facingAngle = 155f;
    public Color hurtColor;
    public bool isGrounded = false;
    public bool isCloseToGround = false;
    public float currentspeed;
    [Header("Objects and Dummies")] public BoxCollider2D startCamZone;
    public AttackEvents attackEvents;
    private Coroutine currentCoroutine;
    public Material mat;
    public Texture tex1;
    public Texture tex2;
    public Transform groundY;

    [Header("Landing")] public AudioSource landSound;
    public GameObject landParticle;
    public GameObject landCol;

    [Header("Phases")] private BossW2_TrigNextPos[] trigzones;

    [Header("Run")] public Transform bossRoomLeft;
    public Transform bossRoomRight;

    [Header("Arthix Specifics")] public Transform[] teleportationPoints;

    public Transform[] teleportparticlesIn;
    public Transform[] teleportparticlesOut;
    public Transform bigShootTeleportationPointLeft;
    public Transform bigShootTeleportationPointRight;
    public LineRenderer laserLine;
    public ParticleSystem laserStart;
    public ParticleSystem laserEnd;
    public Transform[] missileRainSpawnPos;
    public Transform hitParticles;
    public float cageDownTime = 3.5f;

    public ParticleSystem[] jetPackParticles;

    [Header("Sounds")] public AudioSource laserShootSound;
    public AudioSource teleportOutSound;
    public AudioSource teleportInSound;
    public AudioSource shootMissileSound;
    public AudioSource hurtSound;

    public AudioSource portalIntroSound;

    [Header("Rocket")] public Transform rocketPrefab;
    public Transform rocketMuzzlePrefab;

    [Header("Cage")] public Transform cage;
    private AudioSource cageSound;
    public Transform cagePosLow;
    public Transform cagePosHigh;

    public Ease cageDownEase;
    public Ease cageUpEase;

    private bool isRunning;
    public Transform leftHandDummyCage;
    public Transform cagePosGround;

    public Transform cageDoor;
    public ParticleSystem warpZone;
    public ParticleSystem warpArrives;
    private bool lookAtPlayer3DSpace;
    /// <summary>
    /// Index of the teleport point used last, so the next non-falling teleport picks a different
    /// one.
    /// </summary>
    private int lastIndex;
    public bool isTrigged;

    public Transform topPos;
    public Transform backgroundPos;
    public Transform aimDummy;
    public Transform bgAimStart;
    public Transform bgAimEnd;
    public ParticleSystem shieldParticle;
    public GameObject[] levelCamZones;

    [Header("End Cinematic")] public ParticleSystem bigVortex;
    public Animator mixamAnim;
    public InputManager mixamInputs;
    public Transform bossEndPos;
    public Transform mixamOutPos;
    public Transform playerEndPos;
    public BoxCollider2D endCamZone;
    /// <summary>
    /// Boss scale captured in SpawnBoss; Teleport grows the boss back to it after shrinking it to
    /// zero.
    /// </summary>
    private Vector3 originalScale;

    void Awake()
    {
        // SpawnBoss runs before instance is assigned, so the boss references exist before other
        // code can reach this object through instance.
        SpawnBoss();
        instance = this;
        if (Manager.MasterGame)
        {
            Manager.MasterGame.OnRespawn += OnRespawn;
            Manager.MasterGame.OnDie += OnPlayerDeath;
        }
    }

    void Start()
    {
        // The screen starts fully black and fades in over 1.5 seconds while MainFight waits its
        // first 3 seconds.
        BlackScreen.alpha = 1f;
        BlackScreen.DOFade(0, 1.5f);

        // Searched for only once; OnRespawn later deactivates these same zones without searching
        // again.
        trigzones = FindObjectsOfType<BossW2_TrigNextPos>();
        mat.mainTexture = tex1;

        StartCoroutine(MainFight());
    }

    public void StartTeleport(bool fallDown)
    {
        inHitPhase = false;
        StartCoroutine(Teleport(fallDown));
    }

    /// <summary>
    /// The boss shrinks and rises out of sight, waits a quarter second off screen, then reappears
    /// at a chosen point, turns toward the player and fires the Next trigger.
    /// </summary>
    public IEnumerator Teleport(bool fallDown)
    {
        boss.transform.DOKill();
        if (teleportparticlesIn.Length > 0)
        {
            Transform particle = teleportparticlesIn[Random.Range(0, teleportparticlesIn.Length)];
            Pooly.Spawn(particle, boss.transform.position - Vector3.forward * 2 - Vector3.up, particle.rotation);
        }

        if (teleportOutSound)
            teleportOutSound.Play();

        boss.transform.DOScale(0f, .1f).SetEase(Ease.Flash);
        yield return boss.transform.DOMoveY(1, .1f, false).SetEase(Ease.OutQuad).SetRelative().WaitForCompletion();
        // The boss is parked at y 100 and its velocity is zeroed, so physics does not carry it
        // while it is hidden.
        boss.transform.position = Vector3.up * 100;
        boss.body.velocity = Vector3.zero;
        yield return new WaitForSeconds(.25f);
        Vector3 pos = Vector3.zero;
        if (fallDown)
        {
            // On a fall-down teleport the boss goes to whichever of the two big-shot points is
            // farther from the player: if the player is 3 units from the right point and 9 from
            // the left, the boss goes to the left one.
            float rightDist = Vector2.Distance(bigShootTeleportationPointRight.position,
                           Manager.MasterGame.player.transform.position);
            float leftDist = Vector2.Distance(bigShootTeleportationPointLeft.position,
                           Manager.MasterGame.player.transform.position);
            pos = rightDist < leftDist ? bigShootTeleportationPointLeft.position : bigShootTeleportationPointRight.position;
        }
        else
        {
            // The offset is drawn from 1 up to Length-2, so the last point is never picked again.
            // With 4 points and lastIndex 3, the offset is 1 or 2, which gives index 0 or 1.
            int index = (lastIndex + Random.Range(1, teleportationPoints.Length - 1)) % teleportationPoints.Length;
            lastIndex = index;
            pos = teleportationPoints[index].position;
        }
        boss.model.eulerAngles = Vector3.zero;
        // Facing is set directly from the player's side, with no rotation tween; the model's
        // angles were just zeroed.
        facing = Manager.MasterGame.player.transform.position.x > pos.x ? 1 : -1;
        if (teleportparticlesOut.Length > 0)
        {
            Transform particle = teleportparticlesOut[Random.Range(0, teleportparticlesOut.Length)];
            Pooly.Spawn(particle, pos - Vector3.forward * 2 - Vector3.up * 2, particle.rotation);
        }
        boss.anim.SetTrigger(state_Next);
        boss.transform.position = pos;
        boss.transform.DOScale(originalScale, .15f).SetEase(Ease.OutQuad);
        if (teleportInSound)
            teleportInSound.Play();
        yield return null;
    }

    /// <summary>
    /// Runs from Awake and again from OnRespawn. It re-reads the boss components, records the
    /// scale, hooks the hit handlers, turns the model toward -x and hides the laser parts.
    /// </summary>
    private void SpawnBoss()
    {
        boss = bossObject.GetComponent<BossControllerW2>();
        originalScale = boss.transform.localScale;
        // Taken off first: OnRespawn calls this again, and OnHit is added once.
        boss.hurtZone.OnPlayerEnter -= OnHit;
        boss.hurtZone.OnPlayerEnter += OnHit;
        var bossHurtZone = boss.GetComponent<HurtEnnemy>();
        if (bossHurtZone)
        {
            bossHurtZone.OnPlayerEnter -= OnHit;
            bossHurtZone.OnPlayerEnter += OnHit;
        }

        attackEvents = boss.GetComponentInChildren<AttackEvents>();

        // The target is one unit toward -x. When facing is 1 this turns the model to leftAngle;
        // when facing is already -1, nothing turns.
        StartCoroutine(OrientTo(boss.transform.position - Vector3.right, false));
        boss.startScale = boss.transform.localScale;
        laserLine.gameObject.SetActive(false);
        laserStart.gameObject.SetActive(false);
        laserEnd.gameObject.SetActive(false);
    }

    /// <summary>
    /// Play and Stop are called only when a system's state has to change, so repeated calls do not
    /// restart particles that are already running.
    /// </summary>
    public void ActivateJetPack(bool isActive)
    {
        for (var i = 0; i < jetPackParticles.Length; i++)
        {
            if (isActive)
            {
                if (!jetPackParticles[i].isPlaying)
                {
                    jetPackParticles[i].Play(true);
                }
            }
            else if (jetPackParticles[i].isPlaying)
            {
                jetPackParticles[i].Stop(true);
            }
        }
    }

    /// <summary>
    /// Puts the scene back to its pre-fight state after a player respawn. This means restoring the
    /// level camera zones, deactivating the trigger zones, giving the camera back its original zoom
    /// and free X movement, and resetting the phase.
    /// </summary>
    void OnRespawn()
    {
        mat.mainTexture = tex1;

        if (levelCamZones != null)
        {
            for (var i = 0; i < levelCamZones.Length; i++)
            {
                levelCamZones[i].SetActive(true);
            }
        }

        if (trigzones != null)
        {
            for (var i = 0; i < trigzones.Length; i++)
            {
                trigzones[i].isActive = false;
            }
        }

        isRunning = false;
        isActive = false;
        if (cam != null)
        {
            cam.enabled = true;
            cam.MinimumZoom = cam.originMinZoom;
            cam.MaximumZoom = cam.originMaxZoom;
            cam.ForceCurrentZoom(cam.originMinZoom);
            cam.ConstraintX = false;
        }

        // Stops MainFight, any teleport, missile rain and turn coroutines. SpawnBoss runs
        // afterward, so the turn it starts is not stopped.
        StopAllCoroutines();
        currentPhase = 0;
        SpawnBoss();
    }

    void Update()
    {
        isGrounded =
                Physics2D.OverlapArea(boss.groundCheck.bounds.min, boss.groundCheck.bounds.max,
                    layerList.layers.ground) != null;
        isCloseToGround =
                Physics2D.OverlapArea(boss.lowGroundCheck.bounds.min, boss.lowGroundCheck.bounds.max,
                    layerList.layers.ground) != null;
        if (boss.body)
        {
            // Skipped when deltaTime is zero, such as while time is paused, to avoid dividing by
            // zero; vel then keeps its last value.
            if (Time.deltaTime > 0)
            {
                vel = (boss.body.transform.position - lastPos)/Time.deltaTime;
            }

            lastPos = boss.body.transform.position;
        }

        SetAnimator();

        if (Manager.MasterGame.player && boss)
        {
            if (lookAtPlayer)
            {
                // Flip runs only when the player crosses to the other side of the model on x, so
                // the model does not re-turn every frame.
                int facingDirection =
                    Manager.MasterGame.player.transform.position.x > boss.model.position.x ? 1 : -1;
                if (facing != facingDirection)
                {
                    Flip();
                }
            }

            if (lookAtPlayer3DSpace)
            {
                Vector3 bossToPlayer = Manager.MasterGame.player.transform.position - boss.model.position;
                // Y is zeroed so the model only yaws toward the player and never tilts up or down.
                bossToPlayer.y = 0;
                boss.model.forward = bossToPlayer;
            }
        }
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }

        if (Manager.MasterGame)
        {
            Manager.MasterGame.OnRespawn -= OnRespawn;
            Manager.MasterGame.OnDie -= OnPlayerDeath;
        }
    }

    void SetAnimator()
    {
        boss.anim.SetBool(state_grounded, isGrounded);
    }

    /// <summary>
    /// Intro sequence: after 3 seconds the player spawns and pops in from zero scale. The warp
    /// stops emitting, the camera frames startCamZone, the cage drops over cageDownTime, and the
    /// boss gets its Next trigger. One second later the player gets control and the music starts
    /// while the cage rises.
    /// </summary>
    private IEnumerator MainFight()
    {
        yield return new WaitForSeconds(3f);
        Manager.MasterGame.SpawnPlayer();
        Manager.MasterGame.player.flip(false, false);
        warpArrives.Play();
        portalIntroSound.Play();
        // From() makes the tween run from zero scale up to the player's current scale.
        yield return Manager.MasterGame.player.transform.DOScale(Vector3.zero, 0.3f).From().SetEase(Ease.OutBack)
                .WaitForCompletion();
        Manager.MasterGame.player.resetCollider();
        yield return new WaitForSeconds(1.5f);
        warpZone.Stop(true, ParticleSystemStopBehavior.StopEmitting);
        yield return StartCoroutine(CamSurBoss(startCamZone));
        // Cached here and reused by EndCinematic, so the ending cinematic depends on MainFight
        // having reached this point first.
        cageSound = cage.GetComponent<AudioSource>();
        if (cageSound)
        {
            cageSound.Play();
        }

        yield return cage.DOMoveY(cagePosLow.transform.position.y, cageDownTime)
                .SetEase(cageDownEase).WaitForCompletion();
        cageSound.DOFade(0, .5f).OnComplete(() =>
        {
            cageSound.Stop();
        });
        boss.anim.SetTrigger(state_Next);
        // The boss is detached from its parent here, so later moves are no longer tied to that
        // parent's transform.
        boss.transform.SetParent(null);

        yield return new WaitForSeconds(1f);

        Manager.MasterGame.EnablePlayer();
        Manager.MasterGame.player._states.activeInputs = true;
        SoundManager.instance.bossMusic.Play();

        yield return cage.DOMoveY(cagePosHigh.transform.position.y, 3f).SetEase(cageUpEase)
                .WaitForCompletion();
    }

    /// <summary>
    /// Turns off the level camera zones and the camera controller, then tweens the orthographic
    /// size and position over 2 seconds so the view frames the given zone.
    /// </summary>
    IEnumerator CamSurBoss(BoxCollider2D zone)
    {
        for (var i = 0; i < levelCamZones.Length; i++)
        {
            levelCamZones[i].SetActive(false);
        }
        cam = Camera.main.GetComponent<CameraController>();
        cam.enabled = false;
        // Only the zone width sets the zoom: orthographicSize is half the view height, so half the
        // zone width divided by the aspect ratio fits the width. Example: a 32 wide zone on 16:9
        // gives 16 / 1.78 = 9.
        float ratioScreen = (float) Screen.width/Screen.height;
        float wantedSize = zone.size.x/2/ratioScreen;
        DOTween.To(() => cam.GetComponent<Camera>().orthographicSize, x => cam.GetComponent<Camera>().orthographicSize = x,
                wantedSize, 2f);
        // Places the camera centre wantedSize above the zone's bottom edge, so the bottom of the
        // view lines up with the bottom of the zone. A zone 10 high with wantedSize 9 puts the
        // camera 4 above the zone centre.
        Vector3 wantedPos = zone.transform.position +
                   (wantedSize - (zone.size.y/2f))*Vector3.up +
                   (Vector3) zone.offset;
        yield return cam.transform.DOMove(wantedPos, 2f).WaitForCompletion();
        // The controller's stored zoom is synced to the tweened size, so it starts from the framed
        // zoom if it is re-enabled.
        cam._currentZoom = cam.GetComponent<Camera>().orthographicSize;

    }

    public void TrigNextPosition()
    {
        // Calls outside a hit phase are ignored; isTrigged is only raised while the boss can be
        // hit.
        if (inHitPhase)
        {
            isTrigged = true;
        }
    }

    private void OnPlayerDeath()
    {
        // Missiles are cleared at once, while the boss is hidden 3 seconds later through a call by
        // method name.
        Invoke("DisableBoss", 3);
        KillAllMissiles();
    }

    private void DisableBoss()
    {
        boss.gameObject.SetActive(false);
    }

    private void SetStates()
    {
    }

    public void FlyUp()
    {
        boss.transform.DOMove(topPos.position, 2f).SetEase(Ease.InSine).OnComplete(() =>
        {
            boss.anim.SetTrigger(state_Next);
        });
    }

    public void FlyToBackgroundPos()
    {
        // The boss is set to half scale before moving to the background point; Teleport later
        // restores originalScale.
        boss.transform.localScale = Vector3.one*.5f;
        boss.transform.DOMove(backgroundPos.position, 2f).SetEase(Ease.OutSine).OnComplete(() =>
        {
            boss.anim.SetTrigger(state_Next);
        });
    }

    public void MissilesRain(int missileNb)
    {
        StartCoroutine(MissileRainCoroutine(missileNb));
    }

    IEnumerator MissileRainCoroutine(int missileNb)
    {
        WaitForSeconds waitBetweenMissiles = new WaitForSeconds(0.15f);

        for (var i = 0; i < missileNb; i++)
        {
            // Each missile heads down with up to 0.25 sideways, normalized, which is at most about
            // 14 degrees off vertical.
            Vector2 dir = (Vector2.down + Vector2.right*Random.Range(-0.25f, 0.25f));
            dir = dir.normalized;
            Vector3 startPos = missileRainSpawnPos[Random.Range(0, missileRainSpawnPos.Length)].position;
            float rotation = Helpers.GetAngle(Vector2.up, dir);
            var rocket = Pooly.Spawn(rocketPrefab, startPos,
                            Quaternion.Euler(Vector3.forward*rotation)).GetComponent<BossW6_Rocket>();
            rocket.Init(10, 15, 0, true, false, true);
            yield return waitBetweenMissiles;
        }

        // After the last missile the coroutine waits one more second before firing Next. For
        // example, 10 missiles take about 1.5 seconds plus that second.
        yield return Helpers.waitOneSecond;
        boss.anim.SetTrigger(state_Next);
    }

    public void HurtShoot()
    {
        aimDummy.position = bgAimStart.position;
        // Six yoyo loops of 2 seconds each take 12 seconds. An even number of loops leaves the aim
        // dummy back at bgAimStart.
        aimDummy.DOMove(bgAimEnd.position, 2f).SetLoops(6, LoopType.Yoyo).SetEase(Ease.InOutSine);
    }

    public void OrientToPos(Vector3 pos)
    {
        StartCoroutine(OrientTo(pos, true));
    }

    IEnumerator OrientTo(Vector3 pos, bool forceOrient = false)
    {
        // A target to the left of the boss means facing -1, and anything else means 1. The turn
        // happens only when that differs from the current facing, unless forceOrient is true.
        var tempFacing = (boss.transform.position.x > pos.x) ? -1 : 1;
        isfacing = true;

        if (tempFacing != facing || forceOrient)
        {
            isfacing = false;
            facing = tempFacing;
            float angle = 0;
            if (facing == 1)
            {
                angle = rightAngle;
            }
            else
            {
                angle = leftAngle;
            }

            // Any running "BossRot" tween is killed first, so two turns never fight over the
            // model's rotation.
            List<Tween> rotTweens = DOTween.TweensById("BossRot");
            if (rotTweens != null)
            {
                for (var i = 0; i < rotTweens.Count; i++)
                {
                    rotTweens[i].Kill();
                }
            }

            yield return boss.model.DORotate(Vector3.up*angle, 0.5f).SetEase(Ease.OutCubic)
                    .SetId("BossRot").WaitForCompletion();
        }
        yield return null;
    }

    public void Flip()
    {
        // The target point is placed behind the current facing, so OrientTo always sees a change
        // and turns the other way.
        StartCoroutine(OrientTo(boss.transform.position - Vector3.right*facing));
    }

    /// <summary>
    /// Same mapping as OrientTo, but the caller passes the direction and the tween starts at once
    /// without a coroutine or a forced turn.
    /// </summary>
    public void OrientToVelocity(int tempFacing)
    {
        isfacing = true;

        if (tempFacing != facing)
        {
            isfacing = false;
            facing = tempFacing;
            float angle = 0;
            if (facing == 1)
            {
                angle = rightAngle;
            }
            else
            {
                angle = leftAngle;
            }

            var rotTweens = DOTween.TweensById("BossRot");
            for (var i = 0; rotTweens != null && i < rotTweens.Count; i++) rotTweens[i].Kill();

            boss.model.DORotate(Vector3.up*angle, 0.5f).SetEase(Ease.OutCubic).SetId("BossRot");
        }
    }

    void OrientToAngle(float angle)
    {
        // Angles above 90 (leftAngle) count as facing -1, and any other angle as 1.
        facing = angle > 90 ? -1 : 1;
        List<Tween> rotTweens = DOTween.TweensById("BossRot");
        if (rotTweens != null)
        {
            for (var i = 0; i < rotTweens.Count; i++)
            {
                rotTweens[i].Kill();
            }
        }
        boss.model.DOLocalRotate(Vector3.up*angle, 0.5f).SetEase(Ease.OutCubic).SetId("BossRot");
    }

    void OnHit(PlayerManager player)
    {
        // While isHit stays true, further touches do nothing at all, not even the shield.
        if (!isHit)
        {
            if (inHitPhase)
            {
                // One touch in a hit phase registers the hit, clears missiles, plays the hit
                // effects and ends the hit phase, so a second touch shows the shield instead.
                isHit = true;
                KillAllMissiles();

                boss.anim.SetTrigger(state_Hit);
                if (hitParticles)
                {
                    Pooly.Spawn(hitParticles, boss.transform.position, Quaternion.identity);
                }

                if (hurtSound)
                    hurtSound.Play();

                inHitPhase = false;
            }
            else
            {
                ShowShield();
            }
        }
    }

    public void ShowShield()
    {
        shieldParticle.Play(true);
    }

    public void StartFall(float fallSpeed)
    {
        // SetSpeedBased makes fallSpeed a speed in units per second rather than a duration. A 10
        // unit drop at speed 20 takes 0.5 seconds.
        boss.transform.DOMoveY(groundY.position.y, fallSpeed).SetSpeedBased().SetEase(Ease.InQuad);
    }

    private IEnumerator Die()
    {
        yield return null;
        // The explosion yaws +90 or -90 to match facing before it is shown.
        boss.bossExplode.transform.localEulerAngles = facing == 1 ? Vector3.up*(90) : Vector3.up*(-90);
        boss.body.isKinematic = true;
        boss.body.velocity = Vector2.zero;
        yield return new WaitForEndOfFrame();
        boss.bossExplode.SetActive(true);
        boss.model.gameObject.SetActive(false);
        boss.hurtZone.GetComponent<BoxCollider2D>().enabled = false;
        boss.model.gameObject.SetActive(false);
        boss.body.isKinematic = true;
        boss.GetComponent<BoxCollider2D>().enabled = false;

        yield return new WaitForSeconds(2f);
        // The stage ends two seconds after the explosion appears.
        Manager.MasterGame.endStage();
    }

    public void KillAllMissiles()
    {
        // Returns every pooled clone of the rocket prefab; this runs on a hit, on player death and
        // at the start of the ending.
        Pooly.DespawnAllClonesOfPrefab(rocketPrefab);
    }

    public void BeginEndingCinematic()
    {
        StartCoroutine(EndCinematic());
    }

    IEnumerator EndCinematic()
    {
        KillAllMissiles();
        bigVortex.gameObject.SetActive(true);
        bigVortex.transform.DOScale(0, 5).From().SetEase(Ease.InOutSine);
        // Player play is paused for one frame while input is switched to manual with no horizontal
        // input, then restored, so the script can walk the player.
        Manager.MasterGame.player._states.canPlay = false;
        yield return null;
        Manager.MasterGame.player._inputs.inputType = InputManager.InputType.manual;
        Manager.MasterGame.player._inputs.h = 0;
        Manager.MasterGame.player._states.canPlay = true;
        boss.hurtZone.enabled = false;
        boss.GetComponent<BoxCollider2D>().enabled = false;
        foreach (Collider2D col in boss.GetComponentsInChildren<Collider2D>())
        {
            col.enabled = false;
        }

        // The physics body is removed and every collider is disabled, so the tweens below move the
        // boss without physics or contacts.
        Destroy(boss.body);
        boss.transform.DOScale(0, 10).SetEase(Ease.InQuint);
        // Over 10 seconds the boss spins, shrinks to zero and moves into the vortex, then it is
        // deactivated.
        boss.model.DORotate(Vector3.forward*3600 + Vector3.right*400 + Vector3.up*300, 10, RotateMode.LocalAxisAdd)
                .SetRelative().SetEase(Ease.InSine);
        yield return boss.transform.DOMove(bigVortex.transform.position, 10).SetEase(Ease.InOutSine)
                .WaitForCompletion();
        boss.gameObject.SetActive(false);

        boss.anim.SetTrigger(state_Next);
        bigVortex.Stop(true);
        SoundManager.instance.bossMusic.DOFade(0, 2f).OnComplete(() =>
        {
            SoundManager.instance.bossMusic.Stop();
        });
        Vector3 endPos = playerEndPos.position;
        float dist = endPos.x - Manager.MasterGame.player.transform.position.x;
        // The player is walked by setting horizontal input each frame until within 0.1 units of
        // playerEndPos on x; the target is re-read every frame.
        while (Mathf.Abs(dist) > 0.1f)
        {
            Manager.MasterGame.player._inputs.h =  dist > 0 ? 1 : -1;
            endPos = playerEndPos.position;
            dist = endPos.x - Manager.MasterGame.player.transform.position.x;
            yield return null;
        }
        Manager.MasterGame.player._inputs.h = 0;
        Manager.MasterGame.player.flip(false, false);
        
        // Not waited on, so the camera framing runs alongside the cage descent.
        StartCoroutine(CamSurBoss(endCamZone));
        cageSound.volume = 0.8f;
        cageSound.Play();
        // Speed based, so the cage falls at 5 units per second no matter how far it has to go.
        yield return cage.DOMoveY(cagePosGround.position.y, 5f).SetSpeedBased().WaitForCompletion();
        cageSound.DOFade(0, .5f).OnComplete(() =>
        {
            cageSound.Stop();
        });
        // The door turns 120 degrees on its local Y axis, after which the other character is
        // detached and walked out the same way as the player.
        yield return cageDoor.DOLocalRotate(Vector3.up*120, 1, RotateMode.LocalAxisAdd).SetRelative().SetEase(Ease.OutBack).WaitForCompletion();
        mixamInputs.transform.SetParent(null);
        mixamInputs.GetComponent<PlayerManager>()._states.canPlay = true;
        Vector3 mixamPos = mixamOutPos.position;
        dist = mixamPos.x - mixamInputs.transform.position.x;
        while (Mathf.Abs(dist) > 0.1f)
        {
            mixamInputs.h = dist > 0 ? 1 : -1;
            mixamPos = mixamOutPos.position;
            dist = mixamPos.x - mixamInputs.transform.position.x;
            yield return null;
        }
        mixamInputs.h = 0;
        
        // Fin du niveau
        yield return new WaitForSeconds(2);
        float t = 0;
        // Both characters walk right for one second, the screen fades to black, then they keep
        // walking for two more seconds before the scene changes.
        while (t < 1)
        {
            mixamInputs.h = 1;
            Manager.MasterGame.player._inputs.h = 1;
            t += Time.deltaTime;
            yield return null;
        }
        
        yield return BlackScreen.DOFade(1, 2f);
        
        t = 0;
        while (t < 2)
        {
            mixamInputs.h = 1;
            Manager.MasterGame.player._inputs.h = 1;
            t += Time.deltaTime;
            yield return null;
        }

        // Loads the "EndCredits" scene through the loading helper with 1 as its second argument.
        LoadingAsync.instance.LoadScene("EndCredits", 1);
        yield return null;
    }
}
