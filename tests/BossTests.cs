/*
 * Builds a whole boss arena in the simulated host and drives it frame by frame, checking animator
 * states, positions, sounds, pooled spawns and camera values. The arena has a player level, an
 * animator graph of teleport, laser, hit and missile-rain states, a caged boss and ally, and a
 * BossW6 with every scene reference set by hand. Arena seeds Random and keeps the BossW6 object
 * inactive until all fields are wired, then runs a given number of seconds, so each test starts at
 * a chosen moment of the intro. Until and RunTo advance frames up to a cap and fail when their
 * condition never holds. Each test ends with Ok, which asserts that Host.errors is empty.
 */
using System;
using System.Linq;
using Ez.Pooly;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using S = Bossw6_Teleportations_Shoot;
using HS = BossW6_HurtState;
using J = Bossw6_JetPack.JetPackAction;
using UnityEngine.SceneManagement;

// The boss fight.
public class BossTests
{
  /// <summary>
  /// The new object is parented with worldPositionStays false, so x and y are local to parent when
  /// one is given; boss parts and cage contents are placed this way.
  /// </summary>
  static Transform P(float x, float y, Transform parent = null) { var t = new GameObject("p").transform; t.SetParent(parent, false); t.localPosition = new Vector3(x, y); return t; }
  static T Add<T>(float x = 0, float y = 0, Transform p = null) where T : Component => P(x, y, p).gameObject.AddComponent<T>();
  /// <summary>
  /// Colliders are triggers unless trig is false; only the boss body and the ally get solid boxes.
  /// </summary>
  static BoxCollider2D Box(Transform t, float w, float h, bool trig = true) { var b = t.gameObject.AddComponent<BoxCollider2D>(); b.size = new Vector2(w, h); b.isTrigger = trig; return b; }
  /// <summary>
  /// The object is inactive while build adds its parts, and it is then handed to Host.MakePrefab;
  /// Live counts its spawned copies through the "(Clone)" name suffix.
  /// </summary>
  static Transform Prefab(string n, Action<GameObject> build = null) { var go = new GameObject(n); go.SetActive(false); build?.Invoke(go); Host.MakePrefab(go); return go.transform; }

  static BossW6 Arena(out Manager m, float run = 0)
  {
    // A fixed seed makes the random choices of the fight repeat from run to run, which the exact
    // position checks depend on.
    UnityEngine.Random.InitState(3);
    m = TestLevel.Start(new Vector3(0, 0.5f), false);
    m.respawnDelay = 4;
    // EndCredits is registered so that the scene load at the end of the first test has a target.
    Camera.main.gameObject.AddComponent<CameraController>(); Host.RegisterScene("EndCredits", () => { });
    Box(P(-6, 1), 1, 2).gameObject.AddComponent<BossW2_TrigNextPos>();
    // With MaxTeleport 3, Disappear leads back to Reappear only while NumberOfTeleportations is
    // below 3; the other Next transition from Disappear goes to LaserCharge.
    var c = new AnimatorController(); c.AddParameter("MaxTeleport", 3);
    // A null trigger gives a transition with no trigger and 1 as its fourth argument; Reappear,
    // Shoot, LaserCharge, Laser and Hit are left this way.
    Action<AnimatorState, AnimatorState, string> T = (f, t, trig) => c.AddTransition(f, t, trig, trig == null ? 1 : -1);
    var cg = c.AddState("Caged", new Bossw6_OnCage());
    var tp = c.AddStateMachine("Teleports", new Bossw6_Teleportations());
    var dis = tp.AddState("Disappear", new Bossw6_Teleportations_Disappear());
    // Reappear alone enables the hit phase and the jet pack (on enter, off again on exit); the
    // teleport test checks that the jet particles play exactly while this state is current.
    var re = tp.AddState("Reappear", new Bossw6_Teleportations_Reappear(), new Bossw6_Teleportations_LookAtPlayer { flipToPlayer = true },
      new Bossw6_Hit { activateHitPhase = true }, new Bossw6_JetPack { onEnter = J.enable, onExit = J.disable });
    var sh = tp.AddState("Shoot", new S());
    // KinematicToggle makes the body dynamic during LaserCharge and kinematic again in Laser; the
    // laser test asserts both.
    var charge = c.AddState("LaserCharge", new S { shootType = S.ShootType.LaserCharge }, new KinematicToggle { isOnEnter = true });
    var laser = c.AddState("Laser", new S { shootType = S.ShootType.Lazer, laserHitMask = LayerMask.GetMask("ground") }, new AttackState { isStateMachine = false }, new KinematicToggle { isKinematic = true });
    var hit = c.AddState("Hit", new BossW6_DoTweenKill());
    var up = c.AddState("FlyUp", new HS { hurtState = HS.HurtState.FlyUp });
    var back = c.AddState("FlyBack", new HS { hurtState = HS.HurtState.FlyTobackground });
    var rain = c.AddState("Rain", new HS { hurtState = HS.HurtState.MissilesRain, missileRainCount = 4 });
    c.AddState("Dead", new BossW6_DoTweenKill());
    c.AddTransition(dis, re, "Next", -1, a => a.GetInteger("NumberOfTeleportations") < a.GetInteger("MaxTeleport"));
    T(cg, dis, "Next"); T(dis, charge, "Next"); T(re, sh, null); T(sh, dis, null); T(charge, laser, null); T(laser, tp, null);
    // Hit is reached by the Hit trigger from a null source state; after it, Next triggers step
    // through FlyUp, FlyBack and Rain, and Rain returns to the Teleports machine.
    T(null, hit, "Hit"); T(hit, up, null); T(up, back, "Next"); T(back, rain, "Next"); T(rain, tp, "Next");

    // The boss and the ally start as children of the cage at (12, 14); the first test expects the
    // boss to be unparented once the cage reaches y 2.
    var cage = Add<AudioSource>(12, 14).transform;
    var boss = Add<BossControllerW2>(-2, -1, cage);
    Transform bt = boss.transform; boss.tag = "Boss";
    (boss.body = boss.gameObject.AddComponent<Rigidbody2D>()).isKinematic = true; Box(bt, 1, 2, false);
    Box((boss.hurtZone = Add<HurtEnnemy>(0, 0, bt)).transform, 1.4f, 2.2f);
    GameObject model = (boss.model = P(0, 0, bt)).gameObject;
    (boss.anim = model.AddComponent<Animator>()).runtimeAnimatorController = c;
    model.AddComponent<ArthixBoss>(); model.AddComponent<AttackEvents>();
    boss.head = P(0, 1, boss.model); boss.leftHand = P(0, 0.5f, boss.model);
    boss.groundCheck = Box(P(0, -1, bt), 0.8f, 0.2f); boss.lowGroundCheck = Box(P(0, -1.5f, bt), 0.8f, 1);
    // The ally takes manual input and starts unable to play; the ending drives it as mixamInputs
    // toward mixamOutPos at x 9.
    var ally = Add<InputManager>(0, -1, cage); ally.inputType = InputManager.InputType.manual;
    Box(ally.transform, 0.8f, 1, false); ally.gameObject.AddComponent<CharacterController2D>();
    ally.gameObject.AddComponent<PlayerManager>()._states.canPlay = false;

    var go = new GameObject("BossW6"); go.SetActive(false); var b = go.AddComponent<BossW6>();
    // Every public AudioSource or ParticleSystem field gets its own fresh component, so the tests
    // can read isPlaying on each sound and effect.
    foreach (var f in typeof(BossW6).GetFields())
      if (f.FieldType.Name is "AudioSource" or "ParticleSystem") f.SetValue(b, P(0, 0).gameObject.AddComponent(f.FieldType));
    b.BlackScreen = Add<CanvasGroup>(); b.bossObject = boss.gameObject; b.mat = new Material();
    b.startCamZone = Box(P(0, 6), 24, 12); b.endCamZone = Box(P(10, 5), 16, 10);
    // Teleport points sit at x -8, -3, 3 and 8, so the teleport test expects each reappearance at
    // an absolute x of 3 or 8.
    b.teleportationPoints = new[] { P(-8, 1), P(-3, 1), P(3, 1), P(8, 1) };
    b.teleportparticlesIn = b.teleportparticlesOut = new[] { Prefab("tp") }; b.hitParticles = Prefab("hit");
    // The laser points are at x -10 and 10; the boss falls to the one on the side away from the
    // player.
    b.bigShootTeleportationPointLeft = P(-10, 4); b.bigShootTeleportationPointRight = P(10, 4);
    b.laserLine = Add<LineRenderer>(); b.missileRainSpawnPos = new[] { P(-4, 20), P(4, 20) }; b.jetPackParticles = new[] { Add<ParticleSystem>() };
    b.rocketMuzzlePrefab = Prefab("muzzle");
    // Rockets are kinematic triggers of radius 0.2 that live 0.5 s by default, and each explosion
    // spawns a "boom" copy; one test raises lifeTime to 10.
    b.rocketPrefab = Prefab("rocket", r => { r.layer = 11; r.AddComponent<Rigidbody2D>().isKinematic = true; var rc = r.AddComponent<CircleCollider2D>(); rc.radius = 0.2f; rc.isTrigger = true; var rk = r.AddComponent<BossW6_Rocket>(); rk.explosionPrefab = Prefab("boom"); rk.lifeTime = 0.5f; });
    b.cage = cage; b.cagePosLow = P(0, 2); b.cagePosHigh = P(0, 14); b.cagePosGround = P(0, 1.5f);
    b.leftHandDummyCage = P(-1, -1, cage); b.cageDoor = P(0, -1, cage);
    b.topPos = P(0, 10); b.backgroundPos = P(0, 6); b.aimDummy = P(0, 0);
    b.levelCamZones = new[] { new GameObject() }; b.mixamInputs = ally; b.mixamOutPos = P(9, 0.5f); b.playerEndPos = P(7, 0.5f);
    b.bigVortex.transform.position = new Vector3(20, 4); b.bigVortex.gameObject.SetActive(false);
    // BossW6 is activated only after every reference above is set, then the arena runs the
    // requested seconds.
    go.SetActive(true); Host.RunSeconds(run);
    return b;
  }

  static void Ok() => Assert.Empty(Host.errors);
  static bool In(string state) => BossW6.instance.boss.anim.GetCurrentAnimatorStateInfo(0).IsName(state);
  /// <summary>
  /// Stops after 3000 frames at most, then asserts the condition, so a state that is never reached
  /// fails the test instead of hanging it.
  /// </summary>
  static void Until(Func<bool> done) { for (int i = 0; i < 3000 && !done(); i++) Host.RunFrames(1); Assert.True(done()); }
  static void RunTo(string state) => Until(() => In(state));
  static int Live(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.name == name + "(Clone)");
  static BossW6_Rocket Fire(float x, float y, float a = 0) => Pooly.Spawn(BossW6.instance.rocketPrefab, new Vector3(x, y), Quaternion.Euler(0, 0, a)).GetComponent<BossW6_Rocket>();
  /// <summary>
  /// A dir of 0 steers toward the boss each frame by the sign of boss x minus player x: with the
  /// boss at 3 and the player at -5 it holds 1 and walks right. Walk stops after 300 frames or once
  /// done holds, without asserting, and then releases the axis.
  /// </summary>
  static void Walk(float dir, Func<bool> done)
  {
    for (int i = 0; i < 300 && !done(); i++, Host.RunFrames(1))
      TestLevel.Input.SetAxis("Horizontal", dir != 0 ? dir : Mathf.Sign(BossW6.instance.boss.transform.position.x - Manager.MasterGame.player.transform.position.x));
    TestLevel.Input.SetAxis("Horizontal", 0);
  }

  [Fact]
  public void FightRunsFromIntroThroughAHitToEndCredits()
  {
    var b = Arena(out var m, 0.5f);
    var cam = Camera.main; var boss = b.boss.transform;
    // After 0.5 s the black screen is mid-fade and the boss's left hand is held by IK at the dummy
    // cage point.
    Assert.True(b.BlackScreen.alpha is > 0.1f and < 0.9f && b.leftHandDummyCage.position == b.boss.anim.GetIKPosition(AvatarIKGoal.LeftHand));
    // The timeline adds up: no player at 3.0 s, warp-in at 3.1 s, level camera off at 7.1 s, cage
    // down at 10.5 s and control at 11.5 s, which is why later tests start at 11.5.
    Host.RunSeconds(2.5f); Assert.Null(m.player);
    Host.RunSeconds(0.1f); Assert.True(m.player.transform.localScale.x < 1 && b.warpArrives.isPlaying && b.portalIntroSound.isPlaying && !m.player._states.canPlay);
    Host.RunSeconds(4); Assert.False(CameraController.instance.enabled || b.levelCamZones[0].activeSelf);
    Assert.True(Mathf.Abs(cam.orthographicSize - 6.75f) < 0.01f && (Vector2)cam.transform.position == new Vector2(0, 6.75f));
    Host.RunSeconds(3.4f); Assert.True(boss.parent == null && b.cage.position.y == 2);
    Host.RunSeconds(1); Assert.True(m.player._states.canPlay && SoundManager.instance.bossMusic.isPlaying && b.boss.GetComponentInChildren<ArthixBoss>().currentWeight == 0);

    // With dir 0 the player walks into the boss during Reappear, the only state with an active hit
    // phase.
    RunTo("Reappear"); Walk(0, () => b.isHit);
    Assert.True(In("Hit") && b.hurtSound.isPlaying && Live("hit") == 1);
    RunTo("FlyBack"); Assert.Equal(b.topPos.position, boss.position);
    RunTo("Rain"); Assert.Equal(0.5f, boss.localScale.x);
    Host.RunSeconds(1); Assert.True(Live("rocket") > 0);
    RunTo("Disappear"); Host.RunSeconds(0.5f); Assert.True(Live("boom") == 4 && Live("rocket") == 0);

    // Dead is forced directly, then the ending cinematic is started by hand.
    RunTo("Shoot"); b.boss.anim.Play("Dead");
    Host.RunFrames(1); b.BeginEndingCinematic();
    Until(() => !boss.gameObject.activeSelf); Assert.Equal(b.bigVortex.transform.position, boss.position);
    // The player is walked to playerEndPos at x 7 and stops there.
    Until(() => m.player._inputs.h == 0); Assert.Equal(7, m.player.transform.position.x, 0);
    Until(() => b.cageDoor.localEulerAngles.y > 119.9f); Assert.True(b.cage.position.y == 1.5f && Mathf.Abs(cam.orthographicSize - 4.5f) < 0.01f);
    Until(() => b.mixamInputs.h != 0); Until(() => b.mixamInputs.h == 0); Assert.Equal(9, b.mixamInputs.transform.position.x, 0);
    Until(() => b.BlackScreen.alpha == 1); Until(() => SceneManager.GetActiveScene().name == "EndCredits"); Ok();
  }

  [Fact]
  public void TeleportsSkipLastPointFacePlayerAndFallToFartherSide()
  {
    // Arena runs 3.5 s so that m.player, present from 3.1 s, already exists.
    var b = Arena(out var m, 3.5f);
    Transform pl = m.player.transform, boss = b.boss.transform;
    float lastX = 0, hi = 0; int tps = 0, falls = 0;
    for (bool was = false, laser = false, now; tps < 12; was = now, laser = In("Laser"))
    {
      // The player is pinned at x -5 until two laser falls have happened, then at x 5, so both far
      // sides get tested.
      pl.position = new Vector3(falls < 2 ? -5 : 5, 0.5f);
      Host.RunFrames(1);
      now = In("Reappear");
      // ++tps > 0 only counts each new Reappear and is always true. A new x must differ from the
      // last one, lie at 3 or 8 in absolute value, and face the player.
      if (now && !was && ++tps > 0)
        Assert.True(lastX != (lastX = boss.position.x) && Mathf.Abs(lastX) is 3 or 8 && Mathf.Sign(pl.position.x - lastX) == b.facing);
      // hi records the highest jet-pack position; it must pass 1.25 although the teleport points
      // are at y 1.
      if (now) hi = Mathf.Max(hi, boss.position.y);
      Assert.Equal(now, b.jetPackParticles[0].isPlaying);
      if (In("Laser") && !laser && ++falls > 0)
        Assert.True(boss.position.x == -10 * pl.position.x / 5 && b.isGrounded && Mathf.Abs(boss.position.y - 1) < 0.05f);
    }
    Assert.True(falls >= 4 && hi > 1.25f);
    Host.RunSeconds(0.5f);
    for (int k = 0; k < 2; k++)
    {
      // The player is moved 2 units to the opposite side of the boss. With the boss at 3 and the
      // player at -5, side is 1 and the player goes to 5; after 0.6 s the boss must face that way
      // with its model turned to rightAngle. Two loops check both directions.
      float side = Mathf.Sign(boss.position.x - pl.position.x);
      pl.position = boss.position + Vector3.right * side * 2;
      Host.RunSeconds(0.6f); Assert.True(side == b.facing && Mathf.Abs((side > 0 ? b.rightAngle : b.leftAngle) - b.boss.model.eulerAngles.y) < 0.1f);
    }
    Ok();
  }

  [Fact]
  public void HitCountsOncePerHitPhaseElseShieldShows()
  {
    var b = Arena(out var m, 11.5f); Transform boss = b.boss.transform, pl = m.player.transform;
    // During LaserCharge there is no hit phase, so touching the boss shows the shield and records
    // no hit.
    RunTo("LaserCharge"); Walk(0, () => b.shieldParticle.isPlaying); Assert.False(b.isHit || In("Hit"));
    // A rocket fired far off must be removed by the hit.
    RunTo("Reappear"); var rocket = Fire(-20, 30); Walk(0, () => b.isHit);
    Assert.True(In("Hit") && b.hurtSound.isPlaying && !rocket.gameObject.activeSelf);
    b.shieldParticle.Stop(); float y = boss.position.y;
    // Walking past the boss and back into it while in Hit must not count a second hit, move the
    // boss, show the shield or spawn another hit effect.
    Walk(1, () => pl.position.x > boss.position.x + 2); Walk(0, () => Mathf.Abs(pl.position.x - boss.position.x) < 1);
    Assert.True(In("Hit") && y == boss.position.y && !b.shieldParticle.isPlaying && Live("hit") == 1);
    RunTo("Reappear"); Assert.True(b.inHitPhase && !b.isHit);
    Ok();
  }

  [Fact]
  public void ShootStateFiresAimedRocketsThatFollowThePlayerAndAreReused()
  {
    // lifeTime is raised to 10 so rockets end only by hitting something.
    var b = Arena(out var m, 11.5f); b.rocketPrefab.GetComponent<BossW6_Rocket>().lifeTime = 10;
    Transform pl = m.player.transform; int died = 0; m.OnDie += () => died++;
    RunTo("Shoot"); var rocket = Object.FindObjectOfType<BossW6_Rocket>();
    Assert.True(rocket.autoAim && Live("muzzle") == 1 && rocket.transform.position == b.boss.leftHand.position);
    // The first aimed rocket misses a still player, ends on the ground below y 0.2 and leaves one
    // explosion.
    Until(() => !rocket.gameObject.activeSelf); Assert.True(died == 0 && rocket.transform.position.y < 0.2f && Live("boom") == 1);
    // The second Shoot reuses the same pooled rocket object: one live rocket but two muzzle
    // flashes.
    RunTo("Shoot"); Assert.True(rocket.gameObject.activeSelf && Live("rocket") == 1 && Live("muzzle") == 2);
    // The player jumps once the rocket is within 3 units; the rocket must turn upward to follow
    // (up.y above 0.3) and kill the player exactly once.
    Until(() => rocket.transform.position.x > pl.position.x - 3); TestLevel.Input.SetButton("Jump", true);
    float up = -1; Until(() => { up = Mathf.Max(up, rocket.transform.up.y); return !rocket.gameObject.activeSelf; });
    Assert.True(died == 1 && up > 0.3f && Vector2.Distance(rocket.transform.position, pl.position) < 1);
    Ok();
  }

  [Fact]
  public void LaserChargeScalesAndShotEndsAtWhatItHits()
  {
    // No run time is given, so the test starts at the very beginning and RunTo covers the intro.
    var b = Arena(out var m);
    // The wall is centred at x -5 with width 1, so its right face is at -4.5, where the laser must
    // end.
    var wall = TestLevel.Ground(new Vector2(-5, 2), new Vector2(1, 4)); var weapon = b.boss.GetComponentInChildren<AttackEvents>();
    Transform hand = b.boss.leftHand, start = b.laserStart.transform;
    RunTo("LaserCharge"); Host.RunSeconds(0.6f); Assert.False(b.boss.body.isKinematic);
    // The charge scale set on the animator must appear on laserStart the next frame, placed one
    // unit behind the hand along z.
    b.boss.anim.SetFloat("LaserScale", 0.4f); hand.rotation = Quaternion.Euler(0, -90, 0); Host.RunFrames(1);
    Assert.True(start.localScale == Vector3.one * 0.4f && start.position == hand.position - Vector3.forward);
    RunTo("Laser"); Assert.True(b.laserLine.gameObject.activeSelf && b.laserShootSound.isPlaying && weapon.weaponActive && start.localScale == Vector3.one);
    Assert.True(b.laserLine.GetPosition(1) == new Vector3(-4.5f, hand.position.y, -1) && b.laserEnd.transform.position == b.laserLine.GetPosition(1));
    // Once the wall is gone, the beam reaches 100 units from the hand along x and the end marker
    // is hidden.
    Object.Destroy(wall); Host.RunFrames(2);
    Assert.True(Mathf.Abs(b.laserLine.GetPosition(1).x - hand.position.x + 100) < 0.01f && !b.laserEnd.gameObject.activeSelf);
    RunTo("Disappear"); Assert.False(b.laserLine.gameObject.activeSelf || start.gameObject.activeSelf || weapon.weaponActive || !b.boss.body.isKinematic);
    Ok();
  }

  [Fact]
  public void DeathHidesBossClearsMissilesRespawnResets()
  {
    var b = Arena(out var m, 11.5f);
    var cam = CameraController.instance;
    var trig = Object.FindObjectOfType<BossW2_TrigNextPos>();
    // Walking left until the trigger at x -6 activates puts the fight into its triggered phase.
    RunTo("Reappear"); Walk(-1, () => trig.isActive);
    Assert.True(b.isTrigged); var rocket = Fire(-20, 30);
    // A death zone under the player kills it; the live rocket is cleared and control is lost.
    Box(P(-6, 0.5f), 2, 1).tag = "DeathZone";
    Host.RunFrames(2); Assert.False(rocket.gameObject.activeSelf || m.player._states.canPlay);
    // The boss is still shown 2.8 s after the death and hidden by 3.1 s, while the camera is off
    // and the trigger still active.
    Host.RunSeconds(2.8f); Assert.True(b.boss.gameObject.activeSelf);
    Host.RunSeconds(0.3f); Assert.False(b.boss.gameObject.activeSelf || cam.enabled || !trig.isActive);
    // About 4.1 s after death control returns, the level camera and zone come back, the trigger
    // resets and the zoom is back at originMinZoom.
    Host.RunSeconds(1); Assert.True(m.player._states.canPlay && cam.enabled && b.levelCamZones[0].activeSelf && !trig.isActive && cam._currentZoom == cam.originMinZoom);
    int respawns = 0; m.OnRespawn += () => respawns++;
    // With BossW6 and the boss destroyed, a second death at x 4 must still give exactly one
    // respawn within 4.5 s, just past the respawnDelay of 4 set by Arena.
    Object.Destroy(b.gameObject); Object.Destroy(b.boss.gameObject); Host.RunFrames(1);
    Box(P(4, 0.5f), 2, 1).tag = "DeathZone"; m.player.transform.position = new Vector3(4, 0.5f); Host.RunSeconds(4.5f);
    Assert.Equal(1, respawns);
    Ok();
  }
}
