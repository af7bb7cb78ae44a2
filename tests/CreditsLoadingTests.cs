/*
 * Plays the end credits and the loading screen through: Credits builds the credits scene into
 * static fields, Load registers that builder with Host and loads it through LoadingAsync, and the
 * tests then walk the player with Walk and step time, asserting on fades, the level transition,
 * the tiki bar stop and the final scene change. The statics hold the last-built scene, so a test
 * must call Load before reading them. The other tests drive Manager.endStage and
 * LoadingAsync.LoadScene, checking the texts, screens and the moment the next scene is built.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DigitalRuby.ThunderAndLightning;
using Xunit;

// The end credits and the loading screen.
public class CreditsLoadingTests
{
    /// <summary>
    /// Refilled on each Credits build; the tests read them once Load has run.
    /// </summary>
    static EndCredits ec;
    static EndCreditTransition tr;
    static Light l1, l2;
    /// <summary>
    /// maxim is the NPC object, mixam its clone and foe the first enemy.
    /// </summary>
    static GameObject maxim, mixam, foe;

    /// <summary>
    /// A null parent leaves the object at the root, so x and y are world coordinates.
    /// </summary>
    static T Make<T>(float x = 0, float y = 0, Component parent = null) where T : Component
    {
        var t = new GameObject().transform;
        t.SetParent(parent?.transform, false);
        t.localPosition = new Vector3(x, y);
        return t.gameObject.AddComponent<T>();
    }

    // The credits scene: the transition's mark at x 2; tiki bar at x 5 (marks 7, 8); lightning and two enemies at x -6.
    static void Credits()
    {
        Make<Camera>(0, 1);
        TestLevel.Ground(new Vector2(0, -1), new Vector2(100, 2));
        // The player spawns at (0, 0.5).
        Make<Manager>().spawnPoint = Make<Transform>(0, 0.5f);
        ec = Make<EndCredits>();
        ec.gameObject.AddComponent<CanvasScaler>();
        ec.data = ScriptableObject.CreateInstance<RunTimeData>();
        ec.blackScreen = Make<CanvasGroup>();
        (ec.frontBlackScreen = Make<CanvasGroup>()).alpha = (ec.thankYouPanel = Make<CanvasGroup>()).alpha = (ec.forPlayingPanel = Make<CanvasGroup>()).alpha = 0;
        (ec.maximLogo = Make<Image>()).gameObject.SetActive(false);
        var ally = ec.mixamPrefab = TestLevel.PlayerPrefab();
        ally.GetComponent<PlayerManager>()._animRead = ally.AddComponent<AnimReader>();
        l1 = Make<Light>();
        (l2 = Make<Light>(0, 0, Make<Transform>())).intensity = 2;
        tr = new EndCreditTransition { levelToDisable = l1.gameObject, nextLevel = l2.transform.parent.gameObject, nextLevelStartPoint = Make<Transform>(3, 1, l2.transform.parent), musicToDisable = Make<AudioSource>(), musicToEnable = Make<AudioSource>(), newCamColor = Color.red, newAmbientColor = Color.green, textPanel = Make<RectTransform>(0, 0, ec) };
        // Hidden until the transition switches levels.
        tr.nextLevel.SetActive(false);
        // Playing from the start so the test can see the transition stop it.
        tr.musicToDisable.Play();
        tr.musicToEnable.clip = new AudioClip();
        tr.musicToEnable.loop = SoundManager.instance.endLevelMusic.loop = true;
        tr.textPanel.gameObject.SetActive(false);
        ec.transitions = new[] { tr };
        // The mark the player reaches at x 2 to start the transition.
        ec.levelObjects = new[] { Make<Transform>(2) };
        var p = Make<EndCreditsPNJ>(8);
        Make<Animator>(0, 0, p);
        // Cloned before the names are set, so each copy's charName is assigned separately.
        mixam = Object.Instantiate(maxim = p.gameObject);
        p.charName = "Maxim";
        mixam.GetComponent<EndCreditsPNJ>().charName = "Mixam";
        var tiki = Make<EndCredits_TikiBar>(5, 1);
        tiki.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        tiki.playerPos = Make<Transform>(7);
        tiki.mixamPos = Make<Transform>(8);
        var b = Make<LightningBoltPrefabScript>();
        // Inactive and stored as a prefab, with Source and Destination children.
        b.gameObject.SetActive(false);
        b.Source = Make<Transform>(0, 0, b).gameObject;
        b.Destination = Make<Transform>(0, 0, b).gameObject;
        Host.MakePrefab(b.gameObject);
        var zone = Make<EndCreditLighning>(-6, 3);
        zone.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        zone.lightningPrefab = b.transform;
        zone.delay = Vector2.one;
        var e = Make<enemy>(-6, 3);
        foe = e.gameObject;
        // At world (-6, 4), the same spot the spawned bolt's Destination is expected at.
        e.explosionOverrideSpawnPosition = Make<Transform>(0, 1, e);
        Make<BoxCollider2D>(0, 0, e).gameObject.layer = 11;
        // A second enemy; the run expects foe destroyed while an enemy still exists.
        Make<enemy>(-6, 3).gameObject.AddComponent<BoxCollider2D>();
    }

    /// <summary>
    /// Holds right for s seconds, then releases.
    /// </summary>
    static void Walk(float s)
    {
        TestLevel.Input.SetAxis("Horizontal", 1);
        Host.RunSeconds(s);
        TestLevel.Input.SetAxis("Horizontal", 0);
    }

    /// <summary>
    /// Loads with screen 1 and allows 1.1 s for the load to finish.
    /// </summary>
    static void Load()
    {
        Host.RegisterScene("EndCredits", Credits);
        LoadingAsync.instance.LoadScene("EndCredits", 1);
        Host.RunSeconds(1.1f);
    }

    [Fact] // Loaded as BossW6 does, through to the world map
    public void CreditsRun()
    {
        TestLevel.Start(new Vector3(0, 0.5f, 0));
        var t = GameData.instance.tempLevel;
        t.collectedCoins = 7;
        t.collectedGems = 2;
        // Matches the NPC named Maxim, which the run expects to be deactivated.
        StoreManager.instance.characters[0].displayName = "Maxim";
        // An empty builder, so the last check can see the active scene become Maximonde.
        Host.RegisterScene("Maximonde", () => { });
        Load();
        Walk(.3f);
        PlayerManager p = Manager.MasterGame.player, m = ec.mixam;
        // Just after starting, mixam is disabled, sits on the player and runs with Speed 6.
        Assert.True(ec.blackScreen.alpha == 1 && !m.enabled && p.transform.position.x > 1 && m.transform.position == p.transform.position && m.anim.GetFloat("Speed") == 6);
        Host.RunSeconds(6);
        Assert.True(ec.blackScreen.alpha == 0 && !maxim.activeSelf && mixam.GetComponentInChildren<Animator>().GetBool("GoodBye") && foe == null && Object.FindObjectOfType<enemy>());
        Assert.Equal(270, mixam.transform.eulerAngles.y, 1);
        var l = Object.FindObjectOfType<LightningBoltPrefabScript>();
        Assert.True(l.Destination.transform.position == new Vector3(-6, 4) && l.Source.transform.position == new Vector3(-6, 21));

        // The short walk reaches the transition mark at x 2.
        Walk(.05f);
        Host.RunSeconds(2.05f);
        Assert.True(ec.blackScreen.alpha == 1 && tr.textPanel.gameObject.activeSelf && !l1.gameObject.activeSelf && Camera.main.backgroundColor == Color.red);
        Host.RunSeconds(6);
        Assert.InRange(tr.textPanel.anchoredPosition.y, -20, 20);
        Assert.Equal(Color.green, RenderSettings.ambientLight);
        Host.RunSeconds(5.1f);
        Assert.True(!tr.textPanel.gameObject.activeSelf && tr.nextLevel.activeSelf && l2.intensity < .1f && !tr.musicToDisable.isPlaying && tr.musicToEnable.isPlaying);
        // The next level's start point is placed 1 below the bottom of the player's collider.
        Assert.Equal(p.GetComponent<BoxCollider2D>().bounds.min + Vector3.down, tr.nextLevelStartPoint.position);
        Host.RunSeconds(2.9f);
        Assert.True(ec.blackScreen.alpha == 0 && l2.intensity == 2);

        Walk(1);
        Host.RunSeconds(.5f);
        // The tiki bar puts the player at x 7 and mixam at x 8.
        Assert.True(Mathf.Abs(p.transform.position.x - 7) < .2f && Mathf.Abs(m.transform.position.x - 8) < .2f);
        Host.RunSeconds(2.5f);
        Assert.True(p._params.runSpeed == 6 && m._params.runSpeed == 6 && p.anim.speed == 1 && m.anim.speed == 1);
        // Rounded to whole degrees: 80 and 100.
        Assert.Equal("80 100 TrueTrue", $"{p.transform.eulerAngles.y:0} {m.transform.eulerAngles.y:0} {p.anim.GetBool("GoodBye")}{m.anim.GetBool("GoodBye")}");
        Host.RunSeconds(20);
        Assert.True(tr.musicToEnable.volume == 0 && SoundManager.instance.endLevelMusic.isPlaying && ec.frontBlackScreen.alpha == 1 && ec.maximLogo.transform.localScale == Vector3.one * 2);
        // The 7 coins and 2 gems set at the start are carried into data.
        Assert.True(ec.data.cogsToAdd == 7 && ec.data.gemsToAdd == 2);
        Assert.Equal("Maximonde", SceneManager.GetActiveScene().name);
        Assert.Empty(Host.errors);
    }

    [Fact] // A last credit only shows its text
    public void LastCredit()
    {
        TestLevel.Start(Vector3.up);
        Load();
        Host.RunSeconds(5);
        // Set after 5 s, before the walk reaches the mark.
        tr.isLastCredit = true;
        Walk(.4f);
        Host.RunSeconds(15);
        // The text scrolls to -600 and the level never switches.
        Assert.Equal(-600, tr.textPanel.anchoredPosition.y);
        Assert.True(ec.blackScreen.alpha == 1 && Camera.main.backgroundColor == Color.red && tr.textPanel.gameObject.activeSelf && l1.gameObject.activeSelf);
        Assert.True(!tr.nextLevel.activeSelf && !tr.musicToEnable.isPlaying && RenderSettings.ambientLight != Color.green);
    }

    [Fact] // The level's end
    public void EndStageLoads()
    {
        Manager man = TestLevel.Start(Vector3.up);
        bool built = false;
        Host.RegisterScene("W2", () => built = true);
        GameData.instance.tempLevel.starCount = 2;
        GameData.instance.tempLevel.nextLevel = "W2";
        var l = LoadingAsync.instance;
        // Hidden first, so seeing it active shows endStage turned it on.
        l.ScreenFade[0].SetActive(false);
        man.endStage();
        // With 2 stars the loading text is Good Job !.
        Assert.Equal("Good Job !", l.loadingText.text);
        Assert.True(l.ScreenFade[0].activeSelf && l.loadingText.GetComponent<Animator>().GetBool("Loading"));
        Host.RunSeconds(0.5f);
        // At 0.5 s the text is fading and the next scene is not yet built.
        Assert.True(l.loadingText.color.a < .6f && !built);
        Host.RunSeconds(0.6f);
        Assert.True(built);
        Assert.Empty(Host.errors);
    }

    [Fact] // Screens, results, a value that does nothing
    public void ScreensAndResults()
    {
        LoadingAsync l = null;
        // Restarts the level each call and hides Casque and the fade, so the F and C flags show
        // only what LoadScene turned on.
        string Show(int screen, bool gold = false, int stars = 0)
        {
            TestLevel.Start(Vector3.up);
            Host.RegisterScene("x", () => { });
            l = LoadingAsync.instance;
            l.Casque.SetActive(false);
            l.ScreenFade[0].SetActive(false);
            var t = GameData.instance.tempLevel;
            t.GoldenStage = gold;
            t.starCount = stars;
            l.LoadScene("x", screen);
            return l.loadingText.text + (l.ScreenFade[0].activeSelf ? "F" : "") + (l.Casque.activeSelf ? "C" : "");
        }
        // Screen 1 shows Loading with the fade, 2 Ready ! with Casque, 3 a blank; screen 4 picks
        // its text from gold and stars (gold, 3, 1, 0 stars), and screen 0 shows nothing.
        Assert.Equal("LoadingF|Ready !C| |100 % Excellent !F|Very nice score !F|Great !F|Nice !F|", string.Join("|", Show(1), Show(2), Show(3), Show(4, true, 1), Show(4, false, 3), Show(4, false, 1), Show(4), Show(0)));
        // Two seconds after the final call, the one with screen 0.
        Host.RunSeconds(2);
        Assert.Equal("", SceneManager.GetActiveScene().name);
        Assert.Equal(1, l.loadingText.color.a);
    }
}
