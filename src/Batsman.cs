/*
 * Turns mouse swipes or keyboard combinations into batting animation triggers, writes the chosen
 * shot name (and sometimes a power factor) onto a Bat component, and slides the batsman along z
 * during a movement phase. Each frame, Update works in one of two modes: in special-shot mode it
 * waits for the ball to pass an x threshold set by SetSpecialShot; otherwise it reads a shot swipe
 * or a movement swipe, depending on flags set from outside. Swipes and letter keys both run
 * CheckBackfootShot first, then one of the same direction methods. Those methods read foot,
 * length, Lofter and BowlerType, and finish in UpdateAnimation. SetBat must run before any shot is
 * chosen, because only SetBat fills the bat field that those methods write to.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Batsman : MonoBehaviour
{
    /// <summary>
    /// Added to z once per frame while a movement drag is held, with no Time.deltaTime scaling, so
    /// the distance covered per second follows the frame rate.
    /// </summary>
    public float movementSpeed = 5f;
    public PhysicMaterial _batMaterial;
    BattingStyle _batsmanType;
    /// <summary>
    /// Decides mirroring. For LEFT, arrow keys and horizontal swipes go straight to the matching
    /// method. For any other style, left and right are swapped, both in the arrow flags and in
    /// DetermineDirection's horizontal and diagonal sectors.
    /// </summary>
    public BattingStyle BatsmanType
    {
        get { return _batsmanType; }
        private set { _batsmanType = value; }
    }

    private BowlingStyle _bowlerType;
    /// <summary>
    /// Only readable inside this class. SPIN moves the back-foot threshold in CheckBackfootShot,
    /// changes the "pull" blend in RightSwipe and sets the "spin" float to 0 in UpdateAnimation.
    /// </summary>
    public BowlingStyle BowlerType
    {
        private get { return _bowlerType; }
        set { _bowlerType = value; }
    }

    private bool _shotControlActive;
    /// <summary>
    /// When true, Update reads shot swipes and the S/D/F/G/H keys. Update sets it false itself once
    /// the base layer reaches the "ReadytoRun" state, so late input is ignored.
    /// </summary>
    public bool ShotControlActive
    {
        private get { return _shotControlActive; }
        set { _shotControlActive = value; }
    }

    private bool _batsmanMovementActive = false;
    /// <summary>
    /// Only consulted when ShotControlActive is false, so shot input always takes priority over
    /// movement.
    /// </summary>
    public bool BatsmanMovementActive
    {
        private get { return _batsmanMovementActive; }
        set { _batsmanMovementActive = value; }
    }

    private bool _lofter = false;
    /// <summary>
    /// Flipped by every A key press in any phase. It chooses the air or ground variant in most shot
    /// methods, and in UpRight and RightSwipe it also raises bat._powerIncrease.
    /// </summary>
    public bool Lofter {

        private get { return _lofter; }
        set { _lofter = value; }
    }

    private Animator _animator;
    /// <summary>
    /// Shared by both swipe readers; a press starts a swipe and a release ends it.
    /// </summary>
    private bool _isSwiping = false;
    private Vector3 _swipeStartPosition;
    private Vector3 _swipeEndPosition;
    /// <summary>
    /// Filled only by CheckBackfootShot. _lengthType stays null until the first call, so its "full"
    /// comparisons are false until then.
    /// </summary>
    private bool _isBackFootShot = false;
    private string _lengthType;
    private GameObject _bowlingPositionMarkerObject;
    private BowlingPositionMarker _bowlingPositionMarker;
    private Bat bat;
    private Vector3 _batsmanInitialPosition;
    private Quaternion _batsmanInitialRotation;
    /// <summary>
    /// Special-shot state: the flag switches Update's mode, the name is played once, and the ball's
    /// x is compared with the threshold each frame.
    /// </summary>
    private bool _isSpecialShot = false;
    private string _specialShotName = string.Empty;
    private bool _isShotPlayed = false;
    private GameObject _ball;
    private float _specialShotActivePosition;

    #region Keyboard Buttons Functionalities

    bool statuschk = false;
      /// <summary>
      /// Arrow flags record direction relative to the batting side, not the physical key. For a
      /// non-LEFT batsman, the Left Arrow key sets r_arrow.
      /// </summary>
      bool l_arrow = false, r_arrow = false, u_arrow = false, d_arrow = false;
      bool shift = false;
      bool skey = false, dkey = false, altkey = false,fkey=false,gkey=false,hkey = false;
      bool activateChk = true;
      #endregion

      private void Awake()
    {
        // Cached in Awake, so UpdateAnimation and the state checks in Update have the animator
        // before Start runs.
        _animator = GetComponent<Animator>();
    }

    private void Start()
    {
        // Looked up by name. If no such object exists, Find returns null and the next line throws.
        _bowlingPositionMarkerObject = GameObject.Find("BowlingPositionMarker");
        _bowlingPositionMarker = _bowlingPositionMarkerObject.GetComponent<BowlingPositionMarker>();
        // Pose saved here is what Reset restores.
        _batsmanInitialPosition = transform.position;
        _batsmanInitialRotation = transform.rotation;
    }

    private void Update()
    {
        // A pending special shot takes over the frame, and swipe input is ignored until Reset
        // clears the flag.
        if (!_isSpecialShot)
        {
            if (ShotControlActive)
            {
                GetMouseSwipeForShot();
            }
            else if (BatsmanMovementActive)
            {
                GetMouseSwipeForMovement();
            }
        }
        else
        {
            if (!_isShotPlayed)
            {
                // Fires once, on the first frame the ball's x exceeds the threshold. _isShotPlayed
                // then stays true until Reset, and the global time scale is set back to 1.
                if (_ball.transform.position.x > _specialShotActivePosition)
                {
                    UpdateAnimation(_specialShotName, true);
                    _isShotPlayed = true;
                    Time.timeScale = 1.0f;
                    bat._shotType = _specialShotName;
                }
            }
        }

        // Checked every frame in both modes, so reaching "ReadytoRun" closes shot input even if a
        // swipe is in progress.
        if(_animator.GetCurrentAnimatorStateInfo(0).IsName("ReadytoRun"))
        {
            ShotControlActive = false;

        }

        #region Keyboard Buttons Functionalities
        //late updates is not that much convenient in active shots control situations
        if (Input.GetKeyDown(KeyCode.LeftArrow))  //given that the user will press only one key at a time (not simultaneously)
        {
            // Arrow presses are latched whether or not shot control is active. Because of the
            // else-if chain, only one arrow key-down registers per frame.
            if (BatsmanType == BattingStyle.LEFT)
            {
                l_arrow = true;
            }
            else
            {
                r_arrow = true;
            }
        }

        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            if (BatsmanType == BattingStyle.LEFT)
            {
                r_arrow = true;
            }
            else
            {
                l_arrow = true;
            }
    }

        else if (Input.GetKeyDown(KeyCode.UpArrow))
            u_arrow = true;

        else if (Input.GetKeyDown(KeyCode.DownArrow))
            d_arrow = true;


        // Shift is latched in any phase, but its release is only read inside the shot-control
        // block below.
        if (Input.GetKeyDown(KeyCode.LeftShift) || Input.GetKeyDown(KeyCode.RightShift))
            shift = true;
        // Each press flips Lofter, so two presses between shots leave it unchanged.
        if (Input.GetKeyDown(KeyCode.A))
        {
            if(Lofter == false)
            {
                Lofter = true;
            }
            else if(Lofter == true)
            {
                Lofter = false;
            }
        }

        // One else-if chain handles at most one key event per frame. Arrow and Shift releases are
        // only seen here, so flags latched while shot control was off stay set until shot control
        // is on and the key is released or a shot fires.
        if (ShotControlActive)
        {
            if (Input.GetKeyDown(KeyCode.F))
                fkey = true;
            else if (Input.GetKeyDown(KeyCode.G))
                gkey = true;
            else if (Input.GetKeyDown(KeyCode.H))
                hkey = true;
            else if (Input.GetKeyUp(KeyCode.F))
                fkey = false;
            else if (Input.GetKeyUp(KeyCode.G))
                gkey = false;
            else if (Input.GetKeyUp(KeyCode.H))
                hkey = false;

            else if (Input.GetKeyDown(KeyCode.S))
                skey = true;
            else if (Input.GetKeyDown(KeyCode.D))
                dkey = true;
            else if (Input.GetKeyDown(KeyCode.LeftAlt) || Input.GetKeyDown(KeyCode.RightAlt))
                altkey = true;

            else if (Input.GetKeyUp(KeyCode.LeftArrow))
            {
                if (BatsmanType == BattingStyle.LEFT)
                {
                    l_arrow = false;
                }
                else
                {
                    r_arrow = false;
                }
            }
            else if (Input.GetKeyUp(KeyCode.RightArrow))
            {
                if (BatsmanType == BattingStyle.LEFT)
                {
                    r_arrow = false;
                }
                else
                {
                    l_arrow = false;
                }
        }
          
            else if (Input.GetKeyUp(KeyCode.UpArrow))
                u_arrow = false;
            else if (Input.GetKeyUp(KeyCode.DownArrow))
                d_arrow = false;
            else if (Input.GetKeyUp(KeyCode.LeftShift) || Input.GetKeyUp(KeyCode.RightShift))
                shift = false;
            else if (Input.GetKeyUp(KeyCode.S))
                skey = false;
            else if (Input.GetKeyUp(KeyCode.D))
                dkey = false;
            else if (Input.GetKeyUp(KeyCode.LeftAlt) || Input.GetKeyUp(KeyCode.RightAlt))
                altkey = false;

            // A shot fires on the same frame a letter key goes down, using the arrow flags held at
            // that moment. All flags are cleared afterwards, so each letter press gives one shot,
            // and held arrows must be pressed again because GetKeyDown does not repeat.
            if ((skey || dkey || gkey || fkey ||hkey))
            {
                CheckBackfootShot();
                CallAnimation();
                activateChk = true;
                statuschk = false;
                l_arrow = false; r_arrow = false; u_arrow = false; d_arrow = false;
                shift = false;
                skey = false; dkey = false; altkey = false; fkey = false; gkey = false; hkey = false;
            }
        }
        #endregion
    }
    #region Keyboard Buttons Functionalities
    /// <summary>
    /// Priority order: the four diagonals first, then the opposite pairs (which play nothing), then
    /// single arrows; with no arrow, nothing plays. In every arrow branch, S or D without Shift
    /// calls the same method whether or not Alt is held. Shift combinations play nothing, except
    /// Shift+S with Up and Right held and Alt up, which calls UpRight. For example, Left+Up+D gives
    /// UpLeft, while Left+Up+Shift+D gives nothing.
    /// </summary>
    void CallAnimation()
    {
        if (r_arrow && u_arrow) // if both up and right keys are pressed together
        {
            if (altkey)
            {
                if (shift && skey)
                    ;
                else if (shift && dkey)
                    ;
                else if (skey)
                    UpRight();
                else if (dkey)
                    UpRight();
            }
            else
            {
                if (shift && skey)
                    UpRight();
                else if (shift && dkey)
                    ;
                else if (fkey)
                    ;
                else if (gkey)
                    ;
                else if (hkey)
                    ;
                else if (skey)
                    UpRight();
                else if (dkey)
                    UpRight();
            }
        }

        else if (r_arrow && d_arrow)
        {
            if (altkey)
            {
                if (shift && skey)
                    ;
                else if (shift && dkey)
                    ;
                else if (skey)
                    DownRightSwipe();
                else if (dkey)
                    DownRightSwipe();
            }
            else
            {
                if (shift && skey)
                    ;
                else if (shift && dkey)
                    ;
                else if (skey)
                    DownRightSwipe();
                else if (dkey)
                    DownRightSwipe();
            }
        }

        else if (l_arrow && u_arrow)
        {
            if (altkey)
            {
                if (shift && skey)
                    ;
                else if (shift && dkey)
                    ;
                else if (skey)
                    UpLeft();
                else if (dkey)
                    UpLeft();
            }
            else
            {
                if (shift && skey)
                    ;
                else if (shift && dkey)
                    ;
                else if (skey)
                    UpLeft();
                else if (dkey)
                    UpLeft();
            }
        }

        else if (l_arrow && d_arrow)
        {
            if (altkey)
            {
                if (shift && skey)
                    ;
                else if (shift && dkey)
                    ;
                else if (skey)
                    DownLeftSwipe();
                else if (dkey)
                    DownLeftSwipe();
            }
            else
            {
                if (shift && skey)
                    ;
                else if (shift && dkey)
                    ;
                else if (skey)
                    DownLeftSwipe();
                else if (dkey)
                    DownLeftSwipe();
            }
        }

        else if (l_arrow && r_arrow)
        {
            if (skey)
                ;
            else if (dkey)
                ;
        }

        else if (u_arrow && d_arrow) // only if both up and down keys are pressed together
        {
            if (skey)
                ;
            else if (dkey)
                ;
        }

        else if (d_arrow)
        {
            if (altkey)
            {
                if (shift && skey)
                    ;
                else if (shift && dkey)
                    ;
                else if (skey)
                    DownSwipe();
                else if (dkey)
                    DownSwipe();
            }
            else
            {
                if (shift && skey)
                    ;
                else if (shift && dkey)
                    ;
                else if (skey)
                    DownSwipe();
                else if (dkey)
                    DownSwipe();
            }
        }

        else if (u_arrow)
        {
            if (altkey)
            {
                if (shift && skey)
                    ;
                else if (shift && dkey)
                    ;
                else if (skey)
                    UpSwipe();
                else if (dkey)
                    UpSwipe();
            }
            else
            {
                if (shift && skey)
                    ;
                else if (shift && dkey)
                    ;
                else if (skey)
                    UpSwipe();
                else if (dkey)
                    UpSwipe();
            }
        }

        else if (l_arrow)
        {
            if (altkey)
            {
                if (shift && skey)
                    ;
                else if (shift && dkey)
                    ;
                else if (skey)
                    LeftSwipe();
                else if (dkey)
                    LeftSwipe();
            }
            else
            {
                if (shift && skey)
                    ;
                else if (shift && dkey)
                    ;
                else if (skey)
                    LeftSwipe();
                else if (dkey)
                    LeftSwipe();
            }
        }
        else if (r_arrow)
        {
            if (altkey)
            {
                if (shift && skey)
                    ;
                else if (shift && dkey)
                    ;
                else if (skey)
                    RightSwipe();
                else if (dkey)
                    RightSwipe();
            }
            else
            {
                if (shift && skey)
                    ;
                else if (shift && dkey)
                    ;
                else if (skey)
                    RightSwipe();
                else if (dkey)
                    RightSwipe();
            }
        }
        else if (skey)
                return;
        else if (dkey)
                return;
    }
    #endregion

    /// <summary>
    /// Found by object name. Every shot method writes bat fields, so this must run before the first
    /// shot.
    /// </summary>
    public void SetBat()
    {
        bat = GameObject.Find("Bat").GetComponent<Bat>();
    }

    /// <summary>
    /// A drag starts only when no UI element is selected. While the button is held, direction is
    /// the sign of the offset from the start point, not from the previous frame, so the batsman
    /// keeps moving every frame while the cursor stays on one side. For example, start x 400 and
    /// current x 350 give sign -1, so z grows by movementSpeed and "movefront" plays. A zero offset
    /// moves nothing.
    /// </summary>
    private void GetMouseSwipeForMovement()
    {
        // If mouse button is pressed, set swipe start position and activate swipe
        if (Input.GetMouseButtonDown(0) && EventSystem.current.currentSelectedGameObject == null)
        {
            _isSwiping = true;
            _swipeStartPosition = Input.mousePosition;
        }

        int moveDirection = 0;

        // While swiping, play movement animation continuously
        if (_isSwiping && Input.GetMouseButton(0))
        {
            float currentPositionX = Input.mousePosition.x;
            // Check whether swipe direction is towards left or right
            moveDirection = System.Math.Sign(currentPositionX - _swipeStartPosition.x);
            if(moveDirection == -1)
            {
                var animationInfo = _animator.GetCurrentAnimatorStateInfo(0);
                // The state check avoids calling UpdateAnimation every frame, since that call
                // clears all bools before setting one again.
                if (!animationInfo.IsName("movefront"))
                    UpdateAnimation("movefront", true);
            }
            else if(moveDirection == 1)
            {
                if(!_animator.GetCurrentAnimatorStateInfo(0).IsName("moveback"))
                {
                    UpdateAnimation("moveback", true);
                }
            }
            // Left drags move toward +z and right drags toward -z, because the sign is negated.
            gameObject.transform.position += new Vector3(0f, 0f, -moveDirection * movementSpeed);
        }

        if (_isSwiping && Input.GetMouseButtonUp(0))
        {
            _isSwiping = false;
            // The second call clears every bool again, so after release no animation bool is left
            // true.
            UpdateAnimation("moveback", false);
            UpdateAnimation("movefront", false);
        }
    }

    // Swipe to left
    // Swipe to middle from left
    // Swipe to middle from right
    // Swipe to right
    // Swipe up and right
    // Swipe up and left
    // Swipe down and left
    // Swipe down and right
    private void GetMouseSwipeForShot()
    {
        // Both press and release are ignored while a UI element is selected. A release then uses
        // whatever start position was stored last.
        if (EventSystem.current.currentSelectedGameObject == null)
        {
            // Swipe starts on mouse button pressed
            if (Input.GetMouseButtonDown(0))
            {
                _swipeStartPosition = Input.mousePosition;
                _isSwiping = true;
            }
            // Swipe ends on mouse button released and direction is found on basis of swipe start and end points
            if (Input.GetMouseButtonUp(0))
            {
                _swipeEndPosition = Input.mousePosition;
                _isSwiping = false;
                DetermineDirection();
            }
        }
    }

    /// <summary>
    /// Atan2 gives degrees in (-180, 180], where 0 is a rightward drag and 90 is upward on screen.
    /// Sectors are tested in order and the first match returns. A click without a drag gives
    /// atan2(0,0) = 0, which falls in the rightward sector. Angles in (20, 21] and (-160, -155)
    /// match no sector, so no shot plays, although CheckBackfootShot has already run.
    /// </summary>
    private void DetermineDirection()
    {
        float xDir = _swipeEndPosition.x - _swipeStartPosition.x;
        float yDir = _swipeEndPosition.y - _swipeStartPosition.y;
        float angle = Mathf.Atan2(yDir, xDir) * Mathf.Rad2Deg;
        // Must run before any shot method, because they all read _isBackFootShot or _lengthType.
        CheckBackfootShot();

        // Straight
        if (angle >= 68.0f && angle <= 113.0f)
        {
            UpSwipe();
            return;
        }
        if (angle < -67.0f && angle >= -113.0f)
        {
            DownSwipe();
            return;
        }
        // A leftward drag: LEFT gets LeftSwipe, other styles get RightSwipe. The next sector is
        // the mirror image.
        if (angle > 140.0f || angle <= -160.0f)
        {
            if (BatsmanType == BattingStyle.LEFT)
            {
                LeftSwipe();
            }
            else
            {
                RightSwipe();
            }
            return;
        }
        if (angle <= 20.0f && angle > -23.0f)
        {
            if (BatsmanType == BattingStyle.LEFT)
            {
                RightSwipe();
            }
            else
            {
                LeftSwipe();
            }
            return;
        }
            

        // A drag down and to the right, between -67 and -23 degrees.
        if (angle <= -23.0f && angle >= -67.0f)
        {
            if (BatsmanType == BattingStyle.LEFT)
            {
                DownRightSwipe();
            }
            else
            {
                DownLeftSwipe();
            }
            return;
        }
        // A drag down and to the left, between -155 and -113 degrees.
        if (angle < -113.0f && angle >= -155.0f)
        {
            if (BatsmanType == BattingStyle.LEFT)
            {
                DownLeftSwipe();
            }
            else
            {
                DownRightSwipe();
            }
            return;
        }
        // A drag up and to the left, just short of the horizontal sector that begins above 140.
        if (angle > 113.0f && angle <= 140.0f)
        {
            if(BatsmanType == BattingStyle.LEFT)
            {
                UpLeft();
            }
            else
            {
                UpRight();
            }
            return;
        }

        // A drag up and to the right. For example, a drag of (+100, +100) gives 45 degrees, which
        // is UpRight for LEFT and UpLeft otherwise.
        if (angle > 21.0f && angle < 68.0f)
        {
            if (BatsmanType == BattingStyle.LEFT)
            {
                UpRight();
            }
            else
            {
                UpLeft();
            }
            return;
        }
    }

    /// <summary>
    /// Back foot always plays "hokair" with pull 1, and adds power 1.5 if lofted. On the front
    /// foot, a lofted shot is "hokair" unless the length is full. At full length, or when not
    /// lofted, the shot is the ground flick, though the pull float is still set when lofted.
    /// </summary>
    private void UpRight()
    {
        if (_isBackFootShot)
        {
            _animator.SetFloat("pull", 1.0f);
            bat._shotType = "hokair";
            if (Lofter == true)
            {
                bat._powerIncrease = 1.5f;
            }
            UpdateAnimation(bat._shotType, true);
        }
        else
        {
            if (Lofter == true)
            {
                _animator.SetFloat("pull", 1f);
                bat._shotType = "hokair";
                if (_lengthType == "full")
                {

                    bat._shotType = "frntfotflickground";
                }
            }
            else
            {
                bat._shotType = "frntfotflickground";
            }
            UpdateAnimation(bat._shotType, true);
        }

    }

    /// <summary>
    /// Ignores foot, length and Lofter.
    /// </summary>
    private void UpLeft()
    {
        bat._shotType = "latct";
        UpdateAnimation(bat._shotType, true);
    }

    /// <summary>
    /// Four variants, chosen by foot and by Lofter.
    /// </summary>
    private void DownLeftSwipe()
    {
        if (_isBackFootShot)
        {
            if (Lofter == true)
            {
                bat._shotType = "backfotcdair";
            }
            else
            {
                bat._shotType = "backfootcdground";
            }
        }
        else
        {
            if (Lofter == true)
            {
                bat._shotType = "frontfotcdair";
            }
            else

            {
                bat._shotType = "frontfootcdground";
            }
        }

        UpdateAnimation(bat._shotType, true);
    }

    /// <summary>
    /// Both foot branches pick the same names, so only Lofter changes the result.
    /// </summary>
    private void DownRightSwipe()
    {
        if (_isBackFootShot)
        {
            if (Lofter == true)
            {
                bat._shotType = "slogmidwick";
            }
            else
            {
                bat._shotType = "frtfotondrivegnd";
            }
        }
        else
        {
            if (Lofter == true)
            {
                bat._shotType = "slogmidwick";
            }
            else
            {
                bat._shotType = "frtfotondrivegnd";
            }
        }
        UpdateAnimation(bat._shotType, true);
    }

    /// <summary>
    /// The "pulgrnd" trigger is used on the back foot and on non-full front-foot balls, and the
    /// "pull" float chooses the variant. On the back foot: lofted gives 1, unlofted gives 0 for
    /// spin or 3 otherwise. On the front foot against pace the value is always 1. A full-length
    /// front-foot ball plays a flick instead and does not change pull or power.
    /// </summary>
    private void RightSwipe()
    {
        if (_isBackFootShot)
        {
                        bat._shotType = "pulgrnd";
            if(BowlerType == BowlingStyle.SPIN)
            {
                if (Lofter == true)
                {
                    _animator.SetFloat("pull", 1f);
                }
                else
                {
                    _animator.SetFloat("pull", 0f);
                }
            }
            else
            {
                if (Lofter == true)
                {
                    _animator.SetFloat("pull", 1f);
                }
                else
                {
                    _animator.SetFloat("pull", 3f);
                }
            }
            if (Lofter == true)
            {
                bat._powerIncrease = 1.2f;
            }

        }
        else
        {
            if (_lengthType=="full")
            {
                if (Lofter == true)
                    bat._shotType = "frntfotflickair";
                else
                    bat._shotType = "frntfotflickground";
            }
            else
            {
                    bat._shotType = "pulgrnd";
                if (BowlerType == BowlingStyle.SPIN)
                {
                    if (Lofter == true)
                    {
                        _animator.SetFloat("pull", 1f);
                    }
                    else
                    {
                        _animator.SetFloat("pull", 0f);
                    }
                }
                else
                {
                    _animator.SetFloat("pull", 1f);
                }
                if (Lofter == true)
                {
                    bat._powerIncrease = 1.2f;
                }
            }
        }
            UpdateAnimation(bat._shotType, true);
    }

    /// <summary>
    /// Back foot gives a square cut and front foot a square drive, each in an air or ground form
    /// depending on Lofter.
    /// </summary>
    private void LeftSwipe()
    {
        if (_isBackFootShot)
        {
            if (Lofter == true)
            {
                bat._shotType = "sqcutair";
            }
            else
            {
                bat._shotType = "sqcutground";
            }
        }
        else
        {
            if (Lofter == true)
            {
                bat._shotType = "sqdriveair";
            }
            else
            {
                bat._shotType = "sqdriveground";
            }
        }
        UpdateAnimation(bat._shotType, true);
    }

    /// <summary>
    /// On the back foot Lofter is ignored and the ground shot always plays.
    /// </summary>
    private void DownSwipe()
    {
        if (_isBackFootShot)
        {
            bat._shotType = "backfootstdrground";
        }
        else
        {
            if (Lofter == false)
            {
                bat._shotType = "frontfootstground";
            }
            else
            {
                bat._shotType = "frontfotsdair";
            }
        }
        UpdateAnimation(bat._shotType, true);
    }

    /// <summary>
    /// Both defence shots leave bat._shotType empty. On the front foot, "anim" depends on which
    /// side of a midline the marker's z lies. The midline sits halfway between BOWLING_LEFT_WIDE
    /// and the batsman's local z, and the comparison flips for non-LEFT styles. For example, with a
    /// wide value of 2 and batsman z 0, the midline is 1; marker z 1.5 gives anim 0 for LEFT and 1
    /// otherwise.
    /// </summary>
    private void  UpSwipe()
    {
        float markerZ = _bowlingPositionMarkerObject.transform.localPosition.z;
        if (_isBackFootShot)
        {
            bat._shotType = string.Empty;
            UpdateAnimation("backfootdefence", true);
        }
        else
        {
            if (BatsmanType == BattingStyle.LEFT)
            {
                float midLine = (_bowlingPositionMarker.BOWLING_LEFT_WIDE + gameObject.transform.localPosition.z) / 2;
                if (markerZ > midLine)
                    _animator.SetFloat("anim", 0.0f);
                else
                    _animator.SetFloat("anim", 1.0f);
            }
            else
            {
                float midLine = (_bowlingPositionMarker.BOWLING_LEFT_WIDE + gameObject.transform.localPosition.z) / 2;
                if (markerZ < midLine)
                    _animator.SetFloat("anim", 0.0f);
                else
                    _animator.SetFloat("anim", 1.0f);
            }
            bat._shotType = string.Empty;
            UpdateAnimation("frontfootdefence", true);
        }
    }

    /// <summary>
    /// Reads the marker's local x, not the ball itself. Below -4.94 against spin, or below -5.5
    /// otherwise, means back foot. So x = -5.0 is back foot against spin but front foot against
    /// pace. Length is full at or above BOWLING_FULL_LENGTH, good above BOWLING_GOOD_LENGTH, and
    /// short otherwise.
    /// </summary>
    private void CheckBackfootShot()
    {
        float ballPositionX = _bowlingPositionMarkerObject.transform.localPosition.x;
        // Back-front shot depends on bowler type
        if (BowlerType == BowlingStyle.SPIN)
        {
            if (ballPositionX < -4.94f)
            {
                _isBackFootShot = true;
            }
            else
            {
                _isBackFootShot = false;
            }
        }
        else
        {
            if (ballPositionX < -5.5f)
            {
                _isBackFootShot = true;
            }
            else
            {
                _isBackFootShot = false;
            }
        }

        // Length type depends upon batsman's position
        if (ballPositionX >= _bowlingPositionMarker.BOWLING_FULL_LENGTH)
        {
            _lengthType = "full";
        }
        else if (ballPositionX > _bowlingPositionMarker.BOWLING_GOOD_LENGTH)
        {
            _lengthType = "good";
        }
        else
        {
            _lengthType = "short";
        }
    }

    /// <summary>
    /// Sets "spin" to 0 for spin and 1 otherwise, then clears every listed bool before setting the
    /// requested one. The order matters: setting first would be undone when the name is in the
    /// list. An empty name leaves all of them false. A name outside the list is set on top of the
    /// cleared bools.
    /// </summary>
    public void UpdateAnimation(string animationName, bool value)
    {
        if (BowlerType == BowlingStyle.SPIN)
        {
            _animator.SetFloat("spin", 0.0f);
        }
        else
        {
            _animator.SetFloat("spin", 1.0f);
        }
        _animator.SetBool("backfootdefence", false);
        _animator.SetBool("frontfootdefence", false);
        _animator.SetBool("backfootstdrground", false);
        _animator.SetBool("frontfootstground", false);
        _animator.SetBool("backfootcdground", false);
        _animator.SetBool("frontfootcdground", false);
        _animator.SetBool("swp", false);
        _animator.SetBool("rvswp", false);
        _animator.SetBool("Uppercut", false);
        _animator.SetBool("dllscop", false);
        _animator.SetBool("latct", false);

        _animator.SetBool("frontfotcdair", false);
        _animator.SetBool("backfotcdair", false);

        _animator.SetBool("backfotwloff", false);
        _animator.SetBool("backfotwlleg", false);
        _animator.SetBool("frontfotwloff", false);
        _animator.SetBool("frontfotwlleg", false);
        _animator.SetBool("padleswpair", false);
        _animator.SetBool("padleswpgrnd", false);
        _animator.SetBool("slgswp", false);

        _animator.SetBool("hcptr", false);

        _animator.SetBool("frontfotsdair", false);
        _animator.SetBool("sqcutair", false);
        _animator.SetBool("sqcutground", false);
        _animator.SetBool("sqdriveground", false);
        _animator.SetBool("sqdriveair", false);
        _animator.SetBool("hokgrnd", false);
        _animator.SetBool("hokair", false);
        _animator.SetBool("pulair", false);
        _animator.SetBool("pulgrnd", false);
        _animator.SetBool("endpos", false);
        _animator.SetBool("endposstp", false);
        _animator.SetBool("slogmidwick", false);
        _animator.SetBool("frntfotflickground", false);
        _animator.SetBool("frntfotflickair", false);
        _animator.SetBool("bfflickground", false);
        _animator.SetBool("cntrlstart", false);
        _animator.SetBool("baser", false);
        _animator.SetBool("back", false);
        _animator.SetBool("switchit", false);
        _animator.SetBool("frtfotondrivegnd", false);
        _animator.SetBool("Uppercut", false);
        _animator.SetBool("run", false);
        _animator.SetBool("runEnd", false);
        _animator.SetBool("idle", false);
        _animator.SetBool("readyrun", false);
        _animator.SetBool("movefront", false);
        _animator.SetBool("moveback", false);
        if (animationName != string.Empty)
            _animator.SetBool(animationName, value);
    }

    /// <summary>
    /// Rebind returns the animator to its default state, and the pose saved in Start is restored.
    /// Keyboard flags, Lofter and the two activity flags keep their current values.
    /// </summary>
    public void Reset()
    {
        _animator.Rebind();
        transform.position = _batsmanInitialPosition;
        transform.rotation = _batsmanInitialRotation;
        _isSpecialShot = false;
        _isShotPlayed = false;
    }

    /// <summary>
    /// Switches Update to waiting for the ball, which must stay non-null because Update reads its
    /// position every frame until the shot plays. Thresholds are ball x values: for example,
    /// "rvswp" fires once x exceeds 0.1, and unknown names use 5.0. After a shot has played, a new
    /// call will not fire until Reset clears _isShotPlayed.
    /// </summary>
    public void SetSpecialShot(GameObject ball, string shotName)
    {
        _isSpecialShot = true;
        _ball = ball;
        _specialShotName = shotName;
        switch (shotName)
        {
            case "hcptr":
                _specialShotActivePosition = 3.5f;
                break;
            case "rvswp":
                _specialShotActivePosition = 0.1f;
                break;
            case "switchit":
                _specialShotActivePosition = -2.5f;
                break;
            case "dllscop":
                _specialShotActivePosition = 1.0f;
                break;
            default:
                _specialShotActivePosition = 5.0f;
                break;
        }
    }
}
