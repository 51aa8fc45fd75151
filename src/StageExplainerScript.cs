/*
 * Runs the world map's stage detail panel as a singleton. Start loads the stage list named
 * LevelsList. Show looks up a stage by name and fills the texts, and DifficultySelected records
 * the chosen difficulty and highlights one button. PlayMatch hands that difficulty's field setup,
 * the level and the difficulty to LevelGeneratorScript.Instance, then loads the scene that has the
 * stage's name. OnMapUIElementScript sets LevelValue and the three containers before calling
 * these.
 */
using BestHTTP;
using Facebook.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class LvlClass
{
    public string Name;
    public string Description;
}
public class StageExplainerScript : MonoBehaviour
{
    public static StageExplainerScript Instance;
    public LvlClass CurrentLvl;

    public List<LvlClass> Lvls = new List<LvlClass>();
    public CanvasGroup CG;
    public Image LvlImage;
    public OnMapUIElementScript LevelInfo;
    public OnMapUIElementScript OMUIES;
    public TextMeshProUGUI LvlNameTMP;
    public TextMeshProUGUI LvlDescriptionTMP;
    public TextMeshProUGUI LvlHighestScoreTMP;
    public TextMeshProUGUI LevelNumber;

    public GameObject LoadingBG1;
    public CanvasGroup LoadingCanvas;
    public Animator PlayAnimation;

    public string SelectedStage = string.Empty;

    public WorldMapButtonScript EasyBtn;
    public WorldMapButtonScript HardBtn;
    public WorldMapButtonScript WavesBtn;

    public LevelInfoContainer Easy;
    public LevelInfoContainer Hard;
    public LevelInfoContainer Waves;

    public WorldMapDifficultyState Difficulty = WorldMapDifficultyState.Easy;
    public int LevelValue = 0;

    // Use this for initialization
    void Start()
    {
        // Instance is assigned in Start, so calls made through it from other objects fail until
        // this has run.
        Instance = this;
        Lvls = Utils.Deserialize<List<LvlClass>>("LevelsList");
    }

    private void Update()
    {
    }

    public void Show(string lvlName)
    {
        GetComponent<Animator>().SetBool("UIState", true);
        SelectedStage = lvlName;
        CG.blocksRaycasts = true;
        // First throws if no entry has this name, so every marker's stage name needs a matching
        // entry in Lvls.
        CurrentLvl = Lvls.Where(r => r.Name == lvlName).First();
        
        // The custom format pads to two digits: 3 shows as 03, and 12 stays 12.
        LevelNumber.text = LevelValue.ToString("00.##");
        LvlNameTMP.text = CurrentLvl.Name;
        LvlDescriptionTMP.text = CurrentLvl.Description;
    }

    public void Disappear()
    {
        GetComponent<Animator>().SetBool("UIState", false);
        CG.blocksRaycasts = false;
    }

    public void PlayMatch()
    {
        // Any Difficulty other than Easy or Hard uses the Waves setup.
        LevelGeneratorScript.Instance.CharactersOnField = Difficulty == WorldMapDifficultyState.Easy ? Easy.CharactersOnField : Difficulty == WorldMapDifficultyState.Hard ? Hard.CharactersOnField : Waves.CharactersOnField;
        LevelGeneratorScript.Instance.S4GEsOnField = Difficulty == WorldMapDifficultyState.Easy ? Easy.S4GEsOnField : Difficulty == WorldMapDifficultyState.Hard ? Hard.S4GEsOnField : Waves.S4GEsOnField;
        LevelGeneratorScript.Instance.Level = LevelValue;
        LevelGeneratorScript.Instance.Difficulty = Difficulty;
        PlayAnimation.SetInteger("StateUI", UnityEngine.Random.Range(1, 6));
        LoadingCanvas.alpha = 1f;
        LoadingBG1.SetActive(true);
        StartCoroutine(LoadNewScene());
    }

    IEnumerator LoadNewScene()
    {
        // The five-second wait lets the loading animation play. SelectedStage, which Show sets,
        // must name a scene in the build.
        yield return new WaitForSeconds(5f);
        AsyncOperation asyncOperation = SceneManager.LoadSceneAsync(SelectedStage);
    }

    public void DifficultySelected(int Diff)
    {
        // 0, 1 and 2 pick Easy, Hard and Waves, light that button and turn the others off. Any
        // other value changes nothing.
        if (Diff == 0)
        {
            Difficulty = WorldMapDifficultyState.Easy;
            EasyBtn.SetButton(WorldMapButtonState.Selected);
            HardBtn.SetButton(WorldMapButtonState.off);
            WavesBtn.SetButton(WorldMapButtonState.off);
        }
        else if (Diff == 1)
        {
            Difficulty = WorldMapDifficultyState.Hard;
            EasyBtn.SetButton(WorldMapButtonState.off);
            HardBtn.SetButton(WorldMapButtonState.Selected);
            WavesBtn.SetButton(WorldMapButtonState.off);
        }
        else if (Diff == 2)
        {
            Difficulty = WorldMapDifficultyState.Waves;
            EasyBtn.SetButton(WorldMapButtonState.off);
            HardBtn.SetButton(WorldMapButtonState.off);
            WavesBtn.SetButton(WorldMapButtonState.Selected);
        }
    }
}
