/*
 * Builds scenery pieces and animator setups from scratch and runs them on the host's clock: a
 * bounce cloud whose DOTween animations are started by id, foliage that fades, a fish in a box,
 * bones, dynamic edges, a switch, state behaviours, exploding pieces, terrain decoration and the
 * player's rolling and attack states. Tw adds a linear, non-autoplaying tween with an id, Ctrl
 * gives an Animator a fresh controller with an Idle state, Put places a new object holding one
 * component, Walk holds the horizontal axis for a time, and Near compares vectors within 0.001.
 * Tests that need no player call Reset instead of TestLevel.Start.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Xunit;
using static UnityEngine.Host;
using static Xunit.Assert;
using static DG.Tweening.DOTweenAnimationType;

// The bounce cloud and scenery, and the player's states.
public class SceneryStatesTests
{
    static GameObject Child(GameObject p, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(p.transform, false); return go;
    }

    static DOTweenAnimation Tw(GameObject go, string id, DOTweenAnimationType type, float duration, Vector3 end = default)
    {
        var a = go.AddComponent<DOTweenAnimation>();
        // A linear ease makes in-between values predictable, and autoPlay off leaves starting the
        // tween to the scripts.
        a.id = id; a.animationType = type; a.duration = duration; a.endValueV3 = end; a.easeType = Ease.Linear; a.autoPlay = false; return a;
    }

    static AnimatorController Ctrl(Animator a, out AnimatorState idle)
    {
        var c = new AnimatorController();
        idle = c.AddState("Idle"); a.runtimeAnimatorController = c; return c;
    }

    static T Put<T>(float x, float y) where T : Component
    {
        var go = new GameObject();
        go.transform.position = new Vector3(x, y, 0); return go.AddComponent<T>();
    }

    static T Add<T>(Component c) where T : Component { return c.gameObject.AddComponent<T>(); }
    static void Walk(float h, float s) { TestLevel.Input.SetAxis("Horizontal", h); RunSeconds(s); }
    static void Near(Vector3 a, Vector3 b) { True((a - b).magnitude < 1e-3f); }

    [Fact]
    public void CloudFadesOnLandingAndLeavingDisappearsAndComesBack()
    {
        // The player starts 1 unit above the cloud at y 1.5 and falls onto it.
        var p = TestLevel.Start(new Vector3(20, 2.5f, 0)).player;
        var box = Put<BoxCollider2D>(20, 1.5f);
        var cloud = box.gameObject;
        // Layer 10 is kept in layer to check that it is restored.
        int layer = cloud.layer = 10; box.size = new Vector2(2, 0.5f);
        // Relative, so landing dips the cloud 0.02 below wherever it is.
        Tw(cloud, "landing", LocalMove, 0.2f, new Vector3(0, -0.02f, 0)).isRelative = true;
        var sprite = Child(cloud, "sprite").AddComponent<SpriteRenderer>();
        var model = Child(cloud, "model");
        Tw(model, "ScaleOut", Scale, 0.2f, Vector3.zero); Tw(model, "ScaleBack", Scale, 0.2f, Vector3.one);
        // Disappear runs when the 1 s fade completes.
        Tw(sprite.gameObject, "fadeOut", Fade, 1).onComplete.AddListener(cloud.AddComponent<bounceCloud>().Disappear);
        RunSeconds(0.5f);
        float a = sprite.color.a;
        // Landed: the cloud is the player's ground, it has dipped, and the alpha is partway
        // through the fade.
        True(p.GetComponent<CharacterController2D>().ground == box && cloud.transform.position.y < 1.5f && a > 0.5f && a < 0.9f);
        TestLevel.Input.SetButton("Jump", true); RunFrames(10);
        // Leaving the cloud makes the alpha climb back.
        True(!p._states.grounded && sprite.color.a > a);
        RunSeconds(0.8f);
        True(p._states.grounded && sprite.color.a < 1);
        RunSeconds(1.3f);
        // After the fade, the cloud is on layer 0, invisible and scaled to zero, and the player
        // has fallen through it.
        True(cloud.layer == 0 && sprite.color.a == 0 && model.transform.localScale == Vector3.zero && p.transform.position.y < 1);
        RunSeconds(2.4f);
        // 2.4 s later it is back on its layer, fully visible and at full scale.
        True(cloud.layer == layer && sprite.color.a == 1 && model.transform.localScale == Vector3.one);
        Empty(errors);
    }

    [Fact]
    public void FoliageFadesWhileThePlayerIsBehindIt()
    {
        TestLevel.Start(new Vector3(0, 0.5f, 0));
        var leaves = Put<BoxCollider2D>(4, 1); leaves.isTrigger = true;
        Material m = Add<SpriteRenderer>(leaves).materials[0];
        var area = Add<HiddenArea>(leaves);
        // Walking right for 0.8 s carries the player into the leaves at x 4; standing 0.3 s lets
        // the alpha settle at hideTo.
        Walk(1, 0.8f); Walk(0, 0.3f);
        Equal(area.hideTo, m.color.a, 3);
        Walk(1, 0.3f); Walk(0, 0.2f);
        // Walking out leaves the alpha only partly restored.
        InRange(m.color.a, 0.41f, 0.99f);
        Walk(0, 0.6f);
        Equal(1, m.color.a, 3);
        Empty(errors);
    }

    [Fact]
    public void FishSwimsBetweenTargetsInsideItsBox()
    {
        Reset();
        // The 8 by 4 box centred at (5,5) spans x 1 to 9 and y 3 to 7, which the fish must never
        // leave.
        var go = Put<BoxCollider2D>(5, 5); go.size = new Vector2(8, 4);
        var fish = Add<Fish>(go);
        fish.fish = Child(go.gameObject, "fish");
        fish.model = Child(fish.fish, "model").transform;
        fish.model.localEulerAngles = new Vector3(0, 90, 0); fish.speed = 1.5f;
        float sides = 0, last = 0;
        for (int i = 0; i < 1200; i++)
        {
            RunFrames(1);
            Vector3 f = fish.fish.transform.position;
            True(f.x > 1 && f.x < 9 && f.y > 3 && f.y < 7);
            // Every change of mult.x counts as a turn; more than 3 are needed over 1200 frames.
            if (fish.mult.x != last) { sides++; last = fish.mult.x; }
        }
        True(sides > 3);
        Empty(errors);
    }

    [Fact]
    public void BoneEdgeSwitchBodyTypeAndPieces()
    {
        Reset();
        var target = Put<BoneLookat>(3, 14).transform;
        var bone = Put<BoneLookat>(0, 10);
        // The target is (3,4) away, length 5; the bone's up axis is expected to end as
        // (-0.6,-0.8), the opposite unit vector.
        bone.target = target; bone.lookAxe = BoneLookat.LookAxe.y;
        var dc = Put<DynaCol>(1, 11);
        var edge = dc.GetComponent<EdgeCollider2D>();
        edge.edgeRadius = 0.1f; dc.pos1 = bone.transform; dc.pos2 = target;
        var sw = Put<BoxCollider2D>(0, 0);
        // The kinematic mover at -2 moving right at 10 crosses the switch trigger at 0, which must
        // fire TurnOn exactly once.
        int on = 0; sw.isTrigger = true; Add<Interrupteur>(sw).TurnOn += () => on++;
        var mover = Put<Rigidbody2D>(-2, 0);
        Add<BoxCollider2D>(mover);
        mover.isKinematic = true; mover.velocity = Vector2.right * 10;
        var rb = Put<Rigidbody2D>(0, 0); rb.velocity = Vector2.one;
        var anim = Child(rb.gameObject, "m").AddComponent<Animator>();
        var c = Ctrl(anim, out var idle);
        // Two toggles on K: the one set on enter makes the body kinematic, and the default one,
        // checked at 497, returns it to dynamic.
        var k = c.AddState("K", new KinematicToggle { isOnEnter = true, isKinematic = true }, new KinematicToggle());
        c.AddTransition(idle, k, "k"); c.AddTransition(k, idle, "i");
        var piece = Put<Rigidbody>(0, 5);
        var ep = Add<ExplodePiece>(piece);
        RunSeconds(0.5f);
        Near(new Vector3(-0.6f, -0.8f, 0), bone.transform.up);
        // Relative to DynaCol at (1,11) the ends lie at (-1,-1) and (2,3); the expected points are
        // these moved 0.1, the edge radius, down in y.
        Equal(new[] { new Vector2(-1, -1.1f), new Vector2(2, 2.9f) }, edge.points);
        Equal(1, on);
        anim.SetTrigger("k"); RunFrames(1);
        // Entering K makes the body kinematic and zeroes its velocity.
        True(rb.bodyType == RigidbodyType2D.Kinematic && rb.velocity == Vector2.zero);
        anim.SetTrigger("i"); RunFrames(1);
        Equal(RigidbodyType2D.Dynamic, rb.bodyType);
        ep.Explode(new Vector3(0.5f, 5, 0), 400, 1, 500);
        // The blast point is 0.5 to the right of the piece, which moves left and up.
        RunSeconds(0.5f); True(piece.transform.position.x < -0.5f && piece.transform.position.y > 5);
        RunSeconds(0.6f);
        // About a second later the piece is inactive, kinematic and back at its start (0,5).
        True(!piece.gameObject.activeSelf && piece.isKinematic && piece.transform.position == new Vector3(0, 5, 0));
        Empty(errors);
    }

    [Fact]
    public void DecorationsAreScatteredAlongTheTerrainPath()
    {
        TestLevel.Start(Vector3.zero); GameData.instance.options.qualityLevel = 0;
        var t = Put<Ferr2D_Path>(0, 0);
        // A flat 20-unit segment followed by a 45 degree slope about 28.3 long.
        Add<Ferr2DT_PathTerrain>(t); t.pathVerts.AddRange(new[] { new Vector2(0, 0), new Vector2(20, 0), new Vector2(40, 20) });
        var q = Add<QualityObject>(t);
        // At quality level 0, this setup ends with the terrain inactive and, 2 frames later, the
        // container gone.
        q.LowQuality = false; q.optimisationType = QualityObject.OptimisationType.Destroy;
        var gen = Add<FerrObjectGenerator>(t);
        // 64 by 32 pixels at 32 per unit makes each sprite 2 by 1 units.
        gen.sprites = Enumerable.Range(0, 3).Select(i => new Sprite { name = "s" + i, rect = new Rect(0, 0, 64, 32), pixelsPerUnit = 32 }).ToList();
        gen.emptyRatio = 0; gen.spacingMin = gen.spacingMax = 1; gen.Generate();
        var box = gen.container;
        // A step of 3 (width 2 plus spacing 1) from 1 gives 1, 4 ... 16 on the flat, 6 items, then
        // 9 more along the slope: 15.
        Equal(15, box.childCount);
        for (int i = 0; i < 15; i++)
        {
            Transform d = box.GetChild(i);
            Near(i < 6 ? new Vector3(1 + 3 * i, 0, 0) : new Vector3(20, 0, 0) + (1 + 3 * (i - 6)) * new Vector3(0.70711f, 0.70711f, 0), d.position);
            Equal(i < 6 ? 0 : 45, d.eulerAngles.z, 2);
            // No two neighbours share a sprite name.
            if (i > 0) NotEqual(box.GetChild(i - 1).name, d.name);
        }
        False(t.gameObject.activeSelf);
        gen.spacingMin = gen.spacingMax = 5;
        gen.objects = new[] { new GameObject("rock") }.ToList();
        gen.objects[0].AddComponent<SpriteRenderer>().sprite = gen.sprites[0];
        gen.spriteOrPrefab = FerrObjectGenerator.SpriteObject.Prefab; gen.Generate();
        // With a step of 7 (2 plus 5) there are 3 items on the flat and 4 on the slope; the
        // container is reused.
        True(box == gen.container && box.childCount == 7 && box.GetChild(0).name == "rock(Clone)");
        RunFrames(2); False(box);
        Empty(errors);
    }

    [Fact]
    public void RollingSpinsTheModelBySpeedWithSoundAndResets()
    {
        var p = TestLevel.Start(new Vector3(0, 0.5f, 0)).player;
        var snd = p.sounds.rolling = Add<AudioSource>(p);
        (p._dummies.RotatePivot = Child(p.gameObject, "pivot").transform).localPosition = Vector3.up / 4;
        var c = Ctrl(p.anim, out var idle);
        var roll = c.AddState("Roll", new bouleState());
        c.AddTransition(idle, roll, "roll"); c.AddTransition(roll, idle, "stop");
        Walk(1, 0.5f);
        p.anim.SetTrigger("roll"); RunFrames(10);
        // Rolling plays a looped, unmuted sound and halves the collider height to 0.5.
        True(p._states.isRolling && snd.isPlaying && snd.loop && !snd.mute && p.GetComponent<BoxCollider2D>().size.y == 0.5f);
        Equal(0.3f, snd.volume, 3);
        // The expected angles differ only by the factor 10 or 15, so the model is still spinning
        // in the air at the second check.
        Equal(360 - 10 * 6 * 6 / Mathf.PI, p.model.localEulerAngles.z, 2);
        TestLevel.Input.SetButton("Jump", true); Walk(0, 0.08f);
        // Airborne, the rolling sound is muted.
        True(snd.mute);
        Equal(360 - 15 * 6 * 6 / Mathf.PI, p.model.localEulerAngles.z, 2);
        p.anim.SetTrigger("stop"); RunFrames(2);
        // Stopping resets the model, the sound and the collider.
        True(!p._states.isRolling && !snd.isPlaying && p.model.localPosition == Vector3.zero && p.model.localEulerAngles == Vector3.zero);
        True(p.GetComponent<BoxCollider2D>().size.y == 1 && p.GetComponent<BoxCollider2D>().offset == Vector2.zero);
        p._states.inWater = true; p.anim.SetTrigger("roll"); RunFrames(1);
        // In water the roll starts without its sound.
        True(p._states.isRolling && !snd.isPlaying);
        Empty(errors);
    }

    [Fact]
    public void AttackStatesSwitchTheWeaponInTheirMode()
    {
        Reset();
        var a = new GameObject("boss").AddComponent<Animator>();
        var w = Add<AttackEvents>(a);
        var c = Ctrl(a, out var idle);
        // AttackState sits on a sub state machine here, and on a plain state with isStateMachine
        // false for Slash.
        var combo = c.AddStateMachine("Combo", new AttackState());
        var hit1 = combo.AddState("Hit1");
        var slash = c.AddState("Slash", new AttackState { isStateMachine = false });
        c.AddTransition(idle, combo, "combo"); c.AddTransition(hit1, combo.AddState("Hit2"), "next"); c.AddTransition(combo, idle, "end");
        c.AddTransition(idle, slash, "slash"); c.AddTransition(slash, idle, "end");
        RunFrames(1);
        // Select is lazy; ToArray on the next line runs the triggers in order, one frame each,
        // recording weaponActive.
        var seen = new[] { "combo", "next", "end", "slash", "end" }.Select(s => { a.SetTrigger(s); RunFrames(1); return w.weaponActive; });
        // Moving from Hit1 to Hit2 inside Combo keeps the weapon on; leaving to Idle turns it off.
        Equal(new[] { true, true, false, true, false }, seen.ToArray());
        Empty(errors);
    }
}
