/*
 * Runs one fielder for each physics step. When the fielding controller activates it, the fielder
 * chases a predicted interception point and then switches to a slide, collect or catch animation
 * once it is close enough. After that it attaches the ball to a hand and throws it on. The
 * Animator works as the shared state machine: FixedUpdate reads the current state name ("Chase",
 * "Collect", "Throw", "turn") and the "Collecting" float to decide how to move, while
 * StartCollectBall and TriggerCatch write those parameters. Awake and Start cache references and
 * the starting pose, GetReady starts the walk-in, and ActivateFielder switches chasing on or off.
 * Reset restores the fielder between deliveries.
 */
using System;
using System.Collections;
using Assets.GameAssets.Scripts.BOs;
using UnityEngine;

public class Fielder : MonoBehaviour
{
    /// <summary>
    /// Chase speed in units per second. ActivateFielder copies it into _speed, and _speed is the
    /// value the movement code actually uses.
    /// </summary>
    public float _runningSpeed = 8.0f;
    /// <summary>
    /// _isSlip chooses the slip walk-in, _isBowler changes how Awake finds the controller and skips
    /// the pose restore in Reset, _isBowling keeps the fielder out of the controller's
    /// nearest-fielder searches, and _isActive gates all chase logic in FixedUpdate.
    /// </summary>
    public bool _isSlip, _isBowler, _isBowling, _isActive, _isRunning;
    /// <summary>
    /// _catchOrCollectTrigger is a child trigger that is switched on only while the ball is near.
    /// _ball is assigned by FieldingControl.SetBall.
    /// </summary>
    public GameObject _catchOrCollectTrigger, _ball;
    /// <summary>
    /// Counts passes through the "FielderFollowChecker" trigger while active. At 3 or more a slide
    /// is allowed, and above 4 the "isTurn" animation is requested.
    /// </summary>
    public int _followCount;

    /// <summary>
    /// Child object reused by GetMovementPath as a pointer; its forward axis is aimed at each
    /// predicted ball position in turn.
    /// </summary>
    GameObject _lookObj;
    float _currentDistanceFromBall, _ballMoveDistance, _speed;
    /// <summary>
    /// _isCollecting stops the chase once a collect or catch has begun, _isCollected records that
    /// the ball is attached, and isCatchCalled freezes the "DistanceFromPlayer" updates after
    /// TriggerCatch commits.
    /// </summary>
    bool _isWalkingIn, _isCollecting, _isCollected, isCatchCalled;
    /// <summary>
    /// Ball position from the previous active physics step. The difference from the current
    /// position gives the per-step ball movement used for prediction.
    /// </summary>
    Vector3 _ballLastPosition;
    FieldingControl _controller;
    Animator _animator;
    /// <summary>
    /// Pose captured in Start and replaced by SetFielderPosition. Reset restores it for
    /// non-bowlers.
    /// </summary>
    private Vector3 _initialPosition;
    private Quaternion _initialRotation;
    /// <summary>
    /// Handle to the latest DeactivateSelf coroutine, so Reset can stop the chain.
    /// </summary>
    private Coroutine _deactivateSelf;

    void Awake()
    {
        // A child named "LookObj" is required; if it is missing, Find returns null and reading
        // .gameObject throws. A non-bowler's controller sits on its parent, while a bowler locates
        // it by the "FieldingController" tag.
        _animator = gameObject.GetComponent<Animator>();
        _lookObj = transform.Find("LookObj").gameObject;
        if (!_isBowler)
        {
            _controller = transform.parent.GetComponent<FieldingControl>();
        }
        else
        {
            _controller = GameObject.FindWithTag("FieldingController").GetComponent<FieldingControl>();
        }
    }

    // Use this for initialization
    void Start()
    {
        // Records the starting pose for Reset. A later SetFielderPosition call overwrites it.
        _initialPosition = transform.position;
        _initialRotation = transform.rotation;
    }

    void OnTriggerEnter(Collider other)
    {
        // The bowler is excluded. The check runs before the increment, so "isTurn" is first set on
        // the sixth entry, when the count goes from 5 to 6.
        if (other.gameObject.name == "FielderFollowChecker" && _isActive)
        {
            if (!_isBowler)
            {
                if (_followCount > 4)
                {
                    _animator.SetBool("isTurn", true);
                }
                _followCount++;
                Debug.Log(gameObject.name + " follow count " + _followCount);
            }
        }
    }

    public void GetReady(GameObject batsman)
    {

        // Both paths fire "walkIn" and run WalkIn. Slips also fire "alert" at once with slip_field
        // 1, while other fielders first turn to face the batsman.
        if (_isSlip)
        {
            _animator.SetFloat("slip_field", 1.0f);
            _animator.SetTrigger("walkIn");
            _animator.SetTrigger("alert");
            StartCoroutine(WalkIn());
        }
        else
        {
            _animator.SetFloat("slip_field", 0.0f);
            transform.LookAt(batsman.transform.position);
            StartCoroutine(WalkIn());
            _animator.SetTrigger("walkIn");
        }
    }

    IEnumerator WalkIn()
    {
        // For 1.5 seconds FixedUpdate moves the fielder forward while this flag is set; afterwards
        // "alert" fires and "isReady" is set.
        _isWalkingIn = true;
        yield return new WaitForSeconds(1.5f);
        _animator.SetTrigger("alert");
        _isWalkingIn = false;
        _animator.SetBool("isReady", true);
    }

    public void Reset()
    {
        Debug.Log("Reset called on the fielders");
        // Stops a pending DeactivateSelf chain so it cannot switch this fielder off during the
        // next delivery.
        if (_deactivateSelf != null) StopCoroutine(_deactivateSelf);

        // Only non-bowlers have their animator rebound and their pose restored, so the bowler
        // keeps its position.
        if (!_isBowler)
        {
            _animator.Rebind();
            _isRunning = false;
            _isCollecting = false;
            _isCollected = false;
            isCatchCalled = false;
            _animator.Rebind();
            transform.position = _initialPosition;
            transform.rotation = _initialRotation;
        }
        _catchOrCollectTrigger.SetActive(false);
        _isActive = false;
        _isCollecting = false;
        _isCollected = false;
        _followCount = 0;
    }

    public void ActivateFielder(bool isActive)
    {
        // Called by FieldingControl. Deactivating zeroes the speed and sets DistanceFromPlayer to
        // 30, the same value other code uses to stand a fielder down.
        _animator.SetBool("isalertEnd", true);
        _isActive = isActive;
        if (isActive)
        {
            _speed = _runningSpeed;
        }
        else
        {
            _speed = 0;
            _animator.SetFloat("DistanceFromPlayer", 30f);
        }
    }

    void FixedUpdate()
    {
        if (_isWalkingIn)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so the walk-in covers
            // about one unit per second.
            transform.position += transform.forward * Time.deltaTime;
        }

        // Once the ball reports the boundary, the fielder stops and stays inactive until
        // ActivateFielder is called again.
        if (_ball && _ball.GetComponent<Ball>() && _ball.GetComponent<Ball>().getBountryState())
        {
            _isActive = false;
            _isRunning = false;
            return;
        }

        if (_isActive)
        {
            // Outside the "Chase" and "walk in" states the speed is zeroed, so the Translate calls
            // below do not move the fielder. Inside them, "isReady" is set again.
            if (!_animator.GetCurrentAnimatorStateInfo(0).IsName("Chase") && !_animator.GetCurrentAnimatorStateInfo(0).IsName("walk in"))
                _speed = 0;

            else _animator.SetBool("isReady", true);

            _catchOrCollectTrigger.transform.LookAt(new Vector3(0, 0, 0));
            // This distance decides below whether the near-ball chase runs and what
            // DistanceFromPlayer receives.
            _currentDistanceFromBall = Utility.GetDistance2D(_ball.transform.position, transform.position);
            // While "Collect" plays, the fielder only moves and turns, then returns so the chase
            // logic is skipped. With Collecting 2 it steps forward at 2 units per second when the
            // angle test passes.
            if (_animator.GetCurrentAnimatorStateInfo(0).IsName("Collect"))
            {
                if (_animator.GetFloat("Collecting") == 2 && Vector3.Angle(gameObject.transform.position, new Vector3(10, 0, 0)) < 20 && Vector3.Angle(gameObject.transform.position, new Vector3(10, 0, 0)) > -20)
                {
                    gameObject.transform.Translate(Vector3.forward * 2 * Time.deltaTime);
                }
                // Late in the clip, within 5 of (10,0,0) and with no dismissal, the facing is left
                // unchanged. Past 85% of the clip, fielders whose Collecting is not 1, 6 or 7 turn
                // toward (10,0,0): quickly at rate 45 for Collecting 2, slowly at 2.5 otherwise.
                if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.8f && Utility.GetDistance2D(transform.position, new Vector3(10, 0, 0)) < 5 && !_ball.GetComponent<Ball>().IsOut())
                { }
                else if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.85f && _animator.GetFloat("Collecting") != 1 && _animator.GetFloat("Collecting") != 6 && _animator.GetFloat("Collecting") != 7)
                {
                    if (_animator.GetFloat("Collecting") == 2) RotateTowards(new Vector3(10, 0, 0), 45);
                    else RotateTowards(new Vector3(10, 0, 0), 2.5f);
                }
                return;
            }
            else if (_animator.GetCurrentAnimatorStateInfo(0).IsName("Throw") && _isCollected)
            {
                if (_animator.GetFloat("Collecting") == 0 && UnityEngine.Random.Range(0, 50) > 20)
                {
                }
                // After collection in "Throw", the fielder stops, hides the ball trail, turns
                // toward (10,0,0) unless Collecting is 1, and halts the controller's reassignment.
                // Collecting 2 keeps stepping forward until 95% of the clip.
                _speed = 0;
                _ball.GetComponent<TrailRenderer>().enabled = false;
                if (_animator.GetFloat("Collecting") != 1) RotateTowards(new Vector3(10, 0, 0), 15);
                _controller.StopUpdatingFielderStatus();
                if (_animator.GetFloat("Collecting") == 2)
                {
                    if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.95f)
                    {
                        transform.Translate(Vector3.forward * 2 * Time.deltaTime);
                    }
                }
                return;
            }
            else if (_animator.GetCurrentAnimatorStateInfo(0).IsName("turn"))
            {
                // During "turn" the ball is frozen: kinematic, no gravity, no spin. Past 8% of the
                // clip it is attached to the right hand once, with _isCollected preventing a
                // repeat.
                _speed = 0;
                _ball.GetComponent<Rigidbody>().isKinematic = true;
                _ball.GetComponent<Rigidbody>().useGravity = false;
                _ball.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
                _ball.GetComponent<TrailRenderer>().enabled = false;

                if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.08f && !_isCollected)
                {
                    _ball.GetComponent<Ball>().SetToFielder(gameObject, "right");
                    _isCollected = true;
                }
            }
            // Because this runs inside the _isActive block, any distance above 19 becomes 10. For
            // example, a fielder 40 away is treated as 10 away, enters the near-ball branch and
            // feeds 10 to the animator for a low ball.
            if (_isActive && _currentDistanceFromBall > 19)
            {
                _currentDistanceFromBall = 10;
            }
            if (_currentDistanceFromBall < 20f)
            {
                // _isRunning ensures that only one DeactivateSelf chain is started per run.
                _catchOrCollectTrigger.SetActive(true);
                if (!_isRunning)
                {
                    _deactivateSelf = StartCoroutine(DeactivateSelf());
                }

                // Ball travel since the last step. It feeds the slide test here and the catch test
                // in TriggerCatch.
                _ballMoveDistance = Vector3.Distance(_ball.transform.position, _ballLastPosition);

                _isRunning = true;

                //Updating distance for catch only if the catch is not called yet
                if (!isCatchCalled)
                {
                    // A low ball (below height 1) passes the real distance to the animator, while
                    // a higher ball always passes 2.
                    if (_ball.transform.position.y < 1)
                    {
                        _animator.SetFloat("DistanceFromPlayer", _currentDistanceFromBall);
                    }
                    else
                    {
                        _animator.SetFloat("DistanceFromPlayer", 2);
                    }
                }

                if (!_isCollecting)
                {
                    // A slide needs all of these: a low ball, the fielder 0.7 to 1.55 away,
                    // followCount of at least 3, ball travel above 0.05 this step, and the ball
                    // between 25 and 75 from the origin and more than 0.25 farther out than the
                    // fielder. Example: ball at 40 and fielder at 39.5 passes, because 39.75 >
                    // 39.5.
                    Vector3 interceptionPoint = GetMovementPath();
                    if (_ball.transform.position.y < 1 && _currentDistanceFromBall <= 1.55 && _currentDistanceFromBall >= 0.7f && _followCount >= 3 && _ballMoveDistance > .05f && Utility.GetDistance2D(_ball.transform.position, new Vector3(0, 0, 0)) < 75 && Utility.GetDistance2D(_ball.transform.position, new Vector3(0, 0, 0)) > 25 && Utility.GetDistance2D(_ball.transform.position, new Vector3(0, 0, 0)) - 0.25f > Utility.GetDistance2D(transform.position, new Vector3(0, 0, 0)))
                    {//Slide 
                        _followCount = 0;
                        _animator.SetBool("isTurn", false);
                        StartCollectBall("slide");
                    }
                    else if (!(_currentDistanceFromBall < 0.65f && _ball.transform.position.y < 0.25f))
                    {
                        // The chase continues unless the ball is within 0.65 and below height
                        // 0.25, which leads to a normal collect instead. A speed zeroed earlier is
                        // restored here.
                        if (_speed == 0)
                        {
                            _speed = _runningSpeed;
                        }
                        // This overrides the DistanceFromPlayer value set just above.
                        _animator.SetFloat("DistanceFromPlayer", 0);
                        if (_animator.GetCurrentAnimatorStateInfo(0).IsName("Chase"))
                        {
                            // When farther than 2 from both the ball and the predicted point, the
                            // fielder heads for the predicted point; otherwise it heads straight
                            // for the ball. The target height is the fielder's own, so it never
                            // tilts.
                            if (Utility.GetDistance2D(gameObject.transform.position, _ball.transform.position) > 2 && Utility.GetDistance2D(gameObject.transform.position, interceptionPoint) > 2)
                            {
                                RotateTowards(new Vector3(interceptionPoint.x, gameObject.transform.position.y, interceptionPoint.z), 30);
                                if (Utility.GetDistance2D(Vector3.forward * _speed * Time.deltaTime, _ball.transform.position) > 0)
                                    gameObject.transform.Translate(Vector3.forward * _speed * Time.deltaTime);
                            }
                            else
                            {
                                RotateTowards(new Vector3(_ball.transform.position.x, gameObject.transform.position.y, _ball.transform.position.z), 30);
                                if (Utility.GetDistance2D(Vector3.forward * _speed * Time.deltaTime, _ball.transform.position) > 0)
                                    gameObject.transform.Translate(Vector3.forward * _speed * Time.deltaTime);
                            }
                        }
                    }
                    else
                    {//Collect normal
                        Debug.Log("Collecting ball");
                        // The ball is close and low enough to pick up directly.
                        StartCollectBall("normal");
                    }
                }
            }
            else
            {
                if (!isCatchCalled)
                {
                    // With more than two fielders active this one stands down. Otherwise, while in
                    // "Chase", it keeps running, and the LookAt toward the interception point sets
                    // its final facing.
                    int activeFielderCount = _controller.GetActiveFielderCount();
                    if (activeFielderCount > 2)
                    {
                        Debug.Log("Active fielder count > 2");
                        _isRunning = false;
                        _animator.SetFloat("DistanceFromPlayer", 30f);
                        _speed = 0;
                    }
                    else if (_animator.GetCurrentAnimatorStateInfo(0).IsName("Chase"))
                    {
                        _speed = _runningSpeed;
                        Vector3 interceptionPoint = GetMovementPath();
                        RotateTowards(new Vector3(_ball.transform.position.x, gameObject.transform.position.y, _ball.transform.position.z), 30);
                        gameObject.transform.LookAt(new Vector3(interceptionPoint.x, gameObject.transform.position.y, interceptionPoint.z));
                        _animator.SetFloat("DistanceFromPlayer", 18f);
                        gameObject.transform.Translate(Vector3.forward * _speed * Time.deltaTime);
                    }
                }
            }
            // Saved for the next step's movement vector. It is updated only while active.
            _ballLastPosition = _ball.transform.position;
        }
    }

    void RotateTowards(Vector3 target, float rotationSpeed)
    {

        // In "Chase" the fielder snaps to the target. In other states it slerps by deltaTime ×
        // rotationSpeed per step; at rate 30 with a 0.02 s step, each call covers 60% of the
        // remaining angle.
        if (!_animator.GetCurrentAnimatorStateInfo(0).IsName("Chase"))
        {
            Vector3 _direction = (target - transform.position).normalized;
            {
                Quaternion _lookRotation = Quaternion.LookRotation(_direction, Vector3.up);

                transform.rotation = Quaternion.Slerp(transform.rotation, _lookRotation, Time.deltaTime * rotationSpeed);
            }
        }
        else
        {
            gameObject.transform.LookAt(target);
        }
    }

    /// <summary>
    /// Extrapolates the ball linearly by its last per-step movement for up to 35 steps. For each
    /// step i it compares the predicted ball position with the point the fielder could reach
    /// running straight at it for i steps at _speed, measured from LookObj. The first match within
    /// 1.5 wins; otherwise the closest sample is kept. At speed 8 and a 0.02 s step, step 10
    /// reaches 1.6 units out. The call also rotates _lookObj.
    /// </summary>
    Vector3 GetMovementPath()
    {
        Vector3 interceptionPoint = _ball.transform.position;
        // Starting value of 100, so any sample closer than 100 replaces the ball's current
        // position.
        float dist = 100;
        float minDist = 100;//for far point
        Vector3 ballMovement = _ball.transform.position - _ballLastPosition;

        // Fielders nearer to (10,0,0) than the ball use this loop. At exactly equal distances
        // neither loop runs, and the ball's current position is returned.
        if (Utility.GetDistance2D(new Vector3(10, 0, 0), transform.position) < Utility.GetDistance2D(new Vector3(10, 0, 0), _ball.transform.position))
        {
            for (int i = 0; i < 35; i++)
            {
                Vector3 ballPos = _ball.transform.position + (ballMovement * i);
                _lookObj.transform.LookAt(ballPos);
                Vector3 iSpot = _lookObj.transform.position + _lookObj.transform.forward * _speed * i * Time.deltaTime;
                dist = Utility.GetDistance2D(ballPos, iSpot);

                if (dist < 1.5f)
                {
                    interceptionPoint = ballPos;
                    break;
                }
                else if (minDist > dist)
                {
                    interceptionPoint = ballPos;
                    minDist = dist;
                }
            }
        }

        // Reset so that the closest-sample search in the second loop starts fresh.
        minDist = 100;
        if (Utility.GetDistance2D(new Vector3(10, 0, 0), transform.position) > Utility.GetDistance2D(new Vector3(10, 0, 0), _ball.transform.position))
        {
            for (int i = 0; i < 35; i++)
            {
                Vector3 ballPos = _ball.transform.position + (ballMovement * i);
                _lookObj.transform.LookAt(ballPos);
                Vector3 iSpot = _lookObj.transform.position + _lookObj.transform.forward * _speed * i * Time.deltaTime;
                dist = Utility.GetDistance2D(ballPos, iSpot);

                // For fielders farther from (10,0,0) than the ball, a low ball matches within 1.5,
                // while a ball at height 1 or more needs a tighter 0.25 match.
                if (dist < 1.5f && _ball.transform.position.y < 1)
                {
                    interceptionPoint = ballPos;
                    break;
                }
                else if (dist < 0.25)
                {
                    if (_ball.transform.position.y >= 1)
                    {
                        interceptionPoint = ballPos;
                        break;
                    }
                }

                else if (minDist > dist)
                {
                    interceptionPoint = ballPos;
                    minDist = dist;
                }
            }
        }
        return interceptionPoint;
    }

    void StartCollectBall(string collectType)
    {
        // This commits the fielder to a collect. Other fielders are deactivated, controller
        // updates stop and the catch trigger is disabled, so no second fielder can start a
        // collect.
        if (_isActive)
        {
            GameManager.GameManagerObject._wicketKeeper.GetComponent<WicketKeeper>().SetFakeDestination();
            GameManager.GameManagerObject.SwitchTarget(transform);
            _speed = 0;
            _controller.DeactivateFielders(gameObject.name);
            _controller.StopUpdatingFielderStatus();
            _catchOrCollectTrigger.SetActive(false);
            _isCollecting = true;

            // When the ball is within 5 of (10,0,0), a safe non-striker means no throw: the
            // delivery ends with code 1 and the run controls and run camera are hidden. Otherwise
            // the fielder throws and the delivery ends with code 3. Anywhere else the fielder
            // always throws.
            if (Utility.GetDistance2D(_ball.transform.position, new Vector3(10, 0, 0)) < 5)
            {
                if (GameManager.GameManagerObject._nonStriker.GetComponent<NonStriker>().IsSafe())
                {
                    _animator.SetBool("isThrow", false);
                    StartCoroutine(_ball.GetComponent<Ball>().EndDelivery(1));
                    GameManager.GameManagerObject._runButton.gameObject.SetActive(false);
                    GameManager.GameManagerObject._stopButton.gameObject.SetActive(false);
                    GameManager.GameManagerObject._runCamera.SetActive(false);
                }
                else
                {
                    _animator.SetBool("isThrow", true);
                    StartCoroutine(_ball.GetComponent<Ball>().EndDelivery(3));
                }
            }
            else
            {
                _animator.SetBool("isThrow", true);
            }

            // A normal collect mostly uses Collecting 0, with "isTurn" when followCount is above
            // 4. When the fielder is nearer to (10,0,0) than the ball and followCount is above 4,
            // Collecting is left as it was. A slide always uses 1.
            if (collectType == "normal")
            {
                if (Utility.GetDistance2D(gameObject.transform.position, new Vector3(10, 0, 0)) > Utility.GetDistance2D(_ball.transform.position, new Vector3(10, 0, 0)))
                {
                    if (_followCount > 4)
                    {
                        _animator.SetFloat("Collecting", 0);
                        _animator.SetBool("isTurn", true);
                    }
                    else
                    {
                        _animator.SetBool("isTurn", false);
                        _animator.SetFloat("Collecting", 0);
                    }
                    _ball.GetComponent<Rigidbody>().isKinematic = true;
                }
                else
                {
                    if (_followCount > 4)
                    {
                        _animator.SetBool("isTurn", true);
                        _ball.GetComponent<Rigidbody>().isKinematic = true;
                    }
                    else
                    {
                        _animator.SetFloat("Collecting", 0);
                        _ball.GetComponent<Rigidbody>().isKinematic = true;
                    }
                }
                // Example: a fielder 15 from (10,0,0) with Collecting 0 is switched to 2.
                if (_animator.GetFloat("Collecting") == 0 && Utility.GetDistance2D(gameObject.transform.position, new Vector3(10, 0, 0)) < 20f)
                {
                    _animator.SetFloat("Collecting", 2);
                }
            }
            else
            {
                _animator.SetFloat("Collecting", 1);
            }
            _animator.SetTrigger("isCollect");
            _animator.SetFloat("DistanceFromPlayer", 0);
        }
    }

    IEnumerator DeactivateSelf()
    {
        // Rechecks every half second. The chain continues while this fielder is the nearest, or
        // while fewer than 3 are active and it is not "Bowler(Clone)"; otherwise it stands down.
        // Each restart replaces _deactivateSelf, so Reset stops the latest link.
        yield return new WaitForSeconds(.5f);
        int activeFieldersCount = _controller.GetActiveFielderCount();
        string nearestFielder = _controller.GetNearestFielder();
        if (nearestFielder == gameObject.name || (activeFieldersCount < 3 && gameObject.name != "Bowler(Clone)"))
        {
            _deactivateSelf = StartCoroutine(DeactivateSelf());
        }
        else
        {
            _isRunning = false;
            _isActive = false;
            if (!isCatchCalled)
            {
                _animator.SetFloat("DistanceFromPlayer", 30f);
            }
            _speed = 0;
        }
    }

    /// <summary>
    /// Attaches the ball to a hand chosen by Collecting: left for 1, 3, 7 and 12, right for 0, 2,
    /// 4, 5, 6, 8 to 11 and 13 to 16. Any other value leaves the ball unattached and _isCollected
    /// unchanged. The speed is zeroed first, even if the boundary check then exits.
    /// </summary>
    public void CollectBall()
    {
        _speed = 0;
        if (_ball && _ball.GetComponent<Ball>() && _ball.GetComponent<Ball>().getBountryState())
        {
            _isActive = false;
            _isRunning = false;
            return;
        }
        if (_animator.GetFloat("Collecting") == 0)
        {
            _ball.GetComponent<Ball>().SetToFielder(gameObject, "right");
            _isCollected = true;
        }
        else if (_animator.GetFloat("Collecting") == 1)
        {
            _ball.GetComponent<Ball>().SetToFielder(gameObject, "left");
            _isCollected = true;
        }
        else if (_animator.GetFloat("Collecting") == 2)
        {
            _ball.GetComponent<Ball>().SetToFielder(gameObject, "right");
            _isCollected = true;
        }
        else if (_animator.GetFloat("Collecting") == 3)
        {
            _ball.GetComponent<Ball>().SetToFielder(gameObject, "left");
            _isCollected = true;
        }
        else if (_animator.GetFloat("Collecting") == 4)
        {
            _ball.GetComponent<Ball>().SetToFielder(gameObject, "right");
            _isCollected = true;
        }
        else if (_animator.GetFloat("Collecting") == 5)
        {
            _ball.GetComponent<Ball>().SetToFielder(gameObject, "right");
            _isCollected = true;
        }
        else if (_animator.GetFloat("Collecting") == 6 || _animator.GetFloat("Collecting") == 11)
        {
            _ball.GetComponent<Ball>().SetToFielder(gameObject, "right");
            _isCollected = true;
        }
        else if (_animator.GetFloat("Collecting") == 7 || _animator.GetFloat("Collecting") == 12)
        {
            _ball.GetComponent<Ball>().SetToFielder(gameObject, "left");
            _isCollected = true;
        }
        else if (_animator.GetFloat("Collecting") == 8 || _animator.GetFloat("Collecting") == 9 || _animator.GetFloat("Collecting") == 10)
        {
            _ball.GetComponent<Ball>().SetToFielder(gameObject, "right");
            _isCollected = true;
        }
        else if (_animator.GetFloat("Collecting") == 13)
        {
            _ball.GetComponent<Ball>().SetToFielder(gameObject, "right");
            _isCollected = true;
        }
        else if (_animator.GetFloat("Collecting") == 14)
        {
            _ball.GetComponent<Ball>().SetToFielder(gameObject, "right");
            _isCollected = true;
        }
        else if (_animator.GetFloat("Collecting") == 15)
        {
            _ball.GetComponent<Ball>().SetToFielder(gameObject, "right");
            _isCollected = true;
        }
        else if (_animator.GetFloat("Collecting") == 16)
        {
            _ball.GetComponent<Ball>().SetToFielder(gameObject, "right");
            _isCollected = true;
        }
    }

    public void ThrowToTarget()
    {
        if (_ball && _ball.GetComponent<Ball>() && _ball.GetComponent<Ball>().getBountryState()) // Ball touched bountry boundary
        {
            _isActive = false;
            _isRunning = false;
            return;
        }
        // Hands the ball to Ball.ThrowToTarget aimed at "WicketKeeper" with 20f. This fielder's
        // job is then done, so it goes inactive.
        _ball.GetComponent<Ball>().ThrowToTarget("WicketKeeper", 20f);
        _isActive = false;
    }

    public void TriggerCatch(string animationKey)
    {
        // FielderTrigger calls this with the trigger object's name. An unknown key falls back to
        // animation value 0, and the call is ignored once a collect has started or the ball is
        // held.
        if (!_isCollecting && !_isCollected)
        {
            float fielderAnimationValue = 0;
            if (FielderAnimations.CatchAnimations.ContainsKey(animationKey))
            {
                fielderAnimationValue = FielderAnimations.CatchAnimations[animationKey];
            }
            _animator.SetBool("iswicket", _ball.GetComponent<Ball>().IsOut());
            if (!_ball.GetComponent<Ball>().IsOut())
            {
                // Without a dismissal, a fielder intercepts only if the ball moved at least 0.15
                // in the last step and the fielder is farther from (10,0,0) than the ball. It then
                // commits to a collect followed by a throw.
                if (_ballMoveDistance >= .15f && Utility.GetDistance2D(transform.position, new Vector3(10, 0, 0)) > Utility.GetDistance2D(_ball.transform.position, new Vector3(10, 0, 0)))
                {
                    if (fielderAnimationValue >= 0 || fielderAnimationValue == 3 || fielderAnimationValue == 4 || fielderAnimationValue == 5 || fielderAnimationValue == 11 || fielderAnimationValue == 12)
                    {
                        _animator.SetFloat("DistanceFromPlayer", 0);
                        _speed = 0;
                        _isCollecting = true;
                        _controller.DeactivateFielders(gameObject.name);
                        _isActive = true;
                        isCatchCalled = true;
                        _controller.StopUpdatingFielderStatus();
                        _animator.SetBool("isThrow", true);
                        _animator.SetFloat("Collecting", fielderAnimationValue);
                        _animator.SetTrigger("isCollect");
                        _ball.GetComponent<Rigidbody>().isKinematic = true;
                    }
                }
                return;
            }
            GameManager.GameManagerObject._runButton.gameObject.SetActive(false);
            GameManager.GameManagerObject._stopButton.gameObject.SetActive(false);

            // For a dismissal, catch values 6, 7, 11 and 12 face the origin, and the others face
            // (10,0,0). Passing an empty name to DeactivateFielders also stops the controller's
            // status updates.
            if (fielderAnimationValue >= 0)
            {
                isCatchCalled = true;
                _isActive = true;
                _animator.SetFloat("DistanceFromPlayer", 0);
                _speed = 0;
                _isCollecting = true;
                _animator.SetFloat("Collecting", fielderAnimationValue);
                _animator.SetTrigger("isCollect");
                if (fielderAnimationValue == 6 || fielderAnimationValue == 11 || fielderAnimationValue == 7 || fielderAnimationValue == 12)
                {
                    gameObject.transform.LookAt(new Vector3(0, 0, 0));
                }
                else gameObject.transform.LookAt(new Vector3(10, 0, 0));
                _ball.GetComponent<Rigidbody>().isKinematic = true;
                _controller.DeactivateFielders(string.Empty);
            }
        }
    }

    public void Celebrate()
    {
        // Records the wicket, then attaches and immediately frees the ball, and pops it upward
        // with a 10-unit impulse before ending the delivery with code 2.
        GameManager.GameManagerObject.SetWicket();
        _ball.GetComponent<Ball>().SetToFielder(gameObject, "right");
        _ball.transform.parent = null;
        _ball.GetComponent<Rigidbody>().isKinematic = false;
        _ball.GetComponent<Rigidbody>().AddForce(0, 10f, 0, ForceMode.Impulse);
        StartCoroutine(_ball.GetComponent<Ball>().EndDelivery(2));
    }

    public void SetFielderPosition(Vector3 position, Vector3 rotation, bool isSlip)
    {
        _isSlip = isSlip;
        // The position is applied relative to the parent, but the world position is stored. The
        // rotation is applied and stored in world space, and Reset restores both.
        transform.localPosition = position;
        transform.rotation = Quaternion.Euler(rotation);
        _initialPosition = transform.position;
        _initialRotation = Quaternion.Euler(rotation);
    }
}
