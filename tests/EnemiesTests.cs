/*
 * Exercises enemy walking, stomping, death zones, cannons, the boss cannon and snowballs. Each
 * test builds its objects by hand from empty GameObjects, advances the host's simulated clock,
 * then checks positions, energy, kill counts and how many balls or explosions are active. Small
 * static builders wire every field a component reads before the object is activated. Each Boom
 * prefab carries one ParticleSystem, so counting active ParticleSystems tells how many explosions
 * were spawned. Every test begins with TestLevel.Start, and kill counts are read from the shared
 * GameData instance.
 */
using UnityEngine;
using DG.Tweening;
using Xunit;

// Enemies, cannons and projectiles.
public class EnemiesTests
{
    /// <summary>
    /// Parents with worldPositionStays false, so x and y become local coordinates under p; z is
    /// always 0.
    /// </summary>
    static GameObject Go(string n, Transform p = null, float x = 0, float y = 0)
    {
        var g = new GameObject(n); if (p) g.transform.SetParent(p, false);
        g.transform.localPosition = new Vector3(x, y, 0); return g;
    }
    /// <summary>
    /// Registers the object as a prefab with the host and returns the same instance, so callers can
    /// keep configuring it.
    /// </summary>
    static GameObject Prefab(GameObject g) { Host.MakePrefab(g); return g; }
    /// <summary>
    /// Explosion template, kept inactive so the template itself never plays; only spawned copies
    /// are active and counted.
    /// </summary>
    static GameObject Boom() { var b = new GameObject("boom"); b.SetActive(false); b.AddComponent<ParticleSystem>(); return Prefab(b); }
    static int Killed { get { return GameData.instance.tempLevel.ennemiesKilled; } }
    /// <summary>
    /// FindObjectsOfType skips inactive objects, so pooled balls and inactive templates are left
    /// out of the count.
    /// </summary>
    static int Count<T>() where T : Object { return Object.FindObjectsOfType<T>().Length; }

    /// <summary>
    /// Built inactive so every field is set before the enemy's scripts wake, then activated. Layer
    /// 11 is the layer the death zone test clears. facing sets both the field and the sign of
    /// dummyContainer's x scale, so the probe points testStart (0.55) and testEnd (0.8) lie ahead
    /// of the enemy: with facing -1 they sit at x - 0.55 and x - 0.8. The trigger hurt zone sits
    /// 0.6 above the body, where a player landing from above touches it.
    /// </summary>
    static enemy Enemy(float x, int facing = 1, int energy = 1, bool walking = true)
    {
        var go = Go("enemy", null, x, 0.5f);
        go.SetActive(false); go.layer = 11;
        go.AddComponent<BoxCollider2D>(); go.AddComponent<Rigidbody2D>();
        var model = Go("m", go.transform); model.AddComponent<SpriteRenderer>();
        var dc = Go("d", go.transform).transform; dc.localScale = new Vector3(facing, 1, 1);
        var hz = Go("hurt", go.transform, 0, 0.6f); hz.AddComponent<HurtEnnemy>();
        var c = hz.AddComponent<BoxCollider2D>(); c.isTrigger = true; c.size = new Vector2(0.9f, 0.3f);
        var e = go.AddComponent<enemy>(); e.walking = walking; e.speed = 2; e.facing = facing; e.energy = energy; e.explosion = Boom();
        e.model = model; e.dummyContainer = dc; e.testStart = Go("s", dc, 0.55f).transform; e.testEnd = Go("t", dc, 0.8f).transform;
        go.SetActive(true); return e;
    }

    /// <summary>
    /// Builds an inactive, gravity-free ball with a 0.2 radius circle; trigger decides whether it
    /// overlaps or collides physically.
    /// </summary>
    static GameObject Shot<T>(bool trigger) where T : Component
    {
        var g = new GameObject("ball"); g.SetActive(false);
        g.AddComponent<Rigidbody2D>().gravityScale = 0;
        var c = g.AddComponent<CircleCollider2D>(); c.isTrigger = trigger; c.radius = 0.2f;
        g.AddComponent<T>(); return g;
    }
    static GameObject Ball(bool trigger) { var g = Shot<boulet>(trigger); g.GetComponent<boulet>().explosion = Boom(); return Prefab(g); }

    /// <summary>
    /// A yaw of -90 turns origin's forward axis to -x, and 90 turns it to +x; the tests place their
    /// targets on the matching side.
    /// </summary>
    static Canon Cannon(float yaw, GameObject ball)
    {
        var c = Go("canon", null, 0, 0.5f);
        // The AudioSource is what CanonFiresPooledBalls checks for the firing sound.
        c.SetActive(false); c.AddComponent<AudioSource>();
        var can = c.AddComponent<Canon>();
        can.projectile = ball; can.timeBetweenShoot = 1; can.anim = c.AddComponent<Animator>();
        can.origin = Go("o", c.transform).transform; can.origin.rotation = Quaternion.Euler(0, yaw, 0);
        c.SetActive(true); return can;
    }

    // Walks, turns at a wall and at another enemy, sleeps off screen after its first 2 s, walks again when seen.
    [Fact]
    public void EnemiesWalkTurnAndSleepOffScreen()
    {
        TestLevel.Start(new Vector3(-20, 0.5f, 0));
        // With the camera at x 3, a and b are on screen and c at 25 is not.
        Camera.main.transform.position = new Vector3(3, 0, -10);
        // A 1-wide, 4-high wall centred at x 6.5 has its near face at 6, in b's path once b turns
        // right.
        TestLevel.Ground(new Vector2(6.5f, 2), new Vector2(1, 4));
        // a and b start 3 apart facing each other, so within a second they meet and both turn
        // back.
        enemy a = Enemy(0), b = Enemy(3, -1), c = Enemy(25);
        Host.RunSeconds(1);
        Assert.True(a.facing == -1 && b.facing == 1 && a.transform.position.x < 0.5f && b.transform.position.x > 2.5f);
        Assert.Equal(-1, a.dummyContainer.localScale.x);
        Host.RunSeconds(1.5f);
        // b has walked right into the wall and turned, staying left of 5.2.
        Assert.True(b.facing == -1 && b.transform.position.x < 5.2f);
        float x = c.transform.position.x;
        // Speed 2 for the first 2 s carries c from 25 to about 29, and then it stops.
        Assert.InRange(x, 28.9f, 29.3f);
        // An unchanged x over a whole second shows c is asleep.
        Host.RunSeconds(1); Assert.Equal(x, c.transform.position.x);
        Camera.main.transform.position = new Vector3(29, 0, -10);
        Host.RunSeconds(0.5f);
        // Once the camera is over it, c wakes: 0.5 s at speed 2 adds about 1, checked between 0.8
        // and 1.1.
        Assert.InRange(c.transform.position.x, x + 0.8f, x + 1.1f);
        Assert.Empty(Host.errors);
    }

    // A stomp (player body and hurt zone both enter) hurts once in the guard; at 0 it dies, counted; -1 never dies.
    [Fact]
    public void StompHurtsOnceAndKillsAtZero()
    {
        // The same scenario runs with finite energy 2 and with -1, the value that is never brought
        // to 0; each pass starts its own level.
        foreach (int energy in new[] { 2, -1 })
        {
            // The player spawns 3 units above the enemy at x 0 and falls onto it.
            Manager m = TestLevel.Start(new Vector3(0, 3, 0));
            // walking false keeps the enemy at x 0 under the falling player.
            var e = Enemy(0, 1, energy, false);
            e.hurtSound = new AudioClip(); e.deathSound = new AudioClip();
            int died = 0; m.OnDie += () => died++;
            var snd = SoundManager.instance.enemySound;
            Host.RunSeconds(1);
            Assert.Equal(1, died);
            // One stomp takes energy 2 down to 1, while -1 is left unchanged.
            Assert.Equal(energy == 2 ? 1 : -1, e.energy);
            Assert.True(snd.isPlaying && snd.clip == e.hurtSound);
            Host.RunSeconds(2.5f);
            // !e is true once the enemy object is destroyed; only the energy 2 enemy is expected
            // to be gone and counted by now.
            Assert.Equal(energy == 2, !e);
            Assert.Equal(energy == 2 ? 1 : 0, Killed);
            // The last clip played tells the two outcomes apart: the death sound for the killed
            // enemy, the hurt sound for the survivor.
            Assert.Equal(energy == 2 ? e.deathSound : e.hurtSound, snd.clip);
            Assert.Empty(Host.errors);
        }
    }

    // A deathZone kills an enemy (even at -1), destroys the rest of the enemy layer only; EnemyAction relays Shoot.
    [Fact]
    public void DeathZoneAndEnemyAction()
    {
        TestLevel.Start(new Vector3(-20, 0.5f, 0));
        // The pit is 10 wide at x 60, spanning 55 to 65, so it catches the enemy at 58 and both
        // bodies at 61 and 62 as they fall.
        var zone = Go("pit", null, 60, -5); zone.AddComponent<deathZone>();
        var col = zone.AddComponent<BoxCollider2D>(); col.isTrigger = true; col.size = new Vector2(10, 2);
        var e = Enemy(58, 1, -1, false);
        GameObject crate = Go("crate", null, 61), rock = Go("rock", null, 62);
        // Only the crate is put on the enemy layer; the rock keeps the default layer.
        crate.layer = 11;
        foreach (var g in new[] { crate, rock }) { g.AddComponent<BoxCollider2D>(); g.AddComponent<Rigidbody2D>(); }
        Host.RunSeconds(2);
        Assert.True(!e && !crate && rock);
        // Exactly one explosion, the enemy's own, and one kill, although its energy is -1.
        Assert.True(Killed == 1 && Count<ParticleSystem>() == 1);
        var act = Go("a").AddComponent<EnemyAction>(); int shots = 0;
        // Sent before anyone subscribes, so it is not counted and must raise no error.
        act.SendMessage("Shoot");
        act.OnShoot += () => shots++; act.SendMessage("Shoot");
        Assert.Equal(1, shots);
        Assert.Empty(Host.errors);
    }

    // Canon fires at once with sound; the ball explodes on the hurt zone, is reused, explodes on its timer; Die stops.
    [Fact]
    public void CanonFiresPooledBalls()
    {
        TestLevel.Start(new Vector3(-6, 0.5f, 0));
        // The ball is a trigger, and yaw -90 aims it at the player standing at x -6.
        Canon can = Cannon(-90, Ball(true));
        // A single frame is enough for the first shot and its sound.
        Host.RunFrames(1); Assert.True(can.GetComponent<AudioSource>().isPlaying);
        // This reference is compared later to show the same ball comes back.
        var ball = Object.FindObjectOfType<boulet>();
        Host.RunSeconds(0.5f);
        // The ball has hit the player's hurt zone: it is no longer active, and one explosion
        // exists.
        Assert.True(Count<boulet>() == 0 && Count<ParticleSystem>() == 1);
        // Aiming straight up gives the next ball nothing to hit.
        can.origin.rotation = Quaternion.Euler(-90, 0, 0);
        Host.RunSeconds(1);
        // The ball fired next is the same instance, now above y 5.
        Assert.True(ball == Object.FindObjectOfType<boulet>() && ball.transform.position.y > 5);
        can.Die();
        Host.RunSeconds(4);
        // With no new shots after Die, the airborne ball explodes on its own timer, making the
        // second explosion.
        Assert.True(Count<boulet>() == 0 && Count<ParticleSystem>() == 2);
        Assert.Empty(Host.errors);
    }

    // A ball on the enemy layer, pooled on the player's hurt zone, kills the player once; it respawns.
    [Fact]
    public void CanonBallOnTheEnemyLayerKillsThePlayer()
    {
        Manager m = TestLevel.Start(new Vector3(-6, 0.5f, 0));
        int died = 0, back = 0;
        m.OnDie += () => died++; m.OnRespawn += () => back++;
        // The ball goes on layer 11, the enemy layer, before the cannon takes it as its
        // projectile.
        GameObject ball = Ball(true); ball.layer = 11;
        Canon can = Cannon(-90, ball);
        // Die right after the first frame, so only the first ball is fired.
        Host.RunFrames(1); can.Die();
        Host.RunSeconds(0.5f);
        Assert.True(died == 1 && back == 0 && Count<boulet>() == 0);
        Host.RunSeconds(2.5f);
        // About 3 s after the shot the player has respawned once and can play again.
        Assert.True(died == 1 && back == 1 && m.player._states.canPlay);
        Assert.Empty(Host.errors);
    }

    // Cannon balls hurt an enemy (guarded, then killed) and explode on a ground wall.
    [Fact]
    public void BallsHurtEnemyAndHitGround()
    {
        TestLevel.Start(new Vector3(-20, 0.5f, 0));
        // Wall centred at 8.5, beyond the enemy at 4.
        TestLevel.Ground(new Vector2(8.5f, 2), new Vector2(1, 4));
        var e = Enemy(4, 1, 2, false);
        // Yaw 90 fires toward +x, at the enemy; the ball is not a trigger, so it collides
        // physically.
        Cannon(90, Ball(false));
        // The first ball has hit once: energy 2 becomes 1.
        Host.RunSeconds(0.5f); Assert.Equal(1, e.energy);
        Host.RunSeconds(2.2f);
        Assert.True(!e && Killed == 1);
        // No ball is left active, and four explosions exist from the balls and the enemy's death.
        Assert.True(Count<boulet>() == 0 && Count<ParticleSystem>() == 4);
        Assert.Empty(Host.errors);
    }

    // CanonBoss tweens on enable, rewinds on disable, shoots from Start to StopShooting but not while disabled; its ball makes BossW1 laugh.
    [Fact]
    public void CanonBossShootsAndBossLaughs()
    {
        TestLevel.Start(new Vector3(-6, 0.5f, 0));
        var boss = Go("boss").AddComponent<BossW1>(); boss.laugh2Sound = boss.gameObject.AddComponent<AudioSource>();
        var bb = Shot<bouletBoss>(true);
        var bs = bb.GetComponent<bouletBoss>(); bs.explosionStart = Boom(); bs.explosionEnd = Boom();
        // Starts inactive at y 2.5; its "first" tween moves it locally to y 0.5.
        var c = Go("cb", null, 0, 2.5f); c.SetActive(false);
        var tw = c.AddComponent<DOTweenAnimation>();
        // autoPlay and autoKill are off, so the tween plays only when started and can be rewound
        // later.
        tw.id = "first"; tw.animationType = DOTweenAnimationType.LocalMove; tw.endValueV3 = new Vector3(0, 0.5f, 0); tw.autoPlay = tw.autoKill = false;
        var cb = c.AddComponent<CanonBoss>(); cb.boulet = Prefab(bb); cb.velocity = 15; cb.shotInterval = 1;
        // Yaw -90 aims the boss balls toward -x, where the player stands.
        cb.spawnBoulet = Go("s", c.transform); cb.spawnBoulet.transform.rotation = Quaternion.Euler(0, -90, 0);
        c.SetActive(true);
        Host.RunSeconds(1.1f);
        // After 1.1 s the move has finished at 0.5 and nothing has been fired before
        // StartShooting.
        Assert.True(c.transform.position.y == 0.5f && Count<bouletBoss>() == 0);
        cb.StartShooting();
        Host.RunSeconds(0.5f);
        // Each shot so far has left two particle systems, with both a start and an end explosion
        // set on the ball.
        Assert.True(boss.laugh2Sound.isPlaying && Count<bouletBoss>() == 0 && Count<ParticleSystem>() == 2);
        cb.enabled = false;
        Host.RunSeconds(1);
        // No shot while disabled, so the count stays at 2.
        Assert.True(Count<bouletBoss>() == 0 && Count<ParticleSystem>() == 2);
        cb.enabled = true;
        Host.RunSeconds(1);
        // Re-enabled for 1 s at a 1 s interval: one more shot, two more explosions.
        Assert.True(Count<bouletBoss>() == 0 && Count<ParticleSystem>() == 4);
        cb.StopShooting();
        Host.RunSeconds(1);
        Assert.True(Count<bouletBoss>() == 0 && Count<ParticleSystem>() == 4);
        // Deactivating rewinds the tween back to the starting y of 2.5.
        c.SetActive(false); Assert.Equal(2.5f, c.transform.position.y, 3);
        Assert.Empty(Host.errors);
    }

    // A snowball bursts on the ground; SpawnOnTrig spawns for the player (layer 8), not for other layers.
    [Fact]
    public void SnowballAndSpawnOnTrig()
    {
        TestLevel.Start(new Vector3(0, 0.5f, 0));
        var trig = Go("trig", null, 3, 1);
        var tc = trig.AddComponent<BoxCollider2D>(); tc.isTrigger = true;
        var spawned = new GameObject("spawned"); spawned.AddComponent<SpriteRenderer>();
        trig.AddComponent<SpawnOnTrig>().SpawnObject = Prefab(spawned).transform;
        // Dropped from y 4 with gravity, its trigger collider lands on the ground near the trigger
        // at x 3.
        var snow = Go("snow", null, 3, 4); snow.AddComponent<Rigidbody2D>();
        snow.AddComponent<CircleCollider2D>().isTrigger = true;
        var fx = Go("fx", snow.transform).AddComponent<ParticleSystem>();
        snow.AddComponent<BouleDeNeige>().bouleParticule = fx;
        Host.RunSeconds(1.2f);
        // The snowball is destroyed, but its particle child is detached to the root and survives
        // after emitting 50 particles.
        Assert.True(!snow && fx && fx.transform.parent == null && fx.particleCount == 50);
        // The snowball passing through the trigger spawned nothing.
        Assert.Equal(0, Count<SpriteRenderer>());
        // Walking right carries the player from 0 into the trigger at 3, which spawns one object.
        TestLevel.Input.SetAxis("Horizontal", 1); Host.RunSeconds(0.5f);
        Assert.Single(Object.FindObjectsOfType<SpriteRenderer>());
        // The detached particles are destroyed within the next 3 s.
        Host.RunSeconds(3); Assert.False(fx);
        Assert.Empty(Host.errors);
    }
}
