using UnityEngine;
using UnityEngine.AI;
using Assets.GameAssets.Scripts.BOs;

/// <summary>
/// Drives the keeper for one delivery: run to the collect point, play a catch picked by blend
/// value, pull the hands to the ball with IK, then take the ball. Reset must be called before the
/// next delivery, because several flags are only cleared there.
/// </summary>
public class WicketKeeper : MonoBehaviour
{
    //hidden variables
    [HideInInspector]
    public bool _isKeeperMoving;

    //public variables
    public GameObject _collectionPositionTarget;
    public bool _moveKeeperToCollectPosition = true;
    public GameObject _wkCatchTrigger;
    public GameObject Ball { private get; set; }

    //private variables
    Animator _animator;
    NavMeshAgent _navMeshAgent;
    Vector3 _initialPosition;
    Quaternion _initialRotation;
    /// <summary>
    /// Set by TriggerCatch and read only in the 12/13 catch branch.
    /// </summary>
    bool _missCatch = false;
    #region IK variables
    bool _isIKActive;
    bool _isRightHandActive = false;
    bool _isLeftHandActive = false;
    /// <summary>
    /// Guards MatchTarget to one call per delivery. Cleared only by Reset.
    /// </summary>
    bool _isMatchTargetCompleted = false;
    #endregion

    /// <summary>
    /// Once true, Update skips all catch handling until Reset.
    /// </summary>
    bool _isCaught = false;

    private void Awake()
    {
        // Throws if no object has this name or it lacks the component. Registers this keeper so
        // the collect target can read _isKeeperMoving.
        _collectionPositionTarget = GameObject.Find("WicketKeeperCollectTarget");
        _collectionPositionTarget.GetComponent<WicketKeeperCollectPosition>()._wicketKeeperScript = this;
        // The local pose is stored so that Reset can return the keeper to it.
        _initialPosition = this.transform.localPosition;
        _initialRotation = this.transform.localRotation;
        _animator = this.GetComponent<Animator>();
        _navMeshAgent = this.GetComponent<NavMeshAgent>();
    }

    // This function activates provided wicket keeper animation from this list { reset,Movetoready,Readytocollect,keeperCatch,Kep_cat_celb,keeperrun,Runout,Idle_collect}
    public void UpdateAnimation(string keeperAnimation, string blendParameter = "", int blendValue = 0)
    {
        //as all are bool parameters we have to set them to false initially
        _animator.SetBool("keeperrun", false);
        // All state bools are cleared first so that only the requested one is true.
        _animator.SetBool("keeperidle", false);
        _animator.SetBool("movetoready", false);
        _animator.SetBool("runout_throw", false);
        _animator.SetBool("moveKeper", false);
        _animator.SetBool("Readytocollect", false);
        _animator.SetBool("keeperCatch", false);
        _animator.SetBool("Kep_cat_celb", false);

        //if the blend parameter has to set
        if (blendParameter != string.Empty)
        {
            // The int is stored as a float. Update compares catchblend against whole values.
            _animator.SetFloat(blendParameter, blendValue);
        }

        //only trigger variables like reset should be triggered once
        if (keeperAnimation == "reset")
        {
            // reset is an Animator trigger, so SetBool would not fire it. Every other name is
            // treated as a bool.
            _animator.SetTrigger(keeperAnimation);
        }
        //assign value to the animation variable if exists
        else if (keeperAnimation != string.Empty)
            _animator.SetBool(keeperAnimation, true);
    }

    //this function set the blend tree parameters of catch animation and triggers it.
    public void TriggerCatch(string _catchBlendKey)
    {
        //deactivating the trigger after completion of catch 
        _wkCatchTrigger.SetActive(false);
        // An unknown key does nothing beyond leaving the catch trigger disabled.
        if (WKAnimations.CatchAnimations.ContainsKey(_catchBlendKey))
        {
            this.Ball.GetComponent<Ball>()._isThrowing = false;
            // The two far slip keys count as misses. _missCatch is read only in the 12/13 blend
            // branch of Update. Every other known key disables the fielders.
            UpdateAnimation("keeperCatch", "catchblend", WKAnimations.CatchAnimations[_catchBlendKey]);

            //checking if miss catch
            if (_catchBlendKey == "slip_top_left_far" || _catchBlendKey == "slip_top_right_far")
                _missCatch = true;
            else
            {
                //Disabling fielders on every successfull catch (other than catch miss)
                GameObject.FindWithTag("FieldingController").GetComponent<FieldingControl>().DeactivateFielders(string.Empty);
                _missCatch = false;
            }
        }
    }

    //this function sets keeper destination to collection position
    public void MoveToCollectPosition()
    {
        _isKeeperMoving = true;
        //deactivating the catch trigger if it is active
        _wkCatchTrigger.SetActive(false);
        // Sets the first destination. FixedUpdate takes over while _isKeeperMoving is true.
        _navMeshAgent.SetDestination(_collectionPositionTarget.transform.position);
        _navMeshAgent.isStopped = false;
        // Cleared here and set back to true only by Reset.
        _moveKeeperToCollectPosition = false;
    }

    private void FixedUpdate()
    {
        if (_isKeeperMoving)
        {
            //checking if conditions are stable
            if (!_navMeshAgent.pathPending && _navMeshAgent.remainingDistance == 0)
            {
                // Arrival: switch to idle, face the ball and only now enable the catch trigger, so
                // a catch cannot fire before the keeper reaches the collect point.
                UpdateAnimation("keeperidle",string.Empty,0);
                this.transform.LookAt(Ball.transform);
                _isKeeperMoving = false;
                // The catch trigger is active only between arrival and the next TriggerCatch,
                // MoveToCollectPosition or Reset.
                _wkCatchTrigger.SetActive(true);   
                _navMeshAgent.isStopped = true;
            }
            else
            {
                // While the keeper is still in Idle_collect, the agent is held and the run is
                // requested. Travel starts only once the Animator reaches Run, so feet and motion
                // begin together. Any other state keeps the agent stopped.
                AnimatorStateInfo info = _animator.GetCurrentAnimatorStateInfo(0);
                if (info.IsName("Idle_collect"))
                {
                    UpdateAnimation("keeperrun");
                    _navMeshAgent.SetDestination(_collectionPositionTarget.transform.position);
                    _navMeshAgent.isStopped = true;
                }
                else if (_animator.GetCurrentAnimatorStateInfo(0).IsName("Run"))
                {
                    // The collect point moves with the ball's side, so the destination is
                    // refreshed every physics step while running.
                    _navMeshAgent.SetDestination(_collectionPositionTarget.transform.position);
                    _navMeshAgent.isStopped = false;
                }
                else
                {
                    _navMeshAgent.isStopped = true;
                }
            }
        }
        else
        {
            // When the keeper is not moving, the agent is held stopped on every physics step.
            _navMeshAgent.isStopped = true;
        }
    }

    //stops the wicket keeper movement
    public void StopMoving()
    {
        UpdateAnimation("keeperidle");
        _isKeeperMoving = false;
        //stopping the navmesh agent
        _navMeshAgent.isStopped = true;
    }
    //function to match/switch camera target and sync ball movment with keeper catch animation
    void Update()
    {
        float _distBetweenKeeperAndball;
        _distBetweenKeeperAndball = Vector2.Distance(new Vector2(this.transform.localPosition.x, this.transform.localPosition.z), new Vector2(Ball.transform.localPosition.x, Ball.transform.localPosition.z));
        if (!_isCaught)
        {
            AnimatorStateInfo info = _animator.GetCurrentAnimatorStateInfo(0);
            //this if block will run only when Keeper catch animation is playing
            if (info.IsName("Catch"))
            {
                // This runs on every frame of the Catch state, so the agent cannot move the keeper
                // during a catch.
                StopMoving();
                GameManager.GameManagerObject.SwitchTarget(this.transform);
                // The ball's world position with Y zeroed, so the matched root stays on the
                // ground.
                Vector3 _ballGroundPosition = Ball.transform.position;
                _ballGroundPosition.y = 0f;

                // catchblend only ever gets whole numbers from UpdateAnimation's int argument, so
                // the exact float comparisons below hold. A value that matches no branch never
                // hands the ball over from here.
                float _catchBlendValue = _animator.GetFloat("catchblend");

                #region  Match target position it will sync ball with the any parameter of the animation
                // Every catch branch below follows the same pattern with two normalizedTime
                // thresholds. Past the lower one, IK pulls both hands and the head to the ball.
                // Past the higher one, IK is released, the ball is handed to the keeper and
                // _isCaught ends this block until Reset. For blend 8, IK runs from 0.01 to 0.1 of
                // the clip. If one frame jumps past both thresholds, the ball is handed over with
                // no IK phase.
                if (_catchBlendValue == 8f)
                {
                    //Balance of IK will finish around 0.1f of animation (value is changeable)
                    if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.1f)
                    {
                        _isIKActive = false;
                        _isLeftHandActive = false;
                        _isRightHandActive = false;
                        Ball.GetComponent<Ball>().SetToFielder(this.gameObject, "right");
                        _isCaught = true;
                    }
                    //IK will activate once the value reaches 0.01 of animation
                    else if (!_isIKActive && (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.01f))
                    {
                        _isLeftHandActive = true;
                        _isRightHandActive = true;
                        _isIKActive = true;
                    }
                }
                else if (_catchBlendValue == 3f || _catchBlendValue == 4f)
                {
                    //Balance of IK will finish around 0.45f of animation (value is changeable)
                    if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.45f)
                    {
                        _isIKActive = false;
                        _isLeftHandActive = false;
                        _isRightHandActive = false;
                        Ball.GetComponent<Ball>().SetToFielder(this.gameObject, "right");
                        _isCaught = true;
                    }
                    //IK will activate once the value reaches 0.3f of animation
                    else if (!_isIKActive && (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.3f))
                    {
                        _isLeftHandActive = true;
                        _isRightHandActive = true;
                        _isIKActive = true;
                    }
                }
                else if (_catchBlendValue == 1f || _catchBlendValue == 11f)
                {
                    //this condition removes the necessity of make some changes in animation events 
                    #region If this did not work as per your requirement make the following edit then enable the Attacker_Caught event in the animation and reset this region
                    if (!_isMatchTargetCompleted)
                    {
                        // The root goes 0.5 behind the ball and 0.8 to the side: left for blend 1,
                        // right for 11. Example: keeper faces +z, right is +x, ball at (2,0,10).
                        // Blend 1 gives a target of (1.2,0,9.5).
                        _ballGroundPosition += this.transform.forward * -0.5f;
                        if (_catchBlendValue == 1f)
                            _ballGroundPosition += this.transform.right * -0.8f;
                        else
                            _ballGroundPosition += this.transform.right * .8f;
                        // Warps the root onto the offset point over the first 25% of the clip,
                        // with full position and rotation weight. The target rotation is the
                        // keeper's own, so facing does not change. The flag keeps this to one call
                        // per delivery.
                        _animator.MatchTarget(_ballGroundPosition, this.transform.rotation, AvatarTarget.Root, new MatchTargetWeightMask(Vector3.one, 1.0f), 0f, 0.25f);
                        _isMatchTargetCompleted = true;
                    }
                    #endregion

                    //Balance of IK will finish around 0.25f of animation (value is changeable)
                    if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.25f)
                    {
                        _isIKActive = false;
                        _isLeftHandActive = false;
                        _isRightHandActive = false;
                        Ball.GetComponent<Ball>().SetToFielder(this.gameObject, "right");
                        _isCaught = true;
                    }
                    //IK will activate once the value reaches 0.2f of animation
                    else if (!_isIKActive && (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.2f))
                    {
                        _isLeftHandActive = true;
                        _isRightHandActive = true;
                        _isIKActive = true;
                    }
                }
                else if (_catchBlendValue == 12f || _catchBlendValue == 13f)
                {
                    //this condition removes the necessity of make some changes in animation events 
                    #region If this did not work as per your requirement make the following edit then enable the Attacker_Caught event in the animation and reset this region
                    if (!_isMatchTargetCompleted)
                    {
                        if (_catchBlendValue == 12f)
                            _ballGroundPosition += this.transform.right * -1.8f;
                        else
                            _ballGroundPosition += this.transform.right * 1.8f;
                        _animator.MatchTarget(_ballGroundPosition, this.transform.rotation, AvatarTarget.Root, new MatchTargetWeightMask(Vector3.one, 1.0f), 0f, 0.25f);
                        _isMatchTargetCompleted = true;
                    }
                    #endregion

                    //Balance of IK will finish around 0.06f of animation (value is changeable)
                    if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.06f)
                    {
                        _isIKActive = false;
                        _isLeftHandActive = false;
                        _isRightHandActive = false;
                        // On a catch TriggerCatch marked as a miss, IK is released but the ball is
                        // not taken, so _isCaught stays false.
                        if (!_missCatch)
                        {
                            Ball.GetComponent<Ball>().SetToFielder(this.gameObject, "right");
                            _isCaught = true;
                        }

                    }
                    //IK will activate once the value reaches 0.01f of animation
                    else if (!_isIKActive && (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.01f))
                    {
                        _isLeftHandActive = true;
                        _isRightHandActive = true;
                        _isIKActive = true;
                    }
                }
                else if (_catchBlendValue == 0f)
                {
                    //Balance of IK will finish around 0.3f of animation (value is changeable)
                    if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.3f)
                    {
                        _isIKActive = false;
                        _isLeftHandActive = false;
                        _isRightHandActive = false;
                        Ball.GetComponent<Ball>().SetToFielder(this.gameObject, "right");
                        _isCaught = true;
                    }
                    //IK will activate once the value reaches 0.01f of animation
                    else if (!_isIKActive && (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.01f))
                    {
                        _isLeftHandActive = true;
                        _isRightHandActive = true;
                        _isIKActive = true;
                    }
                }
                else if (_catchBlendValue == 5f || _catchBlendValue == 6f)
                {
                    //this condition removes the necessity of make some changes in animation events 
                    #region If this did not work as per your requirement make the following edit then enable the Attacker_Caught event in the animation and reset this region
                    if (!_isMatchTargetCompleted)
                    {
                        _ballGroundPosition += this.transform.forward * -0.6f;
                        if (_catchBlendValue == 5f)
                            _ballGroundPosition += this.transform.right * -0.5f;
                        else
                            _ballGroundPosition += this.transform.right * .5f;
                        _animator.MatchTarget(_ballGroundPosition, this.transform.rotation, AvatarTarget.Root, new MatchTargetWeightMask(Vector3.one, 1.0f), 0f, 0.25f);
                        _isMatchTargetCompleted = true;
                    }
                    #endregion

                    //Balance of IK will finish around 0.45f of animation (value is changeable)
                    if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.45f)
                    {
                        _isIKActive = false;
                        _isLeftHandActive = false;
                        _isRightHandActive = false;
                        Ball.GetComponent<Ball>().SetToFielder(this.gameObject, "right");
                        _isCaught = true;
                    }
                    //IK will activate once the value reaches 0.15f of animation
                    else if (!_isIKActive && (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.15f))
                    {
                        _isLeftHandActive = true;
                        _isRightHandActive = true;
                        _isIKActive = true;
                    }
                }
                else if (_catchBlendValue == 9f || _catchBlendValue == 10f)
                {
                    //this condition removes the necessity of make some changes in animation events 
                    #region If this did not work as per your requirement make the following edit then enable the Attacker_Caught event in the animation and reset this region
                    if (!_isMatchTargetCompleted)
                    {
                        _ballGroundPosition += this.transform.forward * -0.2f;
                        if (_catchBlendValue == 9f)
                            _ballGroundPosition += this.transform.right * -1.8f;
                        else if (_catchBlendValue == 10f)
                            _ballGroundPosition += this.transform.right * 1.8f;
                        _animator.MatchTarget(_ballGroundPosition, this.transform.rotation, AvatarTarget.Root, new MatchTargetWeightMask(Vector3.one, 1.0f), 0f, 0.25f);
                        _isMatchTargetCompleted = true;
                    }
                    #endregion

                    //Balance of IK will finish around 0.04f of animation (value is changeable)
                    if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.04f)
                    {
                        _isIKActive = false;
                        _isLeftHandActive = false;
                        _isRightHandActive = false;
                        Ball.GetComponent<Ball>().SetToFielder(this.gameObject, "right");
                        _isCaught = true;
                    }
                    //IK will activate once the value reaches 0.01f of animation
                    else if (!_isIKActive && (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.01f))
                    {
                        _isLeftHandActive = true;
                        _isRightHandActive = true;
                        _isIKActive = true;
                    }
                }
                else if (_catchBlendValue == 7f)
                {
                    //Balance of IK will finish around 0.1f of animation (value is changeable)
                    if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.1f)
                    {
                        _isIKActive = false;
                        _isLeftHandActive = false;
                        _isRightHandActive = false;
                        Ball.GetComponent<Ball>().SetToFielder(this.gameObject, "right");
                        _isCaught = true;
                    }
                    //IK will activate once the value reaches 0.01f of animation
                    else if (!_isIKActive && (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.01f))
                    {
                        _isLeftHandActive = true;
                        _isRightHandActive = true;
                        _isIKActive = true;
                    }
                }
                else if (_catchBlendValue == 14f || _catchBlendValue == 15f)
                {
                    //this condition removes the necessity of make some changes in animation events 
                    #region If this did not work as per your requirement make the following edit then enable the Attacker_Caught event in the animation and reset this region
                    if (!_isMatchTargetCompleted)
                    {
                        _ballGroundPosition += this.transform.forward * -0.6f;
                        // The sides are the reverse of the 5/6 branch: 15 shifts left and 14
                        // shifts right.
                        if (_catchBlendValue == 15f)
                            _ballGroundPosition += this.transform.right * -0.5f;
                        else
                            _ballGroundPosition += this.transform.right * .5f;
                        _animator.MatchTarget(_ballGroundPosition, this.transform.rotation, AvatarTarget.Root, new MatchTargetWeightMask(Vector3.one, 1.0f), 0f, 0.25f);
                        _isMatchTargetCompleted = true;
                    }
                    #endregion

                    //Balance of IK will finish around 0.2f of animation (value is changeable)
                    if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.2f)
                    {
                        _isIKActive = false;
                        _isLeftHandActive = false;
                        _isRightHandActive = false;
                        Ball.GetComponent<Ball>().SetToFielder(this.gameObject, "right");
                        _isCaught = true;
                    }
                    //IK will activate once the value reaches 0.12f of animation
                    else if (!_isIKActive && (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.12f))
                    {
                        _isLeftHandActive = true;
                        _isRightHandActive = true;
                        _isIKActive = true;
                    }
                }
                else if (_catchBlendValue == 16f || _catchBlendValue == 17f)
                {
                    //this condition removes the necessity of make some changes in animation events 
                    #region If this did not work as per your requirement make the following edit then enable the Attacker_Caught event in the animation and reset this region
                    if (!_isMatchTargetCompleted)
                    {
                        _ballGroundPosition += this.transform.forward * -0.5f;
                        if (_catchBlendValue == 16f)
                            _ballGroundPosition += this.transform.right * -1f;
                        else
                            _ballGroundPosition += this.transform.right * 1f;
                        _animator.MatchTarget(_ballGroundPosition, this.transform.rotation, AvatarTarget.Root, new MatchTargetWeightMask(Vector3.one, 1.0f), 0f, 0.25f);
                        _isMatchTargetCompleted = true;
                    }
                    #endregion

                    //Balance of IK will finish around 0.25f of animation (value is changeable)
                    if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.25f)
                    {
                        _isIKActive = false;
                        _isLeftHandActive = false;
                        _isRightHandActive = false;
                        Ball.GetComponent<Ball>().SetToFielder(this.gameObject, "right");
                        _isCaught = true;
                    }
                    //IK will activate once the value reaches 0.15f of animation
                    else if (!_isIKActive)
                    {
                        if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.15f)
                        {
                            _isLeftHandActive = true;
                            _isRightHandActive = true;
                            _isIKActive = true;
                        }
                    }
                }
                #endregion
            }
        }
    }

    //triggers runout animation
    internal void Runout()
    {
        GameManager.GameManagerObject.RunOut();
        // Faces the striker's stumps before the throw animation plays.
        this.transform.LookAt(GameManager.GameManagerObject._strikerStumps.transform);
        WicketKeeperCollectPosition _target = _collectionPositionTarget.GetComponent<WicketKeeperCollectPosition>();
        // The side flags reflect the ball's z at the last FixedUpdate of the collect target while
        // the keeper was moving. stump_blend 1 is right, 2 is left, 0 is straight.
        if (_target._rightSide)
        {
            this.UpdateAnimation("runout", "stump_blend", 1);
        }
        else if (_target._leftSide)
        {
            this.UpdateAnimation("runout", "stump_blend", 2);
        }
        else
        {
            this.UpdateAnimation("runout", "stump_blend", 0);
        }
    }

    //this function resets the keeper to initial state
    public void Reset()
    {
        // Rebind returns the Animator to its default state and parameters before the keeper is put
        // back at the stored pose.
        _animator.Rebind();
        _navMeshAgent.isStopped = true;
        _isKeeperMoving = false;
        this.transform.localPosition = _initialPosition;
        this.transform.localRotation = _initialRotation;
        _moveKeeperToCollectPosition = true;
        _wkCatchTrigger.SetActive(false);
        // Clearing these re-arms the catch handling in Update and the one-off MatchTarget.
        _isCaught = false;
        _isMatchTargetCompleted = false;
    }

    //enables IK - used to sync ball with WK hands during Catch Animation
    void OnAnimatorIK()
    {
        // Unity calls this only when IK Pass is enabled on the Animator layer.
        if (_isIKActive)
        {
            if (_isRightHandActive)
            {
                _animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 1f);
                _animator.SetIKPosition(AvatarIKGoal.RightHand, Ball.transform.position);
                _animator.SetIKRotation(AvatarIKGoal.RightHand, Ball.transform.rotation);
            }
            if (_isLeftHandActive)
            {
                _animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 1f);
                _animator.SetIKPosition(AvatarIKGoal.LeftHand, Ball.transform.position);
                _animator.SetIKRotation(AvatarIKGoal.LeftHand, Ball.transform.rotation);
            }
            _animator.SetLookAtWeight(1.0f);
            _animator.SetLookAtPosition(Ball.transform.position);
        }
        else
        {
            // Zero weights hand the limbs and head back to the animation.
            _animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 0f);
            _animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 0f);
            _animator.SetLookAtWeight(0f);
        }
    }

    public void HitWicket()
    {
        GameManager.GameManagerObject._strikerStumps.GetComponent<Animator>().SetTrigger("hit");
    }
    public Vector3 GetThrowPosition()
    {
        // Height is fixed at 0.25 whatever the keeper's own y.
        return new Vector3(this.transform.position.x,0.25f,this.transform.position.z);
    }

    public void SetFakeDestination()
    {
        // The agent's destination becomes its current spot, so any pending path ends where it
        // stands.
        _navMeshAgent.SetDestination(this.gameObject.transform.position);
    }
}

/// <summary>
/// Moves the keeper's collect point to one of three preset local positions, chosen by the ball's
/// local z.
/// </summary>
class WicketKeeperCollectPosition : MonoBehaviour
{
    //public variables
    public Vector3 _positionStraightShots;
    public Vector3 _positionRightSideShots;
    public Vector3 _positionLeftSideShots;
    public WicketKeeper _wicketKeeperScript;

    /// <summary>
    /// Ball z above 10.1 picks the left point and below -10.1 picks the right one. Anything in
    /// between, including exactly ±10.1, is straight. Example: z = 12 gives left and z = -3 gives
    /// straight.
    /// </summary>
    public float _leftDirectionFlag = 10.1f;
    public bool _rightSide = false;
    public bool _leftSide = false;
    public float _rightDirectionFlag = -10.1f;

    /// <summary>
    /// Must be set before the keeper starts moving, or FixedUpdate throws.
    /// </summary>
    public Transform BallTransform { private get; set; }
    /// <summary>
    /// Updates only while the keeper is moving, so the point and side flags freeze on arrival.
    /// Runout reads them in that frozen state.
    /// </summary>
    void FixedUpdate()
    {
        /*
         * this normal update function compares the ball’s position and changes the wk’s collect position.
         * which in-tern makes keeper roll in the direction of ball.
        */
        if (_wicketKeeperScript._isKeeperMoving)
        {
            //if position is on left side
            if ((BallTransform.localPosition.z > _leftDirectionFlag))
            {
                this.transform.localPosition = _positionLeftSideShots;
                _rightSide = false;
                _leftSide = true;
            }
            // if position is on right side
            else if ((BallTransform.localPosition.z < _rightDirectionFlag))
            {
                this.transform.localPosition = _positionRightSideShots;
                _rightSide = true;
                _leftSide = false;
            }
            // if position is default or center
            else
            {
                this.transform.localPosition = _positionStraightShots;
                _rightSide = false;
                _leftSide = false;
            }
        }
    }
}
