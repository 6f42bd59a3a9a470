using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//This is implemented for the Storybook Style level select scene

public class LevelSelectCameraControl : MonoBehaviour
{
	private Transform thisT;

    public float m_MaxPosX = 10.0f;
    public float m_MinPosX = 0.0f;

    public float m_Scale = 1.0f;
    public float m_MomentumAmount = 35.0f;
    public UIDragObject.DragEffect m_DragEffect = UIDragObject.DragEffect.MomentumAndSpring;

    public static bool m_DisableScroll = false;
    private float m_Momentum;
    private bool m_Pressed;
    private Touch[] m_PreviousTouches = new Touch[0];
    private Vector3 m_PrevMousePosition = Vector3.zero;

    //Different rules for this project:
    public LevelSelectScreenManager m_LevelSelectManager;
    public GameCenterMultiplayerCustomGUI m_MultiplayerGUI;

    private float m_ScrollDistanceThisTouch;
    public float m_TooMuchScroll = 50.0f;
    private static bool m_HasScrolledTooFar;

    public LevelSelection[] m_AllLevels;

    //3D camera zoom controls
    public Camera m_3DCamera;
    public float m_ZoomInXRotation;
    public float m_ZoomOutXRotation = 30.0f;
    public float m_ZoomInYPosition ;
    public float m_ZoomOutYPosition = 8.0f;
    public float m_ZoomInZPosition;
    public float m_ZoomOutZPosition = -2.5f;
    public float m_ZoomOutPercentage;

    //To give players room to scroll while zoomed in:
    public float m_ZoomInMinPosXOffset = 5.0f;
    public float m_ZoomInMaxPosXOffset = -5.0f;
    /// <summary>
    /// Bounds shift with zoom: at m_ZoomOutPercentage 0.5 the minimum is m_MinPosX + 2.5 with the
    /// default offset of 5.
    /// </summary>
    private float MinPosX { get { return m_MinPosX + (m_ZoomOutPercentage * m_ZoomInMinPosXOffset); } }
    private float MaxPosX { get { return m_MaxPosX + (m_ZoomOutPercentage * m_ZoomInMaxPosXOffset); } }
    public float m_PinchZoomMultiplier = 0.5f;
    public static bool HasScrolledTooFar { get { return m_HasScrolledTooFar; } }

    public float m_MouseScrollSpeedMultiplier = 0.1f;

    private bool CanScroll
    {
        get
        {
            return !m_DisableScroll && !m_LevelSelectManager.m_SingleLevelPopup.gameObject.activeSelf && !m_MultiplayerGUI.m_GUIParent.activeSelf;
        }
    }

    #region Overrides
    void OnEnable()
    {
        
    }

    /// <summary>
    /// Picks the first unlocked, incomplete level in array order and centres the camera on its X;
    /// if there is none, falls back to the last level loaded.
    /// </summary>
    void Awake()
    {
        thisT = transform;
        // Position the camera to snap in on the "current" level
        LevelSelection currentLevel = null;
        bool foundNewLevel = false;
        // When nothing matches, currentLevel is left at the last array entry, so the camera still
        // has a level to centre on unless the array is empty.
        for (int i = 0; i < m_AllLevels.Length; ++i)
        {
            currentLevel = m_AllLevels[i];
            if (!currentLevel.m_LevelLoadData.LevelIsComplete && currentLevel.m_LevelLoadData.LevelIsUnlocked)
            {
                foundNewLevel = true;
                break;
            }
        }

        if (!foundNewLevel)
        {
            // All unlocked levels have bee  beaten!
            // Go to the last beaten level
            int lastLevelLoadedID = SecurePlayerPrefs.GetInt("PprefsLastLevelLoadedID", -1, false);
            // If the saved ID is -1 or matches no level, currentLevel stays as the last array
            // entry from the first loop.
            for (int i = 0; i < m_AllLevels.Length; ++i)
            {
                if (m_AllLevels[i].m_LevelLoadData.m_LevelID == lastLevelLoadedID)
                {
                    currentLevel = m_AllLevels[i];
                    break;
                }
            }
        }

        if (currentLevel != null)
        {
            Vector3 pos = thisT.position;
            pos.x = currentLevel.transform.position.x;
            this.transform.position = pos;
        }
        // Snap straight into bounds here rather than spring, so the first frame never shows the
        // camera outside the scroll range.
        ConstrainToBounds(true);
    }
    #endregion

    /// <summary>
    /// Restrict the scroll view's local position, optionally disabling spring movement.
    /// </summary>
    public bool ConstrainToBounds(bool immediate)
    {
        // Returns true only when the position was outside [MinPosX, MaxPosX] and got corrected or
        // a spring was started.
        if (thisT != null)
        {
            float offsetX = 0.0f;
            if (transform.localPosition.x < MinPosX)
            {
                // offsetX is negative when left of the minimum and positive when right of the
                // maximum, so subtracting it always moves back to the nearest edge.
                offsetX = transform.localPosition.x - MinPosX;
            }
            else if (transform.localPosition.x > MaxPosX)
            {
                offsetX = transform.localPosition.x - MaxPosX;
            }
            if (offsetX != 0)
            {
                if (immediate)
                {
                    Vector3 pos = thisT.localPosition;
                    pos.x -= offsetX;
                    thisT.localPosition = pos;
                }
                else
                {
                    // The spring target is in world space while the bounds are checked in local
                    // space; both agree only while the parent adds no X offset or scale.
                    SpringPosition sp = SpringPosition.Begin(this.gameObject, thisT.position - new Vector3(offsetX, 0.0f, 0.0f), 13f);
                    sp.ignoreTimeScale = true;
                    sp.worldSpace = true;
                }
                return true;
            }
        }
        return false;
    }

    // Update is called per-frame
    void Update()
    {
        //***Scroll handling:
        bool performingPinchZoom = false;
        if (Input.touchCount == 2)//First we check for 2 finger pinch
        {
            Touch touchA = Input.touches[0];
            Touch touchB = Input.touches[1];

            //Pinch zoom calcs from here: https://unity3d.com/learn/tutorials/topics/mobile-touch/pinch-zoom

            if (touchA.phase == TouchPhase.Moved && touchB.phase == TouchPhase.Moved)
            {
                Vector3 vecA, vecB;
                vecA = touchA.position - touchA.deltaPosition;
                vecB = touchB.position - touchB.deltaPosition;
                Vector3 InitialFingerDistance = (vecA - vecB);
                Vector3 NewFingerDistance = (touchA.position - touchB.position);
                float dot = Vector3.Dot(InitialFingerDistance.normalized, NewFingerDistance.normalized);

                // Only treat two touches as a pinch when the finger-to-finger vector has kept
                // roughly its direction (|cos| > 0.7, about 45 degrees), so a two-finger swipe or
                // twist is not read as a zoom.
                if (Mathf.Abs(dot) > 0.7f)//20 degrees = roughly 0.95f but only if we want to account for rolling motion
                {//Basically wait for a certain angle off of the movement to prevent false readings
                    
                    // Find the difference in the distances between each frame.
                    float distanceDelta = NewFingerDistance.magnitude - InitialFingerDistance.magnitude;

                    // Adjust zoom percentage based on pinch amount
                    m_ZoomOutPercentage += distanceDelta * m_PinchZoomMultiplier * JALVIBEXApplication.TouchMultiplier();                    

                    performingPinchZoom = true;
                }
            }
        }
        
        // Apply zoom level
        m_ZoomOutPercentage = Mathf.Clamp01(m_ZoomOutPercentage);
        
        // Apply position lerp
        Vector3 localPos = m_3DCamera.transform.localPosition;
        // Position and tilt are rebuilt from the zoom percentage every frame, so anything else
        // that moves this camera's local Y, Z or X rotation is overwritten.
        localPos.y = Mathf.Lerp(m_ZoomInYPosition, m_ZoomOutYPosition, m_ZoomOutPercentage);
        localPos.z = Mathf.Lerp(m_ZoomInZPosition, m_ZoomOutZPosition, m_ZoomOutPercentage);        
        m_3DCamera.transform.localPosition = localPos;
        
        // Apply rotation lerp
        Vector3 localRot = m_3DCamera.transform.localEulerAngles;
        localRot.x = Mathf.LerpAngle(m_ZoomInXRotation, m_ZoomOutXRotation, m_ZoomOutPercentage);        
        m_3DCamera.transform.localEulerAngles = localRot;

        // Re-constrain us to the boundaries if necessary
        if (performingPinchZoom && !ConstrainToBounds(m_DragEffect == UIDragObject.DragEffect.None))
        {
            SpringPosition sp = GetComponent<SpringPosition>();
            if (sp != null) sp.enabled = false;
        }


        // Press and release are derived from the touch count changing between frames rather than
        // from touch phases.
        if (Input.touches.Length > 0 && m_PreviousTouches.Length == 0)
        {
            OnPress(true);
        }
        else if (Input.touches.Length == 0 && m_PreviousTouches.Length > 0)
        {
            OnPress(false);
        }
        if (Input.touches.Length > 0 && Input.touches[0].phase == TouchPhase.Moved)
        {
            // Only the first touch drives scrolling, so a pinch also scrolls by finger A's
            // movement.
            OnDrag(Input.touches[0].deltaPosition * JALVIBEXApplication.TouchMultiplier());
        }
        m_PreviousTouches = Input.touches;      
        
        float delta = Time.deltaTime;

        // While held, any running spring is stopped so it cannot fight the finger.
        if (m_Pressed)
        {
            SpringPosition sp = GetComponent<SpringPosition>();
            if (sp != null)
                sp.enabled = false;
        }
        else if (m_Momentum > 0.01f || m_Momentum < -0.01f)
        {
            // Apply momentum
            Vector2 momentum = new Vector2(m_Momentum, 0f);
            // SpringDampen returns this frame's displacement and decays momentum in place; the
            // remaining value becomes the new momentum.
            thisT.localPosition += (Vector3)NGUIMath.SpringDampen(ref momentum, 9f, delta);
            m_Momentum = momentum.x;
            if (!ConstrainToBounds(m_DragEffect == UIDragObject.DragEffect.None))
            {
                SpringPosition sp = GetComponent<SpringPosition>();
                if (sp != null)
                    sp.enabled = false;
            }
            // Returning here skips the resting decay below, so momentum is damped only once per
            // frame.
            return;
        }

        //Perform return-to-normal behaviour on the momentum to get it back to 0
        Vector2 restingMomentum = new Vector2(m_Momentum, 0f);
        // With momentum under 0.01 the result is discarded; this only keeps decaying it towards
        // zero.
        NGUIMath.SpringDampen(ref restingMomentum, 9f, delta);
        m_Momentum = restingMomentum.x;
    }

    #region Virtual Touch Handling
    void OnDrag(Vector2 delta)
    {           
        if (!CanScroll)
        {
            return;
        }

        // m_HasScrolledTooFar is static so other scripts can read it; once the drag on this touch
        // reaches m_TooMuchScroll it stays true until release.
        if (!m_HasScrolledTooFar)
        {
            m_ScrollDistanceThisTouch += Mathf.Abs(delta.x);
            if (m_ScrollDistanceThisTouch >= m_TooMuchScroll)
            {
                SetHasScrolledTooFar(true);
            }
        }
                
        float adjustX = delta.x * -m_Scale;
        Vector3 pos = thisT.localPosition;
        pos.x += adjustX;
        thisT.localPosition = pos;

        // Lerps 67% toward momentum plus the drag scaled by m_MomentumAmount/100: with default 35
        // and adjustX 10, momentum moves from 0 to 0.67 * 3.5 = 2.345.
        m_Momentum = Mathf.Lerp(m_Momentum, m_Momentum + adjustX * (0.01f * m_MomentumAmount), 0.67f);

        if (m_DragEffect != UIDragObject.DragEffect.MomentumAndSpring)
        {
            // Without a spring, clamp hard at the edge and drop momentum so it cannot push past
            // the bounds again.
            if(ConstrainToBounds(true))
            {
                m_Momentum = 0.0f;
            }
        }
    }

    void OnPress(bool isPressed)
    {        
        // When scrolling is blocked, presses are ignored, so m_Pressed can stay stale while a
        // popup is open.
        if (!CanScroll)
        {
            return;
        }

        m_Pressed = isPressed;

        if (isPressed)
        {
            m_Momentum = 0.0f;
            SpringPosition sp = GetComponent<SpringPosition>();
            if (sp != null)
                sp.enabled = false;
            m_ScrollDistanceThisTouch = 0.0f;
        }
        else
        {            
            //This is if we use a spring to bring us back into bounds           
            if (m_DragEffect == UIDragObject.DragEffect.MomentumAndSpring) //Only constrain the bounds if we had no momentum to wish for...
            {
                ConstrainToBounds(false);
            }
        }

        // Releases clear the flag two frames late so code that checks it on the release frame
        // still sees the drag as a scroll.
        if (!isPressed)
        {
            SetHasScrolledTooFar(false);
        }
    }

    #endregion

    //Given that we want certain Update functionality to lag behind a frame,
    //set it to false then make another call to set it back to true
    //Otherwise the value will still be aloud to drift
    private void SetHasScrolledTooFar(bool a_Value)
    {
        // Setting true is immediate; only clearing goes through the delayed coroutine.
        if (a_Value)
        {
            m_HasScrolledTooFar = a_Value;
        }
        else
        {
            StartCoroutine(SetHasScrolledTooFarDelayed(a_Value));
        }
    }

    private IEnumerator SetHasScrolledTooFarDelayed(bool a_Value)
    {
        // Two yields delay the reset by two frames.
        yield return null;
        yield return null;
        m_HasScrolledTooFar = a_Value;
    }
}
