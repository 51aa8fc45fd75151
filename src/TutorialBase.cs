/*
 * Shared driver for tutorial screens. Start records the image position, turns off UI clicks, loads
 * the texts through the virtual GetTextFromFile and schedules the first step one frame later. Next
 * and Back both call NextState, which restarts a text fade coroutine that calls ChangeText while
 * the text is faded out. Subclasses override these hooks to supply their own steps, and SetAnim
 * pushes the step number to the animator.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using System.Collections;

public class TutorialBase : MonoBehaviour
{
    public Image TutorialImage;
    public TextMeshProUGUI TutorialImageText;
    /// <summary>
    /// Set in Start from the image's anchored position; Reset moves the image back to it.
    /// </summary>
    public Vector3 TutorialImageOffsetPos;
    public Transform ArrowContainer;
    public Image LightHex;
    public CanvasGroup UICanvasGroup;
    public Animator TutorialAnim;
    public Button NextCmd;
    public Button BackCmd;

    /// <summary>
    /// The running fade coroutine, kept so that NextState can stop it before starting another and
    /// only one fade runs at a time.
    /// </summary>
    IEnumerator TextFadeOI;

    /// <summary>
    /// Seconds between fading the text out and swapping it.
    /// </summary>
    public float Delay;

    public bool IsTheFirst = true;

    [Header("Canvas")]
    public Canvas MainTutCanvas;
    public Canvas Covers;
    public Canvas UICanvas;


    public virtual void Start()
    {
        TutorialImageOffsetPos = TutorialImage.rectTransform.anchoredPosition;
        UICanvasGroup.blocksRaycasts = false;
        // The coroutine waits a frame, so GetTextFromFile below has filled the texts, and the units
        // the game manager placed have started, before the first step runs.
        StartCoroutine(StartTurorial());
        GetTextFromFile();
    }

    public void SetTheCanvas(int mC,int cC,int UIC)
    {
        UICanvas.sortingOrder = UIC ;
        Covers.sortingOrder = cC;
        MainTutCanvas.sortingOrder = mC;
    }

    void Update()
    {

    }

    public virtual void GetTextFromFile()
    {

    }

    public virtual void Next(bool AddState = true)
    {
        NextState();
    }

    public virtual void Back(bool SubState = true)
    {
        // In the base, Back does not step backwards; it re-runs NextState for the current step
        // unless a subclass overrides it.
        NextState();
    }

    public virtual void NextState()
    {
        if (TextFadeOI != null) StopCoroutine(TextFadeOI);
        TextFadeOI = TextFadeOutIn();
        StartCoroutine(TextFadeOI);
    }

    public virtual void Reset()
    {
        UICanvasGroup.interactable = false;
        TutorialImage.rectTransform.anchoredPosition = TutorialImageOffsetPos;
    }

    public virtual void ChangeText()
    {

    }

    public IEnumerator TextFadeOutIn()
    {
        // The first fade starts from empty text and fades in after half a second; later fades go
        // out, wait Delay seconds, swap the text, and then fade back in.
        if (IsTheFirst)
        {
            TutorialImageText.text = string.Empty;
            IsTheFirst = false;
            yield return new WaitForSeconds(0.5f);
            TutorialImageText.GetComponent<Animator>().SetBool("Fade", true);
            ChangeText();
        }
        else
        {
            TutorialImageText.GetComponent<Animator>().SetBool("Fade", false);
            yield return new WaitForSeconds(Delay);
            ChangeText();
            TutorialImageText.GetComponent<Animator>().SetBool("Fade", true);
        }
    }

    public IEnumerator StartTurorial()
    {
        yield return null;
        Next(false);
    }

    public virtual void SetAnim(int nextAnim)
    {
        TutorialAnim.SetInteger("TutorialState", nextAnim);
    }
}
