/*
 * Runs the end-credits sequence. Start fades in from black, then spawns a second character, mixam,
 * whose animation reader copies the player's animator and transform. Start then waits for the
 * player to pass each levelObjects x mark and opens the matching transition. Each transition fades
 * to black, recolours the camera and scrolls a text panel, and it can swap the level, lights,
 * ambient colour and music before fading back in. ThankYouCoroutine closes the sequence by fading
 * the last music, showing the logo and loading the next scene, so it needs currentMusic to have
 * been set by an earlier transition.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using Ez.Pooly;
using UnityEngine.UI;

public class EndCredits : MonoBehaviour
{
    /// <summary>
    /// Set in Start; EndCredits_TikiBar reads it to reach mixam and ThankYouCoroutine.
    /// </summary>
    public static EndCredits instance;
    public RunTimeData data;
    public CanvasGroup blackScreen;
    public CanvasGroup frontBlackScreen;

    private Camera cam;

    CanvasScaler canvasScaler;
    /// <summary>
    /// Paired by index with transitions, so it needs at least as many entries; each entry's x
    /// position is the mark that opens that transition.
    /// </summary>
    public Transform[] levelObjects;
    public EndCreditTransition[] transitions;
    /// <summary>
    /// Index of the next transition to open, advanced only by the loop in Start.
    /// </summary>
    int currentTransition;
    Scene mainScene;

    /// <summary>
    /// The music started by the latest transition that had musicToEnable; ThankYouCoroutine fades
    /// it out.
    /// </summary>
    AudioSource currentMusic;

    public GameObject mixamPrefab;
    /// <summary>
    /// Only set once Start has waited its frames, so readers such as EndCredits_TikiBar must run
    /// after that.
    /// </summary>
    [HideInInspector] public PlayerManager mixam;

    public CanvasGroup thankYouPanel;
    public CanvasGroup forPlayingPanel;

    public Image maximLogo;

    IEnumerator Start()
    {
        instance = this;
        mainScene = SceneManager.GetActiveScene();

        yield return null;

        cam = Camera.main;

        blackScreen.alpha = 1;
        // The screen starts fully black and clears over 2 s once a 2 s delay has passed.
        blackScreen.DOFade(0, 2).SetDelay(2);

        canvasScaler = GetComponent<CanvasScaler>();

        yield return null;
        yield return null;
        yield return null;

        // The copy spawns at the player's position, and its PlayerManager is disabled so that only
        // the animation reader moves it until EndCredits_TikiBar enables it again.
        mixam = Instantiate(mixamPrefab, Manager.MasterGame.player.transform.position, Quaternion.identity).GetComponent<PlayerManager>();
        mixam._animRead.source = Manager.MasterGame.player.anim;
        mixam._animRead.sourceTransform = Manager.MasterGame.player.transform;
        mixam._animRead.enabled = true;
        mixam.enabled = false;

        // As the player walks on, passing the mark of the next transition (levelObjects, one per
        // transition) opens it: each opens once, in order.
        for (; currentTransition < transitions.Length; currentTransition++)
        {
            while (Manager.MasterGame.player.transform.position.x < levelObjects[currentTransition].position.x) yield return null;
            OpenEndCredits(transitions[currentTransition]);
        }
    }

    public void OpenEndCredits(EndCreditTransition transition)
    {
        StartCoroutine(EndCreditsCoroutine(transition));
    }

    IEnumerator EndCreditsCoroutine(EndCreditTransition transition)
    {
        // The screen is fully black before the camera colour, text and levels change.
        yield return blackScreen.DOFade(1, 2).WaitForCompletion();

        cam.backgroundColor = transition.newCamColor;
        transition.textPanel.anchoredPosition = -Vector2.up * canvasScaler.referenceResolution.y;
        transition.textPanel.gameObject.SetActive(true);

        // A last credit stops here: the screen stays black and the text panel is active but never
        // scrolled, leaving the finish to ThankYouCoroutine.
        if (!transition.isLastCredit)
        {
            if (transition.levelToDisable)
            {
                Light[] levelLights = transition.levelToDisable.GetComponentsInChildren<Light>();
                if (levelLights.Length > 0)
                    for (int i = 0; i < levelLights.Length; i++)
                    {
                        levelLights[i].DOIntensity(0, 3).SetEase(Ease.InOutSine);
                    }
                transition.levelToDisable.SetActive(false);
            }

            DOTween.To(() => RenderSettings.ambientLight, x => RenderSettings.ambientLight = x, transition.newAmbientColor, 3).SetEase(Ease.InOutSine);

            if (transition.musicToDisable)
                transition.musicToDisable.DOFade(0, 2).SetDelay(6).SetEase(Ease.InOutSine).OnComplete(() => transition.musicToDisable.Stop());

            if (transition.musicToEnable)
            {
                currentMusic = transition.musicToEnable;
                // This Play overload takes a delay in samples, here the clip's frequency times 8.
                transition.musicToEnable.Play((ulong)transition.musicToEnable.clip.frequency * 8);
            }

            yield return transition.textPanel.DOAnchorPosY(canvasScaler.referenceResolution.y, 10).SetDelay(1).SetEase(Ease.Linear).WaitForCompletion();
        
            transition.textPanel.gameObject.SetActive(false);

            if (transition.nextLevel)
            {
                if (transition.nextLevelStartPoint)
                {
                    // The next level is shifted so its start point sits one unit below the bottom
                    // of the player's collider. With the level at (0,0), the start point at (5,2)
                    // and the collider minimum at (20,3), the offset is (15,0), which puts the
                    // start point at (20,1).
                    Vector3 offset = transition.nextLevel.transform.position + (Manager.MasterGame.player.GetComponent<BoxCollider2D>().bounds.min - transition.nextLevelStartPoint.position) - Vector3.up;
                    offset.z = 0;
                    transition.nextLevel.transform.position = offset;
                }

                transition.nextLevel.SetActive(true);
                foreach (Light light in transition.nextLevel.GetComponentsInChildren<Light>())
                {
                    // Because of From, each light rises from 0 back to its set intensity over 2 s.
                    light.DOIntensity(0, 2).From().SetEase(Ease.InOutSine);
                }
            }
            yield return blackScreen.DOFade(0, 1).SetEase(Ease.InOutSine).WaitForCompletion();
        }

        yield return null;
    }

    /// <summary>
    /// Fades in the two thank-you panels one after the other, swaps the current music for the
    /// end-level music and pops the logo in. It then fades both black screens and loads the next
    /// scene, handing over the collected coins and gems when data is set.
    /// </summary>
    public IEnumerator ThankYouCoroutine()
    {
        yield return thankYouPanel.DOFade(1, 2).SetEase(Ease.InOutSine).WaitForCompletion();
        yield return forPlayingPanel.DOFade(1, 2).SetEase(Ease.InOutSine).WaitForCompletion();
        yield return Helpers.waitOneSecond;
        yield return currentMusic.DOFade(0, .5f).WaitForCompletion();
        yield return Helpers.waitOneSecond;
        SoundManager.instance.endLevelMusic.Play();
        yield return new WaitForSeconds(.8f);
        // The logo grows from zero to twice its size with an elastic overshoot.
        maximLogo.transform.localScale = Vector3.zero;
        maximLogo.gameObject.SetActive(true);
        maximLogo.transform.DOScale(2, 1).SetEase(Ease.OutElastic);
        yield return new WaitForSeconds(3f);
        yield return blackScreen.DOFade(1, 3).WaitForCompletion();
        yield return new WaitForSeconds(3f);
        yield return frontBlackScreen.DOFade(1, 3).WaitForCompletion();

        LoadingAsync.instance.LoadScene("Maximonde", 1);
        if (data)
        {
            data.cogsToAdd = GameData.instance.tempLevel.collectedCoins;
            data.gemsToAdd = GameData.instance.tempLevel.collectedGems;
        }
    }
}

/// <summary>
/// Settings for one credit step; object fields left empty skip their part of EndCreditsCoroutine.
/// </summary>
[System.Serializable]
public class EndCreditTransition
{
    public GameObject levelToDisable;
    public GameObject nextLevel;
    public Transform nextLevelStartPoint;
    public AudioSource musicToDisable;
    public AudioSource musicToEnable;
    public bool isLastCredit;

    public Color newCamColor;
    public Color newAmbientColor;
    public RectTransform textPanel;
}
