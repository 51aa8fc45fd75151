using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Reads world map taps and loads the stage whose floor collider was tapped.
/// </summary>
public class SecondMenuManagerScript : MonoBehaviour {

    [SerializeField]
    private CanvasGroup Loading;
    public Animator PlayAnimation;
    public TextMeshProUGUI Tip;
    public TextMeshProUGUI Tap;
    /// <summary>
    /// Static, so it is shared across instances and scenes. Start sets it when this map is shown,
    /// as MenuManagerScript.TouchEnabler does after loading.
    /// </summary>
    public static bool TouchEnable = false;

    // Use this for initialization
    void Start () {
		TouchEnable = true;
	}
	
	// Update is called once per frame
	void Update ()
    {
        // For touches, Input.mousePosition reflects the first touch, and this check fires on the
        // frame it lifts, as the mouse does on release.
        if (Input.touches.Length > 0 && Input.touches[0].phase == TouchPhase.Ended || Input.GetMouseButtonUp(0)) 
        {
            if (TouchEnable)
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                Plane plane = new Plane(Vector3.up, Vector3.zero);

                float distance = 0;
                plane.Raycast(ray, out distance);
                Debug.DrawRay(ray.origin, ray.direction * 50f, Color.red, 30f);
                RaycastHit rayHit;
                int layerMask = LayerMask.GetMask(new string[] { "Stage" });
                // The cast has no layer mask, so the nearest collider within 50 units decides,
                // whatever its layer.
                bool isRaycasted = Physics.Raycast(ray, out rayHit, 50f);

                if (isRaycasted && rayHit.collider.tag == "Floor")
                {
                    // The floor collider's object name is used as the scene name to load.
                    SetLoadingPageBack(rayHit.collider.name);
                }
                if (isRaycasted && rayHit.collider.tag == "Log")
                {
                    SceneManager.LoadScene("LogScene");
                }

            }
        }
    }

    public void SetLoadingPageBack(string sceneName)
    {
        PlayAnimation.SetInteger("StateUI", UnityEngine.Random.Range(1, 6));
        Loading.alpha = 1f;
        StartCoroutine(LoadGameScene(sceneName));
    }

    IEnumerator LoadGameScene(string sceneName)
    {

        AsyncOperation loadingScene = SceneManager.LoadSceneAsync(sceneName);
        // Activation is held back, then allowed once progress reaches 0.9, which is where Unity
        // pauses a load awaiting activation.
        loadingScene.allowSceneActivation = false;
        while (!loadingScene.isDone)
        {
            Tap.text = loadingScene.progress.ToString();
            if (loadingScene.progress >= 0.9f)
            {
                loadingScene.allowSceneActivation = true;
            }
            yield return null;
        }
        Debug.Log("Load Complete");
    }
}
