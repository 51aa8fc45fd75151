/*
 * Runs the second tutorial, a guided first turn. Start builds a fixed turn order of four Vessel
 * and four EvilVessel characters, which Actions hands to the game manager and the queue. NextState
 * runs each step's setup. Most interactive steps send raycasts only to the UI canvas group. Update
 * then polls the game manager every frame, and once the player has switched mode or queued the
 * expected number of actions it restores the canvas settings and calls Next. Back skips the guided
 * move block by jumping from T215 to T207.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Tutorial2 : TutorialBase
{
    public Tutorial2Type T2T;

    public List<Tutorial2Text> Tutorial2Texts = new List<Tutorial2Text>();

    private bool SetNewAction;

    public Animator SkipBackAnim;
    public Button BackBtn;

    public Animator ActBtnAnim;
    public CanvasGroup MainCanvas;
    public Image Logo;
    private bool StartCo;

    /// <summary>
    /// Turn order: Soldier, Healer, Mystic and Trickster Vessels, then the EvilVessels in the same
    /// order. Each entry gets a new EventBaseScript.
    /// </summary>
    private List<GameManagerAction> GMActionList;

    public override void Start()
    {
        // First throws if ListOfCharacters lacks any of the eight type and breed combinations, so
        // all of them must exist before Start.
        GMActionList = new List<GameManagerAction>
        {
            new GameManagerAction(GameManagerScript.CurrentGameManager.ListOfCharacters.Where(r => r.characterType == CharacterType.Soldier && r.Breed == CharacterBreed.Vessel).First(), new EventBaseScript()),
            new GameManagerAction(GameManagerScript.CurrentGameManager.ListOfCharacters.Where(r => r.characterType == CharacterType.Healer && r.Breed == CharacterBreed.Vessel).First(), new EventBaseScript()),
            new GameManagerAction(GameManagerScript.CurrentGameManager.ListOfCharacters.Where(r => r.characterType == CharacterType.Mystic && r.Breed == CharacterBreed.Vessel).First(), new EventBaseScript()),
            new GameManagerAction(GameManagerScript.CurrentGameManager.ListOfCharacters.Where(r => r.characterType == CharacterType.Trickster && r.Breed == CharacterBreed.Vessel).First(), new EventBaseScript()),

            new GameManagerAction(GameManagerScript.CurrentGameManager.ListOfCharacters.Where(r => r.characterType == CharacterType.Soldier && r.Breed == CharacterBreed.EvilVessel).First(), new EventBaseScript()),
            new GameManagerAction(GameManagerScript.CurrentGameManager.ListOfCharacters.Where(r => r.characterType == CharacterType.Healer && r.Breed == CharacterBreed.EvilVessel).First(), new EventBaseScript()),
            new GameManagerAction(GameManagerScript.CurrentGameManager.ListOfCharacters.Where(r => r.characterType == CharacterType.Mystic && r.Breed == CharacterBreed.EvilVessel).First(), new EventBaseScript()),
            new GameManagerAction(GameManagerScript.CurrentGameManager.ListOfCharacters.Where(r => r.characterType == CharacterType.Trickster && r.Breed == CharacterBreed.EvilVessel).First(), new EventBaseScript()),
        };

        // SetTheCanvas runs before base.Start.
        T2T = Tutorial2Type.T201;
        SetTheCanvas(6, 2, 1);

        base.Start();
    }

    private void Update()
    {
        if (!SetNewAction)
        {
            SetNewAction = true;
        }

        // Each check below fires at most once, because the Next it calls moves T2T past the step
        // it tests. The && also means currentTouchedCharacter is read only during T211 and T217.
        if (T2T == Tutorial2Type.T209 && GameManagerScript.CurrentGameManager.charUIMode == CharUIMode.Move)
        {
            UICanvasGroup.blocksRaycasts = false;
            UICanvasGroup.interactable = true;
            MainCanvas.blocksRaycasts = true;
            // BackCmd stays disabled from this point until MoveSoldier6 turns it back on.
            BackCmd.interactable = false;

            Next();
        }

        // Passes once the preset move queued in MoveSoldier3 shows up as the character's first
        // action.
        if (T2T == Tutorial2Type.T211 && GameManagerScript.CurrentGameManager.currentTouchedCharacter.GMaction.action.Count == 1)
        {
            UICanvasGroup.blocksRaycasts = false;
            UICanvasGroup.interactable = true;
            MainCanvas.blocksRaycasts = true;

            Next();
        }

        if (T2T == Tutorial2Type.T215 && GameManagerScript.CurrentGameManager.charUIMode == CharUIMode.Act)
        {
            UICanvasGroup.blocksRaycasts = false;
            UICanvasGroup.interactable = true;
            MainCanvas.blocksRaycasts = true;

            Next();
        }

        // Passes when the attack queued in AttackSoldier2 brings the character to two actions.
        if (T2T == Tutorial2Type.T217 && GameManagerScript.CurrentGameManager.currentTouchedCharacter.GMaction.action.Count == 2)
        {
            UICanvasGroup.blocksRaycasts = false;
            UICanvasGroup.interactable = true;
            MainCanvas.blocksRaycasts = true;

            Next();
        }

        if (T2T == Tutorial2Type.T221 && GameManagerScript.CurrentGameManager.charUIMode == CharUIMode.Doit)
        {
            UICanvasGroup.blocksRaycasts = false;
            UICanvasGroup.interactable = true;
            MainCanvas.blocksRaycasts = true;

            Next();
        }

        // Runs every frame while in T223, reapplying playability and the skill button state.
        if (T2T == Tutorial2Type.T223)
        {
            UICanvasGroup.blocksRaycasts = true;
            GameManagerScript.CurrentGameManager.IsPlayable = true;
            ActionMenuScript.CurrentActionMenu.SetSkillStatus(UIFirstMenuStatus.MoveToAct, false);

            // The EvilVessel soldier is told to act only once the game manager's turn list has it
            // first; the list starts with the Vessel soldier first.
            if (GameManagerScript.CurrentGameManager.GMActionList[0].CB.characterType == CharacterType.Soldier && GameManagerScript.CurrentGameManager.GMActionList[0].CB.Breed == CharacterBreed.EvilVessel)
            {
                GameManagerScript.CurrentGameManager.GMActionList[0].CB.AIstatetype = AIStateType.Acting;
            }
        }
    }

    public override void GetTextFromFile()
    {
        Tutorial2Texts = Utils.Deserialize<List<Tutorial2Text>>("Tutorial_02");
    }

    public override void Back(bool SubState = true)
    {
        // T215 is forced to T208, so one Back lands on T207 and skips the guided move and
        // back-button steps.
        if (T2T == Tutorial2Type.T215)
            T2T = Tutorial2Type.T208;

        if (SubState)
            T2T--;

        base.Back(SubState);
    }

    public override void Next(bool AddState = true)
    {
        // Next has no branch handling, so each call moves T2T by exactly one member.
        if (AddState)
            T2T++;

        base.Next(AddState);
    }

    public override void NextState()
    {
        TutorialImage.gameObject.SetActive(true);
        Delay = 0.4f;

        switch (T2T)
        {
            case Tutorial2Type.T201:
                Actions();
                break;

            case Tutorial2Type.T202:
                Actions2();
                break;

            case Tutorial2Type.T203:
                Actions3();
                break;

            case Tutorial2Type.T204:
                InfoCanvas1();
                break;

            case Tutorial2Type.T205:
                InfoCanvas2();
                break;

            case Tutorial2Type.T206:
                InfoCanvas3();
                break;

            case Tutorial2Type.T207:
                StartSoldierTurn1();
                break;

            case Tutorial2Type.T208:
                StartSoldierTurn2();
                break;

            case Tutorial2Type.T209:
                MoveSoldier1();
                break;

            case Tutorial2Type.T210:
                MoveSoldier2();
                break;

            case Tutorial2Type.T211:
                MoveSoldier3();
                break;

            case Tutorial2Type.T212:
                MoveSoldier4();
                break;

            case Tutorial2Type.T213:
                BackButton();
                break;

            case Tutorial2Type.T214:
                MoveSoldier5();
                break;

            case Tutorial2Type.T215:
                MoveSoldier6();
                break;

            case Tutorial2Type.T216:
                AttackSoldier1();
                break;

            case Tutorial2Type.T217:
                AttackSoldier2();
                break;

            case Tutorial2Type.T218:
                AttackSoldier3();
                break;

            case Tutorial2Type.T219:
                SkillSoldier1();
                break;

            case Tutorial2Type.T220:
                SkillSoldier2();
                break;

            case Tutorial2Type.T221:
                ActSoldier1();
                break;

            case Tutorial2Type.T222:
                // T222 uses a 4 second delay instead of the default 0.4, and ActSoldier2 hides the
                // text while it runs.
                Delay = 4;
                ActSoldier2();
                break;

            case Tutorial2Type.T223:
                ActSoldier3();
                break;
        }

        SetAnim((int)T2T);

        base.NextState();

        Debug.Log(T2T.ToString());
    }

    public override void ChangeText()
    {
        base.ChangeText();

        // The text is looked up like Tutorial1's, and throws if Tutorial_02 has no entry for T2T.
        TutorialImageText.text = Tutorial2Texts.Where(r => r.TutorialEnumerator == T2T).First().TutorialEnumeratorText;
    }

    public override void SetAnim(int nextAnim)
    {
        base.SetAnim(nextAnim);
    }

    public override void Reset()
    {
        base.Reset();
    }

    private void Actions()
    {
        // The board is locked while the tutorial's turn order is installed and the queue is built
        // from the same list.
        GameManagerScript.CurrentGameManager.IsPlayable = false;
        GameManagerScript.CurrentGameManager.GMActionList = GMActionList;
        QueueListScript.CurrentQueueListManager.GenerateQueueList(GMActionList);

        Camera.main.GetComponent<CameraBScript>().SetCamPosition(CamPositionType.Game, transform.position, 0);
    }

    private void Actions2()
    {
    }

    private void Actions3()
    {
        // Clearing the touched character lets InfoCanvas1 ask the game manager for the next actor.
        // The turn list is assigned again in case it was replaced since Actions.
        GameManagerScript.CurrentGameManager.currentTouchedCharacter = null;
        GameManagerScript.CurrentGameManager.GMActionList = GMActionList;
        InfoCanvasScript.CurrentInfoCanvas.CharInfoPanel.gameObject.SetActive(false);
    }

    private void InfoCanvas1()
    {
        // NextToAct is called only when no character is touched yet, so stepping back to T204 does
        // not advance the turn again.
        if (GameManagerScript.CurrentGameManager.currentTouchedCharacter == null)
        {
            GameManagerScript.CurrentGameManager.NextToAct();
        }
    }

    private void InfoCanvas2()
    {
    }

    private void InfoCanvas3()
    {
        GameManagerScript.CurrentGameManager.IsPlayable = true;
        Camera.main.GetComponent<CameraBScript>().SetCamPosition(CamPositionType.PosSelection, transform.position, 0);
    }

    private void StartSoldierTurn1()
    {
        // This needs currentTouchedCharacter to be set, which InfoCanvas1 normally ensures before
        // T207.
        InfoCanvasScript.CurrentInfoCanvas.SelectedCharFadein(GameManagerScript.CurrentGameManager.currentTouchedCharacter);
        GameManagerScript.CurrentGameManager.currentTouchedCharacter.BarsInBattlefield.BISelected(false);
        GameManagerScript.CurrentGameManager.IsPlayable = false;
    }

    private void StartSoldierTurn2()
    {
    }

    private void MoveSoldier1()
    {
        // Only Move is left available, so the next player input must be the move that Update waits
        // for at T209.
        ActionMenuScript.CurrentActionMenu.SetActStatus(UIFirstMenuStatus.MoveToAct, false);
        ActionMenuScript.CurrentActionMenu.SetSkillStatus(UIFirstMenuStatus.MoveToAct, false);

        SkipBackAnim.SetBool("SmallBig", true);

        // The back button is dimmed to 70% opacity while it stays enabled until BackButton
        // disables it.
        Color a = BackBtn.GetComponent<Image>().color;
        a.a = 0.7f;
        BackBtn.GetComponent<Image>().color = a;

        // UI canvas raycasts on and main canvas raycasts off confine input to the action UI;
        // Update swaps them back when the step completes.
        UICanvasGroup.blocksRaycasts = true;
        MainCanvas.blocksRaycasts = false;
    }

    private void MoveSoldier2()
    {
    }

    private void MoveSoldier3()
    {
        GameManagerScript.CurrentGameManager.IsPlayable = true;

        UICanvasGroup.blocksRaycasts = true;
        MainCanvas.blocksRaycasts = false;

        // The UI is made non-interactable and the move to hex (2, 2) is queued by code, so the
        // player does not pick the target.
        UICanvasGroup.interactable = false;

        List<Vector2> points = new List<Vector2>();

        points.Add(new Vector2(2, 2));

        GameManagerScript.CurrentGameManager.currentTouchedCharacter.MoveToListOfHex(points);
    }

    private void MoveSoldier4()
    {
    }

    private void BackButton()
    {
        BackBtn.interactable = false;
        // BackBtn stops taking input at T213.
        ActBtnAnim.SetInteger("UIStatus", 10);
    }

    private void MoveSoldier5()
    {
    }

    private void MoveSoldier6()
    {
        // This re-enables the BackCmd that Update disabled at T209 and returns the Act button to
        // its origin, ready for the Act-mode check at T215.
        BackCmd.interactable = true;
        GameManagerScript.CurrentGameManager.IsPlayable = false;
        ActionMenuScript.CurrentActionMenu.SetActStatus(UIFirstMenuStatus.MoveToOrigin, false);

        SkipBackAnim.SetBool("SmallBig", false);

        UICanvasGroup.blocksRaycasts = true;
        MainCanvas.blocksRaycasts = false;
    }

    private void AttackSoldier1()
    {
    }

    private void AttackSoldier2()
    {
        UICanvasGroup.blocksRaycasts = true;
        MainCanvas.blocksRaycasts = false;

        // As in MoveSoldier3, the attack target (1, 1) is queued by code, with the UI
        // non-interactable.
        UICanvasGroup.interactable = false;

        GameManagerScript.CurrentGameManager.IsPlayable = true;

        List<Vector2> points = new List<Vector2>();

        points.Add(new Vector2(1, 1));

        GameManagerScript.CurrentGameManager.currentTouchedCharacter.AttackToListOfHex(points);
    }

    private void AttackSoldier3()
    {
    }

    private void SkillSoldier1()
    {
        // T219 and T220 move only the Skill button, first to origin and then back to act.
        ActionMenuScript.CurrentActionMenu.SetSkillStatus(UIFirstMenuStatus.MoveToOrigin, false);
    }

    private void SkillSoldier2()
    {
        ActionMenuScript.CurrentActionMenu.SetSkillStatus(UIFirstMenuStatus.MoveToAct, false);
    }

    private void ActSoldier1()
    {
        UICanvasGroup.blocksRaycasts = true;
        MainCanvas.blocksRaycasts = false;

        // The Act button is animated while the UI is confined, and Update moves on once charUIMode
        // becomes Doit.
        ActBtnAnim.SetInteger("UIStatus", 2);
    }

    private void ActSoldier2()
    {
        // The text's alpha is set to zero directly rather than through its animator.
        Color a = TutorialImageText.color;
        a.a = 0;
        TutorialImageText.color = a;
    }

    private void ActSoldier3()
    {
        // Invoke uses the method name as a string, so FadeOutT223 must keep that exact name.
        Invoke("FadeOutT223", 4.5f);
    }

    public void FadeOutT223()
    {
        TutorialImageText.GetComponent<Animator>().SetBool("Fade", false);
    }

    public void BackToMenu()
    {
        SceneManager.LoadScene("SecondMenu");
    }

    public void NextTutorial()
    {
        // Loads the next tutorial scene, Tutorial_03.
        SceneManager.LoadScene("Tutorial_03");
    }
}
