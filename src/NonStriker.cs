/*
 * Moves a batsman between the striker and non-striker ends, driving its Animator and counting
 * completed runs. StartRunning sets a flag that Update acts on each frame: _isAtStrikerEnd chooses
 * the direction, the figure translates at _speed, and it arrives when its x coordinate comes
 * within one unit of an end marker. RunOut and StopRunning set flags so the current run is not
 * counted, and StopRunning also turns the figure back the way it came. Reset restores the state
 * before the next delivery, and IsSafe reports whether the figure is standing at an end.
 */
using UnityEngine;

public class NonStriker : MonoBehaviour
{
    public bool _isStriker;
    public bool _isAtStrikerEnd;
    public bool _isRunOut;
    public Transform _rightHandMarker;
    public Transform _leftHandMarker;
    public Transform _bat;

    public Vector3 _leftNonStrikerEnd;
    public Vector3 _rightNonStrikerEnd;
    public Vector3 _leftStrikerEnd;
    public Vector3 _rightStrikerEnd;

    public float _speed = 7.0f;

    private const string ALERT = "alert";
    private const string READY_TO_RUN = "readyToRun";
    private const string RUN_END = "runEnd";
    private const string RUN = "run";

    public bool LeftLane { private get; set; }
    public int RunCount { get; private set; }

    private Animator _animator;

    private bool _run;
    private bool _stop;
    private bool _safe;
    private bool _isDiving;

    private Vector3 _initialPosition;
    private Quaternion _initialRotation;

    private void Awake()
    {
        _safe = true;
        _animator = GetComponent<Animator>();

        // Only a non-striker records its starting pose, because only the non-striker branch of
        // Reset puts the transform back.
        if(!_isStriker)
        {
            _initialPosition = transform.position;
            _initialRotation = transform.rotation;
        }

        RunCount = 0;
    }

    private void Update()
    {
        if (_run)
        {
            // Heading to the non-striker end, arrival is when x falls to the marker plus one; with
            // the marker at x=10 the run ends once x<=11.
            if(_isAtStrikerEnd)
            {
                // While diving the arrival check is skipped and the figure keeps moving.
                if (!_isDiving)
                {
                    var pos = transform.position;
                    if (pos.x <= _rightNonStrikerEnd.x + 1.0f)
                    {
                        _animator.SetTrigger(RUN_END);
                        _animator.SetBool(RUN, false);
                        _run = false;
                        _isAtStrikerEnd = false;
                        _safe = true;

                        // These flags are cleared only by Reset, so after a run-out or a stop no
                        // later arrival adds a run until Reset is called.
                        if(!_isRunOut && !_stop)
                            RunCount++;
                        return;
                    }
                }

                // Facing and the run animation are set only while the animator is still in one of
                // these non-running states, so the turn happens at the start of the leg and is not
                // repeated once running.
                if (_animator.GetCurrentAnimatorStateInfo(0).IsName("idleState") || 
                    _animator.GetCurrentAnimatorStateInfo(0).IsName("reach_end") ||
                    _animator.GetCurrentAnimatorStateInfo(0).IsName("ReadytoRun") || 
                    _animator.GetCurrentAnimatorStateInfo(0).IsName("idles"))
                {
                    if (LeftLane)
                    {
                        transform.LookAt(_leftNonStrikerEnd);
                    }
                    else
                    {
                        transform.LookAt(_rightNonStrikerEnd);
                    }

                    _animator.SetBool(RUN, true);
                }
                
                // _safe stays false every moving frame until an arrival branch sets it back to
                // true.
                transform.Translate(transform.right * Time.deltaTime * _speed);
                _safe = false;
            }
            else
            {
                if(!_isDiving)
                {
                    // The striker end is reached when x climbs to the marker minus one; with the
                    // marker at x=20 that is x>=19.
                    if (transform.position.x >= _rightStrikerEnd.x - 1.0f)
                    {
                        // A non-striker arriving at the striker end takes the bat in the right
                        // hand, and Reset puts it back in the left.
                        if (!_isStriker)
                        {
                            _bat.SetParent(_rightHandMarker);
                            _bat.localPosition = Vector3.zero;
                            _bat.localRotation = Quaternion.Euler(Vector3.zero);
                            _bat.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                        }

                        _animator.SetTrigger(RUN_END);
                        _animator.SetBool(RUN, false);
                        _run = false;
                        _isAtStrikerEnd = true;
                        // This arrival hands control back to the player: Run is enabled and Stop
                        // disabled, the reverse of the change made when this leg starts.
                        GameManager.GameManagerObject._runButton.interactable = true;
                        GameManager.GameManagerObject._stopButton.interactable = false;
                        _safe = true;

                        if (!_isRunOut && !_stop)
                            RunCount++;
                        return;
                    }
                }

                if (_animator.GetCurrentAnimatorStateInfo(0).IsName("nonstriker_move") ||
                    _animator.GetCurrentAnimatorStateInfo(0).IsName("reach_end"))
                {
                    if(LeftLane)
                    {
                        transform.LookAt(_leftStrikerEnd);
                    }
                    else
                    {
                        transform.LookAt(_rightStrikerEnd);
                    }

                    GameManager.GameManagerObject._runButton.interactable = false;
                    GameManager.GameManagerObject._stopButton.interactable = true;
                    _animator.SetBool(RUN, true);
                }

                // This leg uses the opposite sign from the other direction.
                transform.Translate(-transform.right * Time.deltaTime * _speed);
                _safe = false;
            }
        }
    }

    public void Reset()
    {
        // The striker is only marked as being at the striker end. Its transform and animator are
        // left as they are.
        if (_isStriker)
        {
            _isAtStrikerEnd = true;
        }
        else
        {
            _bat.SetParent(_leftHandMarker);
            _bat.localPosition = Vector3.zero;
            _bat.localRotation = Quaternion.Euler(Vector3.zero);
            _animator.Rebind();
            transform.position = _initialPosition;
            transform.rotation = _initialRotation;
            _isAtStrikerEnd = false;
        }

        _run = false;
        _isRunOut = false;
        RunCount = 0;
        _isDiving = false;
        _safe = true;
        _stop = false;
    }

    public void RunOut()
    {
        _isRunOut = true;
    }

    public void StopRunning()
    {
        _stop = true;

        // Flipping _isAtStrikerEnd makes the next Update frames head back to the end just left, as
        // long as _run is still set. _stop keeps that return from counting as a run.
        if (_isAtStrikerEnd)
        {
            _isAtStrikerEnd = false;

            if (LeftLane)
            {
                transform.LookAt(_leftStrikerEnd);
            }
            else
            {
                transform.LookAt(_rightStrikerEnd);
            }
        }
        else
        {
            _isAtStrikerEnd = true;

            if (LeftLane)
            {
                transform.LookAt(_leftNonStrikerEnd);
            }
            else
            {
                transform.LookAt(_rightNonStrikerEnd);
            }
        }
    }

    public void SwitchToAlert()
    {
        _animator.SetTrigger(ALERT);
    }

    public void SwitchToReady()
    {
        _animator.SetTrigger(READY_TO_RUN);
    }

    public void StartRunning()
    {
        _run = true;
    }

    /// <summary>
    /// False from the first moving frame until an end is reached, and true after Awake or Reset.
    /// </summary>
    public bool IsSafe()
    {
        return _safe;
    }
}
