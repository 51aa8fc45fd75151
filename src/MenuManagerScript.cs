/*
 * Drives the opening menu. Start plays the camera's video and schedules ShowMenu nine seconds
 * later, which swaps the splash and video for the disclaimer and kids panels. StartLoading hides
 * those panels, starts the loading animation and, through WaitTilTap, makes the loading panel
 * tappable five seconds on. ShowMap acts only after AsyncOperation_Completed has set
 * isLoadingComplete; it then clears the flag and enables touch on the map after a short delay.
 * HandleLog logs warnings, errors and exceptions again with their stack traces.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public class MenuManagerScript : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup SplashScreen;

    [SerializeField]
    private CanvasGroup Disclaimer;

    [SerializeField]
    private CanvasGroup KidsBackGroung;

    [SerializeField]
    private CanvasGroup Kids;

    [SerializeField]
    private CanvasGroup KidsUI;

    [SerializeField]
    private CanvasGroup Loading;

    [SerializeField]
    private ParticleSystem Sparkles;

    [SerializeField]
    private Slider LoadingBar;

    [SerializeField]
    private CanvasGroup Video;

    public Camera SceneCamera;
    public Button StartBtn;
    public Animator StartButtonAnim;
    public Animator PlayAnimation;
    public Animator TutorialTipsCanvas;
    public TextMeshProUGUI Tip;
    public TextMeshProUGUI Tap;

    List<CharBaseBaseInfo> test;
    bool isLoadingComplete = false;
    public Button StartButton;

    void Start ()
    {
        // Invoke looks ShowMenu up by name, so renaming that method breaks this call without a
        // compile error.
        Invoke("ShowMenu", 9f);
        Application.logMessageReceived += HandleLog;
        VideoPlayer VP = Camera.main.gameObject.GetComponent<VideoPlayer>();
        VP.Play();
    }

    void OnDestroy()
    {
        // logMessageReceived is a static event, so without this removal it would keep calling
        // HandleLog on a destroyed object.
        Application.logMessageReceived -= HandleLog;
    }

    private void Update()
    {

        // GetKey is true on every frame the key is held, so each held frame rewrites Test.xml with
        // four default entries.
        if (Input.GetKey(KeyCode.Space))
        {

            Utils.Serialize(new List<CharBaseBaseInfo>() { new CharBaseBaseInfo(), new CharBaseBaseInfo(), new CharBaseBaseInfo(), new CharBaseBaseInfo() }, Application.dataPath + "/StreamingAssets/Test.xml");
        }

        if (Input.GetKey(KeyCode.A))
        {
            test = Utils.Deserialize<List<CharBaseBaseInfo>>(Application.dataPath + "/StreamingAssets/Values.xml");
        }
    }

    void ShowMenu()
    {
        SplashScreen.alpha = 0f;
        Video.alpha = 0f;
        SplashScreen.interactable = false;

        Disclaimer.alpha = 1f;
        Disclaimer.interactable = true;

        KidsBackGroung.alpha = 1f;
        Kids.alpha = 1f;
        KidsUI.alpha = 1f;
    }

    public void StartLoading()
    {
        StartButton.interactable = false;
        KidsBackGroung.alpha = 0f;
        Kids.alpha = 0f;
        Kids.interactable = false;
        Kids.blocksRaycasts = false;
        KidsUI.alpha = 0f;
        KidsUI.interactable = false;
        KidsUI.blocksRaycasts = false;

        StartButtonAnim.SetBool("startFade", true);
        // Random.Range with ints excludes the upper bound, so StateUI gets a value from 1 to 5.
        PlayAnimation.SetInteger("StateUI", UnityEngine.Random.Range(1, 6));
        Loading.alpha = 1f;

        StartCoroutine(WaitTilTap());
    }

    public IEnumerator WaitTilTap()
    {
        // After five seconds the prompt changes and the panel starts blocking raycasts, so taps
        // reach it from then on.
        yield return new WaitForSeconds(5f);
        Tap.text = "Tap anywhere to continue";
        Loading.interactable = true;
        Loading.blocksRaycasts = true;
    }

    public void LogScene()
    {
        KidsBackGroung.alpha = 0f;
        Kids.alpha = 0f;
        Loading.gameObject.SetActive(true);
        LoadLog();
    }

    public void OpenTutorialTipsCanvas()
    {
        TutorialTipsCanvas.SetBool("UIState", false);
        StartBtn.interactable = false;
    }

    public void CloseTutorialTipsCanvas()
    {
        TutorialTipsCanvas.SetBool("UIState", true);
        StartBtn.interactable = true;
    }

    public void ShowMap()
    {
        // isLoadingComplete is set true only in AsyncOperation_Completed, and clearing it here
        // makes a repeat call do nothing until the next completion.
        if (isLoadingComplete)
        {
            Invoke("TouchEnabler",0.2f);
            isLoadingComplete = false;
            Loading.alpha = 0f;
        }
    }

    public void TouchEnabler()
    {
        // The flag is static, so it reaches every SecondMenuManagerScript instance.
        SecondMenuManagerScript.TouchEnable = true;
    }

    IEnumerator LoadNewScenePvP()
    {
        AsyncOperation asyncOperation = SceneManager.LoadSceneAsync("NetworkSAGE");
        while (!asyncOperation.isDone)
        {
            // The bar is updated once per frame until the load is done. It shows raw progress, so
            // it fills only if the slider's range is 0 to 1.
            yield return new WaitForEndOfFrame();
            Debug.Log(asyncOperation.progress);
            LoadingBar.value = asyncOperation.progress;
        }
    }

    void LoadLog()
    {
        SceneManager.LoadScene("LogScene");
    }

    public void LoadGrassmare()
    {
        Tap.text = "Loading...";
        SceneManager.LoadScene("WorldmapExpanded");
    }

    IEnumerator LoadNewSceneAIvAI()
    {
        AsyncOperation asyncOperation = SceneManager.LoadSceneAsync("GameSceneAIvAI");
        while (!asyncOperation.isDone)
        {
            yield return new WaitForEndOfFrame();
            Debug.Log(asyncOperation.progress);
            LoadingBar.value = asyncOperation.progress;
        }
    }

    IEnumerator LoadNewScene()
    {
        // Waits ten seconds before loading Worldmap. The completed event reports the end of the
        // load, and this loop only yields until isDone.
        yield return new WaitForSeconds(10f);
        AsyncOperation asyncOperation = SceneManager.LoadSceneAsync("Worldmap");
        asyncOperation.completed += AsyncOperation_Completed; 
        while (!asyncOperation.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    private void AsyncOperation_Completed(AsyncOperation obj)
    {
        SceneCamera.gameObject.SetActive(false);
        Debug.Log("complete");
        isLoadingComplete = true;
    }

    void HandleLog(string logString, string stackTrace, LogType type)
    {

        // Red for exceptions and errors, yellow for warnings, black for any other type.
        Color cellColor = Color.black;

        if (type == LogType.Exception)
        {
            cellColor = Color.red;
        }
        else if (type == LogType.Error)
        {
            cellColor = Color.red;
        }
        else if (type == LogType.Warning)
        {
            cellColor = Color.yellow;
        }

        if (type== LogType.Warning || type== LogType.Exception || type == LogType.Error)
        {
            // The message logged here is of type Log, which this check skips, so HandleLog does
            // not recurse when the event fires for it.
            Debug.Log(logString + "   " + stackTrace);
        }

    }
}
