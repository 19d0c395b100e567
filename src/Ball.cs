/*
 * Runs one cricket ball through a delivery and what follows it. Reset puts it in the bowler's
 * hand, ThrowBall launches it at the bowling marker, and OnCollisionEnter switches it from bowled
 * flight to normal physics when it hits the ground, the bat, a pad or the body. FixedUpdate then
 * watches for boundaries and animates fielders' throws that ThrowToTarget sets up. SetToFielder
 * and CollectByKeeper end the play, and they report outs and runs to GameManager. The delivery
 * ends either through EndDelivery or through an 18-second fallback that EndDelivery cancels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controlls the Ball logic
/// </summary>
public class Ball : MonoBehaviour 
{
    #region Public data members

    /// <summary>
    /// Scale set on the ball while it sits in a bowler's hand or the keeper's hand; other fielders
    /// and a thrown ball use a fixed 1.2.
    /// </summary>
    public float BALL_SIZE = 1.3f;
    /// <summary>
    /// Each style's pair of speeds is the range that CalculateBallSpeed picks from, and the result
    /// becomes the force in ThrowBall.
    /// </summary>
    public float FAST_MAX_SPEED = 1600;
    public float FAST_MIN_SPEED = 1300;
    public float MEDIUM_MIN_SPEED = 1000;
    public float MEDIUM_MAX_SPEED = 1450;
    public float SPIN_MAX_SPEED = 1000;
    public float SPIN_MIN_SPEED = 750;
    /// <summary>
    /// Multiplies the speed in ThrowBall; at 1 the speed is used as is.
    /// </summary>
    [Tooltip("Add extra variation to the speed")]
    public float additionalSpeedVariation = 1;
    /// <summary>
    /// Range for swing; CalculateSwingOrSpin narrows it by the marker's swing type, and the result
    /// is applied as a sideways velocity change on the first bounce.
    /// </summary>
    public float SWING_MAX = 50;
    public float SWING_MIN = -50;
    
    /// <summary>
    /// Scales the upward velocity change added at the first bounce: -gravity.y × factor, so 9.81 ×
    /// 0.2 ≈ 1.96 units/s.
    /// </summary>
    [Tooltip("Reduce the gravity to get the bounciness to work")]
    public float gravityReductionFactorOnBounce = 0.2f;
    
    /// <summary>
    /// Local offsets used when the ball is parented to a hand bone in Reset and SetToFielder.
    /// </summary>
    public Vector3 _rightHandBallPosition;
    public Vector3 _rightHandBallRotation;
    public Vector3 _leftHandBallPosition;
    public Vector3 _leftHandBallRotation;
    public GameObject _fielderFollowMarker;
    public FieldingControl _fieldingControl;
    /// <summary>
    /// Boundary distance: once the ball is farther than this from the world origin (by
    /// Utility.GetDistance2D) after the bowled phase, FixedUpdate scores a four or six.
    /// </summary>
    public float radius = 88.5f;
    [HideInInspector]
    public float speed;
    [HideInInspector]
    public float swing;
    /// <summary>
    /// Set from outside; IsOut and CollectByKeeper treat a catch as out only when a shot was
    /// played.
    /// </summary>
    public bool isShotPerformed;
    /// <summary>
    /// While true, FixedUpdate moves the ball along the arc that ThrowToTarget computed, instead of
    /// leaving it to physics.
    /// </summary>
    public bool _isThrowing;
    public float _gravityForThrow = 9.8f;
    public Transform mapPositionMarker;
    #endregion
    #region Private data members
    /// <summary>
    /// True from ThrowBall until the first ground, bat, pad or body contact; it marks the
    /// gravity-free bowled flight.
    /// </summary>
    private bool _isBowling = false;
    private bool _isBoundary = false;
    private Transform targetMark;
    private GameObject _wicketKeeper;
    private Bowler _bowlerScript;
    private WicketKeeper _wicketKeeperScript;
    const string PITCH_OBJECT_NAME = "Pitch";
    const string GROUND_OBJECT_NAME = "Grass";
    /// <summary>
    /// True after the bat touches the ball and until it lands, so it decides catch versus drop and
    /// six versus four.
    /// </summary>
    private bool isBallInAir = true;
    const string RIGHT_HAND_PATH = "mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:RightShoulder/mixamorig:RightArm/mixamorig:RightForeArm/mixamorig:RightHand";
    const string LEFT_HAND_PATH = "mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:LeftShoulder/mixamorig:LeftArm/mixamorig:LeftForeArm/mixamorig:LeftHand";
    const string WK_GAMEOBJECT_TAG = "WicketKeeper";
    /// <summary>
    /// Time into the current fielder throw, compared with _flightDuration to end the arc.
    /// </summary>
    private float _elapseTime;
    private float _flightDuration;
    /// <summary>
    /// Launch speed along the ball's forward axis (Vx) and upward (Vy) for the fielder throw.
    /// </summary>
    private float Vx;
    private float Vy;
    /// <summary>
    /// Kept so EndDelivery can stop the 18-second fallback and OnDeliveryEnd is not called twice.
    /// </summary>
    private IEnumerator _endDeliveryRoutine;
    /// <summary>
    /// Stops StartActivateFielders from starting a second marker-drop chain in one delivery; Reset
    /// clears it.
    /// </summary>
    private bool _isMarkerDropStarted = false;
    private bool _isSpecialShot = false;
    #endregion
    private GameObject soundObj;
    private Commentry commentry;
    /// <summary>
    /// Caches scene objects by name and tag; each of them must exist, or the chained GetComponent
    /// calls fail.
    /// </summary>
    private void Awake()
    {
        targetMark = GameObject.Find("BowlingPositionMarker").transform;
        _wicketKeeper = GameObject.FindWithTag(WK_GAMEOBJECT_TAG);
        _wicketKeeperScript = _wicketKeeper.GetComponent<WicketKeeper>();
        _fieldingControl = GameObject.FindWithTag("FieldingController").GetComponent<FieldingControl>();
        soundObj = GameObject.Find("Sounds");
        commentry = soundObj.GetComponent<Commentry>();
    }

    /// <summary>
    /// Detaches the ball and starts a bowled flight without gravity toward the bowling marker;
    /// gravity is switched on at the first contact.
    /// </summary>
    public void ThrowBall() {

        transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        Debug.Log("Starting to throw the ball for bowling");
         
        // Fallback that ends the delivery after 18 seconds if nothing else does.
        _endDeliveryRoutine = EndDeliveryDelay();
        StartCoroutine(_endDeliveryRoutine);

        // Must run before the flight so the pitch and ball bounce high (0.9 and 0.85) for the
        // first bounce.
        ResetPhysicsMaterial();

        _isBowling = true;
        transform.parent = null;
        // Reset destroys the previous Rigidbody, so each delivery gets a fresh one here.
        Rigidbody rigidbody = transform.gameObject.AddComponent<Rigidbody>();
        rigidbody.useGravity = false;
        rigidbody.mass = 2;
        rigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
        StartCoroutine(DeactivateBowlingCamera());      
        gameObject.transform.LookAt(targetMark.transform.position);
        // With ForceMode.Acceleration, mass is ignored and this single call adds speed × variation
        // × the physics step to the velocity; for example, 1300 × 1 × 0.02 s gives 26 units/s.
        rigidbody.AddForce(transform.forward * speed * additionalSpeedVariation, ForceMode.Acceleration);
        gameObject.GetComponent<TrailRenderer>().enabled = true;
        // Larger collider during bowled flight; it shrinks to 0.04 on bat or body contact.
        gameObject.GetComponent<SphereCollider>().radius = 0.055f;
    }
   
    /// <summary>
    /// FAST and MEDIUM use their own ranges and any other style uses the spin range; for example,
    /// FAST picks a float in 1300–1600.
    /// </summary>
    public float CalculateBallSpeed(BowlingStyle bowlingStyle)
    {
        float ballMinSpeed, ballMaxSpeed ;
        if(bowlingStyle == BowlingStyle.FAST) {
            ballMaxSpeed = FAST_MAX_SPEED; ballMinSpeed = FAST_MIN_SPEED; }
        else if(bowlingStyle == BowlingStyle.MEDIUM) {
            ballMaxSpeed = MEDIUM_MAX_SPEED; ballMinSpeed = MEDIUM_MIN_SPEED; }
        else { ballMaxSpeed = SPIN_MAX_SPEED; ballMinSpeed = SPIN_MIN_SPEED; }
        return UnityEngine.Random.Range(ballMinSpeed, ballMaxSpeed);
    }

    /// <summary>
    /// For pace styles it returns a random swing bounded by the marker's swing type; spin styles
    /// get 0.
    /// </summary>
    public float CalculateSwingOrSpin(BowlingStyle bowlingStyle, Vector3 position)
    {
        BowlingPositionMarker bowlingPositionMarker = targetMark.GetComponent<BowlingPositionMarker>();
        if (bowlingStyle == BowlingStyle.FAST || bowlingStyle == BowlingStyle.MEDIUM){
            string swingType = bowlingPositionMarker.GetSwingType(position);
            float swingMax = SWING_MAX;
            float swingMin = SWING_MIN;
            // "both" halves the range to -25..25, "out" gives 0..50, and any other type gives
            // -50..0.
            if(swingType == "both") {
                swingMax /= 2; swingMin /= 2; }
            else if(swingType == "out") { swingMin = 0; }
            else { swingMax = 0; }
            return UnityEngine.Random.Range(swingMin, swingMax);
        }
        return 0;
    }

    public bool getBountryState() {
        return _isBoundary;
    }

    /// <summary>
    /// Ends the gravity-free bowled phase on the first meaningful contact, and afterwards tracks
    /// whether the ball is still airborne from the bat.
    /// </summary>
    private void OnCollisionEnter(Collision other)
    {
        Debug.Log("Ball collided with " + other.gameObject.name);
        if (other.gameObject.layer == LayerMask.NameToLayer("Ground"))
        { //Ground Collision Logic
            //Bowling Logic
            if (_isBowling) { //First collision on ground
                // First ground contact of the bowled flight: gravity is turned on and a velocity
                // change adds bounce lift plus swing along the world z axis.
                transform.gameObject.GetComponent<Rigidbody>().useGravity = true;
                transform.gameObject.GetComponent<Rigidbody>().AddForce(
                    0, -Physics.gravity.y * gravityReductionFactorOnBounce, swing,
                    ForceMode.VelocityChange);
                // This sets the PITCH surface back to the normal bounciness so 
                //when the ball is bowled off the side of the pitch it remains true and 
                // realistic                  
                Collider pitch = GameObject.Find(PITCH_OBJECT_NAME).GetComponent<Collider>();
                // Brings the pitch down from the 0.9 that ResetPhysicsMaterial set for the first
                // bounce.
                pitch.material.bounciness = 0.3f;
                pitch.material.bounceCombine = PhysicMaterialCombine.Multiply;
                // this makes the ball factor in the bounce value when it is spun off the 
                // pitch. It would otherwise act like a pinball machine. 
                gameObject.GetComponent<Collider>().material.bounciness = 0.35f;
                gameObject.GetComponent<Collider>().material.bounceCombine = PhysicMaterialCombine.Multiply;
                // Clearing the flag makes later ground hits take the else branch and lets
                // FixedUpdate start boundary checks.
                _isBowling = false;             
                // Remove the bowling cursor so the player cannot control the trajectory
                targetMark.GetComponent<BowlingPositionMarker>().Deactivate();         
                // Just for the safety of unforseen cases when a Bowler Object becomes null
                if (!_bowlerScript)
                {
                    _bowlerScript = GameObject.FindWithTag("Bowler").GetComponent<Bowler>();
                }
                // Lets the keeper's catch trigger react once the ball has pitched.
                _wicketKeeperScript._wkCatchTrigger.SetActive(true);
            }
            else { //Any other collision with ground
                // A ground touch after a bat hit means the ball can no longer be caught or count
                // as a six.
                if (isBallInAir)
                {
                    isBallInAir = false;
                }
            }
        }
        else { //Any other collision
            // Bat, pad or batsman's body contact ends the bowled phase and starts the running and
            // fielding part of the delivery.
            if (other.gameObject.name == "Bat" ||
                other.gameObject.name == "pad" ||
                other.gameObject.name == "mixamorig:LeftUpLeg" ||
                other.gameObject.name == "mixamorig:Spine")
            {
                // Only the bat marks the ball as airborne; a pad or body hit leaves the flag as it
                // was.
                if(other.gameObject.name == "Bat")
                {
                    isBallInAir = true;
                }
                transform.gameObject.GetComponent<Rigidbody>().useGravity = true;
                targetMark.GetComponent<BowlingPositionMarker>().Deactivate();
                //Shot related logic
                GameManager.GameManagerObject._batsman.GetComponent<Batsman>().ShotControlActive = false;
                _isBowling = false;               
                // Starts fielder-follow markers and activates fielding after a short delay.
                StartCoroutine(StartActivateFielders());               
                // Shows the run and stop controls so the player can choose to run.
                GameManager.GameManagerObject._runButton.gameObject.SetActive(true);
                GameManager.GameManagerObject._stopButton.gameObject.SetActive(true);
                GameManager.GameManagerObject._runCamera.SetActive(true);
                GameManager.GameManagerObject._runButton.interactable = true;              
                // This sets the PITCH surface back to the normal bounciness so 
                //when the ball is bowled off the side of the pitch it remains true and 
                // realistic                  
                Collider pitch = GameObject.Find(PITCH_OBJECT_NAME).GetComponent<Collider>();
                pitch.material.bounciness = 0.3f;
                pitch.material.bounceCombine = PhysicMaterialCombine.Multiply;
                // this makes the ball factor in the bounce value when it is spun off the 
                // pitch. It would otherwise act like a pinball machine. 
                gameObject.GetComponent<Collider>().material.bounciness = 0.35f;
                gameObject.GetComponent<Collider>().material.bounceCombine = PhysicMaterialCombine.Multiply;
                // Smaller collider for the rest of the play than the 0.055 used in bowled flight.
                gameObject.GetComponent<SphereCollider>().radius = 0.04f;
                _wicketKeeperScript._wkCatchTrigger.SetActive(true);                
            }
            // Any other object hit during the gravity-free flight also ends it, so the ball falls
            // normally instead of continuing in a straight line.
            if (_isBowling && !transform.gameObject.GetComponent<Rigidbody>().useGravity )
            {
                _isBowling = false;
                transform.gameObject.GetComponent<Rigidbody>().useGravity = true;
                // This sets the PITCH surface back to the normal bounciness so 
                //when the ball is bowled off the side of the pitch it remains true and 
                // realistic                  
                Collider pitch = GameObject.Find(PITCH_OBJECT_NAME).GetComponent<Collider>();
                pitch.material.bounciness = 0.3f;
                pitch.material.bounceCombine = PhysicMaterialCombine.Multiply;
                // this makes the ball factor in the bounce value when it is spun off the 
                // pitch. It would otherwise act like a pinball machine. 
                gameObject.GetComponent<Collider>().material.bounciness = 0.35f;
                gameObject.GetComponent<Collider>().material.bounceCombine = PhysicMaterialCombine.Multiply;
            }
        }
    }

    /// <summary>
    /// Out only when a shot was played, the ball has not touched the ground since the bat, and it
    /// has not crossed the boundary.
    /// </summary>
    public bool IsOut() {
        if(isShotPerformed && isBallInAir && !_isBoundary) {
            return true;
        }
        return false;
    }

    IEnumerator DeactivateBowlingCamera() { 
        yield return new WaitForSeconds(1.5f);        
    }
    /// <summary>
    /// Sets high bounce on the pitch and ball for the bowled delivery; OnCollisionEnter lowers both
    /// after the first contact.
    /// </summary>
    private void ResetPhysicsMaterial() {
        // RESETING COLLISION PHYSIC MATERIAL
        Collider pitch = GameObject.Find(PITCH_OBJECT_NAME).GetComponent<Collider>();
        pitch.material.bounciness = 0.9f;
        pitch.material.bounceCombine = PhysicMaterialCombine.Multiply;
        gameObject.GetComponent<Collider>().material.bounceCombine = PhysicMaterialCombine.Multiply;
        gameObject.GetComponent<Collider>().material.bounciness = 0.85f;

        // Resetting The material on ground
        GameObject.Find(GROUND_OBJECT_NAME).GetComponent<Collider>().material = GameManager.GameManagerObject.PITCH_PHYSICS_MATERIAL;
    }
    /// <summary>
    /// After owhile ending of the delivery
    /// useful when ball stuck somewhere
    /// </summary>
    /// <returns></returns>
    IEnumerator EndDeliveryDelay() { 
        // Fallback end of the delivery; EndDelivery stops this coroutine when the delivery ends
        // earlier.
        yield return new WaitForSeconds(18);
        GameManager.GameManagerObject.GetComponent<GameManager>().OnDeliveryEnd();
    }
    /// <summary>
    /// Returns the ball to the bowler's hand and clears the per-delivery state before the next
    /// ThrowBall.
    /// </summary>
    public void Reset(GameObject bowler)
    {
        // hand is fixed at "Right", so the right-hand branch below is the one taken.
        string hand = "Right";
        _isMarkerDropStarted = false;
        //Attach the ball to bowler hand
        if (hand == "Right")
        {
            transform.parent = bowler.transform.Find(RIGHT_HAND_PATH).transform;
            transform.localPosition = _rightHandBallPosition;
            transform.localRotation = Quaternion.Euler(_rightHandBallRotation.x, _rightHandBallRotation.y, _rightHandBallRotation.z);            
            transform.localScale = new Vector3(BALL_SIZE, BALL_SIZE, BALL_SIZE);
        }
        else {
            transform.position = _rightHandBallPosition;
            transform.rotation = Quaternion.Euler(_rightHandBallRotation.x, _rightHandBallRotation.y, _rightHandBallRotation.z);
            transform.parent = bowler.transform.Find(LEFT_HAND_PATH).transform;
            transform.localScale = new Vector3(BALL_SIZE, BALL_SIZE, BALL_SIZE);
        }
        
        if (GetComponent<Rigidbody>())
        {
            // Removes the physics body so the ball stays in the hand; ThrowBall adds a new one.
            Object.Destroy(GetComponent<Rigidbody>());
        }        
        gameObject.GetComponent<TrailRenderer>().enabled = false;
        gameObject.SetActive(true);
        // Clears the flags that IsOut, FixedUpdate and CollectByKeeper read, so one delivery does
        // not affect the next.
        isBallInAir = false;
        _isBoundary = false;
        isShotPerformed = false;
        _isSpecialShot = false;
    }
    
    /// <summary>
    /// Puts the ball in a fielder's hand, and passes keeper pickups on to CollectByKeeper.
    /// </summary>
    public void SetToFielder(GameObject fielder,string hand) {
        // Turns off the keeper's catch trigger so the held ball does not fire it again.
        _wicketKeeperScript._wkCatchTrigger.SetActive(false);
        GetComponent<TrailRenderer>().enabled = false;
        GetComponent<Renderer>().enabled = false;

        if (GetComponent<Rigidbody>())
        {
            // Made kinematic with zero velocity so physics does not pull the ball out of the hand.
            GetComponent<Rigidbody>().useGravity = false;
            GetComponent<Rigidbody>().isKinematic = true;
            GetComponent<Rigidbody>().velocity = Vector3.zero;
        }

        // Only the lowercase "right" and "left" are matched; any other value leaves the parent
        // unchanged.
        if (hand == "right")
        {
            transform.parent = fielder.transform.Find(RIGHT_HAND_PATH).transform;
            transform.localPosition = _rightHandBallPosition;
        }
        else if (hand == "left")
        {
            transform.parent = fielder.transform.Find(LEFT_HAND_PATH).transform;
            transform.localPosition = _leftHandBallPosition;
        }
        transform.localRotation = Quaternion.Euler(0, 0, 0);
        transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        GetComponent<Renderer>().enabled = true;
        // The keeper holds the ball at bowler size, and a keeper pickup decides the outcome at
        // once.
        if (fielder.tag == WK_GAMEOBJECT_TAG) {
            transform.localScale = new Vector3(BALL_SIZE, BALL_SIZE, BALL_SIZE);
            CollectByKeeper();
        }
    }

    /// <summary>
    /// Ends the play when the keeper has the ball: a catch, a run-out or a plain end, each followed
    /// by a delayed OnDeliveryEnd.
    /// </summary>
    public void CollectByKeeper() {
        GameManager.GameManagerObject._keeperCatch.Play();
        _wicketKeeperScript._moveKeeperToCollectPosition = false;
        _wicketKeeperScript.StopMoving();
        GameManager.GameManagerObject._runButton.interactable = false;
        GameManager.GameManagerObject._runButton.gameObject.SetActive(false);
        GameManager.GameManagerObject._stopButton.interactable = false;
        GameManager.GameManagerObject._stopButton.gameObject.SetActive(false);
        // Still airborne from the bat means a clean catch: a wicket and a 3-second delay before
        // the delivery ends.
        if (isShotPerformed && isBallInAir) {
            _wicketKeeperScript.UpdateAnimation("Kep_cat_celb");
            GameManager.GameManagerObject.SetWicket();
            StartCoroutine(EndDelivery(3.0f));
        } else {
            NonStriker nonStrikerScript = GameManager.GameManagerObject._nonStriker.GetComponent<NonStriker>();
            if (!nonStrikerScript.IsSafe()) {
                // A run-out is given only if the non-striker is not safe and the keeper stands at
                // x below 12.5; otherwise the play ends after 2 seconds.
                if (_wicketKeeper.transform.position.x < 12.5f) {
                    _wicketKeeper.GetComponent<WicketKeeper>().Runout();
                    GameManager.GameManagerObject.SetWicket();
                    StartCoroutine(EndDelivery(3.0f));
                    return;
                }              
            }
            StartCoroutine(EndDelivery(2.0f));
        }


    }
    /// <summary>
    /// Runs each physics step: keeps the ball above the ground, checks the boundary, moves a
    /// fielder's throw and drives the special-shot meter.
    /// </summary>
    void FixedUpdate()
    {
        Vector3 ballPosition = gameObject.transform.position;

        // Any ball that sinks below y 0.01 is lifted back to 0.1.
        if (ballPosition.y < .01f) {
            gameObject.transform.position = new Vector3(gameObject.transform.position.x, 0.1f, gameObject.transform.position.z);
        }
        if (isShotPerformed && _wicketKeeperScript._moveKeeperToCollectPosition) {
            _wicketKeeperScript.MoveToCollectPosition();
        }
        // The _isBoundary flag makes this run at most once per delivery; the check waits until the
        // bowled phase is over.
        if (!_isBowling && !_isBoundary && Utility.GetDistance2D(transform.position, Vector3.zero) > radius) {
            _isBoundary = true;
            if(!GameObject.Find("CrowdCheer").GetComponent<AudioSource>().isPlaying){
                GameObject.Find("CrowdCheer").GetComponent<AudioSource>().Play(); 
            }
            GameManager.GameManagerObject._fieldingControl.DeactivateFielders(string.Empty);
            // Crossing while still airborne from the bat scores 6; after a bounce, or after a
            // throw cleared the flag, it scores 4.
            if (isBallInAir) {
                GameManager.GameManagerObject.SetRuns(6);
                GameManager.GameManagerObject.PlayEffect("six");
                commentry.commandry_six();
            }
            else {
                GameManager.GameManagerObject.SetRuns(4);
                GameManager.GameManagerObject.PlayEffect("four");
                commentry.commandry_fours();
            }
            StartCoroutine(EndDelivery(1.0f));
        }
        if (_isBowling) {
            // The ball has no parent after ThrowBall, so localPosition is its world position here.
            if (transform.localPosition.x > -0.4) {
                if (_wicketKeeper.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ReadytoCollect")) {
                    _wicketKeeperScript.UpdateAnimation("Readytocollect");
                }
            }
        }

        // Moves along local axes: forward at Vx and up at Vy − g·t, so the ball rises and then
        // falls along the throw's heading.
        if (_isThrowing && _elapseTime < _flightDuration) {
            transform.Translate(0, (Vy - _gravityForThrow * _elapseTime) * Time.deltaTime , Vx * Time.deltaTime);
            _elapseTime += Time.deltaTime;
        }
        else if(_isThrowing && _elapseTime >= _flightDuration)
        {
            Debug.Log("Ball displaced because of WK glitch");
            _isThrowing = false;
            _wicketKeeperScript.TriggerCatch("slip_middle");
        }

        // During a special shot, ball x between -7.5 and -2.6 shows the meter, x beyond -2.6 hides
        // it, and x below -7.5 restores normal time scale.
        if (_isSpecialShot && _isBowling) {
            if (_isBowling) {
                if (gameObject.transform.position.x > -7.5f && gameObject.transform.position.x < -2.6f) {
                    GameManager.GameManagerObject.ActivateMeter();
                }
                else if (gameObject.transform.position.x > -2.6f) {
                    GameManager.GameManagerObject.DeactivateMeter(false);
                }
                else {
                    Time.timeScale = 1;
                }
            }
            else {
                Time.timeScale = 1;
            }
        }
    }

    /// <summary>
    /// Cancels the 18-second fallback first, so OnDeliveryEnd runs only once, after the given
    /// delay.
    /// </summary>
    public IEnumerator EndDelivery(float delay) {
        StopCoroutine(_endDeliveryRoutine);
        yield return new WaitForSeconds(delay);
        GameManager.GameManagerObject.GetComponent<GameManager>().OnDeliveryEnd();
    }

    /// <summary>
    /// Samples the ball's position every 0.5 s and drops a ground-level marker while it moves more
    /// than 0.3 per sample; the chain stops when it slows.
    /// </summary>
    IEnumerator StartMarkerDrops() {
        Vector3 startPosition = gameObject.transform.position;
        yield return new WaitForSeconds(0.5f);
        Vector3 endPosition = gameObject.transform.position;
        if (Utility.GetDistance2D(startPosition, endPosition) > 0.3f) {
            StartCoroutine(StartMarkerDrops());
            GameObject tempMarker = GameObject.Instantiate(_fielderFollowMarker);
            tempMarker.transform.position = new Vector3(endPosition.x, 0, endPosition.z);
            tempMarker.name = "FielderFollowChecker";
        }
    }
    /// <summary>
    /// Starts marker drops once per delivery, moves the keeper after 1 s if he is flagged to, and
    /// after 0.35 s turns on fielder updates with a fresh timestamp.
    /// </summary>
    public IEnumerator StartActivateFielders() {
        if (!_isMarkerDropStarted) {
            StartCoroutine(StartMarkerDrops());
            _isMarkerDropStarted = true;
        }
        if (_wicketKeeperScript._moveKeeperToCollectPosition) {
            _wicketKeeperScript.Invoke("MoveToCollectPosition", 1.0f);
        }
        yield return new WaitForSeconds(0.35f);

        _fieldingControl._updateFielderActiveStatus = true;
        _fieldingControl._lastSavedTime = Time.time;
    }
    /// <summary>
    /// Sets up a fielder's throw to the keeper or to the striker's stumps; FixedUpdate then moves
    /// the ball along the arc.
    /// </summary>
    public void ThrowToTarget(string targetName,float throwAngle) {
        // A thrown ball no longer counts as airborne from the bat.
        isBallInAir = false;
        Vector3 playerPosition;
        if (targetName == WK_GAMEOBJECT_TAG) {
            _wicketKeeperScript.StopMoving();
            _wicketKeeperScript._wkCatchTrigger.SetActive(true);
            playerPosition = _wicketKeeperScript.GetThrowPosition();

            Debug.Log("Wicket keeper target throw " + playerPosition);
            _wicketKeeperScript.transform.LookAt(transform);
        }
        else {
            playerPosition = GameManager.GameManagerObject._strikerStumps.transform.position;
        }
        transform.parent = null;
        transform.position = transform.position + new Vector3(0, 0, 0);
        // The aim point sits 10 units above the target position.
        float distance = Vector3.Distance(transform.position, new Vector3(playerPosition.x, playerPosition.y + 10, playerPosition.z));
        // Projectile range R = v²·sin(2θ)/g, so this value is v²; the square root is
        // taken below. Example: distance 20, angle 45°, gravity 9.8 gives 20 / (1 / 9.8) = 196, so
        // the launch speed is 14.
        float velocitySquared = distance / (Mathf.Sin(2 * throwAngle * Mathf.Deg2Rad) / _gravityForThrow);
        // Splits the launch speed by angle; in the 20 / 45° example, 14 × cos45° ≈ 9.9 forward and
        // about the same upward.
        Vx = Mathf.Sqrt(velocitySquared) * Mathf.Cos(throwAngle * Mathf.Deg2Rad);
        Vy = Mathf.Sqrt(velocitySquared) * Mathf.Sin(throwAngle * Mathf.Deg2Rad);
        // Flight time is the distance over forward speed: 20 / 9.9 ≈ 2.02 s, after which
        // FixedUpdate hands over to the keeper. Angles of 0 or 90 degrees make the sine above
        // zero.
        _flightDuration = distance / Vx;
        transform.rotation = Quaternion.LookRotation(playerPosition - transform.position);

        _elapseTime = 0.0f;
        // The timer is reset before the flag is set so FixedUpdate starts the arc at t = 0.
        _isThrowing = true;

        GameManager.GameManagerObject.SwitchTarget(transform);
    }

    public void SetSpecialShot() {
        _isSpecialShot = true;
    }
}
