/*
 * Drives the bowler through a delivery: Reset puts him at his start pose, StartBowling waits 3.5
 * seconds while the batsman, non-striker, keeper and fielders get ready, and then starts a run-up
 * that Update moves forward. Named trigger objects along the run-up switch the animation, speed
 * and controls, and the last one turns the bowler into a fielder after a short delay. ThrowBall
 * releases the ball once per run-up, guarded by a flag that StartMovement sets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controls the actions of the bowler.
/// </summary>
public class Bowler : MonoBehaviour 
{
    /// <summary>
    /// The speed.
    /// </summary>
    public float speed;
    /// <summary>
    /// Ball shared with the Fielder component through SetBall, so the same object is used for
    /// bowling and fielding.
    /// </summary>
    private GameObject _ball;
    private GameObject _bowlingPositionMarker;

    public BowlingStyle BowlerType { get; set; }
    public RuntimeAnimatorController _fielderAnimator;
    public RuntimeAnimatorController _bowlerAnimator;

    [Header("Bowler audio")] 
    public AudioClip _runUp;
    public AudioClip _throw;
    public AudioSource _audioSource;

    /// <summary>
    /// The animator.
    /// </summary>
    private Animator _animator;

    /// <summary>
    /// The start bowling.
    /// </summary>
    private bool startBowling;

    /// <summary>
    /// The throw ball.
    /// </summary>
    private bool throwBall;
    private GameObject _batsman;
    private Batsman _batsmanScript;
    private WicketKeeper _wicketKeeperScript;
    private FieldingControl _fieldingControl;
    private BowlingPositionMarker _bowlingPositionMarkerScript;
    /// <summary>
    /// Value sent to the animator by IncrementRunCounter; Reset and the bowlend trigger set it back
    /// to 0.
    /// </summary>
    private int _runAnimationCounter;

    const string _run = "run";
    const string _jump = "jump";
    const string _bowlStart = "bowlstart";
    const string _bowlEnd = "bowlend";
    const string _ready = "ready";
    const string _reply = "reply";
    const string _reset = "reset";
    const string _bowlBlend = "bowl_blend";
    const string _runAnimationCounterParam = "runCounter";

    private Vector3 _bowlerBowlingStartPosition;
    private Quaternion _bowlerBowlingStartRotation;
    /// <summary>
    /// Saves the spawn pose so Reset can return the bowler there before every delivery.
    /// </summary>
    private void Awake(){
        _bowlingPositionMarker = GameObject.Find("BowlingPositionMarker");
        _bowlerBowlingStartPosition = transform.position;
        _bowlerBowlingStartRotation = transform.rotation;
        _animator = GetComponent<Animator>();
    }
    /// <summary>
    /// Looks up the marker again if Awake did not find it, then registers this bowler with fielding
    /// control.
    /// </summary>
    void Start ()
	{
        if (!_bowlingPositionMarker)
        {
            _bowlingPositionMarker = GameObject.Find("BowlingPositionMarker");
        }
        _bowlingPositionMarkerScript = _bowlingPositionMarker.GetComponent<BowlingPositionMarker>();
        // Get components
        _batsman = GameObject.FindGameObjectWithTag("Striker");
        _batsmanScript = _batsman.GetComponent<Batsman>();
        _wicketKeeperScript = GameObject.FindGameObjectWithTag("WicketKeeper").GetComponent<WicketKeeper>();
        _fieldingControl = GameObject.FindWithTag("FieldingController").GetComponent<FieldingControl>();
        _fieldingControl.AddBowlerAsFielder(GetComponent<Fielder>());
        
    }

    /// <summary>
    /// Sets the ball.
    /// </summary>
    /// <param name="ball">Ball.</param>
    public void SetBall(GameObject ball)
    {
        _ball = ball;
        GetComponent<Fielder>()._ball = _ball;
    }

    /// <summary>
    /// Start the Bowling process.
    /// </summary>
    public void StartBowling()
    {
        StartCoroutine(StartMovement());
    }

    /// <summary>
    /// Restores the bowling animator and start pose and re-enables the collider that
    /// SwitchToFielding turned off; call it before StartBowling.
    /// </summary>
    public void Reset() {         
        _animator.runtimeAnimatorController = _bowlerAnimator;
        transform.position = _bowlerBowlingStartPosition;
        transform.rotation = _bowlerBowlingStartRotation;
        GetComponent<BoxCollider>().enabled = true;
        _runAnimationCounter = 0;
        startBowling = false;
        GetComponent<Fielder>()._isBowling = true;
    }

    /// <summary>
    /// Starts the movement by setting the required flags
    /// </summary>
    /// <returns>The movement.</returns>
    IEnumerator StartMovement()
    {   
        // Waits 2 s, then 1.5 s more, to stage the batsman, non-striker and keeper before the
        // run-up.
        yield return new WaitForSeconds(2);
        _batsmanScript.UpdateAnimation("getready", true);
        GameManager.GameManagerObject._nonStriker.GetComponent<NonStriker>().SwitchToAlert();
        yield return new WaitForSeconds(1.5f);
        _wicketKeeperScript.UpdateAnimation("movetoready");
        _fieldingControl.GetReady(_batsman);
        GameManager.GameManagerObject._bowlingShot2.SetActive(true);
        // Setting the initial animations of bowler and batsman
        _batsmanScript.ShotControlActive = false;
        _batsmanScript.BatsmanMovementActive = true;
        _animator.SetFloat(_bowlBlend, 1);
        SetAnimation(_ready);
        // Run-up speed; the bowlstart trigger drops it to 4.2 and bowlend to 0.
        speed = 7;
        startBowling = true;
        _bowlingPositionMarkerScript.Activate();
        GameManager.GameManagerObject._lofter.gameObject.SetActive(true);
        if(!GameManager.GameManagerObject._isChallengeMatch && !GameManager.GameManagerObject._isPractice)
        {
            GameManager.GameManagerObject.EnableBoosterButtons(false);
        }
        // Allows exactly one ThrowBall for this run-up.
        throwBall = true;
        PlayRunUpAudio();
    }

    /// <summary>
    /// Changes the animations based on the trigger defined in the game
    /// </summary>
    /// <param name="other">Other.</param>
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == _jump)
        {            
            _batsmanScript.BatsmanMovementActive = false;
            _batsmanScript.UpdateAnimation("moveback", false);
            _batsmanScript.UpdateAnimation("movefront", false);
            _batsmanScript.ShotControlActive = true;
            SetAnimation(_jump);
            GameManager.GameManagerObject._nonStriker.GetComponent<NonStriker>().SwitchToReady();
            GameManager.GameManagerObject._lofter.interactable = true;
            GameManager.GameManagerObject._lofter.gameObject.SetActive(false);
        }
        else if (other.gameObject.name == _bowlStart)
        {
            SetAnimation(_bowlEnd);
            speed = 4.2f;
        }
        else if (other.gameObject.name == _bowlEnd)
        {
            speed = 0;
            SetAnimation(_reply);
            startBowling = false;
            _runAnimationCounter = 0;
            // Switches to fielding 0.65 s after the run-up stops.
            Invoke("SwitchToFielding", 0.65f);
            Renderer markerRenderer = _bowlingPositionMarker.GetComponent<Renderer>();
            if(markerRenderer.enabled){
                markerRenderer.enabled = false;
            }
            GameManager.GameManagerObject._bowlingShot2.SetActive(false);
            GameManager.GameManagerObject._fieldingCamera.SetActive(true);
        }
    }

    /// <summary>
    /// Moves forward while bowling
    /// </summary>
    void Update() 
    {
        // Moves along the bowler's own forward axis at the current speed while the run-up is
        // active.
        if (startBowling)
        {
            transform.Translate(Vector3.forward * Time.deltaTime * speed);
        }
    }

    /// <summary>
    /// Requesting the ball to start moving.
    /// </summary>
    public void ThrowBall()
    {
        // The flag limits this to one release per StartMovement, even if it is called again.
        if (throwBall)
        {
            _ball.GetComponent<Ball>().ThrowBall();
            throwBall = false;
        }
    }

    /// <summary>
    /// Sets the animation.
    /// </summary>
    /// <param name="animname">Animname.</param>
    private void SetAnimation(string animname)
    {
        // Clears the animation flags first so only the requested one is true; an empty name leaves
        // all of them cleared.
        _animator = GetComponent<Animator>();
        _animator.SetBool(_ready, false);
        _animator.SetBool(_jump, false);
        _animator.SetBool(_ready, false);
        _animator.SetBool(_bowlEnd, false);
        _animator.SetBool(_reply, false);
        _animator.SetBool(_run, false);
        if (animname != string.Empty)
        {
            _animator.SetBool(animname, true);
        }
    }

    /// <summary>
    /// Animation event handled
    /// </summary>
    private void IncrementRunCounter()
    {
        // Post-increment sends the old value: the first call sets 0 and leaves the counter at 1.
        _animator.SetInteger(_runAnimationCounterParam, _runAnimationCounter++);
    }

    /// <summary>
    /// Swaps to the fielder animator and fielder behaviour, saving the pose before the swap and
    /// restoring it afterwards so the bowler stays where the run-up ended.
    /// </summary>
    public void SwitchToFielding(){      
        Vector3 position = transform.position;
        Quaternion rotation = transform.rotation;
        speed = 0;
        GetComponent<BoxCollider>().enabled = false;
        _animator.runtimeAnimatorController = _fielderAnimator;
        _animator.SetBool("isReady", true);
        GetComponent<Fielder>()._isBowling = false;
        
        GetComponent<Fielder>()._catchOrCollectTrigger.SetActive(true);
        transform.position = position;
        transform.rotation = rotation;
    }

    /// <summary>
    /// Plays the run-up clip through the assigned audio source; it is started at the end of
    /// StartMovement.
    /// </summary>
    public void PlayRunUpAudio() {
        _audioSource.clip = _runUp;
        _audioSource.Play();
    }
}
