/*
 * Play-tests the mine cart and the ladder inside a running level: Cart builds a rail, a spawner
 * and a cart with its trigger zone, sounds, particle players and two explode pieces, and Ladder
 * builds a path-terrain ladder plus a hang trigger on the player. Each test feeds axis and button
 * input through TestLevel.Input, steps time with Host, then asserts on cart, ladder or player
 * state. Both builders fill in fields while the object is inactive and only then activate it, so
 * component startup sees the finished setup. Grab starts a fresh level on each call and returns
 * the ladder follower's alpha.
 */
using UnityEngine;
using Xunit;

// The mine cart and the ladder.
public class CartLadderTests
{
    /// <summary>
    /// worldPositionStays is false, so the child sits at the parent's origin and moves with it.
    /// </summary>
    static T Child<T>(GameObject p, string n) where T : Component
    {
        var g = new GameObject(n);
        g.transform.SetParent(p.transform, false);
        return g.AddComponent<T>();
    }

    /// <summary>
    /// Reads the ParticleSystem child named ps that Cart adds under each particle player, so tests
    /// can check isPlaying.
    /// </summary>
    static ParticleSystem Fx(ParticlePlayer p) { return p.GetComponentInChildren<ParticleSystem>(); }

    /// <summary>
    /// The cart spawns at (-38, 0.8); the tests later expect it back at exactly that spot after a
    /// wreck.
    /// </summary>
    static Chariot Cart(params Vector3[] rail)
    {
        var r = new GameObject("rail");
        // Inactive while the points are added, so they are in place before the rail's components
        // run their startup.
        r.SetActive(false);
        r.AddComponent<Rail>().GetComponent<RailLine>().points.AddRange(rail);
        r.SetActive(true);
        new GameObject("spawner").AddComponent<SpawnChariot>();
        var go = new GameObject("Chariot");
        go.SetActive(false);
        go.transform.position = new Vector3(-38, 0.8f);
        // Kinematic, so gravity and contacts do not move the body on their own.
        go.AddComponent<Rigidbody2D>().isKinematic = true;
        go.AddComponent<BoxCollider2D>().size = new Vector2(2, 1);
        go.GetComponent<BoxCollider2D>().offset = new Vector2(0, 0.6f);
        var c = go.AddComponent<Chariot>();
        // The first test expects speed.x to reach 8 while pushing forward and to drop to 2 while
        // braking.
        c.minSpeed = 2; c.normalSpeed = 4; c.maxSpeed = 8;
        // A 2 by 2 trigger raised 1 above the cart's origin.
        c.chariotZone = Child<DummyManager>(go, "zone");
        var zone = c.chariotZone.gameObject.AddComponent<BoxCollider2D>();
        zone.isTrigger = true; zone.size = new Vector2(2, 2); zone.offset = new Vector2(0, 1);
        c.landSound = Child<AudioSource>(go, "land");
        c.rollSound = Child<AudioSource>(go, "roll");
        c.brakeSound = Child<AudioSource>(go, "brake");
        // The field is spelled breakParticles; both players get a ps child for Fx.
        Child<ParticleSystem>((c.breakParticles = Child<ParticlePlayer>(go, "brakeFx")).gameObject, "ps");
        Child<ParticleSystem>((c.LandParticles = Child<ParticlePlayer>(go, "landFx")).gameObject, "ps");
        // The first test expects a piece to turn non-kinematic and rise on a wreck, then return to
        // local zero.
        for (int i = 0; i < 2; i++) Child<Rigidbody>(go, "piece").gameObject.AddComponent<ExplodePiece>();
        go.SetActive(true);
        return c;
    }

    [Fact]
    public void PlayerBoardsRidesBrakesJumpsLandsAndWrecksTheCart()
    {
        PlayerManager player = TestLevel.Start(new Vector3(-45, 0.5f, 0)).player;
        Chariot cart = Cart(new Vector3(-40, 0.5f), new Vector3(30, 0.5f));
        // A 1 by 10 wall spanning x 31.5 to 32.5, just past the rail's end at 30; the cart's box
        // is 2 wide, so its centre stops near 30.5.
        TestLevel.Ground(new Vector2(32, 5), new Vector2(1, 10));
        var input = TestLevel.Input;
        input.SetAxis("Horizontal", 1);
        Host.RunSeconds(3);
        Assert.True(player._states.inChariot && cart.grounded && cart.rollSound.isPlaying);
        Assert.Equal(cart.transform, player.transform.parent);
        // Held at the rail's height 0.5, not the spawn height 0.8.
        Assert.Equal(0.5f, cart.transform.position.y, 3);
        Assert.Equal(8, cart.speed.x, 0);
        input.SetAxis("Horizontal", -1);
        Host.RunSeconds(2);
        Assert.Equal(2, cart.speed.x, 0);
        Assert.True(cart.brakeSound.isPlaying && Fx(cart.breakParticles).isPlaying);
        input.SetAxis("Horizontal", 0);
        input.SetButton("Jump", true);
        Host.RunFrames(30);
        input.SetButton("Jump", false);
        Assert.True(!cart.grounded && cart.transform.position.y > 3);
        Host.RunSeconds(1.7f);
        Assert.True(cart.grounded && cart.landSound.isPlaying && Fx(cart.LandParticles).isPlaying);
        Assert.False(Fx(cart.breakParticles).isPlaying);
        // Steps one frame at a time, at most 900, until the wreck throws the player out.
        for (int i = 0; i < 900 && player._states.inChariot; i++) Host.RunFrames(1);
        Assert.True(player.transform.parent == null && !cart.isActive);
        Assert.InRange(cart.transform.position.x, 30.2f, 30.6f);
        float y = player.transform.position.y;
        Host.RunFrames(10);
        // The wreck launches the player upward by more than 1 within 10 frames.
        Assert.True(player.transform.position.y > y + 1);
        ExplodePiece piece = cart.GetComponentInChildren<ExplodePiece>();
        Assert.True(!piece.GetComponent<Rigidbody>().isKinematic && piece.transform.localPosition.y > 0.5f);
        // After 3 s the cart is hidden; half a second later it is back at its spawn with the
        // pieces reset.
        Host.RunSeconds(3);
        Assert.False(cart.gameObject.activeSelf);
        Host.RunSeconds(0.5f);
        Assert.True(cart.gameObject.activeSelf && piece.gameObject.activeSelf);
        Assert.Equal(new Vector3(-38, 0.8f), cart.transform.position);
        Assert.Equal(Vector3.zero, piece.transform.localPosition);
        Assert.Empty(Host.errors);
    }

    // Slopes: the cart keeps to the rail's height and angle; a DeathZone wrecks it.
    [Fact]
    public void CartFollowsASlopedRailAndADeathZoneWrecksIt()
    {
        PlayerManager player = TestLevel.Start(new Vector3(-45, 0.5f, 0)).player;
        // The last segment climbs 5 over 10, so y = 0.5 + (x + 30) / 2 and the tilt is atan(0.5),
        // about 26.57 degrees.
        Chariot cart = Cart(new Vector3(-40, 0.5f), new Vector3(-30, 0.5f), new Vector3(-20, 5.5f));
        // A 4-wide trigger spanning x -16 to -12, so the cart stops between -17 and -15.
        var zone = TestLevel.Ground(new Vector2(-14, 3), new Vector2(4, 6));
        zone.tag = "DeathZone";
        zone.GetComponent<Collider2D>().isTrigger = true;
        TestLevel.Input.SetAxis("Horizontal", 1);
        // Runs until the cart passes x -25, onto the slope; there the expected y is 0.5 + 5 / 2 =
        // 3.
        for (int i = 0; i < 900 && cart.transform.position.x < -25; i++) Host.RunFrames(1);
        Vector3 p = cart.transform.position;
        Assert.True(cart.grounded);
        Assert.Equal(0.5f + (p.x + 30) / 2, p.y, 2);
        Assert.Equal(26.57f, cart.transform.eulerAngles.z, 1);
        for (int i = 0; i < 900 && cart.isActive; i++) Host.RunFrames(1);
        Assert.InRange(cart.transform.position.x, -17, -15);
        Assert.False(player._states.inChariot);
        Host.RunSeconds(3.5f);
        Assert.Equal(new Vector3(-38, 0.8f), cart.transform.position);
        Assert.Empty(Host.errors);
    }

    // Off a rail, a landing on flat ground is no wreck: only a wall or a roof is.
    [Fact]
    public void CartOffARailLandsOnTheGroundWhole()
    {
        // The cart spawns at x -38, far from the rail at 10 to 20, so it starts off any rail and
        // drops.
        TestLevel.Start(new Vector3(-45, 0.5f, 0));
        Chariot cart = Cart(new Vector3(10, 0.5f), new Vector3(20, 0.5f));
        Host.RunSeconds(4);
        Assert.True(cart.gameObject.activeSelf && cart.GetComponentInChildren<Rigidbody>().isKinematic);
        Assert.Empty(Host.errors);
    }

    /// <summary>
    /// AxeEchelle is Horizontal only when the second vertex has y 0, so verts needs at least two
    /// entries; (0,0),(3,0) gives Horizontal.
    /// </summary>
    static Echelle Ladder(PlayerManager player, Vector3 pos, bool straight, float split, bool smooth, params Vector2[] verts)
    {
        var c = Child<BoxCollider2D>(player.gameObject, "VerticalHang");
        c.isTrigger = true;
        c.size = new Vector2(0.4f, 0.8f);
        var go = new GameObject("ladder");
        go.SetActive(false);
        go.transform.position = pos;
        var terr = go.AddComponent<Ferr2DT_PathTerrain>();
        terr.smoothPath = smooth;
        terr.splitDist = split;
        go.GetComponent<Ferr2D_Path>().pathVerts.AddRange(verts);
        go.AddComponent<FerrPathFollow>().dummy = new GameObject("follow").transform;
        Echelle e = go.AddComponent<Echelle>();
        e.AxeEchelle = verts[1].y == 0 ? Echelle.axe.Horizontal : Echelle.axe.Vertical;
        e.rectiligne = straight;
        go.SetActive(true);
        // Two frames let the ladder and follower finish their startup before tests use them.
        Host.RunFrames(2);
        return e;
    }

    [Fact]
    public void PlayerClimbsTheLadderAndJumpsOff()
    {
        PlayerManager player = TestLevel.Start(new Vector3(5.2f, 0.5f, 0)).player;
        // Player at x 5.2 beside a vertical ladder at x 5 running 0 to 6.
        Echelle ladder = Ladder(player, new Vector3(5, 0), true, 1, true, Vector2.zero, new Vector2(0, 3), new Vector2(0, 6));
        Assert.Equal(8, ladder.transform.childCount);
        var input = TestLevel.Input;
        input.SetAxis("Vertical", 1);
        Host.RunFrames(1);
        Assert.True(player._states.onLadder && ladder.pathFollow.active);
        Host.RunSeconds(1);
        // One second of climbing snaps the player onto the ladder's x of 5 and lifts it to 3.5.
        Assert.Equal(new Vector3(5, 3.5f), player.transform.position, new Near(0.06f));
        input.SetAxis("Vertical", 0);
        Host.RunSeconds(1);
        Assert.Equal(3.5f, player.transform.position.y, 1);
        input.SetButton("Jump", true);
        Host.RunFrames(1);
        // One frame of Jump releases both the player's ladder state and the follower.
        Assert.False(player._states.onLadder || ladder.pathFollow.active);
        Host.RunFrames(5);
        Assert.True(player.transform.position.y > 3.6f);
        Assert.Empty(Host.errors);
    }

    /// <summary>
    /// Equals is true within distance d; it is not transitive, and the constant hash sends every
    /// hash lookup through Equals.
    /// </summary>
    class Near : System.Collections.Generic.IEqualityComparer<Vector3>
    {
        float d;
        public Near(float d) { this.d = d; }
        public bool Equals(Vector3 a, Vector3 b) { return Vector3.Distance(a, b) < d; }
        public int GetHashCode(Vector3 v) { return 0; }
    }

    // Grabs the ladder at (x, 0.5): the fraction it takes, the player kept where it grabbed.
    static float Grab(Vector3 at, float x, bool straight, bool invert, float split, params Vector2[] verts)
    {
        // A fresh level per call, so the grabs in one test do not share state.
        PlayerManager player = TestLevel.Start(new Vector3(x, 0.5f, 0)).player;
        Echelle e = Ladder(player, at, straight, split, false, verts);
        e.pathFollow.invert = invert;
        TestLevel.Input.SetAxis("Vertical", 1);
        // One frame of up grabs; releasing for the next frame checks where the grab alone leaves
        // the player.
        Host.RunFrames(1);
        TestLevel.Input.SetAxis("Vertical", 0);
        Host.RunFrames(1);
        Assert.True(player._states.onLadder);
        Assert.Equal(new Vector3(x, 0.5f), player.transform.position, new Near(0.11f));
        Assert.Empty(Host.errors);
        return e.pathFollow.alpha;
    }

    [Fact]
    public void InitLadderTakesTheFractionByAxisOrNearestDummies()
    {
        Vector2[] up = { Vector2.zero, Vector2.up, 2 * Vector2.up, 3 * Vector2.up };
        // Straight ladder from 0 to 3 grabbed at height 0.5: 0.5 / 3.
        Assert.Equal(0.5f / 3, Grab(new Vector3(5, 0), 5, true, false, 1, up), 3);
        // Reversed vertices with invert set: the grab counts from the top, 2.5 / 3.
        Assert.Equal(2.5f / 3, Grab(new Vector3(5, 0), 5, true, true, 1, up[3], up[2], up[1], up[0]), 3);
        // Horizontal ladder from world x 3 to 9, player at 5.8: 2.8 / 6.
        Assert.Equal(2.8f / 6, Grab(new Vector3(3, 0.5f), 5.8f, true, false, 1, Vector2.zero, new Vector2(3, 0), new Vector2(6, 0)), 3);
        // Not straight, base at -1, player at 0.5: 1.5 up of 3 gives 0.5.
        Assert.Equal(0.5f, Grab(new Vector3(5, -1), 5, false, false, 1, up), 3);
        // With split 0.8 the player is 1.1 up, yet the expected fraction is exactly 1 / 3, taken
        // from a nearby dummy rather than the exact height.
        Assert.Equal(1f / 3, Grab(new Vector3(5, -0.6f), 5, false, false, 0.8f, up), 3);
    }
}
