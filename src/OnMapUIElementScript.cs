/*
 * Places a stage marker on the world-map canvas over a 3D object and links it to the stage
 * explainer panel. Start reads the highest unlocked level and this stage's saved result from
 * PlayerPrefs, lighting a star for each cleared difficulty. LateUpdate reveals the marker once its
 * level is unlocked and moves and rescales it every frame. OpenStageExplainer hands the stage
 * number and the three difficulty setups to StageExplainerScript.Instance, then shows the panel
 * once WorldmapCamera stops moving.
 */
using BestHTTP;
using Facebook.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// Serializable lets Unity store and edit both lists, so each marker's Easy, Hard and Waves setups
/// come from the scene.
/// </summary>
[Serializable]
public class LevelInfoContainer
{
    public List<S4GEOnField> S4GEsOnField = new List<S4GEOnField>();
    public List<CharacterOnField> CharactersOnField = new List<CharacterOnField>();
}

public class OnMapUIElementScript : MonoBehaviour
{
    public string LvlName;
    public int LevelValue;
    public bool StartWorldMap = false;
    public Transform objectToFollow;
    public Camera MC;
    public Image LvlIcon;
    public RectTransform CanvasParent;
    public bool isStageExplainer;

    public Transform CameraTarget;

    public Image Star1;
    public Image Star2;
    public Image Star3;

    public LevelInfoContainer Easy;
    public LevelInfoContainer Hard;
    public LevelInfoContainer Waves;

    public WorldMapDifficultyState Difficulty = WorldMapDifficultyState.Easy;

    int Level;

    CanvasGroup CanvasGroupComponent;
    // Use this for initialization
    void Start ()
    {
        // Needs WorldmapCamera.Instance assigned before this Start runs. The event only sets
        // StartWorldMap.
        WorldmapCamera.Instance.CameraOnStartPosEvent += Instance_CameraOnStartPosEvent;
        CanvasGroupComponent = GetComponent<CanvasGroup>();

        if (!isStageExplainer)
        {
            // Level is read only here, so a level unlocked later is not seen until Start runs
            // again.
            Level = PlayerPrefs.GetInt("Level");
            // A missing "Level" key reads as 0: the first stage is unlocked, now and in the save.
            if (Level == 0)
            {
                Level = 1;
                PlayerPrefs.SetInt("Level", 1);
            }
            string levelInfo = PlayerPrefs.GetString(LvlName);
            if (!string.IsNullOrEmpty(levelInfo))
            {
                SetStars(Utils.DeserializeFromString<LevelInfoSave>(levelInfo));
            }
        }
    }

    private void LateUpdate()
    {
        if (!isStageExplainer)
        {
            // Alpha is raised but never lowered here. With Level at 3, markers valued 1 to 3 show.
            if (Level >= LevelValue)
            {
                CanvasGroupComponent.alpha = 1f;
            }

            // Calculate *screen* position (note, not a canvas/recttransform position)
            Vector2 canvasPos = RectTransformUtility.WorldToScreenPoint(MC, objectToFollow.position);

            // Set
            (transform as RectTransform).anchoredPosition = new Vector2(0f, 0f) + (canvasPos - new Vector2(CanvasParent.sizeDelta.x, CanvasParent.sizeDelta.y) / 2);


            // The offset above turns a screen point into an anchored position around the canvas
            // centre: (540, 960) on a 1080 by 1920 canvas gives (0, 0). The scale uses the same
            // reference size, so a 720 by 1280 screen scales both axes to two thirds.
            transform.localScale = new Vector3(Screen.width / 1080f, Screen.height / 1920f, 1f);
        }
    }
    public void OpenStageExplainer()
    {
        StageExplainerScript.Instance.LevelValue = LevelValue;
        // The coroutine's first step runs before the difficulty data below is assigned; Show reads
        // only LevelValue and the stage's name, which are set already.
        StartCoroutine(ShowSECo());
        StageExplainerScript.Instance.Easy = Easy;
        StageExplainerScript.Instance.Hard = Hard;
        StageExplainerScript.Instance.Waves = Waves;
        StageExplainerScript.Instance.DifficultySelected((int)Difficulty);
    }

    public IEnumerator ShowSECo()
    {
        while (WorldmapCamera.Instance.isMoving)
        {
            // Polls once per physics step, so the panel opens only after the camera has stopped
            // moving.
            yield return new WaitForFixedUpdate();
        }
        StageExplainerScript.Instance.Show(LvlName);
    }
    public void OpenTutorialExplainer()
    {


    }

    private void Instance_CameraOnStartPosEvent()
    {
        StartWorldMap = true;
    }
    public void SetStars(LevelInfoSave LvlIS)
    {
        // A null save leaves the stars as they are. Stars are only ever enabled here, one for each
        // difficulty whose state is at or above on.
        if (LvlIS != null)
        {
            if (LvlIS.Easy >= WorldMapButtonState.on)
            {
                Star1.enabled = true;
            }
            if (LvlIS.Hard >= WorldMapButtonState.on)
            {
                Star2.enabled = true;
            }
            if (LvlIS.Waves >= WorldMapButtonState.on)
            {
                Star3.enabled = true;
            }
        }
    }
}
