/*
 * Tracks touches for three fixed slots (move, option button, screen) and turns Unity's per-frame
 * touch phases into start, move and delta positions, timing, a drag flag and a one-frame click
 * flag. The owner calls Update once per frame. UpdateTouchInput clears clicks and the began-flag,
 * then routes each Unity touch. A new touch is bound to the first non-screen slot whose external
 * input flag just rose, or else to the screen slot, by storing its finger ID. Later phases of that
 * touch find the slot by finger ID through the paired int and e_Touch accessors, which all share
 * one scratch reference. Key, joystick and touch checks are merged into bool properties used by
 * events and tutorials.
 */
using UnityEngine;
using System.Collections.Generic;

#region CInput
public class CInput
{
    /// <summary>
    /// State of one slot. A slot is free while iFingerID is -1 and is bound to a Unity touch while
    /// it holds that touch's finger ID.
    /// </summary>
    public class cTouch
    {
        public e_Touch	eTouch;				// 터치 구별자
        public bool			bMovingStart;		// 터치 움직임이 시작
        public bool			bMoving;			// 터치 움직임 플래그
        
        public Vector2		v2StartPosition;	// 터치 시작 포지션
        public Vector2		v2MovePosition;		// 터치 무브 포지션
        public Vector2		v2PrevMovePosition; // 이전 무브 포지션
        public Vector2		v2DeltaPosition;	// 이동값
        
        public float		fStartTime;			// 터치 시작 시간
        public float		fEndTime;			// 터치끝난시간

        public bool			bPrevInput;			// 이전 터치 Down 유무
		public bool			bInput;				// 현재 터치 Down 유무
        public bool			bClick;				// 터치 클릭

		/// <summary>
		/// Ended and Canceled put this back to -1, which is also why per-finger lookups stop
		/// finding the slot after the touch ends.
		/// </summary>
		public int		    iFingerID      = -1;// 터치진행중인 핑거 아이디
    }
    
    /// <summary>
    /// The constructor builds one slot for every value below max, so a member added before max adds
    /// a slot. The Began routing treats every member before screen as a candidate slot and uses
    /// screen as the fallback.
    /// </summary>
    public enum e_Touch
    {
        move,
        buttonOption,		// 옵션버튼
        screen,

        max,
    }
	#region 변수
	// 이벤트 변수
	public bool bNextTalk = false;
	
    /// <summary>
    /// Set only in a call where at least one touch began, and cleared at the start of every
    /// UpdateTouchInput. It therefore reflects the latest Update call, or a value assigned through
    /// eventTouch or Touch after it.
    /// </summary>
    private bool m_bTouch = false;
	
    // CInput.cTouch 설정 변수
    private cTouch m_pTouch = null;
    /// <summary>
    /// Holds exactly one slot per e_Touch value below max, built once in the constructor. Slots are
    /// never added or removed afterwards, only rebound by finger ID.
    /// </summary>
    private List<cTouch> m_lstTouch = new List<cTouch>();
	#endregion
    
    // 생성자
    public CInput()
    {
        lock(m_lstTouch)
        {
            // With the current enum this creates three slots, at indices 0 to 2, matching move,
            // buttonOption and screen.
            for (int i = 0; i < (int)e_Touch.max; ++i)
            {
                cTouch pTouch = new cTouch();
                pTouch.eTouch = (e_Touch)i;
                pTouch.iFingerID = -1;
                m_lstTouch.Add(pTouch);
            }
        }
    }
    // 초기화
    void Start()
    {
		
    }
    
    /// <summary>
    /// CInput is a plain class, not a component, so Unity never calls this by itself. The owner
    /// must call it once per frame before reading clicks or touch flags, because clicks last only
    /// until the next call.
    /// </summary>
    public void Update()
    {
        UpdateTouchInput();
    }
    
    #region 터치 인풋 업데이트
    void UpdateTouchInput()
    {
        // Reset before the touch loop so the flag only reports touches that begin during this
        // call.
        m_bTouch = false;
        
        lock(m_lstTouch)
        {
            // Clicks raised on Ended are cleared here, so a click can be read from the end of one
            // Update call until the start of the next.
            for (int i = 0; i < m_lstTouch.Count; ++i)
            {
                m_lstTouch[i].bClick = false;
            }
        }
		
        for (int i = 0; i < Input.touchCount; ++i)
        {
            Touch pTouch = Input.GetTouch(i);
            
            switch(pTouch.phase)
            {
            case TouchPhase.Began:					// 터치 시작
                m_bTouch = true;
                bool bJudgment = true;
                // Only move and buttonOption are tried, in enum order. A slot qualifies when its
                // bInput went from false to true; this class never sets those flags itself, so
                // routing depends on callers of SetTouchInput and SetTouchPrevInput. The first
                // qualifying slot takes the finger and the search stops.
                for (int j = 0; j < (int)e_Touch.screen; ++j)
                {
                    if (GetTouchPrevInput((e_Touch)j) == false && GetTouchInput((e_Touch)j) == true)
                    {
                        SetTouchMovingStart((e_Touch)j,		true);
                        SetTouchFingerID((e_Touch)j,		pTouch.fingerId);
                        // Prev and move positions both start at the touch point, so the first
                        // Moved gives the delta from where the finger went down.
                        SetTouchPrevMovePosition((e_Touch)j,pTouch.position);
                        SetTouchMovePosition((e_Touch)j,	pTouch.position);
                        SetTouchStartPosition((e_Touch)j,	pTouch.position);
                        SetTouchDeltaPosition((e_Touch)j,	Vector2.zero);
                        SetTouchStartTime((e_Touch)j,		Time.time);
                        
                        bJudgment = false;
                        break;
                    }
                }
                
                // No candidate slot had a fresh press, so the touch goes to the screen slot,
                // rebinding it even if it still held another finger.
                if (bJudgment)
                {
                    SetTouchMovingStart(e_Touch.screen,			true);
                    SetTouchFingerID(e_Touch.screen,			pTouch.fingerId);
                    SetTouchPrevMovePosition(e_Touch.screen,	pTouch.position);
                    SetTouchMovePosition(e_Touch.screen,		pTouch.position);
                    SetTouchStartPosition(e_Touch.screen,		pTouch.position);
                    SetTouchDeltaPosition(e_Touch.screen,		Vector2.zero);
                    SetTouchStartTime(e_Touch.screen,			Time.time);
                }
                break;
                
            case TouchPhase.Moved:					// 터치 움직임
                // From here on the slot is found by finger ID. A finger not bound to any slot
                // makes every setter a no-op and every getter return zero. The order matters: the
                // old move position is saved as prev before it is overwritten, and the delta is
                // read back after both writes. For example, prev (100,100) and move (104,103) give
                // a delta of (4,3).
                SetTouchPrevMovePosition(pTouch.fingerId,	GetTouchMovePosition(pTouch.fingerId));
                SetTouchMovePosition(pTouch.fingerId, 		pTouch.position);
                SetTouchDeltaPosition(pTouch.fingerId, 		GetTouchMovePosition(pTouch.fingerId) - GetTouchPrevMovePosition(pTouch.fingerId));
                
                // The drag threshold is 10 units of Touch.position, measured from the start point
                // rather than from the last frame. Start (100,100) with move (106,108) is exactly
                // 10 and does not count; (107,108) is about 10.6 and sets bMoving. Once set, it
                // stays true until the touch ends, even if the finger comes back.
                if (10 < Vector2.Distance(GetTouchStartPosition(pTouch.fingerId), GetTouchMovePosition(pTouch.fingerId)))
                {
                    SetTouchMoving(pTouch.fingerId, true);
                }
                break;
                
            case TouchPhase.Stationary:				// 터치 정지
                SetTouchDeltaPosition(pTouch.fingerId, Vector2.zero);
                break;
                
            case TouchPhase.Ended:					// 터치 종료
            case TouchPhase.Canceled:
                // A touch that never passed the drag threshold counts as a click. The click is
                // raised on the ended finger's slot, so it must happen before the finger ID is
                // cleared below.
                if (GetTouchMoving(pTouch.fingerId) == false)
                {
                    SetTouchClick(pTouch.fingerId, true);
                }

                SetTouchMovingStart(pTouch.fingerId,	false);
                SetTouchMoving(pTouch.fingerId,			false);
                SetTouchStartTime(pTouch.fingerId,		0);
                SetTouchEndTime(pTouch.fingerId, 		Time.time);
                SetTouchDeltaPosition(pTouch.fingerId,	Vector2.zero);
                // This must stay last. Every setter above finds the slot by this finger ID, so
                // clearing it earlier would make the remaining resets miss the slot.
                SetTouchFingerID(pTouch.fingerId,		-1);
                break;
                
            default:
                break;
            }
        }
    }
    #endregion
    

	/// <summary>
	/// These screen-slot helpers return values kept from the last touch bound to that slot.
	/// GetLastTouchTime is the Time.time of the last Ended or Canceled on it, or 0 before any.
	/// </summary>
	public Vector2 DeltaPosition()
	{
		return GetTouchDeltaPosition(e_Touch.screen);		
	}
	public Vector2 GetStartPosition()
	{
		return GetTouchStartPosition(e_Touch.screen);		
	}
	
	public float GetLastTouchTime()
	{
		return GetTouchEndTime(e_Touch.screen);		
	}

	/// <summary>
	/// True while the screen-slot touch has moved more than 10 units from where it started. It
	/// turns false once that touch ends.
	/// </summary>
	public bool IsCanScreen()
	{
		if (GetTouchMoving(e_Touch.screen) == true) 
		{
			return true;
		}
		
		return false;
	}
    
    #region 줌 터치 체크
    /// <summary>
    /// Requires exactly two active Unity touches and looks up the slots bound to finger IDs 0 and
    /// 1; the int overloads win over e_Touch for these literals. Both slots must exist and have
    /// passed the drag threshold. bFirstMoving is always true, so the last comparison only checks
    /// second.bMoving.
    /// </summary>
    public bool IsZoomTouch()
    {
        bool bFirstMoving = true;	
        
        if(Input.touchCount == 2)
        {
            cTouch first = GetTouch(0), second = GetTouch(1);
            return (first != null && first.bMoving && second != null && second.bMoving == bFirstMoving);
        }
        
        return false;
    }
    #endregion

	#region 터치 체크

	/// <summary>
	/// 이벤트에서 사용하는 터치 체크
	/// </summary>
	public bool eventTouch
	{
		// True in a frame where A, S or joystick button 0 went down, or where a touch began in the
		// last Update. GetKeyDown stays true for that whole frame, so repeated reads within one
		// frame agree. The setter overwrites m_bTouch until the next Update clears it.
		get
		{

			if(Input.GetKeyDown(KeyCode.A)
                || Input.GetKeyDown(KeyCode.S)
                || m_bTouch
                || Input.GetKeyDown("joystick button 0")){
				return true;
			}
			return false;
		}
		set
		{
			m_bTouch = value;
		}
	}

	/// <summary>
	/// 튜토리얼에서 사용하는 터치 체크
	/// </summary>
	public bool tutorialTouch
	{
		 // Unlike eventTouch, this reads bNextTalk rather than touches and consumes it, so a value
		 // assigned through the setter is reported only once.
		 get
		{
		
			if(Input.GetKeyDown(KeyCode.A)
                || Input.GetKeyDown(KeyCode.S)
                || bNextTalk
                || Input.GetKeyDown("joystick button 0")){
				// Cleared on any true result, including one caused only by a key press, so a
				// pending bNextTalk is also dropped in that case.
				bNextTalk = false;
				return true;
			}
			
			return false;
		}
		set
		{
			bNextTalk = value;
		}
	}

    /// <summary>
    /// 상시 터치. 특정 포지션에 대한 범위가 없다.
    /// </summary>
	public bool Touch
	{
		 // Runs the same test as eventTouch on the same m_bTouch, so setting either property
		 // affects both.
		 get
		{
		
			if(Input.GetKeyDown(KeyCode.A)
                || Input.GetKeyDown(KeyCode.S)
                || m_bTouch
                || Input.GetKeyDown("joystick button 0")){
				return true;
			}
			return false;
		}
		set
		{
			m_bTouch = value;
		}
	}
    #endregion
	

    #region 변수 설정 함수
    /// <summary>
    /// Linear search over the slots that returns the first one bound to this finger ID, or null
    /// when none is. Because free slots hold -1, passing -1 returns the first free slot.
    /// </summary>
    public cTouch GetTouch(int iFingerID)
    {
        lock(m_lstTouch)
        {
            for (int i = 0; i < m_lstTouch.Count; ++i)
            {
                if (m_lstTouch[i].iFingerID == iFingerID)
                {
                    return m_lstTouch[i];
                }
            }
        }
		
        return null;
    }
    
    /// <summary>
    /// Returns the slot built for this enum value. The result is non-null for every value below max
    /// and null for max.
    /// </summary>
    public cTouch GetTouch(e_Touch eTouch)
    {
        lock(m_lstTouch)
        {
            for (int i = 0; i < m_lstTouch.Count; ++i)
            {
                if (m_lstTouch[i].eTouch == eTouch)
                {
                    return m_lstTouch[i];
                }
            }
        }
		
        return null;
    }
    
    /// <summary>
    /// Every accessor below follows the same pattern: find the slot by finger ID or by enum, store
    /// it in the shared m_pTouch field, then read or write one field under a lock on that slot.
    /// When no slot matches, setters do nothing and getters return -1, false, Vector2.zero or 0.
    /// Each call overwrites m_pTouch, so it only holds the slot of the most recent accessor.
    /// </summary>
    public void SetTouchFingerID(int iFinger, int iFingerID)
    {
        m_pTouch = GetTouch(iFinger);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                m_pTouch.iFingerID = iFingerID;
            }
        }
    }
    
    public void SetTouchFingerID(e_Touch eTouch, int iFingerID)
    {
        m_pTouch = GetTouch(eTouch);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                m_pTouch.iFingerID = iFingerID;
            }
        }
    }
    
    /// <summary>
    /// Returns iFinger itself when a slot is bound to it and -1 otherwise, so it works as a
    /// bound-or-not check.
    /// </summary>
    public int GetTouchFingerID(int iFinger)
    {
        m_pTouch = GetTouch(iFinger);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                return m_pTouch.iFingerID;
            }
        }
		
        return -1;
    }
    
    /// <summary>
    /// Returns -1 while the slot is free.
    /// </summary>
    public int GetTouchFingerID(e_Touch eTouch)
    {
        m_pTouch = GetTouch(eTouch);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                return m_pTouch.iFingerID;
            }
        }
		
        return -1;
    }
    
    /// <summary>
    /// UpdateTouchInput sets bMovingStart true on Began and false on Ended or Canceled, but never
    /// reads it.
    /// </summary>
    public void SetTouchMovingStart(int iFinger, bool bMovingStart)
    {
        m_pTouch = GetTouch(iFinger);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                m_pTouch.bMovingStart = bMovingStart;
            }
        }
    }
    
    public void SetTouchMovingStart(e_Touch eTouch, bool bMovingStart)
    {
        m_pTouch = GetTouch(eTouch);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                m_pTouch.bMovingStart = bMovingStart;
            }
        }
    }
    
    public bool GetTouchMovingStart(int iFinger)
    {
        m_pTouch = GetTouch(iFinger);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                return m_pTouch.bMovingStart;
            }
        }
		
        return false;
    }
    
    public bool GetTouchMovingStart(e_Touch eTouch)
    {
        m_pTouch = GetTouch(eTouch);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                return m_pTouch.bMovingStart;
            }
        }
        
        return false;
    }
    
    /// <summary>
    /// bMoving is raised by the 10-unit threshold in Moved and lowered on Ended or Canceled.
    /// </summary>
    public void SetTouchMoving(int iFinger, bool bMoving)
    {
        m_pTouch = GetTouch(iFinger);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                m_pTouch.bMoving = bMoving;
            }
        }
    }
    
    public void SetTouchMoving(e_Touch eTouch, bool bMoving)
    {
        m_pTouch = GetTouch(eTouch);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                m_pTouch.bMoving = bMoving;
            }
        }
    }
    
    /// <summary>
    /// Returns false for a finger not bound to any slot, which the Ended branch then treats as an
    /// unmoved touch.
    /// </summary>
    public bool GetTouchMoving(int iFinger)
    {
        m_pTouch = GetTouch(iFinger);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                return m_pTouch.bMoving;
            }
        }
		
        return false;
    }
    
    public bool GetTouchMoving(e_Touch eTouch)
    {
        m_pTouch = GetTouch(eTouch);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                return m_pTouch.bMoving;
            }
        }
		
        return false;
    }
    
    public void SetTouchStartPosition(int iFinger, Vector2 v2StartPosition)
    {
        m_pTouch = GetTouch(iFinger);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                m_pTouch.v2StartPosition = v2StartPosition;
            }
        }
    }
    
    public void SetTouchStartPosition(e_Touch eTouch, Vector2 v2StartPosition)
    {
        m_pTouch = GetTouch(eTouch);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                m_pTouch.v2StartPosition = v2StartPosition;
            }
        }
    }
    
    public Vector2 GetTouchStartPosition(int iFinger)
    {
        m_pTouch = GetTouch(iFinger);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                return m_pTouch.v2StartPosition;
            }
        }
		
        return Vector2.zero;
    }
    
    public Vector2 GetTouchStartPosition(e_Touch eTouch)
    {
        m_pTouch = GetTouch(eTouch);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                return m_pTouch.v2StartPosition;
            }
        }
		
        return Vector2.zero;
    }
    
    public void SetTouchMovePosition(int iFinger, Vector2 v2MovePosition)
    {
        m_pTouch = GetTouch(iFinger);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                m_pTouch.v2MovePosition = v2MovePosition;
            }
        }
    }
    
    public void SetTouchMovePosition(e_Touch eTouch, Vector2 v2MovePosition)
    {
        m_pTouch = GetTouch(eTouch);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                m_pTouch.v2MovePosition = v2MovePosition;
            }
        }
    }
    
    public Vector2 GetTouchMovePosition(int iFinger)
    {
        m_pTouch = GetTouch(iFinger);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                return m_pTouch.v2MovePosition;
            }
        }
		
        return Vector2.zero;
    }
    
    public Vector2 GetTouchMovePosition(e_Touch eTouch)
    {
        m_pTouch = GetTouch(eTouch);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                return m_pTouch.v2MovePosition;
            }
        }
		
        return Vector2.zero;
    }
    
    public void SetTouchPrevMovePosition(int iFinger, Vector2 v2PrevMovePosition)
    {
        m_pTouch = GetTouch(iFinger);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                m_pTouch.v2PrevMovePosition = v2PrevMovePosition;
            }
        }
    }
    
    public void SetTouchPrevMovePosition(e_Touch eTouch, Vector2 v2PrevMovePosition)
    {
        m_pTouch = GetTouch(eTouch);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                m_pTouch.v2PrevMovePosition = v2PrevMovePosition;
            }
        }
    }
    
    public Vector2 GetTouchPrevMovePosition(int iFinger)
    {
        m_pTouch = GetTouch(iFinger);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                return m_pTouch.v2PrevMovePosition;
            }
        }
		
        return Vector2.zero;
    }
    
    public Vector2 GetTouchPrevMovePosition(e_Touch eTouch)
    {
        m_pTouch = GetTouch(eTouch);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                return m_pTouch.v2PrevMovePosition;
            }
        }
		
        return Vector2.zero;
    }
    
    /// <summary>
    /// Delta is reset to zero on Began, Stationary and Ended, so a finger held still reports zero
    /// rather than its last movement.
    /// </summary>
    public void SetTouchDeltaPosition(int iFinger, Vector2 v2DeltaPosition)
    {
        m_pTouch = GetTouch(iFinger);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                m_pTouch.v2DeltaPosition = v2DeltaPosition;
            }
        }
    }
    
    public void SetTouchDeltaPosition(e_Touch eTouch, Vector2 v2DeltaPosition)
    {
        m_pTouch = GetTouch(eTouch);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                m_pTouch.v2DeltaPosition = v2DeltaPosition;
            }
        }
    }
    
    public Vector2 GetTouchDeltaPosition(int iFinger)
    {
        m_pTouch = GetTouch(iFinger);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                return m_pTouch.v2DeltaPosition;
            }
        }
		
        return Vector2.zero;
    }
    
    public Vector2 GetTouchDeltaPosition(e_Touch eTouch)
    {
        m_pTouch = GetTouch(eTouch);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                return m_pTouch.v2DeltaPosition;
            }
        }
		
        return Vector2.zero;
    }
    
    /// <summary>
    /// Start time is Time.time on Began and is reset to 0 when the touch ends, so 0 also means no
    /// touch is in progress on that slot.
    /// </summary>
    public void SetTouchStartTime(int iFinger, float fStartTime)
    {
        m_pTouch = GetTouch(iFinger);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                m_pTouch.fStartTime = fStartTime;
            }
        }
    }
    
    public void SetTouchStartTime(e_Touch eTouch, float fStartTime)
    {
        m_pTouch = GetTouch(eTouch);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                m_pTouch.fStartTime = fStartTime;
            }
        }
    }
    
    public float GetTouchStartTime(int iFinger)
    {
        m_pTouch = GetTouch(iFinger);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                return m_pTouch.fStartTime;
            }
        }
		
        return 0;
    }
    
    public float GetTouchStartTime(e_Touch eTouch)
    {
        m_pTouch = GetTouch(eTouch);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                return m_pTouch.fStartTime;
            }
        }
		
        return 0;
    }
    
    /// <summary>
    /// End time keeps the Time.time of the slot's most recent release.
    /// </summary>
    public void SetTouchEndTime(int iFinger, float fEndTime)
    {
        m_pTouch = GetTouch(iFinger);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                m_pTouch.fEndTime = fEndTime;
            }
        }
    }
    
    public void SetTouchEndTime(e_Touch eTouch, float fEndTime)
    {
        m_pTouch = GetTouch(eTouch);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                m_pTouch.fEndTime = fEndTime;
            }
        }
    }
    
    public float GetTouchEndTime(int iFinger)
    {
        m_pTouch = GetTouch(iFinger);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                return m_pTouch.fEndTime;
            }
        }
		
        return 0;
    }
    
    public float GetTouchEndTime(e_Touch eTouch)
    {
        m_pTouch = GetTouch(eTouch);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                return m_pTouch.fEndTime;
            }
        }
		
        return 0;
    }
    
    /// <summary>
    /// bPrevInput and bInput are written only through these setters. Together, a false-then-true
    /// pair selects the slot that the next new touch binds to.
    /// </summary>
    public void SetTouchPrevInput(int iFinger, bool bPrevInput)
    {
        m_pTouch = GetTouch(iFinger);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                m_pTouch.bPrevInput = bPrevInput;
            }
        }
    }
    
    public void SetTouchPrevInput(e_Touch eTouch, bool bPrevInput)
    {
        m_pTouch = GetTouch(eTouch);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                m_pTouch.bPrevInput = bPrevInput;
            }
        }
    }
    
    public bool GetTouchPrevInput(int iFinger)
    {
        m_pTouch = GetTouch(iFinger);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                return m_pTouch.bPrevInput;
            }
        }
        
        return false;
    }
    
    public bool GetTouchPrevInput(e_Touch eTouch)
    {
        m_pTouch = GetTouch(eTouch);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                return m_pTouch.bPrevInput;
            }
        }
		
        return false;
    }
    
    public void SetTouchInput(int iFingerh, bool bInput)
    {
        m_pTouch = GetTouch(iFingerh);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                m_pTouch.bInput = bInput;
            }
        }
    }
    
    public void SetTouchInput(e_Touch eTouch, bool bInput)
    {
        m_pTouch = GetTouch(eTouch);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                m_pTouch.bInput = bInput;
            }
        }
    }
    
    public bool GetTouchInput(int iFinger)
    {
        m_pTouch = GetTouch(iFinger);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                return m_pTouch.bInput;
            }
        }
		
        return false;
    }
    
    public bool GetTouchInput(e_Touch eTouch)
    {
        m_pTouch = GetTouch(eTouch);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                return m_pTouch.bInput;
            }
        }
		
        return false;
    }
    
    /// <summary>
    /// Click flags are cleared at the start of each Update, so a click set from outside lasts only
    /// until then.
    /// </summary>
    public void SetTouchClick(int iFinger, bool bClick)
    {
        m_pTouch = GetTouch(iFinger);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                m_pTouch.bClick = bClick;
            }
        }
    }
    
    public void SetTouchClick(e_Touch eTouch, bool bClick)
    {
        m_pTouch = GetTouch(eTouch);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                m_pTouch.bClick = bClick;
            }
        }
    }
    
    /// <summary>
    /// True only between the Update that saw an unmoved touch end and the next Update call.
    /// </summary>
    public bool GetTouchClick(int iFinger)
    {
        m_pTouch = GetTouch(iFinger);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                return m_pTouch.bClick;
            }
        }
		
        return false;
    }
    
    public bool GetTouchClick(e_Touch eTouch)
    {
        m_pTouch = GetTouch(eTouch);
        if (m_pTouch != null)
        {
            lock(m_pTouch)
            {
                return m_pTouch.bClick;
            }
        }
		
        return false;
    }
    #endregion
}
#endregion
