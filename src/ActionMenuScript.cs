/*
 * Runs the per-character action menu of a turn-based battle UI. It turns move, act, skill, back,
 * delete and end-turn button presses into calls on the selected CharacterBase and the
 * GameManagerScript singleton, and keeps the icon animators and action-number sprites in step with
 * the character's queued actions. Update polls every frame: it shows a strategy tip after 30 idle
 * seconds, forces the move icon when the moving range is zero, and shows or hides the back button
 * by whether actions are queued. The Move, Act and Skills handlers check that the game has started
 * and a character is touched, then defer the real work through Invoke to the matching WithDelay
 * method. EndActions closes the menus, calls end of turn and dissolves any shadow character, and
 * 1.8 seconds later EndActionWithDelay resets the UI and sends the queued actions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ActionMenuScript : MonoBehaviour
{
    /// <summary>
    /// Character whose actions this menu drives; ResetUI rebinds it to the game manager's currently
    /// touched character, which may be null.
    /// </summary>
    public CharacterBase Character;
    public Canvas SkillCanvas;
    public Canvas UIDecisionCanvas;
    public List<GameObject> SkillsBtnList;
    public CanvasGroup SkillContainerCanvas;
    public CanvasGroup FirstMenuContainer;
    public Button BackBtn;
    /// <summary>
    /// Cooldown overlays, one per skill slot; SkillWithDelay shifts each one vertically in
    /// proportion to the character's matching cooldown counter.
    /// </summary>
    public RectTransform Skill1CoolDown;
    public RectTransform Skill2CoolDown;
    public RectTransform Skill3CoolDown;
    public RectTransform Skill4CoolDown;
    public Animator FirstMenuAnim;
    public Animator SkillMenuAnim;
    public Animator MoveTriangleAnim;
    public Animator AttackTriangleAnim;
    public Animator SkillTriangleAnim;
    public Animator Skill1Anim;
    public Animator Skill2Anim;
    public Animator Skill3Anim;
    public Animator Skill4Anim;
    public MenuButtonScript ActAnim;
    public MenuButtonScript MoveAnim;
    public MenuButtonScript SkillAnim;
    public MenuButtonScript DoItAnim;
    /// <summary>
    /// Indexed by queued action count minus one, so index 0 is the sprite for the first queued
    /// action; the list needs an entry for every count that can be reached.
    /// </summary>
    public List<Sprite> ActionsNumebers;
    public Image MoveActionsN;
    public Image ActActionsN;
    public Image SkillsActionsN;
    /// <summary>
    /// Filled by Character.Move() in MoveWithDelay with the reachable positions returned for the
    /// character.
    /// </summary>
    public List<Vector2> MovementRange = new List<Vector2>();
    /// <summary>
    /// Assigned in Start, so when several menus exist this points to the one that started last.
    /// </summary>
    public static ActionMenuScript CurrentActionMenu;
    /// <summary>
    /// Pairs the character with the Time.time at which its menu timer started; Update compares
    /// Value with the current time for the 30-second tip, and Start and ResetUI restart it.
    /// </summary>
    public KeyValuePair<CharacterBase, float> CharTimer = new KeyValuePair<CharacterBase, float>();
    /// <summary>
    /// Latch so the strategy tip is queued only once per timer period; ResetUI clears it.
    /// </summary>
    bool isStrategy1Checked = false;


    void Start()
    {
        CurrentActionMenu = this;
        CharTimer = new KeyValuePair<CharacterBase, float>(Character, Time.time);
    }

    void Update()
    {
        // Example: with the timer started at 12.0 seconds, the tip fires on the first frame where
        // Time.time exceeds 42.0, and the latch stops it from repeating.
        if (Time.time - CharTimer.Value > 30 && !isStrategy1Checked)
        {
            isStrategy1Checked = true;
            StartCoroutine(UICanvasTipManager.Instance.AddTip(TipsType.STRATEGY1));
        }


        if (Character != null)
        {
            // A zero range sends MoveToAct with AddNum false, so only MoveAnim changes state and
            // the triangle and number sprite stay untouched; this repeats every frame while the
            // range stays zero.
            if (Character.characterStats.MovingRange == 0)
            {
                SetMoveStatus(UIFirstMenuStatus.MoveToAct, false);
            }
        }

        if (Character != null)
        {
            // The back button is shown only while the first menu is fully opaque (alpha exactly 1)
            // and actions are queued; at any other alpha these two checks leave the button as it
            // is.
            if (Character.GMaction.action.Count > 0 && FirstMenuContainer.alpha == 1)
            {
                BackBtn.gameObject.SetActive(true);
            }
        }

        if (Character != null)
        {
            if (Character.GMaction.action.Count == 0 && FirstMenuContainer.alpha == 1)
            {
                BackBtn.gameObject.SetActive(false);
            }
        }

        // Runs last in the frame, so outside scenes whose name contains "Tutorial" a missing
        // touched character hides the back button whatever the earlier checks did.
        if (GameManagerScript.CurrentGameManager.currentTouchedCharacter == null)
        {
            if (!SceneManager.GetActiveScene().name.Contains("Tutorial"))
            {
                BackBtn.gameObject.SetActive(false);
            }
        }
    }

    #region MenuCallsAndFunctions
    /// <summary>
    /// Button entry point for moving; the work is deferred 0.01 seconds through Invoke by method
    /// name, so renaming MoveWithDelay would make this call silently find no method.
    /// </summary>
    public void Move()
    {
        if (GameManagerScript.CurrentGameManager.IsGameStarted && GameManagerScript.CurrentGameManager.currentTouchedCharacter != null)
        {
            StartCoroutine(UICanvasTipManager.Instance.AddTip(TipsType.MOVE));
            Utils.WriteLog("User Move", Color.yellow);
            Invoke("MoveWithDelay", .01f);
        }

    }
    public void MoveWithDelay()
    {
        // Doit is the mode EndActionWithDelay sets after a turn is sent, so a deferred call that
        // arrives after that point does nothing.
        if (Character != null && GameManagerScript.CurrentGameManager.charUIMode != CharUIMode.Doit)
        {

            InfoCanvasScript.CurrentInfoCanvas.SkillInfoFadeOut();
            // Returns each icon to idle only if no queued action of its kind exists, so icons for
            // already queued actions keep their marker.
            ResetClickedIcons(true, true, true);

            Utils.WriteLog("ActionMenuScript Move", Color.yellow);

            // The returned range is stored here, and the move icon is marked as pressed
            // afterwards.
            MovementRange = Character.Move();
            SetMoveStatus(UIFirstMenuStatus.Pressed);
        }
    }

    /// <summary>
    /// Fades in the description only when the info canvas is not already bound to this character,
    /// so repeated calls do not restart the fade.
    /// </summary>
    public void FadeinOutInfo()
    {
        if (Character != InfoCanvasScript.CurrentInfoCanvas.characterBase)
        {
            InfoCanvasScript.CurrentInfoCanvas.CharDesFadeIn(Character);
        }
    }

    /// <summary>
    /// this coroutine is for displaying the chatacter info
    /// </summary>
    public IEnumerator FadeinInfoPanel(CharacterBase Cb)
    {
        // Realtime wait, so the 0.3-second delay does not depend on Time.timeScale.
        yield return new WaitForSecondsRealtime(.3f);
        InfoCanvasScript.CurrentInfoCanvas.SelectedCharFadein(Cb);
    }

    /// <summary>
    /// Same guards as Move; Invoke with a zero delay still runs ActWithDelay later from Unity's
    /// invoke scheduling rather than inside this call.
    /// </summary>
    public void Act()
    {
        if (GameManagerScript.CurrentGameManager.IsGameStarted && GameManagerScript.CurrentGameManager.currentTouchedCharacter != null)
        {
            StartCoroutine(UICanvasTipManager.Instance.AddTip(TipsType.ATTACK));
            Utils.WriteLog("User Act", Color.yellow);
            Invoke("ActWithDelay", 0);
        }

    }
    public void ActWithDelay()
    {
        if (Character != null && GameManagerScript.CurrentGameManager.charUIMode != CharUIMode.Doit)
        {
            InfoCanvasScript.CurrentInfoCanvas.SkillInfoFadeOut();
            ResetClickedIcons(true, true, true);

            Utils.WriteLog("ActionMenuScript Act", Color.yellow);
            // The second argument is true only when the character's MagicDistance is positive.
            InfoCanvasScript.CurrentInfoCanvas.SelectedActFadein(Character, Character.characterStats.MagicDistance > 0 ? true : false);

            Character.Act();
            SetActStatus(UIFirstMenuStatus.Pressed);
        }
    }

    /// <summary>
    /// Highlights the first skill slot, queues the skills tip and resets unqueued icons before
    /// deferring the menu swap to SkillWithDelay.
    /// </summary>
    public void Skills()
    {
        if (GameManagerScript.CurrentGameManager.IsGameStarted && GameManagerScript.CurrentGameManager.currentTouchedCharacter != null)
        {
            SetSkillsAnim(true, false, false, false);

            StartCoroutine(UICanvasTipManager.Instance.AddTip(TipsType.SKILLS));

            ResetClickedIcons(true, true, true);
            Utils.WriteLog("User Skill", Color.yellow);

            Invoke("SkillWithDelay", .01f);
        }
    }

    /// <summary>
    /// Each flag sends its icon back to idle only when Character.GMaction.action has no entry of
    /// that kind: Attack1 or Attack2 for attack, Walk for move, and Skill1 to Skill4 for skill.
    /// With the default arguments it does nothing, and it reads Character, so Character must be
    /// set.
    /// </summary>
    public void ResetClickedIcons(bool attack = false, bool move = false, bool skill = false)
    {
        if (attack)
        {
            if (Character.GMaction.action.Where(r => r.CharState == CharacterStateType.Attack1 || r.CharState == CharacterStateType.Attack2).ToList().Count == 0)
            {
                SetActStatus(UIFirstMenuStatus.idle);
            }
        }

        if (move)
        {
            if (Character.GMaction.action.Where(r => r.CharState == CharacterStateType.Walk).ToList().Count == 0)
            {
                SetMoveStatus(UIFirstMenuStatus.idle);
            }
        }

        if (skill)
        {
            if (Character.GMaction.action.Where(r => r.CharState == CharacterStateType.Skill1 || r.CharState == CharacterStateType.Skill2 || r.CharState == CharacterStateType.Skill3 || r.CharState == CharacterStateType.Skill4).ToList().Count == 0)
            {
                SetSkillStatus(UIFirstMenuStatus.idle);
            }
        }
    }

    /// <summary>
    /// Switches the game manager into Skill mode, swaps the first menu out and the skill menu in
    /// through the InOut animator bools, then rebuilds the skill buttons from Character.SkillsList.
    /// </summary>
    public void SkillWithDelay()
    {
        if (Character != null && GameManagerScript.CurrentGameManager.charUIMode != CharUIMode.Doit)
        {
            InfoCanvasScript.CurrentInfoCanvas.CharDesFadeOut();
            StartCoroutine(UICanvasTipManager.Instance.AddTip(TipsType.SKILLSCOOLDOWN));

            SetSkillStatus(UIFirstMenuStatus.Pressed);
            GameManagerScript.CurrentGameManager.charUIMode = CharUIMode.Skill;

            Utils.WriteLog("ActionMenuScript Skill", Color.yellow);
            GameManagerScript.CurrentGameManager.SetHexToOffsetColor();

            // Reorders the skill container among its siblings before the animation;
            // FirstMenuContainer is moved to index 0 at the end of this method in the same way.
            SkillContainerCanvas.transform.SetSiblingIndex(0);

            FirstMenuAnim.SetBool("InOut", true);
            SkillMenuAnim.SetBool("InOut", false);

            // btnNum is the slot being filled. Every button is hidden and made non-interactable
            // first, so slots past the character's skill count stay hidden.
            int btnNum = 0;
            foreach (GameObject item in SkillsBtnList)
            {
                item.SetActive(false);
                item.GetComponent<Button>().interactable = false;
            }
            foreach (SkillsType skillsType in Character.SkillsList)
            {
                // Overlay offset is the overlay height divided by the skill's SkillCoolDown, times
                // the character's counter. Example: height 100, SkillCoolDown 4 and counter 2 give
                // y = 50, and counter 4 gives y = 100. The skill is looked up by SkillName equal
                // to the enum's ToString, and First throws if no entry matches.
                if (Character.SkillsList.Count == 1)
                {
                    Skill1CoolDown.anchoredPosition = new Vector2(0, Skill1CoolDown.rect.size.y / SkillContainer.Instance.ListOfSkills.Where(r => r.SkillName == Character.SkillsList[0].ToString()).First().SkillCoolDown * (Character.Skill1CoolDown));
                }
                else if (Character.SkillsList.Count == 2)
                {
                    Skill1CoolDown.anchoredPosition = new Vector2(0, Skill1CoolDown.rect.size.y / SkillContainer.Instance.ListOfSkills.Where(r => r.SkillName == Character.SkillsList[0].ToString()).First().SkillCoolDown * (Character.Skill1CoolDown));
                    Skill2CoolDown.anchoredPosition = new Vector2(0, Skill2CoolDown.rect.size.y / SkillContainer.Instance.ListOfSkills.Where(r => r.SkillName == Character.SkillsList[1].ToString()).First().SkillCoolDown * (Character.Skill2CoolDown));
                }
                else if (Character.SkillsList.Count == 3)
                {
                    Skill1CoolDown.anchoredPosition = new Vector2(0, Skill1CoolDown.rect.size.y / SkillContainer.Instance.ListOfSkills.Where(r => r.SkillName == Character.SkillsList[0].ToString()).First().SkillCoolDown * (Character.Skill1CoolDown));
                    Skill2CoolDown.anchoredPosition = new Vector2(0, Skill2CoolDown.rect.size.y / SkillContainer.Instance.ListOfSkills.Where(r => r.SkillName == Character.SkillsList[1].ToString()).First().SkillCoolDown * (Character.Skill2CoolDown));
                    Skill3CoolDown.anchoredPosition = new Vector2(0, Skill3CoolDown.rect.size.y / SkillContainer.Instance.ListOfSkills.Where(r => r.SkillName == Character.SkillsList[2].ToString()).First().SkillCoolDown * (Character.Skill3CoolDown));
                }
                else if (Character.SkillsList.Count == 4)
                {
                    Skill1CoolDown.anchoredPosition = new Vector2(0, Skill1CoolDown.rect.size.y / SkillContainer.Instance.ListOfSkills.Where(r => r.SkillName == Character.SkillsList[0].ToString()).First().SkillCoolDown * (Character.Skill1CoolDown));
                    Skill2CoolDown.anchoredPosition = new Vector2(0, Skill2CoolDown.rect.size.y / SkillContainer.Instance.ListOfSkills.Where(r => r.SkillName == Character.SkillsList[1].ToString()).First().SkillCoolDown * (Character.Skill2CoolDown));
                    Skill3CoolDown.anchoredPosition = new Vector2(0, Skill3CoolDown.rect.size.y / SkillContainer.Instance.ListOfSkills.Where(r => r.SkillName == Character.SkillsList[2].ToString()).First().SkillCoolDown * (Character.Skill3CoolDown));
                    Skill4CoolDown.anchoredPosition = new Vector2(0, Skill4CoolDown.rect.size.y / SkillContainer.Instance.ListOfSkills.Where(r => r.SkillName == Character.SkillsList[3].ToString()).First().SkillCoolDown * (Character.Skill4CoolDown));
                }

                // Slot button is shown with the skill's icon and is interactable only when the
                // matching counter has reached the skill's SkillCoolDown; for example, counter 3
                // against a cooldown of 4 leaves it disabled.
                if (btnNum == 0)
                {
                    SkillsBtnList[btnNum].SetActive(true);
                    SkillsBtnList[btnNum].GetComponent<Image>().sprite = SkillIconsListClass.Instance.GetIconFromSkillType(skillsType);

                    if (Character.Skill1CoolDown < SkillContainer.Instance.ListOfSkills.Where(r => r.SkillName == Character.SkillsList[0].ToString()).First().SkillCoolDown)
                    {
                        SkillsBtnList[btnNum].GetComponent<Button>().interactable = false;
                    }
                    else
                    {
                        SkillsBtnList[btnNum].GetComponent<Button>().interactable = true;
                    }
                }
                else if (btnNum == 1)
                {
                    SkillsBtnList[btnNum].SetActive(true);
                    SkillsBtnList[btnNum].GetComponent<Image>().sprite = SkillIconsListClass.Instance.GetIconFromSkillType(skillsType);

                    if (Character.Skill2CoolDown < SkillContainer.Instance.ListOfSkills.Where(r => r.SkillName == Character.SkillsList[1].ToString()).First().SkillCoolDown)
                    {
                        SkillsBtnList[btnNum].GetComponent<Button>().interactable = false;
                    }
                    else
                    {
                        SkillsBtnList[btnNum].GetComponent<Button>().interactable = true;
                    }
                }
                else if (btnNum == 2)
                {
                    SkillsBtnList[btnNum].SetActive(true);
                    SkillsBtnList[btnNum].GetComponent<Image>().sprite = SkillIconsListClass.Instance.GetIconFromSkillType(skillsType);

                    if (Character.Skill3CoolDown < SkillContainer.Instance.ListOfSkills.Where(r => r.SkillName == Character.SkillsList[2].ToString()).First().SkillCoolDown)
                    {
                        SkillsBtnList[btnNum].GetComponent<Button>().interactable = false;
                    }
                    else
                    {
                        SkillsBtnList[btnNum].GetComponent<Button>().interactable = true;
                    }

                }
                else if (btnNum == 3)
                {
                    SkillsBtnList[btnNum].SetActive(true);
                    SkillsBtnList[btnNum].GetComponent<Image>().sprite = SkillIconsListClass.Instance.GetIconFromSkillType(skillsType);
                    if (Character.Skill4CoolDown < SkillContainer.Instance.ListOfSkills.Where(r => r.SkillName == Character.SkillsList[3].ToString()).First().SkillCoolDown)
                    {
                        SkillsBtnList[btnNum].GetComponent<Button>().interactable = false;
                    }
                    else
                    {
                        SkillsBtnList[btnNum].GetComponent<Button>().interactable = true;
                    }
                }

                btnNum++;
            }

            FirstMenuContainer.transform.SetSiblingIndex(0);
        }
    }

    /// <summary>
    /// Forwards to the character, shows info for SkillsList[0] and highlights slot 1; Skill2 to
    /// Skill4 follow the same pattern with indices 1 to 3, so each needs that many skills in the
    /// list.
    /// </summary>
    public void Skill1()
    {
        Utils.WriteLog("ActionMenuScript Skill1", Color.yellow);
        Character.Skill1();
        InfoCanvasScript.CurrentInfoCanvas.SkillInfoFadeIn(Character.SkillsList[0]);
        SetSkillsAnim(true,false,false,false);
    }
    public void Skill2()
    {
        Utils.WriteLog("ActionMenuScript Skill2", Color.yellow);
        Character.Skill2();
        InfoCanvasScript.CurrentInfoCanvas.SkillInfoFadeIn(Character.SkillsList[1]);
        SetSkillsAnim(false, true, false, false);
    }
    public void Skill3()
    {
        Utils.WriteLog("ActionMenuScript Skill3", Color.yellow);
        Character.Skill3();
        InfoCanvasScript.CurrentInfoCanvas.SkillInfoFadeIn(Character.SkillsList[2]);
        SetSkillsAnim(false, false, true, false);
    }
    public void Skill4()
    {
        Utils.WriteLog("ActionMenuScript Skill4", Color.yellow);
        Character.Skill4();
        InfoCanvasScript.CurrentInfoCanvas.SkillInfoFadeIn(Character.SkillsList[3]);
        SetSkillsAnim(false, false, false, true);
    }

    /// <summary>
    /// Writes 1 to UIStatus for the highlighted slot and 0 for the others; passing all false clears
    /// every highlight, as EndActions does.
    /// </summary>
    public void SetSkillsAnim(bool skill1,bool skill2,bool skill3,bool skill4)
    {
        Skill1Anim.SetInteger("UIStatus", skill1?1:0);
        Skill2Anim.SetInteger("UIStatus", skill2?1:0);
        Skill3Anim.SetInteger("UIStatus", skill3?1:0);
        Skill4Anim.SetInteger("UIStatus", skill4?1:0);
    }

    /// <summary>
    /// Reverses the InOut bools that SkillWithDelay set, bringing the first menu back in and the
    /// skill menu out.
    /// </summary>
    public void BackFromSkillsToFirstMenu()
    {
        FirstMenuContainer.transform.SetSiblingIndex(0);
        FirstMenuAnim.SetBool("InOut", false);
        SkillMenuAnim.SetBool("InOut", true);
        SkillContainerCanvas.transform.SetSiblingIndex(0);
    }

    /// <summary>
    /// Only the skill icon is reset here, since leaving the skill menu does not affect queued move
    /// or attack actions.
    /// </summary>
    public void Back()
    {
        if (GameManagerScript.CurrentGameManager.currentTouchedCharacter != null)
        {
            ResetClickedIcons(false, false, true);
            GameManagerScript.CurrentGameManager.SetHexToOffsetColor();

            BackFromSkillsToFirstMenu();            
        }

    }


    /// <summary>
    /// Acts only when the touched character has queued actions. The game manager's DeleteLastAction
    /// returns the mode of the removed action, which decides which icon goes back to its origin,
    /// and the camera then returns to the shadow character if there is one, otherwise to Character.
    /// </summary>
    public void DeleteLastAction()
    {
        if (GameManagerScript.CurrentGameManager.currentTouchedCharacter.GMaction.action.Count > 0)
        {
            GameManagerScript.CurrentGameManager.SetHexToOffsetColor();
            ResetClickedIcons(true, true, true);

            Utils.WriteLog("ActionMenuScript Delete Last Action", Color.yellow);

            // Mode is cleared before the deletion, so no move, act or skill selection stays active
            // afterwards.
            GameManagerScript.CurrentGameManager.charUIMode = CharUIMode.None;

            switch (GameManagerScript.CurrentGameManager.DeleteLastAction())
            {
                case CharUIMode.Move:
                    Utils.WriteLog("ActionMenuScript Delete Last Action Move", Color.yellow);
                    SetMoveStatus(UIFirstMenuStatus.MoveToOrigin);
                    break;
                case CharUIMode.Act:
                    Utils.WriteLog("ActionMenuScript Delete Last Action Act", Color.yellow);
                    SetActStatus(UIFirstMenuStatus.MoveToOrigin);
                    break;
                case CharUIMode.Skill1:

                    Utils.WriteLog("ActionMenuScript Delete Last Action S1", Color.yellow);
                    SetSkillStatus(UIFirstMenuStatus.MoveToOrigin);

                    break;
                case CharUIMode.Skill2:

                    Utils.WriteLog("ActionMenuScript Delete Last Action S2", Color.yellow);
                    SetSkillStatus(UIFirstMenuStatus.MoveToOrigin);
                    // For a removed Skill2 action, Trick is also called on the touched character
                    // in addition to the icon reset.
                    GameManagerScript.CurrentGameManager.currentTouchedCharacter.Trick();

                    break;
                case CharUIMode.Skill3:

                    Utils.WriteLog("ActionMenuScript Delete Last Action S3", Color.yellow);
                    SetSkillStatus(UIFirstMenuStatus.MoveToOrigin);

                    break;
                case CharUIMode.Skill4:

                    Utils.WriteLog("ActionMenuScript Delete Last Action S4", Color.yellow);
                    SetSkillStatus(UIFirstMenuStatus.MoveToOrigin);

                    break;
            }

            if (GameManagerScript.CurrentGameManager.CurrentCharShadow!=null)
            {
                StartCoroutine(MoveBAckCamera(GameManagerScript.CurrentGameManager.CurrentCharShadow.GetComponent<CharacterBase>()));
            }
            else
            {
                StartCoroutine(MoveBAckCamera(Character));// camera back to character
            }
        }
   

        // Checked even when nothing was deleted; an empty queue resets the whole menu through
        // ResetUI.
        if (GameManagerScript.CurrentGameManager.currentTouchedCharacter.GMaction.action.Count == 0)
        {
            // reset all btn status
            Utils.WriteLog("ActionMenuScript Action to none", Color.yellow);
            ResetUI();
        }


    }

    /// <summary>
    /// Polls once per frame until the static CameraIsMoving flag clears, so SetCamera(0) does not
    /// start while the camera is still moving.
    /// </summary>
    IEnumerator MoveBAckCamera(CharacterBase cB)
    {
        while (CameraBScript.CameraIsMoving)
        {
            yield return new WaitForEndOfFrame();
        }
        cB.SetCamera(0);
    }

    /// <summary>
    /// Rebinds Character to the touched character, restarts the tip timer and latch, and sends
    /// every first-menu icon back to its origin, with DoIt set to NotActive.
    /// </summary>
    public void ResetUI()
    {
        Character = GameManagerScript.CurrentGameManager.currentTouchedCharacter;
        isStrategy1Checked = false;
        CharTimer = new KeyValuePair<CharacterBase, float>(Character, Time.time);
        //reset all My Action btn to Origin pos.
        SetActStatus(UIFirstMenuStatus.MoveToOrigin);
        SetMoveStatus(UIFirstMenuStatus.MoveToOrigin);
        SetDoItStatus(UIActMenuStatus.NotActive);
        SetSkillStatus(UIFirstMenuStatus.MoveToOrigin);
    }

    /// <summary>
    /// Ends the player's turn: closes the menus and skill info, points the camera at the
    /// character's third fixed position, and asks the game manager for end of turn.
    /// </summary>
    public void EndActions()
    {
        FirstMenuAnim.SetBool("InOut", false);
        SkillMenuAnim.SetBool("InOut", true);
        InfoCanvasScript.CurrentInfoCanvas.SkillInfoFadeOut();

        //go back to idle position
        Camera.main.GetComponent<CameraBScript>().FollowChar(Character.CameraFixedPosList[2], Character.transform, new Vector3(0, 0, 0));

        //call end of turn from gm
        GameManagerScript.CurrentGameManager.CallEneOfTurn();

        // InOut was set to false earlier in this call, so after this method the first-menu
        // animator holds true.
        FirstMenuAnim.SetBool("InOut", true);

        GameManagerScript.CurrentGameManager.SetHexToOffsetColor();

        SetSkillsAnim(false,false,false,false);

        if (GameManagerScript.CurrentGameManager.CurrentCharShadow!=null)
        {
            var ShadowChar = GameManagerScript.CurrentGameManager.CurrentCharShadow.GetComponent<CharacterBase>();
            // A running dissolve is stopped before a new one starts so that two do not run at
            // once; the new coroutine is stored in DissolvenceCo and runs on this menu. The shadow
            // reference is cleared whether or not it was a shadow.
            if (ShadowChar.AmIAShadow)
            {
                if (ShadowChar.DissolvenceCo != null)
                {
                    StopCoroutine(ShadowChar.DissolvenceCo);
                }
                ShadowChar.DissolvenceCo = ShadowChar.DissolveAppear(false);
                StartCoroutine(ShadowChar.DissolvenceCo);
            }
            GameManagerScript.CurrentGameManager.CurrentCharShadow = null;
        }

        // The 1.8-second delay gives the end-of-turn camera and dissolve time to play before the
        // UI resets and the actions are sent.
        Invoke("EndActionWithDelay", 1.8f);

    }
    /// <summary>
    /// Does nothing if no character is touched. ResetUI runs before SendActionToGMWithDelay, so the
    /// actions sent belong to the character touched at that moment. ResetGameManager is called only
    /// if that character is still the touched one after EndTurn and DoAction have run.
    /// </summary>
    public void EndActionWithDelay()
    {
        if (GameManagerScript.CurrentGameManager.currentTouchedCharacter != null)
        {
            Utils.WriteLog("ActionMenuScript EndActions", Color.yellow);
            InfoCanvasScript.CurrentInfoCanvas.CharDesFadeOut();

            ResetUI();

            CharacterTimerScript.CurrentTimer.StopCountDown();

            SendActionToGMWithDelay();

            GameManagerScript.CurrentGameManager.charUIMode = CharUIMode.Doit;
            GameManagerScript.CurrentGameManager.SetHexToOffsetColor();

            if (GameManagerScript.CurrentGameManager.currentTouchedCharacter == Character)
            {
                GameManagerScript.CurrentGameManager.ResetGameManager();
            }
        }
    }

    /// <summary>
    /// Calls EndTurn and then DoAction(false) on the menu's current character, in that order.
    /// </summary>
    public void SendActionToGMWithDelay()
    {
        Utils.WriteLog("ActionMenuScript Set DoAction to " + Character.characterType, Color.yellow);
        var CurrentChar = this.Character; //this gameobject belong to char

        CurrentChar.EndTurn();
        CurrentChar.DoAction(false);
    }

    /// <summary>
    /// Shows the skill canvas and dims the decision canvas to half alpha; BackToDecision undoes
    /// both.
    /// </summary>
    public void ShowSkills()
    {
        SkillCanvas.gameObject.SetActive(true);
        UIDecisionCanvas.GetComponent<CanvasGroup>().alpha = 0.5f;
    }
    public void BackToDecision()
    {
        SkillCanvas.gameObject.SetActive(false);
        UIDecisionCanvas.GetComponent<CanvasGroup>().alpha = 1f;
    }
    #endregion

    #region IconActions
    /// <summary>
    /// MoveToAct with AddNum raises the triangle and shows the number sprite for
    /// Character.GMaction._action's count minus one; for example, 2 queued actions select index 1.
    /// MoveToOrigin hides both. Any other status only reaches MoveAnim, and every call ends by
    /// passing the status on.
    /// </summary>
    public void SetMoveStatus(UIFirstMenuStatus status, bool AddNum = true)
    {
        if (status == UIFirstMenuStatus.MoveToAct)
        {
            if (AddNum)
            {
                MoveTriangleAnim.SetBool("State", true);
                MoveActionsN.enabled = true;
                MoveActionsN.sprite = ActionsNumebers[Character.GMaction._action.Count - 1];
            }
        }
        else if (status == UIFirstMenuStatus.MoveToOrigin)
        {
            MoveTriangleAnim.SetBool("State", false);
            MoveActionsN.enabled = false;
        }


        MoveAnim.SetNewState(status);
    }

    /// <summary>
    /// Same rules as SetMoveStatus, applied to the attack triangle, attack number image and
    /// ActAnim.
    /// </summary>
    public void SetActStatus(UIFirstMenuStatus status, bool AddNum = true)
    {
        if (status == UIFirstMenuStatus.MoveToAct)
        {
            if (AddNum)
            {
                AttackTriangleAnim.SetBool("State", true);
                ActActionsN.enabled = true;
                ActActionsN.sprite = ActionsNumebers[Character.GMaction._action.Count - 1];
            }

        }
        else if (status == UIFirstMenuStatus.MoveToOrigin)
        {
            AttackTriangleAnim.SetBool("State", false);
            ActActionsN.enabled = false;
        }

        ActAnim.SetNewState(status);
    }
    /// <summary>
    /// Same rules as SetMoveStatus, applied to the skill triangle, skill number image and
    /// SkillAnim.
    /// </summary>
    public void SetSkillStatus(UIFirstMenuStatus status, bool AddNum = true)
    {
        if (status == UIFirstMenuStatus.MoveToAct)
        {
            if (AddNum)
            {
                SkillTriangleAnim.SetBool("State", true);
                SkillsActionsN.enabled = true;
                SkillsActionsN.sprite = ActionsNumebers[Character.GMaction._action.Count - 1];
            }

        }
        else if (status == UIFirstMenuStatus.MoveToOrigin)
        {
            SkillTriangleAnim.SetBool("State", false);
            SkillsActionsN.enabled = false;
        }

        SkillAnim.SetNewState(status);
    }

    /// <summary>
    /// Passes the status straight to DoItAnim; no triangle or number sprite is involved.
    /// </summary>
    public void SetDoItStatus(UIActMenuStatus status, bool AddNum = true)
    {
        DoItAnim.SetNewState(status);
    }

    #endregion

}
