/*
 * Runs a whole level through TestLevel and the host's clock. The first test checks that the
 * manager spawns the player and tallies the coins, gems and enemies present, including after a
 * scene load. The second drives input to run, jump, die in a trigger tagged DeathZone, respawn and
 * turn around.
 */
using UnityEngine;
using Xunit;

// The level starts, and the player plays.
public class LevelTests
{
    [Fact]
    public void LevelSpawnsThePlayerAndCountsWhatIsPresent()
    {
        Manager manager = TestLevel.Start(new Vector3(2, 0.5f, 0));
        // Three coins, one gem and one enemy for the manager to count.
        for (int i = 0; i < 3; i++) new GameObject("coin").AddComponent<Coin>();
        new GameObject("gem").AddComponent<Gem>();
        var enemy = new GameObject("enemy");
        enemy.AddComponent<BoxCollider2D>();
        enemy.AddComponent<enemy>();
        // Two frames for the player spawn and the tallies.
        Host.RunFrames(2);
        // The clone name shows the player is instantiated from a prefab.
        Assert.Equal("Player(Clone)", manager.player.name);
        Assert.Equal(new Vector3(2, 0.5f, 0), manager.player.transform.position);
        Assert.Equal(3, manager.coinTotal);
        Assert.Equal(1, manager.gemsTotal);
        Assert.Equal(1, manager.enemyTotal);
        // The next scene's gems count themselves after the scene-loaded reset.
        Host.RegisterScene("gems", () => { for (int i = 0; i < 2; i++) new GameObject("gem").AddComponent<Gem>(); });
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("gems");
        Host.RunFrames(3);
        // The count is 2, not 3, so the gem from the first scene was dropped.
        Assert.Equal(2, Gem.gemsTotal);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void PlayerRunsJumpsLandsDiesAndRespawns()
    {
        Manager manager = TestLevel.Start(new Vector3(0, 0.5f, 0));
        PlayerManager player = manager.player;
        int died = 0, respawned = 0;
        manager.OnDie += () => died++;
        manager.OnRespawn += () => respawned++;
        var zone = new GameObject("zone");
        // Death here comes from the tag alone, with no deathZone component.
        zone.tag = "DeathZone";
        zone.transform.position = new Vector3(12, 0.5f, 0);
        zone.AddComponent<BoxCollider2D>().isTrigger = true;
        Host.RunFrames(10);
        Assert.True(player._states.grounded);

        TestLevel.Input.SetAxis("Horizontal", 1);
        Host.RunSeconds(1);
        // After 1 s at runSpeed from x 0, x is about runSpeed.
        Assert.Equal(player._params.runSpeed, player.transform.position.x, 1);
        Assert.Equal(player._params.runSpeed, player._velocity.x, 2);

        TestLevel.Input.SetButton("Jump", true);
        Host.RunFrames(10);
        Assert.False(player._states.grounded);
        Assert.True(player.transform.position.y > 1);
        TestLevel.Input.SetButton("Jump", false);
        // Still running right, the player reaches the zone at x 12 within these 2 s and dies once.
        Host.RunSeconds(2);
        Assert.Equal(1, died);
        Assert.False(player._states.canPlay);

        TestLevel.Input.SetAxis("Horizontal", 0);
        // After respawnDelay the player is back at the spawn point.
        Host.RunSeconds(manager.respawnDelay);
        Assert.Equal(1, respawned);
        Assert.Equal(new Vector3(0, 0.5f, 0), player.transform.position);
        TestLevel.Input.SetAxis("Horizontal", -1);
        Host.RunFrames(20);
        Assert.True(player._states.grounded);
        Assert.True(player._states.canPlay);
        Assert.Equal(-1, player._states.facing);
        // Facing -1 turns the player 180 degrees about y.
        Assert.Equal(180, player.transform.eulerAngles.y, 1);
        Assert.True(player.transform.position.x < -1);
        Assert.Empty(Host.errors);
    }
}
