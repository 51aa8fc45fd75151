/*
 * Runs a scripted battle tutorial as a sequence of steps held in T3T. The base class waits one
 * frame and then calls Next(false), so the first pass through NextState runs step T301 without
 * advancing; each later Next adds one to T3T before NextState runs. NextState restarts the text
 * fade, shows the tutorial image, applies the step's changes through the game manager, action menu
 * and UI canvas group, and then pushes the step number to the animator. The text for each step
 * comes from the Tutorial_03 list, matched on the step value.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using System.Collections;

public class Tutorial3 : TutorialBase
{
    /// <summary>
    /// Current step; its integer value is also sent to the animator as the TutorialState parameter,
    /// so the animator sees the same number as the enum value.
    /// </summary>
    public Tutorial3Type T3T;
    public CanvasGroup PanelGroup;
    public Button BackBtn;
    public Button NextBtn;

    /// <summary>
    /// Replaced by GetTextFromFile during the base Start; ChangeText and Skills1 look entries up in
    /// it by step.
    /// </summary>
    public List<Tutorial3Text> Tutorial3Texts = new List<Tutorial3Text>();

    /// <summary>
    /// Mirrors the animator's FadeInOut bool; each call to FadeInOutTutorial flips it and writes it
    /// back.
    /// </summary>
    private bool FadeInOut;

    /// <summary>
    /// Sets the first step, then the base Start loads the texts and starts the tutorial.
    /// </summary>
    public override void Start()
    {
        T3T = Tutorial3Type.T301;
        // UI interaction starts off, and individual steps turn raycast blocking back on when the
        // player should click.
        UICanvasGroup.interactable = false;
        UICanvasGroup.blocksRaycasts = false;
        base.Start();
    }

    public void FadeInOutTutorial()
    {
        FadeInOut = !FadeInOut;
        TutorialAnim.SetBool("FadeInOut", FadeInOut);
    }

    /// <summary>
    /// Waits seven seconds, hides the tutorial image and advances one step; NextState shows the
    /// image again for the new step.
    /// </summary>
    IEnumerator WaitForNext()
    {
        yield return new WaitForSeconds(7f);
        TutorialImage.gameObject.SetActive(false);
        Next();
    }

    public override void GetTextFromFile()
    {
        // Replaces the list assigned at field initialization with the deserialized one.
        Tutorial3Texts = Utils.Deserialize<List<Tutorial3Text>>("Tutorial_03");
    }

    public override void Next(bool AddState = true)
    {
        // Adds one to the enum's underlying value. StartTurorial passes false, so the first pass
        // shows T301 instead of skipping it; for example, at T305 a call to Next() moves to T306
        // and runs Skills6.
        if (AddState) T3T = T3T + 1;
        base.Next(AddState);
    }

    public override void NextState()
    {
        // The fade is started first, but its ChangeText runs only after a delay, by which time T3T
        // and this step's handler have already been applied.
        base.NextState();
        TutorialImage.gameObject.SetActive(true);
        switch (T3T)
        {
            case Tutorial3Type.T301:
                Skills1();
                break;

            case Tutorial3Type.T302:
                Skills2();
                break;

            case Tutorial3Type.T303:
                Skills3();
                break;

            case Tutorial3Type.T304:
                Skills4();
                break;

            case Tutorial3Type.T305:
                Skills5();
                break;

            case Tutorial3Type.T306:
                Skills6();
                break;

            case Tutorial3Type.T307:
                Vanish1();
                break;

            case Tutorial3Type.T308:
                Vanish2();
                break;

            case Tutorial3Type.T309:
                Vanish3();
                break;

            case Tutorial3Type.T310:
                AttackTrickster1();
                break;

            case Tutorial3Type.T311:
                AttackTrickster2();
                break;

            case Tutorial3Type.T312:
                SkillTrickster1();
                break;

            case Tutorial3Type.T313:
                BackButton();
                break;

            case Tutorial3Type.T314:
                MoveSoldier5();
                break;

            case Tutorial3Type.T315:
                MoveSoldier6();
                break;

            case Tutorial3Type.T316:
                AttackSoldier1();
                break;

            case Tutorial3Type.T317:
                AttackSoldier2();
                break;

            case Tutorial3Type.T318:
                AttackSoldier3();
                break;

            case Tutorial3Type.T319:
                SkillSoldier1();
                break;

            case Tutorial3Type.T320:
                SkillSoldier2();
                break;

            case Tutorial3Type.T321:
                ActSoldier1();
                break;

            case Tutorial3Type.T322:
                ActSoldier2();
                break;

            case Tutorial3Type.T323:
                ActSoldier3();
                break;

            case Tutorial3Type.T324:
                End1();
                break;

            case Tutorial3Type.T325:
                End2();
                break;

            // T326 changes nothing in the game, and T327 repeats End2 as T325 does; both still get
            // the text fade and the animator state.
            case Tutorial3Type.T326:              
                break;

            case Tutorial3Type.T327:
                End2();
                break;
        }
        // Runs after the step handler, so the animator's TutorialState matches the step just
        // applied.
        SetAnim((int)T3T);
        Debug.Log(T3T.ToString());
    }


    public override void Reset()
    {
        base.Reset();
    }

    public override void SetAnim(int nextAnim)
    {
        base.SetAnim(nextAnim);
    }

    public override void ChangeText()
    {
        // Takes the first entry whose step equals T3T; LINQ First throws InvalidOperationException
        // if the loaded list has no entry for that step, so every reachable step needs a text.
        TutorialImageText.text = Tutorial3Texts.Where(r => r.TutorialEnumerator == T3T).First().TutorialEnumeratorText;
    }

    void Skills1()
    {
        // Player input is off while the turn order is built. The order lists four Vessel
        // characters (Mystic, Trickster, Soldier, Healer) and then four EvilVessel ones (Soldier,
        // Healer, Mystic, Trickster); each lookup takes the first match and throws if that type
        // and breed is absent from ListOfCharacters.
        GameManagerScript.CurrentGameManager.IsPlayable = false;
        List<GameManagerAction> GMActionList = new List<GameManagerAction>()
        {
            new GameManagerAction(GameManagerScript.CurrentGameManager.ListOfCharacters.Where(r=>r.characterType == CharacterType.Mystic && r.Breed == CharacterBreed.Vessel).First(),new EventBaseScript()),
            new GameManagerAction(GameManagerScript.CurrentGameManager.ListOfCharacters.Where(r=>r.characterType == CharacterType.Trickster && r.Breed == CharacterBreed.Vessel).First(),new EventBaseScript()),
            new GameManagerAction(GameManagerScript.CurrentGameManager.ListOfCharacters.Where(r=>r.characterType == CharacterType.Soldier && r.Breed == CharacterBreed.Vessel).First(),new EventBaseScript()),
            new GameManagerAction(GameManagerScript.CurrentGameManager.ListOfCharacters.Where(r=>r.characterType == CharacterType.Healer && r.Breed == CharacterBreed.Vessel).First(),new EventBaseScript()),
            new GameManagerAction(GameManagerScript.CurrentGameManager.ListOfCharacters.Where(r=>r.characterType == CharacterType.Soldier && r.Breed == CharacterBreed.EvilVessel).First(),new EventBaseScript()),
            new GameManagerAction(GameManagerScript.CurrentGameManager.ListOfCharacters.Where(r=>r.characterType == CharacterType.Healer && r.Breed == CharacterBreed.EvilVessel).First(),new EventBaseScript()),
            new GameManagerAction(GameManagerScript.CurrentGameManager.ListOfCharacters.Where(r=>r.characterType == CharacterType.Mystic && r.Breed == CharacterBreed.EvilVessel).First(),new EventBaseScript()),
            new GameManagerAction(GameManagerScript.CurrentGameManager.ListOfCharacters.Where(r=>r.characterType == CharacterType.Trickster && r.Breed == CharacterBreed.EvilVessel).First(),new EventBaseScript())
        };

        // The game manager and the queue list get the same list instance, and NextToAct then
        // starts the first turn; the T301 text is set directly here as well as by the fade
        // coroutine.
        GameManagerScript.CurrentGameManager.GMActionList = GMActionList;
        QueueListScript.CurrentQueueListManager.GenerateQueueList(GMActionList);
        TutorialImageText.text = Tutorial3Texts.Where(r => r.TutorialEnumerator == Tutorial3Type.T301).First().TutorialEnumeratorText;
        GameManagerScript.CurrentGameManager.NextToAct();

    }

    void Skills2()
    {
        // Lets clicks reach the UI again and sets both the act and move menu entries to the
        // MoveToAct status.
        UICanvasGroup.blocksRaycasts = true;
        ActionMenuScript.CurrentActionMenu.SetActStatus(UIFirstMenuStatus.MoveToAct, false);
        ActionMenuScript.CurrentActionMenu.SetMoveStatus(UIFirstMenuStatus.MoveToAct, false);
    }

    /// <summary>
    /// No game changes at this step; only the text fade and animator state from NextState apply.
    /// </summary>
    void Skills3()
    {

    }

    void Skills4()
    {
        UICanvasGroup.blocksRaycasts = true;
    }

    void Skills5()
    {

    }

    void Skills6()
    {
        // Resets the hex colours, frames the camera on the selected character using its
        // MagicDistance, and then highlights hex (6, 0) and its neighbours for that character.
        GameManagerScript.CurrentGameManager.SetHexToOffsetColor();
        Camera.main.GetComponent<CameraBScript>().SetCamPosition(CamPositionType.PosSelection, GameManagerScript.CurrentGameManager.currentTouchedCharacter.transform.position, GameManagerScript.CurrentGameManager.currentTouchedCharacter.characterStats.MagicDistance);
        var CurrentFloor = GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(GameManagerScript.CurrentGameManager.currentTouchedCharacter.CurrentPosOnTheMatrix);
        GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(new Vector2(6, 0)).HighLightHexAndBrothers(true, false, GameManagerScript.CurrentGameManager.currentTouchedCharacter, true, true, true);
    }

    void Vanish1()
    {
        // Hands control to the player with UI clicks enabled, while the Back button is made
        // non-interactable.
        GameManagerScript.CurrentGameManager.IsPlayable = true;
        UICanvasGroup.blocksRaycasts = true;
        BackBtn.interactable = false;
    }

    void Vanish2()
    {
        // Input is turned off again for the next step.
        GameManagerScript.CurrentGameManager.IsPlayable = false;
    }

    void Vanish3()
    {

    }

    void AttackTrickster1()
    {
        // Input is turned off, the move and skill entries are set to MoveToAct, and UI clicks are
        // enabled.
        GameManagerScript.CurrentGameManager.IsPlayable = false;
        ActionMenuScript.CurrentActionMenu.SetMoveStatus(UIFirstMenuStatus.MoveToAct, false);
        ActionMenuScript.CurrentActionMenu.SetSkillStatus(UIFirstMenuStatus.MoveToAct, false);
        UICanvasGroup.blocksRaycasts = true;
        
    }

    void AttackTrickster2()
    {
        // Gameplay is on while the canvas group stays non-interactable, and the code itself sends
        // the selected character along a one-hex path to (2, 2).
        GameManagerScript.CurrentGameManager.IsPlayable = true;
        UICanvasGroup.blocksRaycasts = true;
        UICanvasGroup.interactable = false;
        List<Vector2> CurrentListOfH = new List<Vector2>();

        CurrentListOfH.Add(new Vector2(2, 2));
        GameManagerScript.CurrentGameManager.currentTouchedCharacter.MoveToListOfHex(CurrentListOfH);

    }

    void SkillTrickster1()
    {

    }

    void BackButton()
    {
        // Only the Back button changes; the rest of the UI keeps the state left by earlier steps.
        BackBtn.interactable = false;
    }

    /// <summary>
    /// No game changes at this step; only the text fade and animator state apply.
    /// </summary>
    void MoveSoldier5()
    {

    }

    void MoveSoldier6()
    {

    }

    void AttackSoldier1()
    {
        // Turns input off and sets the act entry to MoveToOrigin before re-enabling UI clicks.
        GameManagerScript.CurrentGameManager.IsPlayable = false;
        ActionMenuScript.CurrentActionMenu.SetActStatus(UIFirstMenuStatus.MoveToOrigin, false);
        UICanvasGroup.blocksRaycasts = true;
    }

    void AttackSoldier2()
    {

    }

    void AttackSoldier3()
    {
        // Follows the same pattern as AttackTrickster2, except that the selected character attacks
        // hex (2, 3) instead of moving.
        UICanvasGroup.blocksRaycasts = true;
        UICanvasGroup.interactable = false;
        GameManagerScript.CurrentGameManager.IsPlayable = true;
        List<Vector2> CurrentListOfH = new List<Vector2>();
        CurrentListOfH.Add(new Vector2(2, 3));
        GameManagerScript.CurrentGameManager.currentTouchedCharacter.AttackToListOfHex(CurrentListOfH);
    }

    void SkillSoldier1()
    {
        // SkillSoldier1 and SkillSoldier2 set the skill entry to MoveToOrigin and then back to
        // MoveToAct on two consecutive steps.
        ActionMenuScript.CurrentActionMenu.SetSkillStatus(UIFirstMenuStatus.MoveToOrigin, false);
    }

    void SkillSoldier2()
    {
        ActionMenuScript.CurrentActionMenu.SetSkillStatus(UIFirstMenuStatus.MoveToAct, false);
    }

    void ActSoldier1()
    {

    }

    void ActSoldier2()
    {

    }

    void ActSoldier3()
    {
        // Only re-enables UI clicks; End1 and End2 below make no game changes.
        UICanvasGroup.blocksRaycasts = true;
    }

    void End1()
    {

    }

    void End2()
    {

    }
}
