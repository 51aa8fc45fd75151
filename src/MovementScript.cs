/*
 * Walks a character across the hex grid one neighbouring hex at a time and shifts the main camera
 * by the same offsets, so the view follows. MoveToHexagon replaces any walk in progress, because
 * the MoveToCoroutine setter stops the previous coroutine first. The walk waits for the game to
 * start, then asks the game manager for a path. For each hex it sets facing, chooses walk or jump
 * motion from the floor heights, and steps on fixed updates. Afterwards it refreshes CurrentSFS
 * and calls DoAction(false). SetCharacaterBase must run first, since the walk reads CharacterB and
 * CharacterS.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DigitalRuby.Tween;
using System;

public class MovementScript : MonoBehaviour
{
    /// <summary>
    /// Shared across steps: this is cleared when a hex step begins and set once the character is
    /// within 0.05 units of that hex.
    /// </summary>
    bool isArrived = true;
    private IEnumerator _MoveToCoroutine;
    private CharacterBase CharacterB;
    private CharacterStats CharacterS;
    public IEnumerator MoveToCoroutine
    {
        get
        {
            return _MoveToCoroutine;
        }
        set
        {
            // Stopping the old walk first keeps two walks from moving the same transform at once.
            if (_MoveToCoroutine != null)
            {
                StopCoroutine(_MoveToCoroutine);
            }
            _MoveToCoroutine = value;
        }
    }
    public void SetCharacaterBase(CharacterBase CB)
    {
        CharacterB = CB;
        CharacterS = CharacterB.GetComponent<CharacterStats>();
    }
    public void MoveToHexagon(Vector2 TargetHexagon, List<Vector2> WalkingArea)
    {
        MoveToCoroutine = MoveToCo(TargetHexagon, WalkingArea);
        StartCoroutine(MoveToCoroutine);
    }
    private IEnumerator MoveToCo(Vector2 TargetHexagon, List<Vector2> WalkingArea)
    {
        while(!GameManagerScript.CurrentGameManager.IsGameStarted)
        {
            yield return new WaitForEndOfFrame();
        }
        Vector3 NewPos = new Vector3();

        // PrevPos is the start hex. It is passed to the path query as the previous position,
        // together with the Jump stat.
        Vector2 PrevPos = CharacterB.CurrentPosOnTheMatrix;

        if (TargetHexagon != CharacterB.CurrentPosOnTheMatrix)
        {
            List<Vector2> NextPosList = GameManagerScript.CurrentGameManager.GetBestNearYouHexagonList(CharacterB.CurrentPosOnTheMatrix, TargetHexagon, PrevPos, CharacterS.baseCharInfo.Jump);

            if (NextPosList.Count > 0)
            {
                // The current hex is dropped and the list is reversed, so the entries returned
                // last are walked first.
                NextPosList.Remove(CharacterB.CurrentPosOnTheMatrix);
                NextPosList.Reverse();
                SingleFloorScript SS = GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(CharacterB.CurrentPosOnTheMatrix);
                for (int i = 0; i < NextPosList.Count; i++)
                {
                    // Facing is taken from the hex being stood on toward the next hex, before the
                    // move starts.
                    CharacterB.CurrentSide = SS.GetBrotherDirRespectThisHex(NextPosList[i]);

                    NewPos = GameManagerScript.CurrentGameManager.GetTransformOfExagonFromXY(NextPosList[i]).position;
                    isArrived = false;
                    SingleFloorScript SSNextPos= GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(NextPosList[i]);

                    if (SSNextPos.HeightType == SS.HeightType)
                    {
                        // A PercHP above 30 uses Walk; 30 or below uses Limp.
                        StartCoroutine(CharacterB.CurrentAnimator.SetAnimation( CharacterS.PercHP > 30?AnimationStateType.Walk:AnimationStateType.Limp, 0));
                        while (!isArrived)
                        {
                            yield return new WaitForFixedUpdate();
                            transform.LookAt(NewPos);
                            // At 0.02 units per fixed update, a hex one unit away takes about 48
                            // steps: (1 - 0.05) / 0.02 = 47.5 before the snap at 0.05.
                            float speed = 0.02f;
                            Vector3 moveVector = Vector3.MoveTowards(transform.position, NewPos, speed);
                            // The camera is moved by the same delta the character is about to
                            // take, which keeps their offset constant.
                            Camera.main.transform.position += (moveVector - transform.position);
                            transform.position = moveVector;
                            float dis = Vector3.Distance(transform.position, NewPos);
                            if (dis < 0.05f)
                            {
                                isArrived = true;
                                transform.position = NewPos;
                            }
                        }
                    }
                    else
                    {
                        float speed = 0;
                        // A one-level height difference jumps at 0.013 units per step and a
                        // two-level difference at 0.02.
                        if (Mathf.Abs(SSNextPos.HeightType - SS.HeightType)== 1)
                        {
                            speed = 0.013f;
                        }
                        else if(Mathf.Abs(SSNextPos.HeightType - SS.HeightType) == 2)
                        {
                            speed = 0.02f;
                        }
                        StartCoroutine(CharacterB.CurrentAnimator.SetAnimation(AnimationStateType.Jump, 0));
                        // Aiming one unit above the landing point makes the path rise first. Once
                        // the character climbs above the landing height, the aim drops back to it,
                        // which gives an arc.
                        NewPos.y +=1;
                        bool isAimLowered = false;
                        while (!isArrived)
                        {
                            yield return new WaitForFixedUpdate();
                            // Looking at a point at the character's own height turns it toward the
                            // hex without tilting it during the jump.
                            transform.LookAt(new Vector3(NewPos.x, transform.position.y, NewPos.z));
                            Vector3 moveVector = Vector3.MoveTowards(transform.position, NewPos, speed);
                            Camera.main.transform.position += (moveVector - transform.position);
                            transform.position = moveVector;
                            float dis = Vector3.Distance(transform.position, NewPos);
                            if (transform.position.y > NewPos.y -1 && !isAimLowered)
                            {
                                isAimLowered = true;
                                NewPos.y -= 1;
                            }
                            // Within 0.3 units the speed becomes 0.02, so a slower one-level jump
                            // speeds up for the landing.
                            if (dis < 0.3f)
                            {
                                speed = 0.02f;
                            }
                            if (dis < 0.05f)
                            {
                                isArrived = true;
                                transform.position = NewPos;
                            }
                        }
                    }
                    // SS becomes the hex just reached, so the next facing and height comparison
                    // start from there.
                    SS= GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(NextPosList[i]);
                }
                StartCoroutine(CharacterB.CurrentAnimator.SetAnimation(CharacterS.PercHP > 30 ? AnimationStateType.Idle : AnimationStateType.Limp_Idle, 0));
            }
        }
        yield return new WaitForEndOfFrame();
        Debug.Log("walk  "+CharacterB.characterType);
        // The floor is the one the character stands on: the target's once the path is walked, its
        // own when no path was found.
        CharacterB.CurrentSFS = GameManagerScript.CurrentGameManager.GetSingleFloorScriptOfExagonFromXY(CharacterB.CurrentPosOnTheMatrix);
        // DoAction(false) runs whether or not any step was taken, including when the target is the
        // current hex.
        CharacterB.DoAction(false);
    }

    /// <summary>
    /// Tweens this object's position from currentPos to endPos over 0.5 seconds with cubic
    /// ease-out, under the key "MoveCircle". The completion callback does nothing.
    /// </summary>
    public  void movetopos(Vector3 currentPos, Vector3 endPos)
    {
        gameObject.Tween("MoveCircle", currentPos, endPos, 0.5f, TweenScaleFunctions.CubicEaseOut, (t) =>
        {
            // progress
            gameObject.transform.position = t.CurrentValue;
        },
        (t) =>
        {
        // completion
    });
    }

}
