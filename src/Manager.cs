using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The level's manager. Spawns the current character (StoreManager) at spawnPoint on Start, unless
/// spawnAtStart is off: the boss level spawns it itself through BossW6.MainFight. A spawned player
/// cannot play until EnablePlayer. Coins, gems and enemies add themselves to the totals; the
/// manager counts what is collected or killed into GameData.instance.tempLevel; a collected coin or
/// gem flies to the scene's CoinDummy through its StartAttraction and is taken out of play
/// (deactivated) when it gets there, or at once in a scene without one. KillPlayer raises OnDie,
/// stops the player, then after respawnDelay puts it back at spawnPoint, lets it play and raises
/// OnRespawn. endStage marks the level finished and loads the next level (tempLevel.nextLevel)
/// through LoadingAsync's result screen (4).
/// </summary>
public class Manager : MonoBehaviour
{
    public static Manager MasterGame;

    public PlayerManager player;
    public Transform spawnPoint;
    public bool spawnAtStart = true;
    public float respawnDelay = 2f;

    public int coinTotal;
    public int gemsTotal;
    public int enemyTotal;

    public Action OnRespawn;
    public Action OnDie;

    bool isDead;

    void Awake()
    {
        MasterGame = this;
    }

    void OnDestroy()
    {
        if (MasterGame == this)
        {
            MasterGame = null;
        }
    }

    void Start()
    {
        if (spawnAtStart)
        {
            SpawnPlayer();
            EnablePlayer();
        }
    }

    public void SpawnPlayer()
    {
        GameObject go = Instantiate(StoreManager.instance.CurrentCharacter.prefab, spawnPoint.position, spawnPoint.rotation);
        player = go.GetComponent<PlayerManager>();
        player._states.canPlay = false;
        player._states.activeInputs = false;
    }

    public void EnablePlayer()
    {
        player._states.canPlay = true;
        player._states.activeInputs = true;
    }

    public void ajoutPiece(Coin coin)
    {
        // A coin already flying to the counter has its target: it is counted once.
        if (!coin.gameObject.activeSelf || coin.target != null) return;
        GameData.instance.tempLevel.collectedCoins++;
        StartCoroutine(FlyToCounter(coin.gameObject, coin.StartAttraction));
    }

    public void ajoutGem(GameObject gem)
    {
        Gem g = gem.GetComponent<Gem>();
        if (!gem.activeSelf || g.target != null) return;
        GameData.instance.tempLevel.collectedGems++;
        StartCoroutine(FlyToCounter(gem, g.StartAttraction));
    }

    // Attracts a collected coin or gem to the scene's CoinDummy (the HUD's coin icon) and takes it
    // out of play once it is there in x and y; without a CoinDummy, at once.
    IEnumerator FlyToCounter(GameObject collected, Action<Transform> startAttraction)
    {
        CoinDummy dummy = FindObjectOfType<CoinDummy>();
        if (dummy != null)
        {
            startAttraction(dummy.transform);
            while (Vector2.Distance(collected.transform.position, dummy.transform.position) > 0.5f) yield return null;
        }
        collected.SetActive(false);
    }

    public void KillEnemy()
    {
        GameData.instance.tempLevel.ennemiesKilled++;
    }

    public void KillPlayer()
    {
        // A death already in progress ignores further kills until the respawn.
        if (isDead) return;
        isDead = true;
        player._states.canPlay = false;
        if (OnDie != null) OnDie();
        StartCoroutine(Respawn());
    }

    IEnumerator Respawn()
    {
        yield return new WaitForSeconds(respawnDelay);
        player.transform.position = spawnPoint.position;
        isDead = false;
        EnablePlayer();
        if (OnRespawn != null) OnRespawn();
    }

    public void endStage()
    {
        GameData.instance.tempLevel.finished = true;
        LoadingAsync.instance.LoadScene(GameData.instance.tempLevel.nextLevel, 4);
    }
}
