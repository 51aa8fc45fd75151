/*
 * Runs one hex-grid battle scene. On Start it spawns the characters and sages laid out by
 * MatrixManagerScript, counts down five seconds, and then makes dissolving shadow copies of the
 * player's characters. Turns come from GMActionList, whose first entry is the one NextToAct
 * handles. DoNextGameManagerAction waits until QueueListScript's front matches that entry, and
 * removals from the front go through the queue script. Player taps arrive as hex positions in
 * UpdateGameManagerStatus and SetcurrentTouchedCharacter, which append CharacterActions to
 * currentTouchedCharacter and move CurrentCharShadow as a preview; DeleteLastAction undoes them
 * one at a time. Update watches for a side with no active characters, then saves progress and
 * shows the win or lose screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManagerScript : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so a second manager waking in the same scene would overwrite it.
    /// DeleteLastAction reaches the manager through it as well.
    /// </summary>
    public static GameManagerScript CurrentGameManager;
    /// <summary>
    /// When true, Awake adds a PostProcessingBehaviour to the main camera and picks its profile
    /// from ListOfPP by scene name.
    /// </summary>
    public bool PostProcessing;
    /// <summary>
    /// Read by scene name in Awake: index 0 for Memory Shrine, 1 for Grassmere, 2 for Waterfall
    /// Passage and 3 for any other scene. Only the entry picked is touched, so a list with three
    /// entries works in those three scenes alone.
    /// </summary>
    public List<PostProcessingProfile> ListOfPP = new List<PostProcessingProfile>();

    #region PublicElement

    public bool IsPlayable = true;

    /// <summary>
    /// Base stat records filled in Awake by Utils.Deserialize under the key "Values". CharCreator
    /// gives each character the first record whose type and breed both match.
    /// </summary>
    private List<CharBaseBaseInfo> CharBaseInfoList = new List<CharBaseBaseInfo>();

    /// <summary>
    ///     United list of players and enemies
    /// </summary>
    public List<CharacterBase> ListOfCharacters = new List<CharacterBase>(); // Player and Enemy

    public List<DeadCubeScript> DeathCubes = new List<DeadCubeScript>();

    /// <summary>
    /// Filled by SetSAGES with one SAGEScript per sage; GetSageFromPos searches it by matrix
    /// position.
    /// </summary>
    private List<SAGEScript> ListOfSAGES = new List<SAGEScript>();

    /// <summary>
    ///     Transforms of 3d Character shadows
    /// </summary>
    public List<Transform> Shadows = new List<Transform>();

    #endregion

    #region StatsRegion

    [Header("UICanvas")]
    public CanvasScaler CanvasScalerWM;

    /// <summary>
    /// CharacterSelected calls its Back() before resetting the menu through
    /// ActionMenuScript.CurrentActionMenu.
    /// </summary>
    public ActionMenuScript AMS;
    /// <summary>
    /// StartGame writes the countdown digits 5 to 1 here, then deactivates the text's parent
    /// object.
    /// </summary>
    public TextMeshProUGUI StartNumberText;
    /// <summary>
    /// Needs two children with an Image at indexes 0 and 1, a TextMeshProUGUI below it, and an
    /// Animator with a "Do" bool; AnimActionDisplay uses all of them.
    /// </summary>
    public Canvas ActionDisplay;
    public GameObject ZoomContainer;
    public CanvasGroup CanvasLoading;
    /// <summary>
    /// LoadGameScene writes the raw async load progress into this text every frame.
    /// </summary>
    public TextMeshProUGUI Tap;
    public Animator ZoomInAnim;
    public Animator ZoomOutAnim;
    public Animator TopViewAnim;
    /// <summary>
    /// Update sets its alpha to 1 when the match ends, for a win and for a loss alike.
    /// </summary>
    public CanvasGroup WinLoseCanvas;
    public Image WinBackground;
    public GameObject FakeParticleWin;
    public Animation WinLoseAnim;
    public Image WinImg;
    public Image LoseImg;
    public Animator TutorialTipsCanvas;
    /// <summary>
    /// Pool of UiInfoCanvas children. SetCharactersOnExagon activates the first inactive one for
    /// each character, so it needs at least as many children as there are characters.
    /// </summary>
    public Transform InfoCharContainer;
    public GameObject FeedbackPanel;
    [Header("UIBattlefield")]
    public StatsDHScriptManager ChildStats;

    /// <summary>
    /// Pool of BarsInBattlefieldScript children. CharCreator activates the first inactive one for
    /// each new character, and First throws once the pool runs out.
    /// </summary>
    public Transform BattlefieldIconsContainer;

    [Header("RenderTexture")]
    public List<RenderTexture> CardRT;

    #endregion

    #region Characters

    /// <summary>
    /// Prefabs picked by InstantiateCharacter. The four _Enemy variants serve the EvilVessel breed,
    /// the plain ones Vessel, and the last three are tied to their own breeds.
    /// </summary>
    [Header("Characters")]
    [SerializeField]
    private GameObject SAGE;

    [SerializeField]
    private GameObject Soldier;

    [SerializeField]
    private GameObject Trickster;

    [SerializeField]
    private GameObject Healer;
        [SerializeField]
    private GameObject Mystic;

    [SerializeField]
    private GameObject Soldier_Enemy;

    [SerializeField]
    private GameObject Trickster_Enemy;

    [SerializeField]
    private GameObject Healer_Enemy;

    [SerializeField]
    private GameObject Mystic_Enemy;

    [SerializeField]
    private GameObject Bocaboca;

    [SerializeField]
    private GameObject K_eru;

    [SerializeField]
    GameObject Nightmare;

    #endregion

    /// <summary>
    /// Holds Time.time from Start until Update ends the match, then holds the elapsed seconds,
    /// which are passed to MatchLengthEvent.
    /// </summary>
    public float LengthOfMatch;

    #region PrivateElement

    public Material CharMaterialBase;

    public Material DissolvenceMaterial;

    /// <summary>
    /// Signatures of the four events below; none takes arguments.
    /// </summary>
    public delegate void CharactersSetted();

    public delegate void EndTurn();

    public delegate void StartPTurn();

    public delegate void StartTurn();

    private MatrixManagerScript MatrixManager;

    /// <summary>
    /// Fired once by CharSetterCo, which waits until at least one handler is attached.
    /// </summary>
    public event CharactersSetted CharSetted;

    /// <summary>
    /// Fired by CallEneOfTurn with no null check, so a handler must be attached before that call.
    /// </summary>
    public event EndTurn EndOfTurn;

    /// <summary>
    /// Fired by NextToAct for every turn while matchEnded is false, before the acting entry is
    /// looked at. It is invoked without a null check.
    /// </summary>
    public event StartTurn StartOfTurn;

    /// <summary>
    /// Fired by NextToAct only when the acting entry is a p1 character with no pending event.
    /// </summary>
    public event StartPTurn StartPlayerOfTurn;

    #endregion

    #region Action Display

    /// <summary>
    /// PosNeg picks the image: true shows child 1 and false shows child 0, and the other image is
    /// hidden. After the text is set and Do is raised, SetBoolFalse lowers Do 0.3 s later. It is
    /// called through Invoke by method name, so renaming SetBoolFalse stops the reset without a
    /// compile error.
    /// </summary>
    public void AnimActionDisplay(string TextToDisplay, bool PosNeg = false)
    {
        if (PosNeg)
        {
            ActionDisplay.transform.GetChild(0).GetComponent<Image>().enabled = false;
            ActionDisplay.transform.GetChild(1).GetComponent<Image>().enabled = true;
        }
        else
        {
            ActionDisplay.transform.GetChild(0).GetComponent<Image>().enabled = true;
            ActionDisplay.transform.GetChild(1).GetComponent<Image>().enabled = false;
        }

        ActionDisplay.GetComponentInChildren<TextMeshProUGUI>().text = TextToDisplay;
        ActionDisplay.GetComponent<Animator>().SetBool("Do", true);
        Invoke("SetBoolFalse", 0.3f);
    }

    #endregion

    #region GameManager

    /// <summary>
    /// Raised by one in each NextToAct while the match runs. At 2, 100 and 120 it adds tips, and
    /// past 8 the UNITS tip is added on player turns.
    /// </summary>
    public int NumberOfTurns;

    /// <summary>
    /// The submenu the player has open. It decides how a tapped hex is read: as a walk target in
    /// Move, as an attack in Act, as skill slot N in SkillN, and as nothing in None.
    /// </summary>
    public CharUIMode charUIMode = CharUIMode.None;

    /// <summary>
    /// Set to CharacterSelected by CharacterSelected. SetcurrentTouchedCharacter and the move
    /// branch of UpdateGameManagerStatus do nothing in any other status, and ResetGameManager sets
    /// it back to none.
    /// </summary>
    public GameManagerStatus GMStatus = GameManagerStatus.none;

    /// <summary>
    /// Holds the DoGameManagerAction coroutine that DoNextGameManagerAction started last.
    /// </summary>
    public IEnumerator ActCoroutine;

    /// <summary>
    /// Shadow of the selected character while a move or Charge is previewed, and null otherwise.
    /// Range and facing checks use its matrix position in place of the character's.
    /// </summary>
    public Transform CurrentCharShadow;

    /// <summary>
    /// Becomes true at the end of the StartGame countdown.
    /// </summary>
    public bool IsGameStarted;

    /// <summary>
    /// The character whose actions are being built. Most input methods here read it without a null
    /// check once GMStatus is CharacterSelected.
    /// </summary>
    public CharacterBase currentTouchedCharacter;

    /// <summary>
    /// Turn queue in which index 0 is the entry being acted. An entry holds a character (CB), a
    /// sage (S4GE) or an EventBase whose ActionToDo names a coroutine. QueueListScript keeps the
    /// on-screen copy.
    /// </summary>
    public List<GameManagerAction> GMActionList = new List<GameManagerAction>();

    public bool IsPosInsideTheHex(Vector2 Pos)
    {
        return MatrixManager.IsPosInsideTheHex(Pos);
    }

    #endregion
    /// <summary>
    /// Handles a tapped hex in three ways. A sage tapped outside skill modes becomes an attack. A
    /// free hex in Move mode places the shadow there and queues a Walk. Any tap in Act or skill
    /// modes goes to SetcurrentTouchedCharacter. The middle branch also requires GMStatus to be
    /// CharacterSelected; the other two branches don't check it here.
    /// </summary>
    public void UpdateGameManagerStatus(Vector2 HexPos)
    {
        var HexMatrixType = MatrixManager.GetMatrixElementInPos(HexPos); // It has been already check: if there is a character we are in WalkAndAttack

        // With a skill submenu open, a sage hex fails this test and falls through to the third
        // branch, so SetcurrentTouchedCharacter handles it instead.
        if (HexMatrixType == MatrixElement.Sage && charUIMode != CharUIMode.Skill1 &&
            charUIMode != CharUIMode.Skill2 &&
            charUIMode != CharUIMode.Skill3 && charUIMode != CharUIMode.Skill4)
        {
            // Only a hex whose AttackCharOnMe flag is set accepts the attack; otherwise the tap is
            // ignored.
            if (GetSingleFloorScriptOfExagonFromXY(HexPos).AttackCharOnMe)
            {
                var SageScript = GetSageFromPos(HexPos);
                // Collects the radius-1 hexes around the spot the character will attack from: the
                // shadow's hex if a move is previewed, else the character's own hex. A sage inside
                // that ring gets Attack1, and one farther away gets Attack2.
                var HexAttackRadius = GetHexagonsInRadius(1,
                    GetSingleFloorScriptOfExagonFromXY(CurrentCharShadow == null
                        ? currentTouchedCharacter.CurrentPosOnTheMatrix
                        : CurrentCharShadow.GetComponent<CharacterBase>().CurrentPosOnTheMatrix), false);
                if (HexAttackRadius.Contains(SageScript.CurrentPosOnTheMatrix))
                    currentTouchedCharacter.AddActionToList(
                        new CharacterAction(SageScript.CurrentPosOnTheMatrix, CharacterStateType.Attack1));
                else
                    currentTouchedCharacter.AddActionToList(new CharacterAction(SageScript.CurrentPosOnTheMatrix,
                        CharacterStateType.Attack2));
                // After an Act, the Act button is marked as used. In any other mode it was a
                // skill, so the skill button is marked instead and the skill submenu returns to
                // the first menu.
                if (charUIMode == CharUIMode.Act)
                {
                    ActionMenuScript.CurrentActionMenu.SetActStatus(UIFirstMenuStatus.MoveToAct, true);
                }
                else if (charUIMode != CharUIMode.Act)
                {
                    ActionMenuScript.CurrentActionMenu.SetSkillStatus(UIFirstMenuStatus.MoveToAct, true);
                    ActionMenuScript.CurrentActionMenu.BackFromSkillsToFirstMenu();
                }
                // DoIt becomes available because at least one action is now queued on the
                // character.
                ActionMenuScript.CurrentActionMenu.SetDoItStatus(UIActMenuStatus.Active, true);
                
                // Clears the range highlights once a target has been chosen.
                SetHexToOffsetColor();
            }
        }

        else if (HexMatrixType == MatrixElement.FreeSpace && GMStatus == GameManagerStatus.CharacterSelected &&
                 charUIMode == CharUIMode.Move)
        {
            // Only a hex whose WalkOn flag is set accepts a move, so the tap is ignored outside
            // the highlighted walk range.
            if (GetSingleFloorScriptOfExagonFromXY(HexPos).WalkOn)
            {
                // First throws if no shadow carries this ID. Shadows exist only for p1 characters
                // and only after SetShadows runs at the end of the countdown.
                CurrentCharShadow = Shadows.Where(r => r.GetComponent<CharacterBase>().ID == currentTouchedCharacter.ID)
                    .First();
                CurrentCharShadow.position = GetTransformOfExagonFromXY(HexPos).position;
                CurrentCharShadow.gameObject.SetActive(true);

                // Dissolvence Appear
                var TempShadow = CurrentCharShadow.GetComponent<CharacterBase>();
                // Any dissolve still running on this shadow, such as a fade-out from an earlier
                // undo, is stopped before the fade-in starts, so two dissolve coroutines never run
                // on it at once.
                if (TempShadow.AmIAShadow)
                {
                    if (TempShadow.DissolvenceCo != null)
                        StopCoroutine(TempShadow.DissolvenceCo);
                    TempShadow.DissolvenceCo = TempShadow.DissolveAppear(true);
                    StartCoroutine(TempShadow.DissolvenceCo);
                }

                // Attack range and facing checks later read this matrix position as the
                // character's future spot.
                TempShadow.CurrentPosOnTheMatrix = HexPos;
                CurrentCharShadow.transform.rotation = currentTouchedCharacter.transform.rotation;
                // DeleteLastAction maps this Walk back to Move mode when it is undone.
                currentTouchedCharacter.AddActionToList(new CharacterAction(HexPos, CharacterStateType.Walk));

                // The Move button is marked as used and DoIt is enabled, so the same menu handles
                // the next step.
                ActionMenuScript.CurrentActionMenu.SetMoveStatus(UIFirstMenuStatus.MoveToAct, true);
                ActionMenuScript.CurrentActionMenu.SetDoItStatus(UIActMenuStatus.Active, true);
                // Resets child 0 to the local origin, undoing the y of 100 that SetCharsInvisible
                // uses to hide a model.
                CurrentCharShadow.GetChild(0).localPosition = new Vector3(0, 0, 0);
            }
        }
        else if (charUIMode != CharUIMode.Move && charUIMode != CharUIMode.None)
        {
            // In Act and skill modes, an attackable hex is resolved by SetcurrentTouchedCharacter;
            // other hexes are ignored.
            if (GetSingleFloorScriptOfExagonFromXY(HexPos).AttackCharOnMe)
            {
                SetcurrentTouchedCharacter(HexPos);
            }
        }
    }


    /// <summary>
    /// Breed picks the prefab group, and for the Vessel and EvilVessel breeds the CharacterType
    /// picks the prefab. It is spawned at the world position of the hex at HexPos with no rotation.
    /// A breed and type pair with no matching case leaves character null.
    /// </summary>
    public GameObject InstantiateCharacter(CharacterOnField charOnField)
    {
        GameObject character = null;
        switch (charOnField.Breed)
        {
            case CharacterBreed.Vessel:
                switch (charOnField.Ct)
                {
                    case CharacterType.Soldier:

                        character = Instantiate(Soldier, GetTransformOfExagonFromXY(charOnField.HexPos).position,
                            Quaternion.identity);
                        break;
                    case CharacterType.Mystic:

                        character = Instantiate(Mystic, GetTransformOfExagonFromXY(charOnField.HexPos).position,
                            Quaternion.identity);
                        break;
                    case CharacterType.Trickster:

                        character = Instantiate(Trickster, GetTransformOfExagonFromXY(charOnField.HexPos).position,
                            Quaternion.identity);
                        break;
                    case CharacterType.Healer:

                        character = Instantiate(Healer, GetTransformOfExagonFromXY(charOnField.HexPos).position,
                            Quaternion.identity);
                        break;
                }
                break;
            case CharacterBreed.EvilVessel:
                switch (charOnField.Ct)
                {
                    case CharacterType.Soldier:

                        character = Instantiate(Soldier_Enemy, GetTransformOfExagonFromXY(charOnField.HexPos).position,
                            Quaternion.identity);
                        break;
                    case CharacterType.Mystic:

                        character = Instantiate(Mystic_Enemy, GetTransformOfExagonFromXY(charOnField.HexPos).position,
                            Quaternion.identity);
                        break;
                    case CharacterType.Trickster:

                        character = Instantiate(Trickster_Enemy,
                            GetTransformOfExagonFromXY(charOnField.HexPos).position, Quaternion.identity);
                        break;
                    case CharacterType.Healer:

                        character = Instantiate(Healer_Enemy, GetTransformOfExagonFromXY(charOnField.HexPos).position,
                            Quaternion.identity);
                        break;
                }
                break;
            case CharacterBreed.Bocaboca:

                character = Instantiate(Bocaboca, GetTransformOfExagonFromXY(charOnField.HexPos).position,
                    Quaternion.identity);
                break;
            case CharacterBreed.K_eru:

                character = Instantiate(K_eru, GetTransformOfExagonFromXY(charOnField.HexPos).position,
                    Quaternion.identity);
                break;
            case CharacterBreed.Nightmare:

                character = Instantiate(Nightmare, GetTransformOfExagonFromXY(charOnField.HexPos).position,
                    Quaternion.identity);
                break;
        }

        // Every character not owned by p1 is turned 180 degrees about Y, so it faces opposite to
        // the player's units.
        if (charOnField.PlayerType != Players.p1) character.transform.Rotate(new Vector3(0, 180, 0));

        return character;
    }

    /// <summary>
    /// Spawns the character and stamps its breed, type, owner and ID on its CharacterBase. It then
    /// takes a health bar from the pool, adds an AI component when AI is set, attaches the matching
    /// base stats, and switches off both of its cameras. The GameObject comes back through the out
    /// parameter.
    /// </summary>
    public virtual void CharCreator(CharacterOnField charOnField, int iD, out GameObject character)
    {
        character = InstantiateCharacter(charOnField);

        var cb = character.GetComponent<CharacterBase>();
        cb.Breed = charOnField.Breed;
        cb.characterType = charOnField.Ct;
        cb.PlayerType = charOnField.PlayerType;
        cb.ID = iD;

        // The first inactive child of BattlefieldIconsContainer becomes this character's bar.
        // Because it is activated here, the next call takes the next free child.
        BarsInBattlefieldScript BarInBase = BattlefieldIconsContainer.Cast<Transform>().ToList().Where(r => !r.gameObject.activeInHierarchy).First().GetComponent<BarsInBattlefieldScript>();
        BarInBase.gameObject.SetActive(true);
        BarInBase.Character = cb;

        if (charOnField.AI)
        {
            CharacterAI newAI;

            // NightmareAI is stored in a CharacterAI variable, so it is a CharacterAI subtype, and
            // the AIB assignment below applies to both kinds.
            if (charOnField.Breed == CharacterBreed.Nightmare)
            {
                newAI = character.AddComponent<NightmareAI>();
            }
            else
            {
                newAI = character.AddComponent<CharacterAI>();
            }

            AIBehaviourType aibt = charOnField.AIB;
            // With RandomValues set, the result of SetValues is used; otherwise the
            // AIBehaviourType from the field data is used as given.
            newAI.AIB = (aibt.RandomValues) ? aibt.SetValues() : aibt;            
        }

        // First throws when the "Values" data has no record for this type and breed pair.
        character.GetComponent<CharacterStats>().baseCharInfo = CharBaseInfoList.Where(r => r.CType == charOnField.Ct && r.CBreed == charOnField.Breed).First();
        // Both character cameras start switched off.
        cb.CameraRight.gameObject.SetActive(false);
        cb.CameraLeft.gameObject.SetActive(false);
    }

    #region Moving Function Queue

    /// <summary>
    ///     Replace an element of the list to the end of the span move the other element toward
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="ListToremove">The sortable List</param>
    /// <param name="OldPos">The position to remove</param>
    private void MoveElementAtEndOfList<T>(List<T> ListToremove, int OldPos)
    {
        // Inserting at Count appends, so the element moves to the back and the rest shift forward;
        // for example [a, b, c] with OldPos 0 becomes [b, c, a].
        var MovEle = ListToremove[OldPos];
        ListToremove.RemoveAt(OldPos);
        ListToremove.Insert(ListToremove.Count, MovEle);
    }

    #endregion

    #region StartGame

    /// <summary>
    /// Kept so Reset and ReturnToMainMenu can stop the countdown before they load another scene.
    /// </summary>
    private IEnumerator StartGameCo;
    /// <summary>
    /// Counts 5 to 1 at one-second steps, then adds the QUEUE tip, creates the player shadows and
    /// hides the counter. NextToAct starts the first turn only when the scene has no TutorialBase;
    /// otherwise the first turn is left to other code.
    /// </summary>
    private IEnumerator StartGame()
    {
        Utils.WriteLog("Coroutine StartGame", Color.red);
        StartNumberText.text = "5";
        yield return new WaitForSeconds(1);
        StartNumberText.text = "4";
        yield return new WaitForSeconds(1);
        StartNumberText.text = "3";
        yield return new WaitForSeconds(1);
        StartNumberText.text = "2";
        yield return new WaitForSeconds(1);
        StartNumberText.text = "1";
        yield return new WaitForSeconds(1);
        StartCoroutine(UICanvasTipManager.Instance.AddTip(TipsType.QUEUE));
        // Shadows are cloned only now, after Start has created the characters; until then
        // UpdateGameManagerStatus can't find a shadow for a move.
        SetShadows();
        StartNumberText.transform.parent.gameObject.SetActive(false);
        IsGameStarted = true;
        Utils.WriteLog("Coroutine StartGame NextToAct", Color.red);
        if (FindObjectOfType<TutorialBase>() == null)
        {
            NextToAct();
        }

    }

    /// <summary>
    /// Stops the countdown, then reloads the active scene by name, which builds a fresh manager;
    /// music is stopped afterwards.
    /// </summary>
    public void Reset()
    {
        StopCoroutine(StartGameCo);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        MusicManager.instance.StopMusic();
    }

    /// <summary>
    /// Loads the world map scene by name, so that scene must be included in the build.
    /// </summary>
    public void ReturnToMainMenu()
    {
        StopCoroutine(StartGameCo);
        SceneManager.LoadScene("WorldmapExpanded");
        MusicManager.instance.StopMusic();
    }

    /// *************************************
    /// Set Actions of Character(s)
    /// *************************************


    /// <summary>
    ///     Give an audio and visual spot to the player for indicating the time window of action
    /// </summary>
    public void UserActionSpot()
    {
        // Starts the action timer, marks the acting character's bar as selected and selects that
        // character. It runs only for p1 turns, from NextToAct.
        CharacterTimerScript.CurrentTimer.startCountDown();
        GMActionList[0].CB.BarsInBattlefield.BISelected(true);
        CharacterSelected(GMActionList[0].CB);
    }

    /// <summary>
    /// Loads a scene asynchronously. Each frame it writes AsyncOperation.progress, a fraction such
    /// as 0.45, into Tap until the load is done.
    /// </summary>
    private IEnumerator LoadGameScene(string sceneName)
    {
        var asyncOperation = SceneManager.LoadSceneAsync(sceneName);
        while (!asyncOperation.isDone)
        {
            Tap.text = asyncOperation.progress.ToString();
            yield return null;
        }
    }

    /// <summary>
    ///     Save Qualities and Statistics of each player's character
    /// </summary>
    public void SaveCharactersLevels()
    {
        // Every p1 character, including any deactivated during the match, is set active before its
        // level is saved.
        foreach (var c in ListOfCharacters.Where(r => r.PlayerType == Players.p1))
        {
            c.gameObject.SetActive(true);
            c.SaveCharLevel();
        }
    }

    /// <summary>
    ///     Marks the difficulty played as earned in the stage's save (under the scene's name), keeping
    ///     what it holds, so the stage's star for it shows on the world map
    /// </summary>
    private void SaveStageStar()
    {
        // The key is the scene name, so each stage keeps one record. A missing or empty entry
        // starts a new record named after the stage.
        string stage = SceneManager.GetActiveScene().name;
        string saved = PlayerPrefs.GetString(stage);
        LevelInfoSave stars = string.IsNullOrEmpty(saved) ? new LevelInfoSave { Name = stage } : Utils.DeserializeFromString<LevelInfoSave>(saved);
        // Only the difficulty being played is switched on. The other two keep their stored state,
        // so winning on Hard leaves an earlier Easy star in place.
        stars.Easy = MatrixManager.Difficulty == WorldMapDifficultyState.Easy ? WorldMapButtonState.on : stars.Easy;
        stars.Hard = MatrixManager.Difficulty == WorldMapDifficultyState.Hard ? WorldMapButtonState.on : stars.Hard;
        stars.Waves = MatrixManager.Difficulty == WorldMapDifficultyState.Waves ? WorldMapButtonState.on : stars.Waves;
        PlayerPrefs.SetString(stage, Utils.SerializeToString(stars));
    }

    /// <summary>
    /// Clears the selection state; the queued actions of the last selected character are not
    /// touched.
    /// </summary>
    public void ResetGameManager()
    {
        GMStatus = GameManagerStatus.none;
        currentTouchedCharacter = null;
    }

    #endregion

    #region Singol Character

    /// <summary>
    /// Removes the character's last queued action and returns the menu mode it came from, so the
    /// caller can reopen that mode. It also moves or fades the shadow to match what remains, and
    /// reverses a Trick preview. Last throws if nothing is queued.
    /// </summary>
    public CharUIMode DeleteLastAction()
    {
        //Find Last Action with the name of the singol action and not Walk (assuming that all Attack of each character is 1, and all skill differ from each other)

        var lastActionMode = CharUIMode.None;

        var action = currentTouchedCharacter.GMaction.action.Last();

        // Both attack kinds map to Act and both walk kinds to Move. Any other state leaves the
        // result as None.
        switch (action.CharState)
        {
            case CharacterStateType.Attack1:
                lastActionMode = CharUIMode.Act;
                break;
            case CharacterStateType.Attack2:
                lastActionMode = CharUIMode.Act;
                break;
            case CharacterStateType.Skill1:
                lastActionMode = CharUIMode.Skill1;
                break;
            case CharacterStateType.Skill2:
                lastActionMode = CharUIMode.Skill2;
                break;
            case CharacterStateType.Skill3:
                lastActionMode = CharUIMode.Skill3;
                break;
            case CharacterStateType.Skill4:
                lastActionMode = CharUIMode.Skill4;
                break;
            case CharacterStateType.Walk:
                lastActionMode = CharUIMode.Move;
                break;
            case CharacterStateType.WalkHurt:
                lastActionMode = CharUIMode.Move;
                break;
        }

        currentTouchedCharacter.GMaction.action.Remove(action);

        // Once nothing is left queued, the previewed shadow fades out and CurrentCharShadow is
        // cleared.
        if (CurrentCharShadow != null && currentTouchedCharacter.GMaction.action.Count == 0)
        {
            var tempShadow = CurrentCharShadow.GetComponent<CharacterBase>();

            if (tempShadow.AmIAShadow)
            {
                if (tempShadow.DissolvenceCo != null)
                    StopCoroutine(tempShadow.DissolvenceCo);
                tempShadow.DissolvenceCo = tempShadow.DissolveAppear(false);
                StartCoroutine(tempShadow.DissolvenceCo);
            }

            CurrentCharShadow = null;
        }

        // If the action now at the end is a Charge, the shadow jumps back to that Charge's target
        // and the method returns early, so the Trick, Charge and Move handling below is skipped.
        if (CurrentCharShadow != null && currentTouchedCharacter.GMaction.action.Count > 0 &&
            currentTouchedCharacter.GMaction.action.Last().Skill == SkillsType.Charge)
        {
            CurrentCharShadow.position =
                CurrentGameManager.GetTransformOfExagonFromXY(currentTouchedCharacter.GMaction.action.Last().Position)
                    .position;
            return lastActionMode;
        }

        // When a Trick is undone, the character's Trick() is called. When Trick was chosen,
        // SetcurrentTouchedCharacter swapped the models and stored the old positions on
        // ThiefScript.
        if (action.Skill == SkillsType.Trick)
            currentTouchedCharacter.Trick();

        // When a Charge is undone and a walk is still queued, the shadow goes back to the first
        // walk's hex. Example: with [Walk to (3,4), Charge to (5,4)] and the Charge removed, the
        // shadow returns to (3,4).
        if (action.Skill == SkillsType.Charge)
        {
            if (currentTouchedCharacter.GMaction.action
                    .Where(r => r.CharState == CharacterStateType.Walk || r.CharState == CharacterStateType.WalkHurt)
                    .ToList().Count > 0)
                CurrentCharShadow.position =
                    CurrentGameManager.GetTransformOfExagonFromXY(currentTouchedCharacter.GMaction.action.Where(r =>
                            r.CharState == CharacterStateType.Walk || r.CharState == CharacterStateType.WalkHurt)
                        .First().Position).position;
        }

        // An undone move whose shadow is still shown clears the highlights and fades the shadow
        // out.
        if (CurrentCharShadow != null && lastActionMode == CharUIMode.Move &&
            CurrentCharShadow.gameObject.activeInHierarchy)
        {
            SetHexToOffsetColor();
            var tempShadow = CurrentCharShadow.GetComponent<CharacterBase>();

            if (tempShadow.AmIAShadow)
            {
                if (tempShadow.DissolvenceCo != null)
                    StopCoroutine(tempShadow.DissolvenceCo);
                tempShadow.DissolvenceCo = tempShadow.DissolveAppear(false);
                StartCoroutine(tempShadow.DissolvenceCo);
            }

            CurrentCharShadow = null;
        }

        return lastActionMode;
    }

    /// <summary>
    /// Makes Character the one being built. It first clears the highlights and discards any actions
    /// queued on the previously selected character, then resets the menus and sets GMStatus to
    /// CharacterSelected with charUIMode None.
    /// </summary>
    public void CharacterSelected(CharacterBase Character)
    {
        if (CurrentCharShadow != null)
        {
            var tempShadow = CurrentCharShadow.GetComponent<CharacterBase>();
            SetHexToOffsetColor();
        }

        if (currentTouchedCharacter != null)
        {
            SetHexToOffsetColor();
            // The previous character's unconfirmed actions are dropped by giving it a new empty
            // list.
            currentTouchedCharacter.GMaction.action = new List<CharacterAction>();
        }

        AMS.Back();
        charUIMode = CharUIMode.None;
        GMStatus = GameManagerStatus.CharacterSelected;
        currentTouchedCharacter = Character;
        ActionMenuScript.CurrentActionMenu.ResetUI();
        ActionMenuScript.CurrentActionMenu.FadeinOutInfo();
    }
    /// <summary>
    /// Called through Invoke from AnimActionDisplay 0.3 s after Do is raised, so the name must stay
    /// as it is.
    /// </summary>
    public void SetBoolFalse()
    {
        ActionDisplay.GetComponent<Animator>().SetBool("Do", false);
    }

    /// <summary>
    /// Hides the shadow whose CharacterBase.ID equals iD; nothing happens when no shadow has that
    /// ID, such as for an enemy.
    /// </summary>
    public void SetShadowsTodisabled(int iD)
    {
        /// <summary>
        ///     Find the right shadows when a new player has to act.P.s. shadow is greater that origin to take in account the case
        ///     when
        ///     the shadows is in a position greater that the origin character (move)
        /// </summary>
        var TempShadow = Shadows.Where(r => r.GetComponent<CharacterBase>().ID == iD).FirstOrDefault();

        if (TempShadow != null)
        {
            TempShadow.gameObject.SetActive(false);
        }
    }

    #endregion

    #region SetStaticCharacter

    /// <summary>
    /// Hides the models of all active characters by lifting child 0 to a local y of 100. The
    /// objects stay active, so the activeInHierarchy checks in Update keep counting them.
    /// </summary>
    public void SetCharsInvisible()
    {
        var TempCharacters = ListOfCharacters.Where(r =>  r.gameObject.activeInHierarchy)
            .ToList();

        foreach (var c in TempCharacters)
        {
           c.transform.GetChild(0).localPosition = new Vector3(c.transform.GetChild(0).localPosition.x, 100,
                    c.transform.GetChild(0).localPosition.z);
        }
    }

    /// <summary>
    /// Puts child 0 of every active character back at a local y of 0, undoing SetCharsInvisible
    /// while keeping x and z.
    /// </summary>
    public void SetCharsVisible()
    {
        var TempCharacters = ListOfCharacters.Where(r => r.gameObject.activeInHierarchy)
            .ToList();

        foreach (var c in TempCharacters)
        {
            c.transform.GetChild(0).localPosition = new Vector3(c.transform.GetChild(0).localPosition.x, 0,
                c.transform.GetChild(0).localPosition.z);
        }
    }

    #endregion

    #region Matrix Character

    /// <summary>
    ///     Summon all the characters
    /// </summary>
    private void SetCharactersOnExagon()
    {
        // Scans the matrix row by row, with i outer and j inner. Each cell marked Character is
        // built from the CharactersOnField entry with the same HexPos, and the running count
        // becomes the character's ID, so IDs run 0, 1, 2 and so on in scan order.
        var countCharacter = 0;
        for (var i = 0; i < MatrixManager.GetCurrentPlayerMatrix(false).GetLength(0); i++)
        for (var j = 0; j < MatrixManager.GetCurrentPlayerMatrix(false).GetLength(1); j++)
        {
            Vector2 PosOnMatrix = new Vector2(i, j);
            var thisMatrixElement = GetMatrixElementInPos(PosOnMatrix);
            if (thisMatrixElement == MatrixElement.Character)
            {
                GameObject character = null;
                // First throws if the matrix marks a character at a hex that CharactersOnField has
                // no entry for.
                var currentChar = MatrixManager.CharactersOnField.Where(r => r.HexPos == PosOnMatrix).First();

                CharCreator(currentChar, countCharacter, out character);

                // CharCreator already set the type, breed and owner; they are set again here along
                // with the starting level.
                var cB = character.GetComponent<CharacterBase>();
                cB.characterType = currentChar.Ct;
                cB.Breed = currentChar.Breed;
                cB.PlayerType = currentChar.PlayerType;
                cB.InitialLevel = currentChar.Level;

                // Only the first four skills are kept, matching the Skill1 to Skill4 slots; for
                // example six skills become the first four.
                cB.SkillsList = (currentChar.SkillsList.Count >4 ) ? currentChar.SkillsList.GetRange(0,4) : currentChar.SkillsList;
                cB.CurrentSFS = GetSingleFloorScriptOfExagonFromXY(PosOnMatrix);
                // Enemies start facing FrontL and everyone else faces Front.
                // GetHexDirectionRespectTarget reads this side to judge where a hit comes from.
                cB.CurrentSide = currentChar.PlayerType == Players.enemy ? HexSideType.FrontL : HexSideType.Front;
                // The outline is red for enemies and green for everyone else, drawn at width 2.
                cB.OutLineScript.OutlineColor =
                    currentChar.PlayerType == Players.enemy ? Color.red : Color.green;
                cB.OutLineScript.OutlineMode = Outline.Mode.OutlineAll;
                cB.OutLineScript.OutlineWidth = 2f;

                cB.CurrentPosOnTheMatrix = PosOnMatrix;
                // Takes the first inactive info canvas, activates it and points it at this
                // character, so each character gets its own canvas.
                var ICC = InfoCharContainer.Cast<Transform>().ToList().Where(r => !r.gameObject.activeInHierarchy).First().GetComponent<UiInfoCanvas>();
                ICC.gameObject.SetActive(true);
                ICC.Target = cB.transform;
                ListOfCharacters.Add(cB);
                countCharacter++;
            }
        }
    }

    /// <summary>
    ///     Summon the shadows
    /// </summary>
    private void SetShadows()
    {
        // Clones every p1 character as a hidden shadow with the dissolve material and the same
        // base stats. Lookups later match a shadow to its character through CharacterBase.ID.
        // Enemies get no shadow.
        GameObject character = null;

        foreach (var c in ListOfCharacters.Where(r => r.PlayerType == Players.p1))
        {
            character = Instantiate(c.gameObject);
            var cb = character.GetComponent<CharacterBase>();
            cb.AmIAShadow = true;
            cb.Body.sharedMaterial = DissolvenceMaterial;
            cb.characterType = c.characterType;
            // The clone starts inactive; a move or Charge preview activates it and fades it in.
            character.SetActive(false);
            character.GetComponent<CharacterStats>().baseCharInfo = c.characterStats.baseCharInfo;

            Shadows.Add(character.transform);
        }
    }

    /// <summary>
    ///     Summon the Sages
    /// </summary>
    private void SetSAGES()
    {
        // Spawns one sage per position given by MatrixManager and gives each its shard data. It
        // then gives every sage a random loading time of 12 to 99 turns.
        var countSage = 0;

        foreach (var S4GE in MatrixManager.GetSagesOnTheBattleField())
        {
            var thisTrans = MatrixManager.GetTransformOfExagonFromXY(S4GE);
            var sageObject = Instantiate(SAGE, thisTrans.position, Quaternion.identity);
            // First throws if a sage position has no matching entry in S4GEsOnField.
            var s4geOnField = MatrixManager.S4GEsOnField.Where(r => r.HexPos == S4GE).First();
            sageObject.GetComponent<SAGEScript>().SetShard(s4geOnField);
            ListOfSAGES.Add(sageObject.GetComponentInChildren<SAGEScript>());
            countSage++;
        }


        // SAGE Random Loading

        var previousTurns = 0;

        var flag = true;

        // Whenever a sage's draw lands within 8 of the previous sage's final value, 8 is added.
        // Example: previous 20, drawn 25, a gap of 5, becomes 33. The first sage is compared with
        // 0, and since it draws at least 12 it is never raised.
        foreach (var sage in ListOfSAGES)
        {
            //Loading Time
            sage.LoadingTurns = UnityEngine.Random.Range(12, 100);

            if (flag && Mathf.Abs(previousTurns - sage.LoadingTurns) < 8)
                flag = false;
            if (!flag && Mathf.Abs(previousTurns - sage.LoadingTurns) < 8)
                sage.LoadingTurns += 8;

            if (!flag)
                flag = true;

            previousTurns = sage.LoadingTurns;
        }
    }

    #endregion


    /// <summary>
    ///     Call this function when you have to know the strenghtness of the ally and enemy.True Player, False Enemy
    /// </summary>
    public float GetAllyAndEnemyAveragePercHP(bool isEoA)
    {
        // Average PercHP of p1 characters when isEoA is true, of enemy characters when false.
        // Characters are counted whether or not they are still active.
        var PHP = 0f;
        var counter = 0;
        if (isEoA)
        {
            foreach (var cb in ListOfCharacters.Where(r => r.PlayerType == Players.p1).ToList())
            {
                PHP += cb.characterStats.PercHP;
                counter++;
            }
        }
        else
        {
            foreach (var cb in ListOfCharacters.Where(r => r.PlayerType == Players.enemy).ToList())
            {
                PHP += cb.characterStats.PercHP;
                counter++;
            }
        }

        // With no characters on that side, counter stays 0 and the float division returns NaN.
        return PHP / counter;
    }

    /// <summary>
    ///     Disable the highlights
    /// </summary>
    public void SetHexToOffsetColor()
    {
        // Clears the highlight on every floor hex that MatrixManager lists.
        // currentTouchedCharacter is passed along and may be null.
        foreach (var SFS in MatrixManager.LoSFS)
            SFS.HighLightHexAndBrothers(false, false, currentTouchedCharacter, false, true, true);
    }

    public void SetDeathCharacterPos(Vector2 NewPos)
    {
        MatrixManager.SetDeathCharacterPos(NewPos);
    }

    public void SetCharacterOnMatrix(Vector2 NewPos, MatrixElement etype)
    {
        MatrixManager.SetNewCharacterPos(NewPos, etype);
    }

    public void SetSAGEOnMatrix(Vector2 NewPos)
    {
        MatrixManager.SetSAGEOnMatrix(NewPos);
    }

    /// <summary>
    /// Turns a tapped hex into an Act or skill action for the selected character and shows a
    /// preview. An occupied hex gets a facing-based dodge and a damage preview; an empty hex is
    /// handled as ranged or area targeting. Both paths end by updating the menu buttons.
    /// </summary>
    public void SetcurrentTouchedCharacter(Vector2 TargetAttackPos)
    {
        if (GMStatus == GameManagerStatus.CharacterSelected)
        {
            SetHexToOffsetColor();
            var isInNeighborhood = false;
            var blockSide = HexSideType.Front;
            CharacterBase targetCharacter = null;
            var TargetDodge = 0f;

            // MatrixElement values above DeathCube count as occupied; everything else is handled
            // by the empty-hex branch below.
            if (GetMatrixElementInPos(TargetAttackPos) > MatrixElement.DeathCube) isInNeighborhood = true;

            if (isInNeighborhood)
            {
                targetCharacter = GetCharBaseFromPos(TargetAttackPos);
                // The attacker's spot is its shadow's hex when a move is previewed, so the side is
                // judged from where the attack will start.
                var shadowPosition = CurrentCharShadow == null
                    ? currentTouchedCharacter.CurrentPosOnTheMatrix
                    : CurrentCharShadow.GetComponent<CharacterBase>().CurrentPosOnTheMatrix;
                blockSide = GetHexDirectionRespectTarget(targetCharacter.CurrentPosOnTheMatrix, shadowPosition,
                    targetCharacter.CurrentSide);
                // Dodge starts at 10 from Front, 8 from FrontL or FrontR, 4 from BackL or BackR,
                // and 2 otherwise, plus 0.3 times Intelligence. Example: a hit from Back on a
                // target with Intelligence 20 gives 2 + 6 = 8, shown as an 92 percent hit chance.
                TargetDodge = blockSide == HexSideType.Front
                    ? 10 + 0.3f * targetCharacter.characterStats.Intelligence
                    : blockSide == HexSideType.FrontR || blockSide == HexSideType.FrontL
                        ? 8 + 0.3f * targetCharacter.characterStats.Intelligence
                        : blockSide == HexSideType.BackL || blockSide == HexSideType.BackR
                            ? 4 + 0.3f * targetCharacter.characterStats.Intelligence
                            : 2 + 0.3f * targetCharacter.characterStats.Intelligence;

                var skillIndex = -1;

                switch (charUIMode)
                {
                    case CharUIMode.None:
                        break;
                    case CharUIMode.Move:
                        break;
                    case CharUIMode.Act:
                        var DamagefromAttack = 0f;

                        // A character with any MagicDistance uses a ranged Attack2 previewed with
                        // MagicDamageHealing; otherwise it uses a melee Attack1 previewed with
                        // PhysicalDamage. Damage is shown as a negative number.
                        if (currentTouchedCharacter.characterStats.MagicDistance > 0)
                        {
                            DamagefromAttack = -currentTouchedCharacter.characterStats.MagicDamageHealing;
                            currentTouchedCharacter.AddActionToList(new CharacterAction(TargetAttackPos,
                                CharacterStateType.Attack2));
                        }
                        else
                        {
                            DamagefromAttack = -currentTouchedCharacter.characterStats.PhysicalDamage;
                            currentTouchedCharacter.AddActionToList(new CharacterAction(TargetAttackPos,
                                CharacterStateType.Attack1));
                        }

                        // The preview text is the damage truncated to int, and the hit chance is
                        // 100 minus the dodge, also truncated.
                        if (isInNeighborhood)
                            InfoCanvasScript.CurrentInfoCanvas.SelectedVSFadein(currentTouchedCharacter,
                                targetCharacter, ((int)DamagefromAttack).ToString(), (int)(100 - TargetDodge));

                        break;
                    case CharUIMode.Skill1:
                        currentTouchedCharacter.AddActionToList(new CharacterAction(TargetAttackPos,
                            CharacterStateType.Skill1, currentTouchedCharacter.SkillsList[0]));
                        skillIndex = 0;
                        break;
                    case CharUIMode.Skill2:
                        currentTouchedCharacter.AddActionToList(new CharacterAction(TargetAttackPos,
                            CharacterStateType.Skill2, currentTouchedCharacter.SkillsList[1]));
                        skillIndex = 1;
                        break;
                    case CharUIMode.Skill3:
                        currentTouchedCharacter.AddActionToList(new CharacterAction(TargetAttackPos,
                            CharacterStateType.Skill3, currentTouchedCharacter.SkillsList[2]));
                        skillIndex = 2;
                        break;
                    case CharUIMode.Skill4:
                        currentTouchedCharacter.AddActionToList(new CharacterAction(TargetAttackPos,
                            CharacterStateType.Skill4, currentTouchedCharacter.SkillsList[3]));
                        skillIndex = 3;
                        break;
                }
                
                // skillIndex stays -1 for Act, Move and None, so only skill slots get a
                // skill-specific preview.
                if (skillIndex != -1)
                {
                    // A slot holding the enum's zero value is previewed as 1.5 times
                    // PhysicalDamage.
                    if (currentTouchedCharacter.SkillsList[skillIndex] == default(SkillsType))
                    {
                        InfoCanvasScript.CurrentInfoCanvas.SelectedVSFadein(currentTouchedCharacter,
                            targetCharacter, (-currentTouchedCharacter.characterStats.PhysicalDamage * 1.5f).ToString(),
                            (int)(100 - TargetDodge));
                    }
                    else if (currentTouchedCharacter.SkillsList[skillIndex] == SkillsType.Trick)
                    {
                        // Trick swaps the models at once as a preview. The acting model, or its
                        // shadow when one is shown, moves to the target, and the target moves to
                        // where that model stood. The old matrix positions are stored on
                        // ThiefScript, so Trick is assumed only on ThiefScript characters.
                        var TempPos = CurrentCharShadow != null
                            ? CurrentCharShadow.transform.position
                            : currentTouchedCharacter.transform.position;
                        ((ThiefScript) currentTouchedCharacter).OldPosTarget = targetCharacter.CurrentPosOnTheMatrix;
                        ((ThiefScript) currentTouchedCharacter).OldPosPlayer = currentTouchedCharacter.CurrentPosOnTheMatrix;
                        if (CurrentCharShadow == null)
                            currentTouchedCharacter.transform.position = targetCharacter.transform.position;
                        else
                        {
                            ((ThiefScript) currentTouchedCharacter).OldPosShadow = CurrentCharShadow
                                .GetComponent<CharacterBase>().CurrentPosOnTheMatrix;
                            CurrentCharShadow.transform.position = targetCharacter.transform.position;
                        }

                        targetCharacter.transform.position = TempPos;
                        ((ThiefScript) currentTouchedCharacter).isTrick = true;
                    }
                    else if (targetCharacter == currentTouchedCharacter &&
                             currentTouchedCharacter.SkillsList[skillIndex] == SkillsType.Vanish)
                    {
                        // Vanish cast on the character itself disables the Move and Act buttons
                        // for this turn's plan.
                        ActionMenuScript.CurrentActionMenu.SetMoveStatus(UIFirstMenuStatus.MoveToAct, false);
                        ActionMenuScript.CurrentActionMenu.SetActStatus(UIFirstMenuStatus.MoveToAct, false);
                    }
                    else if (currentTouchedCharacter.SkillsList[skillIndex] == SkillsType.Frost)
                    {
                        ActionMenuScript.CurrentActionMenu.SetMoveStatus(UIFirstMenuStatus.MoveToAct, false);
                        ActionMenuScript.CurrentActionMenu.SetActStatus(UIFirstMenuStatus.MoveToAct, false);
                        // Frost disables Move and Act and previews 1.5 times MagicDamageHealing
                        // with no target. Example: 12 gives -18.
                        InfoCanvasScript.CurrentInfoCanvas.SelectedVSFadein(currentTouchedCharacter, null,
                            (-(int)(currentTouchedCharacter.characterStats.MagicDamageHealing * 1.5)).ToString(),
                            (int)(100 - TargetDodge));
                    }
                    else if (isInNeighborhood)
                        InfoCanvasScript.CurrentInfoCanvas.SelectedVSFadein(currentTouchedCharacter,
                            targetCharacter, "N/D", 100);
                }
            }
            else
            {
                // Empty hex: no side or dodge is worked out, so TargetDodge stays 0 and any hit
                // chance shown below is 100.
                var skillIndex = -1;

                switch (charUIMode)
                {
                    case CharUIMode.None:
                        break;
                    case CharUIMode.Move:
                        break;
                    case CharUIMode.Act:
                        // Act on an empty hex is always queued as the ranged Attack2.
                        currentTouchedCharacter.AddActionToList(new CharacterAction(TargetAttackPos,
                            CharacterStateType.Attack2));
                        break;
                    case CharUIMode.Skill1:
                        currentTouchedCharacter.AddActionToList(new CharacterAction(TargetAttackPos,
                            CharacterStateType.Skill1, currentTouchedCharacter.SkillsList[0]));
                        skillIndex = 0;
                        break;
                    case CharUIMode.Skill2:
                        currentTouchedCharacter.AddActionToList(new CharacterAction(TargetAttackPos,
                            CharacterStateType.Skill2, currentTouchedCharacter.SkillsList[1]));
                        skillIndex = 1;
                        break;
                    case CharUIMode.Skill3:
                        currentTouchedCharacter.AddActionToList(new CharacterAction(TargetAttackPos,
                            CharacterStateType.Skill3, currentTouchedCharacter.SkillsList[2]));
                        skillIndex = 2;
                        break;
                    case CharUIMode.Skill4:
                        currentTouchedCharacter.AddActionToList(new CharacterAction(TargetAttackPos,
                            CharacterStateType.Skill4, currentTouchedCharacter.SkillsList[3]));
                        skillIndex = 3;
                        break;
                }


                if (skillIndex != -1)
                {
                    if (currentTouchedCharacter.SkillsList[skillIndex] == SkillsType.Vanish)
                    {
                        ActionMenuScript.CurrentActionMenu.SetMoveStatus(UIFirstMenuStatus.MoveToAct, false);
                        ActionMenuScript.CurrentActionMenu.SetActStatus(UIFirstMenuStatus.MoveToAct, false);
                    }

                    // Charge on an empty hex places the shadow there like a walk, so
                    // DeleteLastAction can later move it back.
                    if (currentTouchedCharacter.SkillsList[skillIndex] == SkillsType.Charge)
                    {
                        CurrentCharShadow = Shadows
                            .Where(r => r.GetComponent<CharacterBase>().ID == currentTouchedCharacter.ID).First();
                        CurrentCharShadow.position = GetTransformOfExagonFromXY(TargetAttackPos).position;
                        CurrentCharShadow.gameObject.SetActive(true);

                        // Dissolvence Appear
                        var TempShadow = CurrentCharShadow.GetComponent<CharacterBase>();
                        if (TempShadow.AmIAShadow)
                        {
                            if (TempShadow.DissolvenceCo != null)
                                StopCoroutine(TempShadow.DissolvenceCo);
                            TempShadow.DissolvenceCo = TempShadow.DissolveAppear(true);
                            StartCoroutine(TempShadow.DissolvenceCo);
                        }

                        TempShadow.CurrentPosOnTheMatrix = TargetAttackPos;
                        CurrentCharShadow.transform.rotation = currentTouchedCharacter.transform.rotation;
                    }

                    if (currentTouchedCharacter.SkillsList[skillIndex] == SkillsType.Frost)
                    {
                        ActionMenuScript.CurrentActionMenu.SetMoveStatus(UIFirstMenuStatus.MoveToAct, false);
                        ActionMenuScript.CurrentActionMenu.SetActStatus(UIFirstMenuStatus.MoveToAct, false);
                        InfoCanvasScript.CurrentInfoCanvas.SelectedVSFadein(currentTouchedCharacter, null,
                            (-(int)(currentTouchedCharacter.characterStats.MagicDamageHealing * 1.5)).ToString(),
                            (int)(100 - TargetDodge));
                    }
                }
            }

            // Act marks the Act button and any other mode marks the skill button and returns from
            // the skill submenu. In both cases DoIt is enabled.
            if (charUIMode == CharUIMode.Act)
            {
                ActionMenuScript.CurrentActionMenu.SetActStatus(UIFirstMenuStatus.MoveToAct, true);
                ActionMenuScript.CurrentActionMenu.SetDoItStatus(UIActMenuStatus.Active, true);
            }
            else if (charUIMode != CharUIMode.Act)
            {
                ActionMenuScript.CurrentActionMenu.SetSkillStatus(UIFirstMenuStatus.MoveToAct, true);
                ActionMenuScript.CurrentActionMenu.SetDoItStatus(UIActMenuStatus.Active, true);
                ActionMenuScript.CurrentActionMenu.BackFromSkillsToFirstMenu();
            }
        }
    }

    /// <summary>
    /// Gives the side of the target's hex relative to the character, from the signs of the column
    /// and row differences. Example: the character at (2,3) and the target at (3,4) give (1,1),
    /// which is FrontR.
    /// </summary>
    public HexSideType GetHexDirection(Vector2 targetCurrenrPosOnMatrix, Vector2 currentCharPos)
    {
        /// <summary>
        ///     HexagonMatrix referred from the player perspective
        /// </summary>
        var HexSidePosOnMatrix = Vector2.zero;

        // Each axis becomes -1, 0 or 1: it is 1 when the target's coordinate is larger.
        if (currentCharPos.x == targetCurrenrPosOnMatrix.x)
            HexSidePosOnMatrix.x = 0;
        else if (currentCharPos.x > targetCurrenrPosOnMatrix.x)
            HexSidePosOnMatrix.x = -1;
        else if (currentCharPos.x < targetCurrenrPosOnMatrix.x)
            HexSidePosOnMatrix.x = 1;


        if (currentCharPos.y == targetCurrenrPosOnMatrix.y)
            HexSidePosOnMatrix.y = 0;
        else if (currentCharPos.y > targetCurrenrPosOnMatrix.y)
            HexSidePosOnMatrix.y = -1;
        else if (currentCharPos.y < targetCurrenrPosOnMatrix.y)
            HexSidePosOnMatrix.y = 1;


        // Maps the sign of the offset to a side. Columns on either side of column 4 give opposite
        // meanings for a purely sideways step, so the grid is split at column 4; anything not
        // matched counts as Front.
        if (HexSidePosOnMatrix == new Vector2(0, 1)) return HexSideType.Front;
        if (HexSidePosOnMatrix == new Vector2(0, -1)) return HexSideType.Back;
        // A purely sideways step is FrontR when the target's column is above 4 and BackR
        // otherwise; for example a target at column 5 gives FrontR.
        if (HexSidePosOnMatrix == new Vector2(1, 0))
        {
            if (targetCurrenrPosOnMatrix.x > 4)
                return HexSideType.FrontR;
            if (targetCurrenrPosOnMatrix.x <= 4)
                return HexSideType.BackR;
        }

        if (HexSidePosOnMatrix == new Vector2(1, 1)) return HexSideType.FrontR;
        if (HexSidePosOnMatrix == new Vector2(1, -1)) return HexSideType.BackR;
        if (HexSidePosOnMatrix == new Vector2(-1, 0))
        {
            if (targetCurrenrPosOnMatrix.x >= 4)
                return HexSideType.BackL;
            if (targetCurrenrPosOnMatrix.x < 4)
                return HexSideType.FrontL;
        }

        if (HexSidePosOnMatrix == new Vector2(-1, 1)) return HexSideType.FrontL;
        if (HexSidePosOnMatrix == new Vector2(-1, -1)) return HexSideType.BackL;

        return HexSideType.Front;
    }

    /// <summary>
    /// Gives the side of the target that the attacker stands on, taking the target's facing into
    /// account. The offset is measured from the target to the attacker, opposite to
    /// GetHexDirection, and then turned according to targetCurrentSide. If nothing matches, Front
    /// is returned.
    /// </summary>
    public HexSideType GetHexDirectionRespectTarget(Vector2 targetCurrenrPosOnMatrix, Vector2 currentCharPos,
        HexSideType targetCurrentSide)
    {
        var trueSide = HexSideType.Front;

        /// <summary>
        ///     HexagonMatrix referred from the player perspective
        /// </summary>
        var HexSidePosOnMatrix = Vector2.zero;

        // Each axis is 1 when the attacker's coordinate is larger. Example: a target at (4,5) and
        // an attacker at (4,4) give (0,-1).
        if (targetCurrenrPosOnMatrix.x == currentCharPos.x)
            HexSidePosOnMatrix.x = 0;
        else if (targetCurrenrPosOnMatrix.x > currentCharPos.x)
            HexSidePosOnMatrix.x = -1;
        else if (targetCurrenrPosOnMatrix.x < currentCharPos.x)
            HexSidePosOnMatrix.x = 1;


        if (targetCurrenrPosOnMatrix.y == currentCharPos.y)
            HexSidePosOnMatrix.y = 0;
        else if (targetCurrenrPosOnMatrix.y > currentCharPos.y)
            HexSidePosOnMatrix.y = -1;
        else if (targetCurrenrPosOnMatrix.y < currentCharPos.y)
            HexSidePosOnMatrix.y = 1;


        // Facing Front, (0,-1) is Back. So in the example above the hit counts as from behind, and
        // SetcurrentTouchedCharacter gives a dodge of 2 plus the Intelligence term.
        if (targetCurrentSide == HexSideType.Front)
        {
            if (HexSidePosOnMatrix == new Vector2(0, 1)) trueSide = HexSideType.Front;
            if (HexSidePosOnMatrix == new Vector2(0, -1)) trueSide = HexSideType.Back;
            // Sideways steps again split at column 4. Here column 4 itself counts as FrontR for
            // (1,0) and as FrontL for (-1,0).
            if (HexSidePosOnMatrix == new Vector2(1, 0))
            {
                if (targetCurrenrPosOnMatrix.x < 4)
                    trueSide = HexSideType.BackR;
                if (targetCurrenrPosOnMatrix.x >= 4)
                    trueSide = HexSideType.FrontR;
            }

            if (HexSidePosOnMatrix == new Vector2(1, 1)) trueSide = HexSideType.FrontR;
            if (HexSidePosOnMatrix == new Vector2(1, -1)) trueSide = HexSideType.BackR;
            if (HexSidePosOnMatrix == new Vector2(-1, 0))
            {
                if (targetCurrenrPosOnMatrix.x <= 4)
                    trueSide = HexSideType.FrontL;
                if (targetCurrenrPosOnMatrix.x > 4)
                    trueSide = HexSideType.BackL;
            }

            if (HexSidePosOnMatrix == new Vector2(-1, 1)) trueSide = HexSideType.FrontL;
            if (HexSidePosOnMatrix == new Vector2(-1, -1)) trueSide = HexSideType.BackL;
        }

        else if (targetCurrentSide == HexSideType.Back)
        {
            // Facing Back reverses every Front result: (0,1) becomes Back and (0,-1) becomes
            // Front.
            if (HexSidePosOnMatrix == new Vector2(0, 1)) trueSide = HexSideType.Back;
            if (HexSidePosOnMatrix == new Vector2(0, -1)) trueSide = HexSideType.Front;
            if (HexSidePosOnMatrix == new Vector2(1, 0))
            {
                if (targetCurrenrPosOnMatrix.x < 4)
                    trueSide = HexSideType.FrontL;
                if (targetCurrenrPosOnMatrix.x >= 4)
                    trueSide = HexSideType.BackL;
            }

            if (HexSidePosOnMatrix == new Vector2(1, 1)) trueSide = HexSideType.BackL;
            if (HexSidePosOnMatrix == new Vector2(1, -1)) trueSide = HexSideType.FrontL;
            if (HexSidePosOnMatrix == new Vector2(-1, 0))
            {
                if (targetCurrenrPosOnMatrix.x <= 4)
                    trueSide = HexSideType.BackR;
                if (targetCurrenrPosOnMatrix.x > 4)
                    trueSide = HexSideType.FrontR;
            }

            if (HexSidePosOnMatrix == new Vector2(-1, 1)) trueSide = HexSideType.BackR;
            if (HexSidePosOnMatrix == new Vector2(-1, -1)) trueSide = HexSideType.FrontR;
        }

        else if (targetCurrentSide == HexSideType.FrontL)
        {
            // Facing FrontL turns the same offsets one step around the hex; for example (0,1)
            // reads as FrontR and (0,-1) as BackL.
            if (HexSidePosOnMatrix == new Vector2(0, 1)) trueSide = HexSideType.FrontR;
            if (HexSidePosOnMatrix == new Vector2(0, -1)) trueSide = HexSideType.BackL;
            if (HexSidePosOnMatrix == new Vector2(1, 0))
            {
                if (targetCurrenrPosOnMatrix.x < 4)
                    trueSide = HexSideType.Back;
                if (targetCurrenrPosOnMatrix.x >= 4)
                    trueSide = HexSideType.BackR;
            }

            if (HexSidePosOnMatrix == new Vector2(1, 1)) trueSide = HexSideType.BackR;
            if (HexSidePosOnMatrix == new Vector2(1, -1)) trueSide = HexSideType.Back;
            if (HexSidePosOnMatrix == new Vector2(-1, 0))
            {
                if (targetCurrenrPosOnMatrix.x <= 4)
                    trueSide = HexSideType.Front;
                if (targetCurrenrPosOnMatrix.x > 4)
                    trueSide = HexSideType.FrontL;
            }

            if (HexSidePosOnMatrix == new Vector2(-1, 1)) trueSide = HexSideType.Front;
            if (HexSidePosOnMatrix == new Vector2(-1, -1)) trueSide = HexSideType.FrontL;
        }

        else if (targetCurrentSide == HexSideType.FrontR)
        {
            // Facing FrontR turns them the other way; for example (0,1) reads as FrontL and (1,1)
            // as Front.
            if (HexSidePosOnMatrix == new Vector2(0, 1)) trueSide = HexSideType.FrontL;
            if (HexSidePosOnMatrix == new Vector2(0, -1)) trueSide = HexSideType.BackR;
            if (HexSidePosOnMatrix == new Vector2(1, 0))
            {
                if (targetCurrenrPosOnMatrix.x < 4)
                    trueSide = HexSideType.FrontR;
                if (targetCurrenrPosOnMatrix.x >= 4)
                    trueSide = HexSideType.Front;
            }

            if (HexSidePosOnMatrix == new Vector2(1, 1)) trueSide = HexSideType.Front;
            if (HexSidePosOnMatrix == new Vector2(1, -1)) trueSide = HexSideType.FrontR;
            if (HexSidePosOnMatrix == new Vector2(-1, 0))
            {
                if (targetCurrenrPosOnMatrix.x <= 4)
                    trueSide = HexSideType.BackL;
                if (targetCurrenrPosOnMatrix.x > 4)
                    trueSide = HexSideType.Back;
            }

            if (HexSidePosOnMatrix == new Vector2(-1, 1)) trueSide = HexSideType.BackL;
            if (HexSidePosOnMatrix == new Vector2(-1, -1)) trueSide = HexSideType.Back;
        }

        else if (targetCurrentSide == HexSideType.BackL)
        {
            // Facing BackL: (0,1) reads as BackR and (-1,-1) as Front.
            if (HexSidePosOnMatrix == new Vector2(0, 1)) trueSide = HexSideType.BackR;
            if (HexSidePosOnMatrix == new Vector2(0, -1)) trueSide = HexSideType.FrontL;
            if (HexSidePosOnMatrix == new Vector2(1, 0))
            {
                if (targetCurrenrPosOnMatrix.x < 4)
                    trueSide = HexSideType.BackL;
                if (targetCurrenrPosOnMatrix.x >= 4)
                    trueSide = HexSideType.Back;
            }

            if (HexSidePosOnMatrix == new Vector2(1, 1)) trueSide = HexSideType.Back;
            if (HexSidePosOnMatrix == new Vector2(1, -1)) trueSide = HexSideType.BackL;
            if (HexSidePosOnMatrix == new Vector2(-1, 0))
            {
                if (targetCurrenrPosOnMatrix.x <= 4)
                    trueSide = HexSideType.FrontR;
                if (targetCurrenrPosOnMatrix.x > 4)
                    trueSide = HexSideType.Front;
            }

            if (HexSidePosOnMatrix == new Vector2(-1, 1)) trueSide = HexSideType.FrontR;
            if (HexSidePosOnMatrix == new Vector2(-1, -1)) trueSide = HexSideType.Front;
        }

        else if (targetCurrentSide == HexSideType.BackR)
        {
            // Facing BackR: (0,1) reads as BackL and (1,-1) as Front.
            if (HexSidePosOnMatrix == new Vector2(0, 1)) trueSide = HexSideType.BackL;
            if (HexSidePosOnMatrix == new Vector2(0, -1)) trueSide = HexSideType.FrontR;
            if (HexSidePosOnMatrix == new Vector2(1, 0))
            {
                if (targetCurrenrPosOnMatrix.x < 4)
                    trueSide = HexSideType.Front;
                if (targetCurrenrPosOnMatrix.x >= 4)
                    trueSide = HexSideType.FrontL;
            }

            if (HexSidePosOnMatrix == new Vector2(1, 1)) trueSide = HexSideType.FrontL;
            if (HexSidePosOnMatrix == new Vector2(1, -1)) trueSide = HexSideType.Front;
            if (HexSidePosOnMatrix == new Vector2(-1, 0))
            {
                if (targetCurrenrPosOnMatrix.x <= 4)
                    trueSide = HexSideType.Back;
                if (targetCurrenrPosOnMatrix.x > 4)
                    trueSide = HexSideType.BackR;
            }

            if (HexSidePosOnMatrix == new Vector2(-1, 1)) trueSide = HexSideType.Back;
            if (HexSidePosOnMatrix == new Vector2(-1, -1)) trueSide = HexSideType.BackR;
        }

        // A facing not covered above, or an offset of (0,0), leaves the default Front.
        return trueSide;
    }

    #region MatrixManager

    /// <summary>
    /// This and the helpers below forward to MatrixManagerScript, so callers elsewhere only need
    /// CurrentGameManager.
    /// </summary>
    public Vector2 GetRandomFreePos()
    {
        return MatrixManager.GetRandomFreePos();
    }

    /// <summary>
    /// First throws when no sage stands at pos; callers check the matrix for a sage first.
    /// </summary>
    public SAGEScript GetSageFromPos(Vector2 pos)
    {
        return ListOfSAGES.Where(r => r.CurrentPosOnTheMatrix == pos).First();
    }

    public List<Vector2> GetHexagonsInRadius(int AreaRange, SingleFloorScript CharHexSS, bool isSum = true,
        bool isCleaning = false, bool Height = false, int jump = 1)
    {
        return MatrixManager.GetHexagonsInRadius(AreaRange, CharHexSS, isSum, isCleaning, Height, jump);
    }

    public List<Vector2> GetHexagonsInRadiusWithHeigt(int AreaRange, SingleFloorScript CharHexSS, bool isSum = true,
        bool isCleaning = false, bool Height = false, int jump = 1, bool Obstacles = false)
    {
        return MatrixManager.GetHexagonsInRadiusWithHeigt(AreaRange, CharHexSS, isSum, isCleaning, jump,
            Obstacles);
    }

    public Transform GetTransformOfExagonFromXY(Vector2 HexPosToGet)
    {
        return MatrixManager.GetTransformOfExagonFromXY(HexPosToGet);
    }

    public Vector2 GetV2FromV3(Vector3 PosToGet)
    {
        return MatrixManager.GetV2FromV3(PosToGet);
    }

    public Vector2 GetBestNearYouHexagon(Vector2 StartPos, Vector2 EndPos, Vector2 PrevPos,
        List<MoveHexInRange> MovingRangeHex)
    {
        return MatrixManager.GetBestNearYouHexagon(StartPos, EndPos, PrevPos, MovingRangeHex);
    }

    public List<Vector2> GetBestNearYouHexagonList(Vector2 StartPos, Vector2 EndPos, Vector2 PrevPos, int Jump, bool CheckForEnemies = true)
    {
        return MatrixManager.GetBestNearYouHexagonList(StartPos, EndPos, PrevPos, Jump, CheckForEnemies);
    }


    public MatrixElement GetMatrixElementInPos(Vector2 MatrixPos)
    {
        return MatrixManager.GetMatrixElementInPos(MatrixPos);
    }

    public int[,] GetCurrentMatrixMap(bool EndP = false)
    {
        return MatrixManager.GetCurrentPlayerMatrix(EndP);
    }

    public SingleFloorScript GetSingleFloorScriptOfExagonFromXY(Vector2 XY)
    {
        return MatrixManager.GetSingleFloorScriptOfExagonFromXY(XY);
    }

    public List<Vector2> GetHexagonsInLine(int LineHex, SingleFloorScript CharHexSS, List<HexSideType> SidesToCheck,
        Vector2 TillThisHex, out int Range, bool Height = false, int jump = 1, bool withChar = false)
    {
        return MatrixManager.GetHexagonsInLine(LineHex, CharHexSS, SidesToCheck, TillThisHex, out Range, Height, jump,
            withChar);
    }

    #endregion

    #region Character Finder

    /// <summary>
    /// First throws when no character of that type exists; if several exist, the first in
    /// ListOfCharacters is returned.
    /// </summary>
    public CharacterBase GetCharBaseFromCharacterType(CharacterType CT)
    {
        return ListOfCharacters.Where(r => r.characterType == CT).First();
    }

    /// <summary>
    /// Returns null when no character is at cTPos. Any character whose position equals cTPos
    /// counts, active or not.
    /// </summary>
    public CharacterBase GetCharBaseFromPos(Vector2 cTPos)
    {
        return ListOfCharacters.Where(r => r.CurrentPosOnTheMatrix == cTPos).FirstOrDefault();
    }

    #endregion

    /// <summary>
    /// Select game manager action.
    /// </summary>
    public void NextToAct()
    {

        // Starts the turn of GMActionList[0]. A plain character entry is handed to the player or
        // to the AI. An entry with an EventBase runs ActionToDo as a coroutine by name, and the
        // entry is removed after EventBase.Delay seconds. Nothing happens once matchEnded is set.
        Utils.WriteLog("<b>NextToAct</b>", Color.red);
        string buffsText = string.Empty;
        // Debug logging of the acting character's buffs and stats only; game state is not changed
        // here.
        if (GMActionList[0].CB != null)
        {
            foreach (var sebs in GMActionList[0].CB.SEBSList)
            {
                buffsText = buffsText + sebs.SType + "  " + sebs.Turns + "   ";
            }

            Utils.WriteLog("Buffs  " + buffsText + "   Level  " + GMActionList[0].CB.characterStats.SOC.Level+"\nPA  " + GMActionList[0].CB.characterStats.PhysicalAbsortion +"  \nMA  " + GMActionList[0].CB.characterStats.MagicAbsortion+" \n Agility  "+ GMActionList[0].CB.characterStats.Intelligence+" \n Spirit  "+GMActionList[0].CB.characterStats.Spirit+" \n Defence  "+GMActionList[0].CB.characterStats.Defence+"  \nPower  "+GMActionList[0].CB.characterStats.Power+" \n Name  "+GMActionList[0].CB.characterType+" \n<b>Stats & Buffs</b> \n ", Color.black);
        }
        
        if (GMActionList[0].CB != null)
        {
            Utils.WriteLog("NextToAct "+GMActionList[0].CB.PlayerType+" "+GMActionList[0].CB.characterType, Color.red);
        }
        else if (GMActionList[0].CB == null && GMActionList[0].S4GE != null)
        {
            Utils.WriteLog("NextToAct S4GE" + GMActionList[0].S4GE.ST, Color.red);
        }
        
        if (!matchEnded)
        {


            NumberOfTurns++;

            // Fired before the entry is inspected, so handlers run for event turns as well as
            // character turns.
            StartOfTurn();

            if (NumberOfTurns == 2)
                StartCoroutine(UICanvasTipManager.Instance.AddTip(TipsType.COUNTDOWN));
            if (NumberOfTurns == 100)
                StartCoroutine(UICanvasTipManager.Instance.AddTip(TipsType.STRATEGY2));
            if (NumberOfTurns == 120)
                StartCoroutine(UICanvasTipManager.Instance.AddTip(TipsType.STRATEGY3));



            // An entry with no EventBase, or with no ActionToDo, is a character turn; CB is then
            // used without a null check.
            if (GMActionList[0].EventBase == null || GMActionList[0].EventBase.ActionToDo == null)
            {
                // Cooldowns are advanced at the start of each of the character's own turns.
                GMActionList[0].CB.AddTurnCoolDown();


                if (GMActionList[0].CB.PlayerType == Players.p1)
                {
                    StartPlayerOfTurn();

                    if (NumberOfTurns > 8)
                        StartCoroutine(UICanvasTipManager.Instance.AddTip(TipsType.UNITS));
                    StartCoroutine(UICanvasTipManager.Instance.AddTip(TipsType.ACTIONS));

                    // Shows the zoom controls and closes the first action menu before the player's
                    // turn begins.
                    ZoomContainer.SetActive(true);
                    ActionMenuScript.CurrentActionMenu.FirstMenuAnim.SetBool("InOut", false);

                    GMActionList[0].CB.SetCamera(0);
                    Utils.WriteLog("NextToAct P1", Color.red);

                    InfoCanvasScript.CurrentInfoCanvas.SelectedCharFadein(GMActionList[0].CB);



                    // Starts the countdown timer and selects the character, so the player's taps
                    // build its actions from here.
                    UserActionSpot();

                    switch (GMActionList[0].CB.characterType)
                    {
                        case CharacterType.Healer:
                            StartCoroutine(UICanvasTipManager.Instance.AddTip(TipsType.HEALER));
                            break;
                        case CharacterType.Mystic:
                            StartCoroutine(UICanvasTipManager.Instance.AddTip(TipsType.MYSTIC));
                            break;
                        case CharacterType.Trickster:
                            StartCoroutine(UICanvasTipManager.Instance.AddTip(TipsType.TRICKSTER));
                            break;
                        case CharacterType.Soldier:
                            StartCoroutine(UICanvasTipManager.Instance.AddTip(TipsType.SOLDIER));
                            break;
                    }
                }

                else if (GMActionList[0].CB.PlayerType == Players.enemy)
                {
                    Utils.WriteLog("NextToAct AI", Color.red);
                    // A dead enemy gets no turn here. Its entry is not removed at this point, so
                    // the queue only moves on through other calls.
                    if (GMActionList[0].CB.CharacterState != CharacterStateType.Die)
                    {
                        Camera.main.GetComponent<CameraBScript>().MoveToBasePos();
                        Utils.WriteLog("NextToAct AI Alive", Color.red);
                        Utils.WriteLog("NextToAct AI Alive" + GMActionList[0].CB.characterType + " CanIAct = true", Color.red);
                        // The enemy's CharacterAI acts once CanIAct is set.
                        GMActionList[0].CB.GetComponent<CharacterAI>().CanIAct = true;
                        
                    }
                    else
                    {
                        Utils.WriteLog("NextToAct AI Dead", Color.red);
                    }
                }
            }
            else
            {
                // For a character-owned event, ActionToDo is a method name started as a coroutine
                // on SkillContainer.Instance.
                if (GMActionList[0].EventBase.ActionToDo != null && GMActionList[0].CB != null)
                {
                    SkillContainer.Instance.StartCoroutine(GMActionList[0].EventBase.ActionToDo);
                    // The front entry is removed after Delay seconds whether or not the event
                    // coroutine has finished.
                    Invoke("RunRemoveGameManagerFirstAction", GMActionList[0].EventBase.Delay);
                }
                else if (GMActionList[0].EventBase.ActionToDo != null && GMActionList[0].S4GE != null)
                {
                    // For a sage-owned event, the coroutine runs on the sage's own SAGEScript.
                    GMActionList[0].S4GE.StartCoroutine(GMActionList[0].EventBase.ActionToDo);
                    Invoke("RunRemoveGameManagerFirstAction", GMActionList[0].EventBase.Delay);
                }
            }
        }
    }

    /// <summary>
    /// The camera controls act only on a selected p1 character and only while the camera isn't
    /// moving; the same holds for ZoomOut and TopView.
    /// </summary>
    public void ZoomIn()
    {
        if (currentTouchedCharacter != null && currentTouchedCharacter.PlayerType == Players.p1 &&
            !CameraBScript.CameraIsMoving)
        {
            currentTouchedCharacter.ZoomIn();
        }
    }

    public void ZoomOut()
    {
        if (currentTouchedCharacter != null && currentTouchedCharacter.PlayerType == Players.p1 &&
            !CameraBScript.CameraIsMoving)
        {
            currentTouchedCharacter.ZoomOut();
        }
    }

    public void TopView()
    {
        if (currentTouchedCharacter != null && currentTouchedCharacter.PlayerType == Players.p1 &&
            !CameraBScript.CameraIsMoving)
        {
            currentTouchedCharacter.TopView();
        }
    }

    /// <summary>
    /// Sets the UIState bool on the three camera button animators, one flag each.
    /// </summary>
    public void SetZoomInOutAnim(bool zoomIn, bool zoomOut, bool topView)
    {
        ZoomInAnim.SetBool("UIState", zoomIn);
        ZoomOutAnim.SetBool("UIState", zoomOut);
        TopViewAnim.SetBool("UIState", topView);
    }

    /// <summary>
    /// Raises EndOfTurn without a null check, so a handler must be attached before this is called.
    /// </summary>
    public void CallEneOfTurn()
    {
        EndOfTurn();
    }

    /// <summary>
    /// Parameterless wrapper, so Invoke can call RemoveGameManagerFirstAction by name.
    /// </summary>
    public void RunRemoveGameManagerFirstAction()
    {
        RemoveGameManagerFirstAction();
    }


    #region NextTurn

    /// <summary>
    ///     Update GMActionList
    /// </summary>
    public void AddGameManagerActionToList(GameManagerAction gmaction, int pos = -1)
    {
        // With no position, the entry is removed if present and appended, so the same object is
        // never listed twice. The queue display is told only while the list holds 8 or fewer
        // entries.
        if (pos == -1)
        {
            GMActionList.Remove(gmaction);
            GMActionList.Add(gmaction);
            if (GMActionList.Count <= 8)
                QueueListScript.CurrentQueueListManager.AddEleToQueueList(gmaction, GMActionList.Count - 1);
        }
        else
        {
            // With a position, the entry is inserted there and the queue display is not told.
            GMActionList.Insert(pos, gmaction);
        }

        // When the list holds exactly one entry after the change, the turn loop is started again,
        // for example when an entry lands in an empty queue.
        if (GMActionList.Count == 1) StartCoroutine(DoNextGameManagerAction());
    }

    /// <summary>
    ///     Call next GameManagerAction when GMActionList is equal to 1
    /// </summary>
    public IEnumerator DoNextGameManagerAction()
    {
        // Does nothing on an empty queue. Otherwise it waits until the queue display's front
        // matches the first entry before acting, so the list and the display stay in step.
        if (GMActionList.Count > 0)
        {
            Utils.WriteLog("GameManagerScript DoNextManagerAction", Color.red);
            while (GMActionList[0].CB != QueueListScript.CurrentQueueListManager.FirtsInRow)
            {
                yield return new WaitForEndOfFrame();
            }
            // The coroutine is kept in ActCoroutine before it starts.
            ActCoroutine = DoGameManagerAction(GMActionList[0]);
            StartCoroutine(ActCoroutine);
        }
    }

    /// <summary>
    /// Moves the camera to its base position and waits 2 seconds. Then it starts the turn for a
    /// living character or a sage entry, and otherwise drops the front entry.
    /// </summary>
    public IEnumerator DoGameManagerAction(GameManagerAction action)
    {
        Camera.main.GetComponent<CameraBScript>().MoveToBasePos();
        yield return new WaitForSeconds(2);
        // Because && binds tighter than ||, this reads as (a character that isn't dead) or (no
        // character but a sage).
        if (action.CB != null && action.CB.CharacterState != CharacterStateType.Die ||
            action.CB == null && action.S4GE != null)
        {
            NextToAct();
        }
        else
        {
            RemoveGameManagerFirstAction();
        }
    }

    public void RemoveGMActionFromTheList(CharacterBase TCB)
    {
        /// <summary>
        ///     Remove an action from GMActionList. In this way the character wont't act (e.g. Dying!)
        /// </summary>
        if (GMActionList.Count > 0 && GMActionList.Where(r => r.CB == TCB).ToList().Count > 0)
        {
            // Only the first entry belonging to TCB is removed; any further entries for TCB stay.
            var TempAction = GMActionList.Where(r => r.CB == TCB).First();
            // A removed Frost_Event entry also has its frost effect cleared from the hex it
            // targeted.
            if (TempAction.EventBase != null && TempAction.EventBase.ActionToDo != null && TempAction.EventBase.ActionToDo == "Frost_Event")
            {
                SkillContainer.Instance.FrostDeletePs(TempAction.CB,
                    GetSingleFloorScriptOfExagonFromXY(TempAction.EventBase.HexPos));
            }
            
            GMActionList.Remove(TempAction);
        }
    }

    #endregion

    #region GameManager First Action

    /// <summary>
    ///     Awake instanze First Matrix
    /// </summary>
    private void Awake()
    {
        // The singleton is set before Start, so other objects' Start methods can use
        // CurrentGameManager.
        CurrentGameManager = this;
        MatrixManager = FindObjectOfType<MatrixManagerScript>();
        // Base stats load here because CharCreator, called from Start, needs them.
        CharBaseInfoList = Utils.Deserialize<List<CharBaseBaseInfo>>("Values");

        if (PostProcessing)
        {
            var postProBehaviour = Camera.main.gameObject.AddComponent<PostProcessingBehaviour>();
            // The nested choice reads the scene name once per test; ListOfPP[3] is evaluated only
            // when none of the three names match.
            postProBehaviour.profile = SceneManager.GetActiveScene().name == "Memory Shrine" ? ListOfPP[0] : (SceneManager.GetActiveScene().name == "Grassmere" ? ListOfPP[1] : (SceneManager.GetActiveScene().name == "Waterfall Passage" ? ListOfPP[2] : ListOfPP[3]));
        }

        
    }

    /// <summary>
    ///     Start on Object Manager wich GameManager will create Characters, set shadows,set Sage cube, create Enemies unit and
    ///     set some stuff on the HexMatrix
    /// </summary>
    private void Start()
    {
        // The start time is stored; Update turns it into the match length.
        LengthOfMatch = Time.time;

        GamePlayedEvent();

        // Characters are created before sages, and both exist before the countdown starts and
        // before the queue is built.
        SetCharactersOnExagon();
        SetSAGES();
        Utils.ClearLog();

        Utils.WriteLog("Start", Color.red);
        StartGameCo = StartGame();
        StartCoroutine(StartGameCo);
        // The queue is built 0.2 s later, through Invoke by name, after ListOfCharacters is full.
        Invoke("QueueListGenerator", 0.2f);
        // CharSetted fires once its first handler attaches, which may be some frames later.
        StartCoroutine(CharSetterCo());
    }

    public void GamePlayedEvent()
    {
    }

    public void MatchLengthEvent(float l)
    {
    }

    /// <summary>
    /// Polls every frame until something subscribes to CharSetted, then fires it once. A subscriber
    /// that attaches later gets no call.
    /// </summary>
    IEnumerator CharSetterCo()
    {
        while (CharSetted == null)
        {
            yield return null;
        }

        CharSetted();
    }

    #endregion

    #region EndGameChecker

    /// <summary>
    /// Set once by Update when either side has no active characters; it stops both the end checks
    /// and NextToAct.
    /// </summary>
    public bool matchEnded = false;

    /// <summary>
    /// Update is called once per frame.
    /// </summary>
    void Update()
    {
        // Each frame, if no active enemy is left the match is won. Otherwise, if no active p1
        // character is left it is lost. When both sides empty in the same frame, the win branch
        // runs.
        if (!ListOfCharacters.Exists(r => r.PlayerType == Players.enemy && r.gameObject.activeInHierarchy) && !matchEnded)
        {
            // Turns the stored start time into elapsed seconds; for example a start at 12 s and a
            // win at 312 s gives 300.
            LengthOfMatch = Time.time - LengthOfMatch;
            MatchLengthEvent(LengthOfMatch);
            

            // The next level is unlocked only when the saved Level equals this stage's Level, so
            // replaying an earlier stage doesn't advance it. A missing key reads as 0.
            var PlayerLevel = PlayerPrefs.GetInt("Level");
            if (PlayerLevel == MatrixManager.Level)
                PlayerPrefs.SetInt("Level", MatrixManager.Level + 1);
            // Character levels and the stage star are saved only on a win.
            SaveCharactersLevels();
            SaveStageStar();
            MusicManager.instance.StopMusic();
            WinLoseCanvas.alpha = 1f;
            FakeParticleWin.SetActive(true);
            var colour = new Color(255f, 255f, 255f, 0.5f);
            matchEnded = true;
            WinLoseAnim.Play();
            WinImg.enabled = true;
            WinBackground.color = colour;
            // The feedback panel opens 2 s after the result appears, through Invoke by method
            // name.
            Invoke("ActivateFeedbackPanel", 2f);
        }
        else if (!ListOfCharacters.Exists(r => r.PlayerType == Players.p1 && r.gameObject.activeInHierarchy) && !matchEnded)
        {
            
            // A loss saves nothing; it only stops the music and shows the lose image on the dark
            // background.
            LengthOfMatch = Time.time - LengthOfMatch;
            MatchLengthEvent(LengthOfMatch);
            MusicManager.instance.StopMusic();
            WinLoseCanvas.alpha = 1f;
            var colour = new Color(0f, 0f, 0f, 0.5f);
            matchEnded = true;
            WinLoseAnim.Play();
            LoseImg.enabled = true;
            WinBackground.color = colour;
            Invoke("ActivateFeedbackPanel", 2f);
        }
    }

    public void ActivateFeedbackPanel()
    {
        FeedbackPanel.SetActive(true);
    }


    #endregion

    #region ManageTurn&Queue

    /// <summary>
    /// Queue list generator for GM.
    /// </summary>
    public void QueueListGenerator()
    {
        // Builds the turn order: one entry per character, shuffled, and then the fixed queue slots
        // from the field data are applied. The result goes to the queue display.
        Utils.WriteLog("QueueListGenerator on  GameManagerScript", Color.red);
        // A tutorial sets its own queue before this runs; that queue is kept as it is.
        if (GMActionList.Count > 0)
            return;
        foreach (var CB in ListOfCharacters)
            GMActionList.Add(new GameManagerAction(CB, new List<CharacterAction>(), new List<Vector2>()));

        // Sorting by a new Guid for each entry gives a random order.
        GMActionList = GMActionList
            .OrderBy(r => Guid.NewGuid()) //all kind of randomization
            .ToList();


        // Fixed entries are handled in ascending PosOnQueue order, and each swap moves the
        // character into its slot. With distinct slots, a later swap never moves an already placed
        // character. Each PosOnQueue must be below the number of characters.
        if (MatrixManager.CharactersOnField.Where(r => r.FixedQueuePos).ToList().Count > 0)
        foreach (var q in MatrixManager.CharactersOnField.Where(r => r.FixedQueuePos).ToList()
            .OrderBy(t => t.PosOnQueue))
        {
            // The character is found by matching its matrix position to the field entry's HexPos,
            // so this relies on characters not having moved yet.
            var toSwap = GMActionList.Where(r => r.CB.CurrentPosOnTheMatrix == q.HexPos).First();

            var toSwapPos = GMActionList.IndexOf(toSwap);

            // Example: a character shuffled to index 3 with PosOnQueue 0 trades places with
            // whatever was at index 0.
            var prevGM = GMActionList[q.PosOnQueue];
            GMActionList[q.PosOnQueue] = GMActionList[toSwapPos];
            GMActionList[toSwapPos] = prevGM;
        }


        QueueListScript.CurrentQueueListManager.GenerateQueueList(GMActionList);
    }

    /// <summary>
    /// Remove game manager first action.
    /// </summary>
    public void RemoveGameManagerFirstAction()
    {
        // The front entry is removed through the queue display, which keeps the list and its
        // on-screen copy in step.
        if (GMActionList.Count > 0)
        {
            QueueListScript.CurrentQueueListManager.firstGoesAwayQueueList();
        }
    }

    /// <summary>
    /// Remove game manager first action and add event.
    /// </summary>
    /// <param name="EventToAdd"></param>
    public void RemoveGameManagerFirstActionAndAddEvent(GameManagerAction EventToAdd)
    {
        // Same as RemoveGameManagerFirstAction, but the queue display also adds EventToAdd.
        if (GMActionList.Count > 0)
        {
            QueueListScript.CurrentQueueListManager.firstGoesAwayQueueListAndAddEvent(EventToAdd);
        }
    }

    /// <summary>
    ///     Remove from queue the die character and reaarange QueueListScript
    /// </summary>
    /// <param name="characterBase"></param>
    public void RemoveGameManagerQueueAction(CharacterBase characterBase)
    {
        // Takes a character out of the turn order, but only if its HP is 0 or below; the queue
        // display is then rebuilt from the list.
        if (GMActionList.Count > 0)
        {
            Debug.Log(characterBase.characterType);

            var gmA = GMActionList.Where(r => r.CB == characterBase).FirstOrDefault();

            if (gmA != null && gmA.CB.characterStats.HP <= 0)
            {
                Debug.Log("Die");
                // Frost cleanup is skipped when the dead character's entry is at the front of the
                // queue; only entries further back clear their frost effect here.
                if (gmA.EventBase != null && gmA.EventBase.ActionToDo != null && gmA.EventBase.ActionToDo == "Frost_Event" && gmA != GMActionList[0])
                {
                    SkillContainer.Instance.FrostDeletePs(gmA.CB,
                        GetSingleFloorScriptOfExagonFromXY(gmA.EventBase.HexPos));
                }
                GMActionList.Remove(gmA);

                QueueListScript.CurrentQueueListManager.GenerateQueueList(GMActionList);
            }
        }
    }

    /// <summary>
    ///     Move one place characte on QUeueList
    /// </summary>
    /// <param name="characterBase"></param>
    public void MoveGameManagerQueueAction(CharacterBase characterBase, int Pos)
    {
        // Shifts a living character's entry by Pos places, negative for earlier, then rebuilds the
        // queue display.
        if (GMActionList.Count > 0)
        {
            Debug.Log(characterBase.characterType);

            var gmA = GMActionList.Where(r => r.CB == characterBase).FirstOrDefault();

            if (gmA != null && gmA.CB.characterStats.HP > 0)
            {
                var gmAPos = GMActionList.IndexOf(gmA);
                GMActionList.Remove(gmA);
                // Earlier moves stop at index 1, so index 0, the entry acting now, is never
                // displaced; later moves stop at the end. Example: at index 3 with Pos -2 the
                // entry goes to 1, and with Pos -5 also to 1. With 6 other entries left, Pos 4
                // gives 7, which is capped at 6.
                var newPos = Pos < 0 ? gmAPos + Pos > 0 ? gmAPos + Pos : 1 : gmAPos + Pos <= GMActionList.Count ? gmAPos + Pos : GMActionList.Count;
                GMActionList.Insert(newPos, gmA);

                QueueListScript.CurrentQueueListManager.GenerateQueueList(GMActionList);
            }
        }
    }

    #endregion
    #region Tutorial

    /// <summary>
    /// Open tutorial tips canvas.
    /// </summary>
    public void OpenTutorialTipsCanvas()
    {
        // Opens the tips canvas and shows the first tip flagged isOpen; First throws if none is
        // open.
        TutorialTipsCanvas.SetBool("UIState", true);
        UICanvasTipManager.Instance.ListOfTips.Where(r => r.isOpen)
            .First().ShowTip();
    }

    /// <summary>
    /// Close tutorial tips canvas.
    /// </summary>
    public void CloseTutorialTipsCanvas()
    {
        // Only closes the canvas animation; the open tip's state isn't changed.
        TutorialTipsCanvas.SetBool("UIState", false);
    }
    #endregion
}
