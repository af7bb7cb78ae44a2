using System.Linq;
using UnityEngine;
using Xunit;

// Coins and gems, and the camera.
public class CoinsCameraTests
{
    static T Put<T>(float x, float y) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.transform.position = new Vector3(x, y, 0);
        go.AddComponent<CircleCollider2D>().isTrigger = true;
        return go.AddComponent<T>();
    }

    static CameraController Cam(int quality)
    {
        GameData.instance.options.qualityLevel = quality;
        return Camera.main.gameObject.AddComponent<CameraController>();
    }

    // The player's body and hurt zone touching a coin and a gem count each once; both fly to the CoinDummy at the HUD icon and are taken out there.
    [Fact]
    public void CollectedCoinAndGemFlyToTheHudIconAndGoOut()
    {
        TestLevel.Start(new Vector3(0, 0.5f, 0)).player.transform.Find("hurtZone").tag = "Player";
        GuiManager.instance.iconCoins.rectTransform.position = new Vector3(960, 1080, 0);
        var dummy = new GameObject("dummy").AddComponent<CoinDummy>();
        Coin coin = Put<Coin>(3, 0.5f);
        Gem gem = Put<Gem>(5, 0.5f);
        TestLevel.Input.SetAxis("Horizontal", 1);
        Host.RunSeconds(1);
        Assert.Equal(new Vector3(0, 5.5f, -10), dummy.transform.position);
        Assert.True(coin.gameObject.activeSelf && gem.gameObject.activeSelf);
        Assert.True(coin.GetComponent<Rigidbody2D>().velocity.magnitude > 0 && gem.GetComponent<Rigidbody2D>().velocity.magnitude > 0);
        Host.RunSeconds(2.5f);
        Assert.Equal(1, GameData.instance.tempLevel.collectedCoins);
        Assert.Equal(1, GameData.instance.tempLevel.collectedGems);
        Assert.False(coin.gameObject.activeSelf || gem.gameObject.activeSelf);
        Assert.True(Vector2.Distance(coin.transform.position, dummy.transform.position) <= 0.5f);
        Assert.True(Vector2.Distance(gem.transform.position, dummy.transform.position) <= 0.5f);
        Assert.Empty(Host.errors);
    }

    // Attraction speeds up by 10 per second and holds at 50, for coins and gems.
    [Fact]
    public void AttractionSpeedsUpToItsCap()
    {
        TestLevel.Start(new Vector3(0, 0.5f, 0));
        var far = new GameObject("far").transform;
        far.position = new Vector3(1000, 5, 0);
        Coin coin = Put<Coin>(-5, 5);
        Gem gem = Put<Gem>(-5, 8);
        coin.StartAttraction(far);
        gem.StartAttraction(far);
        foreach (var (t, v) in new[] { (1f, 10f), (4f, 50f), (2f, 50f) })
        {
            Host.RunSeconds(t);
            Assert.Equal(v, coin.GetComponent<Rigidbody2D>().velocity.magnitude, 1);
            Assert.Equal(v, gem.GetComponent<Rigidbody2D>().velocity.magnitude, 1);
        }
        Assert.True(coin.transform.position.x > 200);
    }

    // Coin particles burst out, each in its own direction, components within 15.
    [Fact]
    public void CoinParticlesBurstOut()
    {
        Host.Reset();
        var p = new GameObject("particle");
        p.SetActive(false);
        p.AddComponent<Rigidbody2D>().gravityScale = 0;
        p.AddComponent<CoinParticles>();
        Host.MakePrefab(p);
        var v = Enumerable.Range(0, 6).Select(i => Object.Instantiate(p).GetComponent<Rigidbody2D>()).ToList();
        Host.RunFrames(1);
        Assert.Equal(6, v.Select(b => b.velocity).Distinct().Count());
        Assert.All(v, b => Assert.True(b.velocity.magnitude > 0 && Mathf.Abs(b.velocity.x) <= 15 && Mathf.Abs(b.velocity.y) <= 15));
    }

    // The camera follows the runner with look-ahead and zooms by speed; at quality 0 it trails, fixed at MaximumZoom.
    [Fact]
    public void CameraFollowsAheadAndZoomsWithSpeedUnlessQualityIsZero()
    {
        foreach (int q in new[] { 2, 0 })
        {
            Manager m = TestLevel.Start(new Vector3(0, 0.5f, 0));
            CameraController cam = Cam(q);
            cam.MaximumZoom = 13;
            Host.RunSeconds(1);
            float rest = Camera.main.orthographicSize;
            TestLevel.Input.SetAxis("Horizontal", 1);
            Host.RunSeconds(2);
            float ahead = cam.transform.position.x - m.player.transform.position.x, size = Camera.main.orthographicSize;
            if (q == 0) { Assert.True(ahead < -2); Assert.Equal(13, size); }
            else { Assert.True(ahead > 0.3f); Assert.Equal(9, rest, 1); Assert.InRange(size, 9.5f, 9 + 0.6f * 4); }
        }
        Assert.Empty(Host.errors);
    }

    // While airborne the view leads by the vertical speed: a fast fall keeps it near the player, not trailing above; LookDown lowers the view.
    [Fact]
    public void CameraLeadsAFallingPlayer()
    {
        Manager m = TestLevel.Start(new Vector3(0, 40, 0));
        CameraController cam = Cam(2);
        Host.RunSeconds(1.5f);
        Assert.True(m.player._velocity.y < -30);
        Assert.InRange(cam.transform.position.y - m.player.transform.position.y, 0, 1.5f);
        cam.ManualUpDownLookDistance = 3;
        cam.LookDown();
        Host.RunSeconds(3);
        Assert.Equal(-3, cam.transform.position.y - m.player.transform.position.y, 0);
    }

    // The view stays inside a camera zone on layer 30, and a constrained axis holds.
    [Fact]
    public void CameraStaysInZoneAndHoldsAConstrainedAxis()
    {
        Manager m = TestLevel.Start(new Vector3(0, 0.5f, 0));
        var zone = new GameObject("zone");
        zone.layer = 30;
        zone.AddComponent<CamZone>();
        zone.transform.position = new Vector3(0, 5, 0);
        var box = zone.AddComponent<BoxCollider2D>();
        box.size = new Vector2(60, 30);
        box.isTrigger = true;
        CameraController cam = Cam(2);
        Host.RunSeconds(1);
        TestLevel.Input.SetAxis("Horizontal", 1);
        Host.RunSeconds(4);
        Assert.Equal(30 - cam.cameraWidth / 2, cam.transform.position.x, 2);
        TestLevel.Input.SetAxis("Horizontal", -1);
        Host.RunSeconds(2);
        float x = cam.transform.position.x;
        Assert.True(x < 12);
        cam.ConstraintX = true;
        Host.RunSeconds(1);
        Assert.Equal(x, cam.transform.position.x);
        Assert.True(m.player.transform.position.x < x - 4);
    }
}
