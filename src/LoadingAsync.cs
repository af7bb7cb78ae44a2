/*
 * Drives a loading screen. Start stores the component in the static instance and caches the text's
 * Animator, so it must run before LoadScene. LoadScene picks a presentation from a numeric screen
 * code and sets loadScene, which makes Update pulse the text's alpha. It then starts a coroutine
 * that waits one second and loads the named scene asynchronously.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.UI;

public class LoadingAsync : MonoBehaviour
{

    /// <summary>
    /// Holds whichever LoadingAsync last ran Start.
    /// </summary>
    public static LoadingAsync instance;

    [SerializeField]
    public Text loadingText;

    public GameObject Casque;
    public GameObject[] ScreenFade;

    bool loadScene = false;

    Animator animatorText;
    WaitForSeconds w = new WaitForSeconds(1f);

    // Use this for initialization
    void Start()
    {
        instance = this;

        animatorText = loadingText.GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        if (loadScene == true)
        {
            // PingPong swings alpha from 0 up to 1 and back, reversing every second, while RGB
            // stays unchanged.
            loadingText.color = new Color(loadingText.color.r, loadingText.color.g, loadingText.color.b, Mathf.PingPong(Time.time, 1));
        }
    }



    //The main function. Takes as an input the name of the scene to load
    public void LoadScene(string sceneString, int activeScreen)
    {
        // Only codes 1 to 4 do anything; any other value leaves the screen untouched and loads
        // nothing.
        if (activeScreen == 1)
        {
            loadingText.text = "Loading";
            animatorText.SetTrigger("Loading");
            loadScene = true;
            // Random.Range with ints excludes the upper bound, so any fade object can be chosen.
            // An empty array would throw here.
            ScreenFade[UnityEngine.Random.Range(0, ScreenFade.Length)].gameObject.SetActive(true);
            StartCoroutine(LoadNewScene(sceneString));
        }
        else if (activeScreen == 2)
        {
            loadingText.text = "Ready !";
            animatorText.SetTrigger("Ready");
            loadScene = true;
            Casque.gameObject.SetActive(true);
            StartCoroutine(LoadNewScene(sceneString));
        }
        else if (activeScreen == 3)
        {
            // Code 3 fires no animator trigger and shows no fade or Casque, only blank text.
            loadingText.text = " ";
            loadScene = true;
            StartCoroutine(LoadNewScene(sceneString));
        }
        else if (activeScreen == 4)
        {
            // The golden flag is checked before star count, so a golden stage shows its message
            // whatever its stars.
            if (GameData.instance.tempLevel.GoldenStage == true)
        {
            loadingText.text = "100 % Excellent !";
        }
        else if (GameData.instance.tempLevel.starCount == 3)
        {
            loadingText.text = "Very nice score !";

        }
        else if (GameData.instance.tempLevel.starCount == 2)
        {
            loadingText.text = "Good Job !";
        }
        else if (GameData.instance.tempLevel.starCount == 1)
        {
            loadingText.text = "Great !";
        }
        else
        {
            loadingText.text = "Nice !";
        }
            animatorText.SetTrigger("Loading");
            loadScene = true;
            ScreenFade[UnityEngine.Random.Range(0, ScreenFade.Length)].gameObject.SetActive(true);
            StartCoroutine(LoadNewScene(sceneString));
        }

    }

    //The coroutine runs on its own at the same time as Update() and takes an scene name to load as a parameter.
    IEnumerator LoadNewScene(string sceneString)
    {
        // The one-second delay lets the pulsing text and trigger play before loading starts.
        yield return w;

        AsyncOperation async = SceneManager.LoadSceneAsync(sceneString);

        // Polls once per frame until the asynchronous load reports done.
        while (!async.isDone)
        {
            yield return null;
        }
    }


}
