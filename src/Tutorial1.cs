/*
 * Runs the first tutorial as a step sequence over Tutorial1Type. Next and Back move T1T and then
 * hand over to the base class. NextState runs the scene setup for the current step, such as arrow
 * highlights, action menu buttons and card animator states, and passes the step's number to
 * SetAnim. ChangeText picks the step's text from the list loaded from the Tutorial_01 resource.
 * Steps T105 to T109 form a vessel branch that SeeVessel and ExitVessels can enter directly, and
 * Next and Back both treat the branch as one block.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Tutorial1 : TutorialBase
{
    public Tutorial1Type T1T;

    public List<Tutorial1Text> Tutorial1Texts = new List<Tutorial1Text>();
    public GameObject EnemiesArrowContainer;

    [Header("Character Images")]
    public Image CharacterImage;

    public Sprite SoldierSprite, TricksterSprite, HealerSprite, MysticSprite, empty;
    public Animator Card1, Card2, Card3, Card4;
    public Image SoldierF, TricksterF, HealerF, MysticF;

    [Header("Queue")]
    public Image QueueHighlight;

    [Header("Timer")]
    public Animator TimerAnim;

    public TextMeshProUGUI TimerText;

    [Header("CoverPanels")]
    public Image CoverPanel1;

    public Image CoverPanel2;

    public override void Start()
    {
        // The first step and the normal animator speed are set before the base start logic runs.
        T1T = Tutorial1Type.T101;
        TutorialAnim.SetFloat("Speed", 1);

        base.Start();
        // Invoke finds the method by its string name, so the string must match SetImg exactly; the
        // portraits are filled one second after Start.
        Invoke("SetImg", 1);
    }

    private void SetImg()
    {
        // First throws InvalidOperationException if ListOfCharacters has no Vessel of the
        // requested type, so the game manager must hold all four Vessel types before this runs.
        SoldierF.sprite = GameManagerScript.CurrentGameManager.ListOfCharacters.Where(r => r.characterType == CharacterType.Soldier && r.Breed == CharacterBreed.Vessel).First().CharImage;
        TricksterF.sprite = GameManagerScript.CurrentGameManager.ListOfCharacters.Where(r => r.characterType == CharacterType.Trickster && r.Breed == CharacterBreed.Vessel).First().CharImage;
        HealerF.sprite = GameManagerScript.CurrentGameManager.ListOfCharacters.Where(r => r.characterType == CharacterType.Healer && r.Breed == CharacterBreed.Vessel).First().CharImage;
        MysticF.sprite = GameManagerScript.CurrentGameManager.ListOfCharacters.Where(r => r.characterType == CharacterType.Mystic && r.Breed == CharacterBreed.Vessel).First().CharImage;
    }

    public void BackToMenu()
    {
        SceneManager.LoadScene("SecondMenu");
    }

    public void NextTutorial()
    {
        SceneManager.LoadScene("GameScene_Lvl2");
    }

    /// <summary>
    /// Jumps straight to the start of the vessel branch whatever the current step is, then runs its
    /// setup.
    /// </summary>
    public void ExitVessels()
    {
        T1T = Tutorial1Type.T105;
        NextState();
    }

    public override void GetTextFromFile()
    {
        // The deserialized list must hold an entry for every step ChangeText is reached with,
        // because ChangeText looks one up with First.
        Tutorial1Texts = Utils.Deserialize<List<Tutorial1Text>>("Tutorial_01");
    }

    public override void Next(bool AddState = true)
    {
        // Any vessel step (T105 up to but not including T110) is first forced to T109, so one Next
        // leaves the whole branch. For example, from T107 the step becomes T109 and then the
        // member after it, so T106 to T108 are never reached by Next.
        if ((T1T >= Tutorial1Type.T105) && (T1T < Tutorial1Type.T110))
            T1T = Tutorial1Type.T109;

        // With AddState false a vessel step is still rewritten to T109 but is not advanced.
        if (AddState)
            T1T++;

        base.Next(AddState);
    }

    public override void Back(bool SubState = true)
    {
        // Steps after T105 up to T110 are forced to T106, so one Back lands on T105. For example,
        // from T110 the step becomes T106 and then T105, whose setup shows the arrows that
        // Opponents hid.
        if ((T1T > Tutorial1Type.T105) && (T1T <= Tutorial1Type.T110))
            T1T = Tutorial1Type.T106;

        if (SubState)
            T1T--;

        base.Back(SubState);
    }

    public void SeeVessel(int vessel)
    {
        // Casts the raw int with no range check. A value that matches no case below skips all
        // setup but still reaches SetAnim and base.NextState.
        T1T = (Tutorial1Type)vessel;
        NextState();
    }

    public override void NextState()
    {
        // The delay is reset to 0.4 on every step.
        Delay = 0.4f;
        TutorialImage.gameObject.SetActive(true);

        switch (T1T)
        {
            case Tutorial1Type.T101:
                Welcome();
                break;

            case Tutorial1Type.T102:
                Welcome1();
                break;

            case Tutorial1Type.T103:
                S4GE();
                break;

            case Tutorial1Type.T104:
                Vessels();
                break;

            case Tutorial1Type.T105:
                Vessels2();
                break;

            case Tutorial1Type.T106:
                Soldier();
                break;

            case Tutorial1Type.T107:
                Trickster();
                break;

            case Tutorial1Type.T108:
                Healer();
                break;

            case Tutorial1Type.T109:
                Mystic();
                break;

            case Tutorial1Type.T110:
                Opponents();
                break;

            case Tutorial1Type.T111:
                Opponents1();
                break;

            case Tutorial1Type.T112:
                Semi_Turn_Based();
                break;

            case Tutorial1Type.T113:
                Semi_Turn_Based1();
                break;

            case Tutorial1Type.T114:
                Turn();
                break;

            case Tutorial1Type.T115:
                Turn1();
                break;

            case Tutorial1Type.T116:
                UI1();
                break;

            case Tutorial1Type.T117:
                UI2();
                break;

            case Tutorial1Type.T118:
                UI3();
                break;

            case Tutorial1Type.T119:
                UI4();
                break;

            case Tutorial1Type.T120:
                UI5();
                break;

            case Tutorial1Type.T121:
                CharStats();
                break;

            case Tutorial1Type.T122:
                CharStats1();
                break;

            case Tutorial1Type.T123:
                CharStats2();
                break;
        }

        // The animator gets the numeric value of the step, so the enum's numbering must line up
        // with the animator's states.
        SetAnim((int)T1T);
        base.NextState();
    }

    public override void Reset()
    {
        base.Reset();
    }

    public override void ChangeText()
    {
        base.ChangeText();

        // The text comes from the entry whose TutorialEnumerator equals T1T; a missing entry
        // throws rather than leaving the text unchanged.
        TutorialImageText.text = Tutorial1Texts.Where(r => r.TutorialEnumerator == T1T).First().TutorialEnumeratorText;
    }

    private void Welcome()
    {
        TimerAnim.SetBool("FadeInOut", true);
        // The countdown text is fixed at 20 here; nothing in this class changes it.
        TimerText.text = "20";
        SetTheCanvas(3, 2, 1);
    }

    private void Welcome1()
    {
    }

    private void S4GE()
    {
    }

    private void Vessels()
    {
        // The arrows are hidden until the vessel branch begins at T105.
        ArrowContainer.gameObject.SetActive(false);
    }

    private void Vessels2()
    {
        // Entering the branch shows the arrows and resets all four to scale 1, so none of them
        // stays highlighted from an earlier vessel.
        CharacterImage.gameObject.SetActive(false);
        ArrowContainer.gameObject.SetActive(true);
        ArrowContainer.GetChild(0).localScale = new Vector3(1, 1, 1);
        ArrowContainer.GetChild(1).localScale = new Vector3(1, 1, 1);
        ArrowContainer.GetChild(2).localScale = new Vector3(1, 1, 1);
        ArrowContainer.GetChild(3).localScale = new Vector3(1, 1, 1);
    }

    private void Soldier()
    {
        // Each vessel step enlarges one child of ArrowContainer to 1.2 and resets the other three.
        // Soldier uses child 0, Healer 1, Mystic 2 and Trickster 3, so the container needs at
        // least four children in that order.
        ArrowContainer.GetChild(0).localScale = new Vector3(1.2f, 1.2f, 1);
        ArrowContainer.GetChild(1).localScale = new Vector3(1, 1, 1);
        ArrowContainer.GetChild(2).localScale = new Vector3(1, 1, 1);
        ArrowContainer.GetChild(3).localScale = new Vector3(1, 1, 1);
    }

    private void Trickster()
    {
        ArrowContainer.GetChild(0).localScale = new Vector3(1, 1, 1);
        ArrowContainer.GetChild(1).localScale = new Vector3(1, 1, 1);
        ArrowContainer.GetChild(2).localScale = new Vector3(1, 1, 1);
        ArrowContainer.GetChild(3).localScale = new Vector3(1.2f, 1.2f, 1);
    }

    private void Healer()
    {
        ArrowContainer.GetChild(0).localScale = new Vector3(1, 1, 1);
        ArrowContainer.GetChild(1).localScale = new Vector3(1.2f, 1.2f, 1);
        ArrowContainer.GetChild(2).localScale = new Vector3(1, 1, 1);
        ArrowContainer.GetChild(3).localScale = new Vector3(1, 1, 1);
    }

    private void Mystic()
    {
        ArrowContainer.GetChild(0).localScale = new Vector3(1, 1, 1);
        ArrowContainer.GetChild(1).localScale = new Vector3(1, 1, 1);
        ArrowContainer.GetChild(2).localScale = new Vector3(1.2f, 1.2f, 1);
        ArrowContainer.GetChild(3).localScale = new Vector3(1, 1, 1);
    }

    private void Opponents()
    {
        // Leaving the branch hides the arrows again.
        ArrowContainer.gameObject.SetActive(false);
    }

    private void Opponents1()
    {
    }

    private void Semi_Turn_Based()
    {
    }

    private void Semi_Turn_Based1()
    {
    }

    private void Turn()
    {
    }

    private void Turn1()
    {
    }

    private void UI1()
    {
        // These three UI steps switch the Act, Move and Skill buttons between their origin and act
        // positions. UI1 passes true and the others pass false for the same calls.
        ActionMenuScript.CurrentActionMenu.SetActStatus(UIFirstMenuStatus.MoveToOrigin, true);
        ActionMenuScript.CurrentActionMenu.SetMoveStatus(UIFirstMenuStatus.MoveToOrigin, true);
        ActionMenuScript.CurrentActionMenu.SetSkillStatus(UIFirstMenuStatus.MoveToOrigin, true);
    }

    private void UI2()
    {
        ActionMenuScript.CurrentActionMenu.SetActStatus(UIFirstMenuStatus.MoveToAct, false);
        ActionMenuScript.CurrentActionMenu.SetMoveStatus(UIFirstMenuStatus.MoveToAct, false);
        ActionMenuScript.CurrentActionMenu.SetSkillStatus(UIFirstMenuStatus.MoveToAct, false);
        // The action menu's back button is hidden from UI2 onward; nothing in this class shows it
        // again.
        ActionMenuScript.CurrentActionMenu.BackBtn.gameObject.SetActive(false);
    }

    private void UI3()
    {
        ActionMenuScript.CurrentActionMenu.SetActStatus(UIFirstMenuStatus.MoveToOrigin, false);
        ActionMenuScript.CurrentActionMenu.SetMoveStatus(UIFirstMenuStatus.MoveToOrigin, false);
        ActionMenuScript.CurrentActionMenu.SetSkillStatus(UIFirstMenuStatus.MoveToOrigin, false);
    }

    private void UI4()
    {
    }

    private void UI5()
    {
        // All four card animators are set to state 0 here and to state 2 in CharStats, and the
        // action buttons go back to origin here.
        Card1.SetInteger("UICardState", 0);
        Card2.SetInteger("UICardState", 0);
        Card3.SetInteger("UICardState", 0);
        Card4.SetInteger("UICardState", 0);

        ActionMenuScript.CurrentActionMenu.SetActStatus(UIFirstMenuStatus.MoveToOrigin, false);
        ActionMenuScript.CurrentActionMenu.SetMoveStatus(UIFirstMenuStatus.MoveToOrigin, false);
        ActionMenuScript.CurrentActionMenu.SetSkillStatus(UIFirstMenuStatus.MoveToOrigin, false);
    }

    private void CharStats()
    {
        Card1.SetInteger("UICardState", 2);
        Card2.SetInteger("UICardState", 2);
        Card3.SetInteger("UICardState", 2);
        Card4.SetInteger("UICardState", 2);

        ActionMenuScript.CurrentActionMenu.SetActStatus(UIFirstMenuStatus.MoveToAct, false);
        ActionMenuScript.CurrentActionMenu.SetMoveStatus(UIFirstMenuStatus.MoveToAct, false);
        ActionMenuScript.CurrentActionMenu.SetSkillStatus(UIFirstMenuStatus.MoveToAct, false);
    }

    private void CharStats1()
    {
        // NextCmd is shown only for T122; T123, the last step handled here, hides it again.
        NextCmd.gameObject.SetActive(true);
    }

    private void CharStats2()
    {
        NextCmd.gameObject.SetActive(false);
    }

    public override void SetAnim(int nextAnim)
    {
        base.SetAnim(nextAnim);
    }
}
