/*
 * Moves the camera with DigitalRuby tweens. Start nudges the first position by screen aspect,
 * SetCamPosition switches between the game view and a top-down selection view for each area, and
 * the other public methods glide the camera to battle or base positions. All methods share the
 * tween keys "MoveCircle" and "RotateCircle". The static CameraIsMoving flag reports whether a
 * position tween is running, and each battle or base move first calls SetCamPosition with Game.
 */
using DigitalRuby.Tween;
using UnityEngine;

public class CameraBScript : MonoBehaviour
{
    public delegate void CameraPosUpdate(CamPositionType Pos, int areaOfView);
    /// <summary>
    /// Updates caracters behavoiur relating to camera position
    /// </summary>
    public event CameraPosUpdate CameraPosUpdateEvent;

    public static CharacterCameraState CameraPosState = CharacterCameraState.ChooseHex;
    
    public bool CustomCam = false;
    public Transform T;
    public Vector3 GamePos;
    public Vector3 GameRot;
    public float SpeedToSelect;
    public float SpeedToBattle;
    public float SpeedToMove;
    public CamPositionType CamPosition = CamPositionType.Game;
    
    public Transform BaseTransform;
    public Transform LookAtPointOnBase;
    
    public float speed = 5;
    
    public int AreaOfView = 0;
    public float Test = 2;
    
    /// <summary>
    /// Static, so every instance shares it: each update of any position tween sets it true and each
    /// position tween's completion sets it false; rotation tweens never touch it.
    /// </summary>
    public static bool CameraIsMoving = false;
    
    void Start()
    {
        int PSizeY = Screen.height;
        int PSizeX = Screen.width;
     
        // Camera position for 1920x1080. Anything below that may have not enough height to view whole field.
        float OrginalWindowSizeY = PSizeY / 1920.00f * 100;
        float OrginalWindowSizeX = PSizeX / 1080.00f * 100;
        
        // Height over width, rounded to two decimals through a string round-trip so the thresholds
        // below compare values like 1.78 rather than 1.7777.
        float ScreenRatio = (float) PSizeY / PSizeX;
        
        float.TryParse(ScreenRatio.ToString("0.00"),out var RoundedRatio);
        // Rounded ratios from 1.75 to 1.8 match neither branch and leave the position as placed; a
        // 1080x1920 screen gives 100 for both percentages and a ratio of 1.78, so nothing moves.
        if (RoundedRatio > 1.8)
        {
            float yPosf = OrginalWindowSizeY - 100;
            float xPosf = OrginalWindowSizeX - 100;
             
            // Shifts y by the height percentage above 100 plus the raw ratio, and z by the width
            // percentage above 100; at 1080x2400 with y at 20, yPosf is 25 and xPosf 0, so y rises
            // by 5 + 2.22 and z stays.
            float YPos = transform.position.y / 100 * yPosf + ScreenRatio;
            float ZPos = transform.position.z / 100 * xPosf; 
         
            transform.position += new Vector3(0, YPos, ZPos);
        }
        else if(RoundedRatio< 1.75)
        {
            float yPosf = OrginalWindowSizeY - 100;
            float xPosf = OrginalWindowSizeX - 100;
             
            // Same shift as the branch above, but using half the height percentage and a third of
            // the width percentage.
            float YPos = transform.position.y / 100 * yPosf / 2 + ScreenRatio;
            float ZPos = transform.position.z / 100 * (xPosf / 3);
         
            transform.position += new Vector3(0, YPos, ZPos);
        }
   
       GamePos = transform.position;
       GameRot = transform.eulerAngles;
    }
    
    void Update()
    {
  
    }

    public void SetCamPosition(CamPositionType Pos, Vector3 TargetPos, int Area)
    {
        // Handlers run before CamPosition is updated, so they can still read the previous value
        // from this component.
        CameraPosUpdateEvent?.Invoke(Pos,Area);
        
        CamPosition = Pos;
       
        Vector3 tgt = new Vector3();
        switch (Pos)
        {
            case CamPositionType.Game:
                GameManagerScript.CurrentGameManager.SetCharsVisible();
                break;
            case CamPositionType.PosSelection:
                GameManagerScript.CurrentGameManager.SetCharsInvisible();
                AreaOfView = Area;
                int PSizeY = Screen.height;
                int PSizeX = Screen.width;

                float ScreenRatio = PSizeY / (float)PSizeX;
                float.TryParse(ScreenRatio.ToString("0.00"), out var RoundedRatio);
                
                // Rounded ratios from 1.65 to 1.7 match neither branch, so characters are hidden
                // and AreaOfView is stored but the camera does not move.
                if (RoundedRatio > 1.7)
                {
                    // Correction is 1 at exactly 16:9 and grows with taller screens; a ratio of
                    // 2.0 gives correction of about 1.22, so area 0 sits at height 14.7.
                    float correction = 1 + (ScreenRatio - (16.0f / 9.0f));
                    // Area 1 is lowest, then area 2, then any value other than 0 to 2 at 11, with
                    // area 0 highest at 12; each height is scaled by the correction.
                    float yPos= Area == 0 ? 12 * correction : Area == 1 ? 5 * correction : Area == 2 ? 9 * correction : 11 * correction;
                    // Area 0 always goes to a fixed point and ignores TargetPos; other areas keep
                    // TargetPos's x and z and take only the new height.
                    tgt = Area == 0 ? new Vector3(-340, yPos, 2.2f) : new Vector3(TargetPos.x, yPos, TargetPos.z);
                    if (CamPosition == CamPositionType.PosSelection)
                        MoveToPos(transform.position, tgt, transform.rotation.eulerAngles.x, 90);
                    else
                        MoveToPos(TargetPos, tgt, transform.rotation.eulerAngles.x, 90);
                }
                else if(RoundedRatio < 1.65)
                {
                    float correction = 1 + (ScreenRatio - (16.0f / 9.0f));
                    // Here the correction falls below 1; a ratio of 1.6 gives about 0.82, so area
                    // 1 sits at 20 × 0.82 ≈ 16.4.
                    float yPos = Area == 0 ? 35 * correction : Area == 1 ? 20 * correction : Area == 2 ? 25 * correction : 30 * correction;
                    tgt = Area == 0 ? new Vector3(-340, yPos, 2.2f) : new Vector3(TargetPos.x, yPos, TargetPos.z);

                    if (CamPosition == CamPositionType.PosSelection)
                        MoveToPos(transform.position, tgt, transform.rotation.eulerAngles.x, 90);
                    else
                        MoveToPos(TargetPos, tgt, transform.rotation.eulerAngles.x, 90);
                }

                break;

            default:
                break;
        }
    }
    
    
    /// <summary>
    /// Moves vector to end position and also rotate the angle how we want
    /// </summary>
    public void MoveToPos(Vector3 currentPos, Vector3 endPos, float startAngle, float endAngle)
    {
       
        gameObject.Tween("MoveCircle", currentPos, endPos, 0.5f, TweenScaleFunctions.CubicEaseOut,
            (t) =>
            {
                CameraIsMoving = true;
                gameObject.transform.position = t.CurrentValue;
            }, t =>
            {
                CameraIsMoving = false;
                
            });
        
        gameObject.Tween("RotateCircle", startAngle, endAngle, 0.5f, TweenScaleFunctions.CubicEaseOut,
            (t) =>
            {
              
                 // Resetting to identity before each Rotate makes the angle absolute: the result
                 // is the tween's current angle about the main camera's right vector, and any yaw
                 // or roll the camera had is discarded.
                 transform.rotation = Quaternion.identity;
           
                    transform.Rotate(Camera.main.transform.right, t.CurrentValue);
            },
            (t) =>
            {
            });
    }

    /// <summary>
    /// Moves from inspector position to battle position. 
    /// </summary>
    public void MoveToPos(Vector3 endPos, Vector3 lookAt,Vector3 finalCamPos)
    {
        int counter = 0;
        // Switches to the game view first, which raises CameraPosUpdateEvent with area 0 and makes
        // the characters visible before the move starts.
        SetCamPosition(CamPositionType.Game,transform.position,0);
        gameObject.Tween("MoveCircle", transform.position, endPos, 1.5f, TweenScaleFunctions.CubicEaseOut,
            (t) =>
            {
                  counter++;
                CameraIsMoving = true;
                gameObject.transform.position = t.CurrentValue;
            
                // The sentinel (-1,-1,-1) means no final angles: the camera turns toward lookAt
                // during the move, closing a fraction speed × deltaTime of the gap each frame
                // (about 0.08 at speed 5 and 60 fps) rather than snapping.
                if (finalCamPos == new Vector3(-1, -1, -1))
                {
                    Quaternion rot = Quaternion.LookRotation(lookAt - transform.position);
                    transform.rotation = Quaternion.Slerp(transform.rotation, rot, speed * Time.deltaTime);
                }
               
            }, t => CameraIsMoving = false);
        
        //If you want to allow to rotate camera in proper angles after moving
        if (finalCamPos != new Vector3(-1, -1, -1))
        {
          
            // A target yaw of 0 becomes 360 when the current yaw is 180 or more, so the tween runs
            // upward instead of sweeping back through 0.
            if (transform.eulerAngles.y >= 180 && finalCamPos.y == 0)
            {
                finalCamPos.y = 360;
            }
            
            //Rotation for battle view.
            gameObject.Tween("RotateCircle", transform.eulerAngles.y, finalCamPos.y, 1.5f, TweenScaleFunctions.CubicEaseOut,
                (t) =>
                {

                    // finalCamPos is read as angles: each step recomputes pitch to face lookAt
                    // from the moving position, yaw follows the tween toward finalCamPos.y, and
                    // finalCamPos.z sets the roll.
                    Vector3 newAngles = new Vector3(Quaternion.LookRotation(lookAt - transform.position).eulerAngles.x,t.CurrentValue,finalCamPos.z);
                    
                    Quaternion rot = Quaternion.Euler(newAngles);
                    transform.rotation = Quaternion.Slerp(transform.rotation, rot,  7 * Time.deltaTime);
                    
            
                }, t =>
                {

                });
        }
 
    }

    public void MoveToBasePos()
    {
        int counter = 0;
        SetCamPosition(CamPositionType.Game,transform.position,0);
        // BaseTransform and LookAtPointOnBase must be assigned; the target is read once at call
        // time, so later movement of the base is not followed.
        gameObject.Tween("MoveCircle", transform.position, BaseTransform.position, 1.5f, TweenScaleFunctions.CubicEaseOut,
            (t) =>
            {
                CameraIsMoving = true;
                counter++;
                gameObject.transform.position = t.CurrentValue;
                
               
                Quaternion rot = Quaternion.LookRotation(LookAtPointOnBase.position - transform.position);
                // Test sets how fast the view turns toward the base look point; at the default of
                // 2 and 60 fps, each frame closes about 3% of the gap.
                transform.rotation = Quaternion.Slerp(transform.rotation, rot, Test * Time.deltaTime);
               
            }, t => CameraIsMoving = false);
    } 
    
    public void MoveToBasePosFromTop()
    {
        int counter = 0;
        SetCamPosition(CamPositionType.Game,transform.position,0);
        gameObject.Tween("MoveCircle", transform.position, BaseTransform.position, 1.5f, TweenScaleFunctions.CubicEaseOut,
            (t) =>
            {
                CameraIsMoving = true;
                counter++;
                gameObject.transform.position = t.CurrentValue;
                
               
              
               
            }, t => CameraIsMoving = false);
        
        // Tweens pitch from its current value to 45 while forcing yaw and roll to 0, so the camera
        // heads toward facing world forward, tilted 45 degrees down.
        gameObject.Tween("RotateCircle", transform.eulerAngles.x, 45, 1.5f, TweenScaleFunctions.CubicEaseOut,
            (t) =>
            {

                Vector3 newAngles = new Vector3(t.CurrentValue,0,0);
                    
                Quaternion rot = Quaternion.Euler(newAngles);
                transform.rotation = Quaternion.Slerp(transform.rotation, rot,  7 * Time.deltaTime);
                    
            
            }, t =>
            {

            });
    }

    /// <summary>
    /// Move and follow one object to another while look at them if you want and sets your final position when movement ends.
    /// </summary>
    /// <param name="endPos">target, where to follow</param>
    /// <param name="lookAt">where look while movement</param>
    /// <param name="finalCamPos">final position for camera(ignored when Vector3(-1,-1,-1)</param>
    public void FollowChar(Transform endPos, Transform lookAt, Vector3 finalCamPos)
    {
        // Both transforms are sampled once, so the camera goes to where they were at call time;
        // MoveToPos calls SetCamPosition again, so the event fires twice.
        SetCamPosition(CamPositionType.Game,transform.position,0);
        MoveToPos(endPos.position,lookAt.position, finalCamPos);
    }
}
