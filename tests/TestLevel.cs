/*
 * Builds a minimal playable level in code: a ground box, a camera, a spawn point, a Manager, and a
 * "Game" object that carries the game-wide managers and a player template. Start calls Host.Reset
 * before creating anything else. It then registers the player built by PlayerPrefab as the store's
 * only character, and returns the Manager after calling Host.RunFrames(1). Ground and Child are
 * small helpers that Start uses, and Input exposes Rewired player 0.
 */
using UnityEngine;
using UnityEngine.UI;

// Builds in code what a level's scene and the player's prefab hold (scenes and prefabs are engine files).
public static class TestLevel
{
    /// <summary>
    /// The player is looked up again on every read rather than cached.
    /// </summary>
    public static Rewired.Player Input { get { return Rewired.ReInput.players.GetPlayer(0); } }

    public static GameObject Ground(Vector2 center, Vector2 size)
    {
        var go = new GameObject("ground");
        // The box collider is centred on the position, so its top edge sits at center.y + size.y /
        // 2.
        go.layer = LayerMask.NameToLayer("ground");
        go.transform.position = center;
        go.AddComponent<BoxCollider2D>().size = size;
        return go;
    }

    public static GameObject PlayerPrefab()
    {
        var root = new GameObject("Player");
        // The object is deactivated before any component is added, so under Unity's rules their
        // Awake calls are held back while it stays inactive.
        root.SetActive(false);
        root.tag = "Player";
        root.layer = LayerMask.NameToLayer("player");
        root.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 1);
        root.AddComponent<Rigidbody2D>().isKinematic = true;
        root.AddComponent<AudioSource>();
        root.AddComponent<InputManager>();
        root.AddComponent<CharacterController2D>();
        var model = new GameObject("model");
        // Passing false keeps the local position at zero, so the model sits at the root's origin.
        model.transform.SetParent(root.transform, false);
        model.AddComponent<Animator>();
        var hurt = new GameObject("hurtZone");
        hurt.layer = LayerMask.NameToLayer("playerHurtZone");
        hurt.transform.SetParent(root.transform, false);
        var zone = hurt.AddComponent<BoxCollider2D>();
        zone.size = new Vector2(0.6f, 0.8f);
        zone.isTrigger = true;
        // PlayerManager is added after the model child exists, so its model field can point at
        // that child.
        root.AddComponent<PlayerManager>().model = model.transform;
        Host.MakePrefab(root);
        return root;
    }

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        // Passing false keeps the new object's local position at zero, so it lands at the parent's
        // position rather than the world origin.
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    public static Manager Start(Vector3 spawn, bool spawnAtStart = true)
    {
        Host.Reset();
        var game = new GameObject("Game");
        game.AddComponent<GameData>();
        game.AddComponent<StoreManager>().characters.Add(new Character { charName = "char_maxim", prefab = PlayerPrefab() });
        var sound = game.AddComponent<SoundManager>();
        sound.bossMusic = game.AddComponent<AudioSource>();
        sound.enemySound = game.AddComponent<AudioSource>();
        sound.endLevelMusic = game.AddComponent<AudioSource>();
        var loading = game.AddComponent<LoadingAsync>();
        loading.loadingText = Child(game, "loadingText").AddComponent<Text>();
        loading.loadingText.gameObject.AddComponent<Animator>();
        loading.Casque = Child(game, "Casque");
        loading.ScreenFade = new[] { Child(game, "fade") };
        game.AddComponent<GuiManager>().iconCoins = new GameObject("icon").AddComponent<Image>();
        var cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        // A z of -10 puts the camera behind objects at z = 0, aimed at the spawn's x and y.
        cam.transform.position = new Vector3(spawn.x, spawn.y, -10);
        cam.AddComponent<Camera>();
        // A centre y of -1 with a height of 2 puts the top surface at y = 0, and the floor spans x
        // from -50 to 50.
        Ground(new Vector2(0, -1), new Vector2(100, 2));
        var point = new GameObject("spawn").transform;
        point.position = spawn;
        var manager = new GameObject("Manager").AddComponent<Manager>();
        manager.spawnPoint = point;
        manager.spawnAtStart = spawnAtStart;
        Host.RunFrames(1);
        return manager;
    }
}
