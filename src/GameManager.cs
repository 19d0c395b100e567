/*
 * Runs a single-innings batting match: it picks the game mode, spawns the batsman, bowler and one
 * shared ball, then bowls each delivery and tallies runs and wickets until the overs or wickets
 * run out. All deliveries for the match (marker position, speed, swing or spin, and one fielding
 * layout per over) are generated up front into public arrays. In multiplayer only the Photon
 * master client generates them and sends them to every client by RPC, so all players face the same
 * balls. Update starts the next delivery whenever none is in flight and no particle effect is
 * playing. OnDeliveryEnd advances the counters and reports the score to whichever score manager
 * matches the mode. Boosters chosen in an inventory screen change bat power, the field or the shot
 * type for a number of deliveries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class GameManager : MonoBehaviour
{
    // delegate for navigating to next step after active booster inventory selection
    public delegate void InventoryScreenCallback();

    //Game Type
    [Header("Game Type")]
    public bool _isPractice;
    public bool _isMultiPlayer;
    public bool _isPlayingWithAI;
    public bool _isChallengeMatch;
    public bool _isTutorialMatch;

    // Boosters
    [Header("Boosters")]
    public Sprite[] _boosterSprites;
    public Image _boosterButton1;
    public Image _boosterButton2;
    public Image _boosterButton3;
    /// <summary>
    /// True while the booster in that button slot is in use; EnableBoosterButtons leaves an active
    /// slot's button as it is.
    /// </summary>
    private bool _isBooster1Active;
    private bool _isBooster2Active;
    private bool _isBooster3Active;
    [HideInInspector]
    public bool _wicketImmunity;
    /// <summary>
    /// Sprite name ("1", "2" or "3") of the running bat power boost, or null/empty when none;
    /// SetPower deactivates it by this name.
    /// </summary>
    private string _batPowerBoostActive;
    /// <summary>
    /// Deliveries left on the bat power boost, counted down in Update as each delivery starts.
    /// </summary>
    private int _boostedPowerBallCount;
    private bool _isPowerPlayActive;
    /// <summary>
    /// Deliveries left on the power play field, counted down in Update; restarts at
    /// _numberOfBallsForPowerPlay on activation.
    /// </summary>
    private int _powerPlayBallCount;
    public int _numberOfBallsForBatPowerBoost = 3;
    public int _numberOfBallsForPowerPlay = 6;
    private bool _isSpecialShotActive;
    private string _specialShotActive;
    public RectTransform _specialShotTrigger;

    //Others
    public PhotonView _photonView;
    public PhysicMaterial GROUND_PHYSICS_MATERIAL;
    public PhysicMaterial PITCH_PHYSICS_MATERIAL;

    public GameObject _wicketKeeper;
    public Animator _umpireAnimator;
    public GameObject _nonStriker;
    public FieldingControl _fieldingControl;
    [HideInInspector]
    public Stumps _strikerStumps;
    [HideInInspector]
    public Stumps _nonStrikerStumps;
    public AudioMixer _audioMixer;
    public AudioSource _keeperCatch;

    [Header("Texture")]
    public Material _battingTeamMaterial;
    public Material _fieldingTeamMaterial;
    public Texture[] _textures;

    [Space]
    [Header("Particle Effects")]
    public GameObject _fourEffect;
    public GameObject _sixEffect;
    public GameObject _outEffect;
    public GameObject _powerplayEffect;
    public GameObject _winEffect;
    public GameObject _lostEffect;

    [Space]
    [Header("Camera Shots")]
    public GameObject _bowlingShot1;
    public GameObject _bowlingShot2;
    public GameObject _fieldingCamera;

    [Space]
    [Header("UI")]
    public GameObject _hud;
    public GameObject _resultPanel;
    public GameObject _finishButton;
    public GameObject _watchAdButton;
    public GameObject _winnerImage;
    public Text _winOrLoseText;
    public GameObject _winnerOpponentImage;
    public GameObject _shareToFacebook;
    public GameObject _prize;
    public GameObject _sponsor;
    public GameObject _total;
    [Space]
    [Header("Other")]
    public int _adRewardCoins = 500;

    public Button _runButton;
    public Button _stopButton;
    public GameObject _runCamera;
    public Button _lofter;
    public GameObject _popupMessage;
    public GameObject _giveUpButton;
    public GameObject _rematchButton;
    public GameObject _readyForRematchPanel;
    public GameObject _practiceQuitMatchButton;
    public Sprite[] _avatars;

    [Space]
    [Header("Inventory")]
    public GameObject _inventoryPanel;
    public Transform _inventoryContent;
    public GameObject _inventoryBoosterPrefab;
    public Text _selection;
    public Text _selectionOutOf;
    /// <summary>
    /// Number of boosters ticked in the inventory screen; it also decides which ActiveBooster slot
    /// the next pick fills.
    /// </summary>
    internal int _selectedBoosters;
    /// <summary>
    /// Upper bound on picks; LoadInventory overwrites it from the selected game before the screen
    /// is shown.
    /// </summary>
    internal int _maxSelection = 3;
    private InventoryScreenCallback _inventoryCallback;

    public int _totalOvers = 1;
    public int _totalWickets = 3;

    //Rematch
    [Space]
    [HideInInspector]
    public bool _isReadyForRematch;
    [HideInInspector]
    public bool _isOpponentReadyForRematch;

    //Common
    [HideInInspector]
    public float[] xPosition;
    [HideInInspector]
    public float[] zPosition;
    [HideInInspector]
    public float[] _speed;
    [HideInInspector]
    public float[] _swingOrSpin;
    /// <summary>
    /// One fielding layout index per over, chosen in DetermineBowlingInfoForOver.
    /// </summary>
    [HideInInspector]
    public byte[] _fieldingSetup;

    /// <summary>
    /// Child paths from the batsman's rig root to the bat object held in each hand.
    /// </summary>
    const string RIGHT_BAT_PATH = "mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:RightShoulder/mixamorig:RightArm/mixamorig:RightForeArm/mixamorig:RightHand/Bat";
    const string LEFT_BAT_PATH = "mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:LeftShoulder/mixamorig:LeftArm/mixamorig:LeftForeArm/mixamorig:LeftHand/Bat";

    [Space]
    [Header("Prefabs & Animators")]
    [SerializeField]
    private GameObject _bowlerPrefab;
    [SerializeField]
    private GameObject _ballPrefab;
    public GameObject _batsman;
    private GameObject _bowlingPositionMarker;
    [SerializeField]
    private RuntimeAnimatorController _leftBatsmanAnimController;
    [SerializeField]
    private RuntimeAnimatorController _rightBatsmanAnimController;
    [SerializeField]
    private RuntimeAnimatorController _fastBowlerAnimController;
    [SerializeField]
    private RuntimeAnimatorController _spinBowlerAnimController;
    public Coroutine _updateAIScoreCoroutine;

    //Private Variables
    private int _runs;
    private int _fours;
    private int _sixes;

    private bool _isWicket;
    private int _wicketsLost;
    private int _currentOver;
    private int _ballsPlayed;
    private bool _isDeliveryOngoing;
    private GameObject _currentBowler;
    private GameObject _ball;
    private bool _gameStarted;
    private BowlingPositionMarker _bowlingPositionMarkerScript;
    private ScoreManager _scoreManager;
    private AIScoreManager _aiScoreManager;
    private ChallengesScoreManager _challengeScoreManager;
    private TutorialScoreManager _tutorialScoreManager;
    private FourPlayerTournamentScoreManager _fourPlayerTournamentScoreManager;
    private bool _isOverOnGoing;
    private bool _isPreparing;
    private bool _isEffectPlaying;

    public GameObject _specialShotMeter;
    private bool isSpecialShotMeterActive;
    public Commentry commentry;

    public static GameManager GameManagerObject { get; set; }


    #region UNITY_MONOBEHAVIOUR_METHODS
    /// <summary>
    /// Finds scene objects, picks up the score managers on this object and sets the mode flags.
    /// This runs before any Start, so the flags are ready when Start and Update read them.
    /// </summary>
    private void Awake()
    {
        _bowlingPositionMarker = GameObject.Find("BowlingPositionMarker");
        _strikerStumps = GameObject.Find("StrikerStumps").GetComponent<Stumps>();
        _nonStrikerStumps = GameObject.Find("NonStrikerStumps").GetComponent<Stumps>();

        _scoreManager = GetComponent<ScoreManager>();
        _aiScoreManager = GetComponent<AIScoreManager>();
        _challengeScoreManager = GetComponent<ChallengesScoreManager>();
        _tutorialScoreManager = GetComponent<TutorialScoreManager>();

        // Practice and tutorial come from the inspector flags. Any other match takes its mode from
        // SessionManager, and a match that is neither AI nor challenge counts as multiplayer.
        if (!_isPractice && !_isTutorialMatch)
        {
            _isPlayingWithAI = SessionManager._isAIGame;
            _isChallengeMatch = SessionManager._isChallengeMatch;
            _isMultiPlayer = (!SessionManager._isAIGame && !SessionManager._isChallengeMatch);
            ConfigureBoosters();

            #region HIDE_BOOSTERS_AT_APPROPRIATE_TIME
            if (_isChallengeMatch)
            {
                EnableBoosterButtons(false);
            }

            // The four-player score manager is fetched only here; the other branches that use it
            // also check _isFourPlayerTournament first.
            if(SessionManager._isFourPlayerTournament)
                _fourPlayerTournamentScoreManager = GetComponent<FourPlayerTournamentScoreManager>();
            #endregion

        }
        else if (_isTutorialMatch)
        {
            EnableBoosterButtons(false);
        }
        else
        {
            // Practice has no opponent, so both score panels and the score manager are switched
            // off.
            EnableBoosterButtons(false);

            _scoreManager._playerScorePanels[0].SetActive(false);
            _scoreManager._playerScorePanels[1].SetActive(false);
            _scoreManager.enabled = false;
            _practiceQuitMatchButton.SetActive(true);

        }
        GameManagerObject = GetComponent<GameManager>();

    }

    /// <summary>
    /// Applies the saved mute setting, sizes the bowling arrays and creates the single ball that
    /// every fielding, batting and keeping component is given.
    /// </summary>
    private void Start()
    {
        // The saved value is the master volume in decibels: -80 mutes, and anything else plays at
        // 0 dB.
        if (PlayerPrefs.GetInt("audioMute", 0) == -80)
        {
            _audioMixer.SetFloat("masterVolume", -80);
        }
        else
        {
            _audioMixer.SetFloat("masterVolume", 0);
        }
        // Five deliveries per over are not supported here: every index assumes exactly six balls
        // per over.
        xPosition = new float[_totalOvers * 6];
        zPosition = new float[_totalOvers * 6];
        _speed = new float[_totalOvers * 6];
        _swingOrSpin = new float[_totalOvers * 6];
        _fieldingSetup = new byte[_totalOvers];

        _bowlingPositionMarkerScript = _bowlingPositionMarker.GetComponent<BowlingPositionMarker>();
        _ball = Instantiate(_ballPrefab);
        _fieldingCamera.GetComponent<Cinemachine.CinemachineVirtualCamera>().LookAt = _ball.transform;
        _fieldingCamera.GetComponent<Cinemachine.CinemachineVirtualCamera>().Follow = _ball.transform;
        SetBatsman();
        GameObject.Find("Bat").GetComponent<Bat>().setBall(_ball);
        // Starts the bat at base power, 0.35; SetPower must run after SetBatsman because it looks
        // up the object named "Bat".
        SetPower(0);
        _wicketKeeper.GetComponent<WicketKeeper>().Ball = _ball;
        _fieldingControl.SetBall(_ball);
        GameObject.Find("WicketKeeperCollectTarget").GetComponent<WicketKeeperCollectPosition>().BallTransform = _ball.transform;

        if(_isTutorialMatch)
        {
            // The tutorial starts with time almost frozen.
            Time.timeScale = 0.01f;
        }

        _gameStarted = true;
        // With _isPreparing set, the first Update generates or waits for the bowling data before
        // any ball is bowled.
        _isPreparing = true;

        // The AI and tutorial opponent coroutines are kept in _updateAIScoreCoroutine; the
        // challenge coroutine is not stored.
        if (_isPlayingWithAI)
            _updateAIScoreCoroutine = _aiScoreManager.StartCoroutine("UpdateAIScore");
        else if(_isTutorialMatch)
            _updateAIScoreCoroutine = _tutorialScoreManager.StartCoroutine("UpdateAIScore");
        else if (_isChallengeMatch)
            _challengeScoreManager.StartCoroutine("UpdateChallengedPlayerScore");
    }

    /// <summary>
    /// Although the name says over, the loop fills entries for every delivery of the match. With
    /// _totalOvers = 2 it writes indexes 0–11, and draws a fielding layout at i = 0 and i = 6,
    /// storing them in _fieldingSetup[0] and [1].
    /// </summary>
    private void DetermineBowlingInfoForOver(BowlingStyle bowlerType)
    {
        // Determine the bowling information for the over ahead of time.
        // Bowling information pertains to bowling marker position, speed and spin/swing
        // So that all clients get the same information.

        int numFieldingSetups = _fieldingControl._fieldingSetups.Length;

        for (int i = 0; i < _totalOvers * 6; i++)
        {

            Vector3 bowlingMarkerPos = _bowlingPositionMarkerScript.DetermineBowlingMarkerPosition();
            
            // The speed and swing of each ball come from the Ball component's calculators for the
            // given bowling style, and swing also depends on where the marker landed.
            float speed = _ball.GetComponent<Ball>().CalculateBallSpeed(bowlerType);
            float swingSpin = _ball.GetComponent<Ball>().CalculateSwingOrSpin(bowlerType,bowlingMarkerPos);

            xPosition[i] = bowlingMarkerPos.x;
            zPosition[i] = bowlingMarkerPos.z;
            _speed[i] = speed;
            _swingOrSpin[i] = swingSpin;

            if (i % 6 == 0)
            {
                _fieldingSetup[i / 6] = (byte)UnityEngine.Random.Range(0, numFieldingSetups);
            }
        }
    }

    /// <summary>
    /// Drives the match each frame: generating the bowling data once, starting each delivery,
    /// counting down timed boosters and handling the rematch handshake.
    /// </summary>
    private void Update()
    {

        // Nothing is bowled once the last over is done or the wicket limit is reached.
        if (_currentOver != _totalOvers && _wicketsLost != _totalWickets)
        {
            if (_gameStarted && _isPreparing == true)
            {
                if (_isMultiPlayer)
                {
                    // Only the master generates the data. PhotonTargets.AllBuffered runs the RPC
                    // on every client, the master included, and stores it for players who join
                    // later. Other clients keep _isPreparing true until the RPC's DelayStart
                    // clears it three seconds after it arrives.
                    if (PhotonNetwork.isMasterClient)
                    {
                        _isPreparing = false;
                        BowlingStyle bs = SelectBowler();
                        DetermineBowlingInfoForOver(bs);
                        GetComponent<PhotonView>().RPC("SetBowlingInfoForOver", PhotonTargets.AllBuffered, xPosition, zPosition, _speed, _swingOrSpin, bs, _fieldingSetup);    
                    }
                }
                else
                {
                    _isPreparing = false;
                    BowlingStyle bs = SelectBowler();
                    DetermineBowlingInfoForOver(bs); 
                    SetBowlingInfoForOver(xPosition, zPosition, _speed, _swingOrSpin, bs, _fieldingSetup);
                }
            }
            else
            {
                // Any frame that is not preparing marks the over as ongoing. So after
                // OnDeliveryEnd clears _isOverOnGoing at an over's end, the next frame sets it
                // again, and the following over's data is already in the arrays.
                _isOverOnGoing = true;
            }

            // A new delivery starts only when the previous one has ended (OnDeliveryEnd clears
            // _isDeliveryOngoing) and any boundary or wicket effect has finished.
            if (_isOverOnGoing && !_isDeliveryOngoing && !_isEffectPlaying)
            {
                // The count is checked before each delivery. With 6 balls, the first check (count
                // 6) places the power play field (layout 0) and counts down to 5. Six deliveries
                // are bowled with that field, and the seventh check finds 0 and restores the
                // over's own layout.
                if (_isPowerPlayActive)
                {
                    Debug.Log(_powerPlayBallCount);

                    if (_powerPlayBallCount == _numberOfBallsForPowerPlay)
                    {
                        _fieldingControl.SetFielderPositions(0, true);
                    }

                    if (_powerPlayBallCount == 0)
                    {
                        _isPowerPlayActive = false;
                        _fieldingControl.SetFielderPositions(_fieldingSetup[_currentOver], false);
                        DeactivateBooster("4");
                    }
                    else
                    {
                        _powerPlayBallCount--;
                    }
                }

                // A special shot lasts one delivery: the check before the next ball clears it and
                // restores normal time.
                if (_isSpecialShotActive)
                {
                    DeactivateBooster(_specialShotActive);
                    Time.timeScale = 1f;
                    _isSpecialShotActive = false;
                }

                // Every actor is reset before the marker and ball values for the delivery are
                // applied, so Ball.Reset cannot overwrite them.
                _strikerStumps.Reset();
                _nonStrikerStumps.Reset();
                _currentBowler.GetComponent<Bowler>().Reset();
                _fieldingControl.ResetFielders();
                _wicketKeeper.GetComponent<WicketKeeper>().Reset();
                _batsman.GetComponent<NonStriker>().Reset();
                _nonStriker.GetComponent<NonStriker>().Reset();
                _batsman.GetComponent<Batsman>().Reset();
                _ball.GetComponent<Ball>().Reset(_currentBowler);

                // Bowling data is read by the delivery's index in the match: over * 6 + ball.
                _bowlingPositionMarker.transform.localPosition = new Vector3(xPosition[_currentOver * 6 + _ballsPlayed], _bowlingPositionMarker.transform.localPosition.y, zPosition[_currentOver * 6 + _ballsPlayed]);
                _ball.GetComponent<Ball>().speed = _speed[_currentOver * 6 + _ballsPlayed];
                _ball.GetComponent<Ball>().swing = _swingOrSpin[_currentOver * 6 + _ballsPlayed];

                _isDeliveryOngoing = true;

                _currentBowler.GetComponent<Bowler>().StartBowling();

                // The countdown runs after StartBowling for each delivery. With the default of 3,
                // the count goes 3→2 and 2→1 on the next two deliveries, and the third one calls
                // SetPower(0), which restores base power and deactivates the booster.
                if (!string.IsNullOrEmpty(_batPowerBoostActive))
                {
                    if (_boostedPowerBallCount == 1)
                    {
                        SetPower(0);
                    }
                    else
                    {
                        _boostedPowerBallCount--;
                    }
                }
            }
        }


        // The panel's active state acts as a latch, so this branch runs once after both sides are
        // ready.
        if (_isReadyForRematch && _isOpponentReadyForRematch && !_readyForRematchPanel.activeSelf)
        {
            _readyForRematchPanel.SetActive(true);
            if (_isPlayingWithAI)
            {
                StartCoroutine(StartRematch());
            }
            else
            {
                //only one pick start
                if (PhotonNetwork.isMasterClient)
                {
                    // If the room is no longer full, the opponent has gone, so readiness is
                    // withdrawn and the score manager is told instead of starting a rematch.
                    if (PhotonNetwork.room.PlayerCount == PhotonNetwork.room.MaxPlayers)
                    {
                        StartCoroutine(StartRematch());
                    }
                    else
                    {
                        _isOpponentReadyForRematch = false;
                        _readyForRematchPanel.SetActive(false);
                        _scoreManager.OpponentLeftMatch();
                    }
                }
            }
        }else if(!_isPlayingWithAI && !_isChallengeMatch && (_isReadyForRematch && PhotonNetwork.room.PlayerCount != PhotonNetwork.room.MaxPlayers))
        {
            _isReadyForRematch = false;
            _scoreManager.OpponentLeftMatch();
        }
    }

    /// <summary>
    /// Finds the booster slot by comparing its button sprite's name with the booster id. A name
    /// that matches neither of the first two slots is treated as slot 3.
    /// </summary>
    public void DeactivateBooster(string booster)
    {
        if (_boosterButton1.sprite.name.Equals(booster))
        {
            _isBooster1Active = false;
            _boosterButton1.transform.parent.parent.GetComponent<Animator>().SetTrigger("deactivate");
        }
        else if (_boosterButton2.sprite.name.Equals(booster))
        {
            _isBooster2Active = false;
            _boosterButton2.transform.parent.parent.GetComponent<Animator>().SetTrigger("deactivate");
        }
        else
        {
            _isBooster3Active = false;
            _boosterButton3.transform.parent.parent.GetComponent<Animator>().SetTrigger("deactivate");
        }
    }

    /// <summary>
    /// A logged-in player first clears the three booster slots and gets the inventory screen.
    /// Readiness is only reported when ReadyForRematchContinue runs the stored callback. Without
    /// player info, readiness is reported at once.
    /// </summary>
    public void ReadyForRematch()
    {
        Debug.Log("Rematch clicked");
        Analytics.CustomEvent("rematch", new Dictionary<string, object> { { "rematch", "opted" } });
        if (SessionManager.PlayerInfo != null)
        {
            SessionManager.ActiveBooster1 = string.Empty;
            SessionManager.ActiveBooster2 = string.Empty;
            SessionManager.ActiveBooster3 = string.Empty;
            LoadInventory(delegate {
                if (_isPlayingWithAI)
                {
                    _aiScoreManager.ReadyForRematch();
                }
                else if (!_isChallengeMatch)
                {
                    _scoreManager.ReadyForRematch();
                }
            });
            _inventoryPanel.SetActive(true);
        }
        else
        {
            if (_isPlayingWithAI)
            {
                _aiScoreManager.ReadyForRematch();
            }
            else if (!_isChallengeMatch)
            {
                _scoreManager.ReadyForRematch();
            }
        }
    }

    /// <summary>
    /// Needs LoadInventory to have stored a callback first; invoking a null delegate throws
    /// NullReferenceException.
    /// </summary>
    public void ReadyForRematchContinue()
    {
        _inventoryCallback();
        _inventoryPanel.SetActive(false);
    }

    // Starting the rematch after specific delay.
    private IEnumerator StartRematch()
    {
        Analytics.CustomEvent("rematch", new Dictionary<string, object> { { "rematch", "started" } });
        // The five-second wait gives both clients time to show the ready panel before
        // NetworkManager reloads the match.
        yield return new WaitForSeconds(5f);
        if (_isPlayingWithAI)
        {
            GameObject.FindWithTag("NetworkManager").GetComponent<NetworkManager>().StartAIRematch();
        }
        else if(!_isChallengeMatch)
        {
            GameObject.FindWithTag("NetworkManager").GetComponent<NetworkManager>().StartRematch();
        }
    }

    private BowlingStyle SelectBowler()
    {
        int selection = 0;
        if (selection == 0)
        {
            return BowlingStyle.FAST;
        }
        else
        {
            return BowlingStyle.SPIN;
        }
    }
    #endregion

    #region CLASS_METHODS
    /// <summary>
    /// Replaces the prefab reference in _batsman with the scene instance, so later uses of _batsman
    /// refer to the live batsman. It always sets up a right-handed batsman.
    /// </summary>
    private void SetBatsman()
    {
        _batsman = Instantiate(_batsman);
        _batsman.GetComponent<Animator>().runtimeAnimatorController = _rightBatsmanAnimController;
        _batsman.transform.Find(RIGHT_BAT_PATH).gameObject.SetActive(true);
        _batsman.GetComponent<Batsman>().SetBat();
    }

    /// <summary>
    /// Ends the current delivery: hides the running controls, moves the ball and over counters
    /// forward, reports the delivery's runs and then decides whether the match is over.
    /// </summary>
    public void OnDeliveryEnd()
    {
        _runButton.interactable = false;
        _runButton.gameObject.SetActive(false);
        _stopButton.interactable = false;
        _stopButton.gameObject.SetActive(false);
        _runCamera.SetActive(false);
        SetLofter(false);

        _ball.SetActive(false);

        _ballsPlayed++;

        // At the sixth ball the over rolls over. The new over's fielding layout is applied unless
        // a power play field is in place or the match has just ended, because _fieldingSetup has
        // no entry for _currentOver == _totalOvers.
        if (_ballsPlayed == 6)
        {
            _currentOver++;
            if (!_isPowerPlayActive && _currentOver != _totalOvers)
            {
                _fieldingControl.SetFielderPositions(_fieldingSetup[_currentOver], false);
            }
            _ballsPlayed = 0;
            _isOverOnGoing = false;
            _isPreparing = false;
        }

        if (_isMultiPlayer || _isPlayingWithAI || _isChallengeMatch || _isTutorialMatch)
        {
            // If no boundary set the runs, the runs from running between the wickets are used: the
            // smaller completed run count of the two runners.
            if (_runs == 0)
            {
                SetRuns(Math.Min(_nonStriker.GetComponent<NonStriker>().RunCount, _batsman.GetComponent<NonStriker>().RunCount));
            }

            // A wicket other than a run out wipes the delivery's runs. A run out keeps the runs
            // completed before it.
            if (_isWicket)
            {
                if (!_nonStriker.GetComponent<NonStriker>()._isRunOut && !_batsman.GetComponent<NonStriker>()._isRunOut)
                {
                    SetRuns(0);
                }
            }

            if (_isPlayingWithAI)
            {
                _aiScoreManager.UpdateMyScore(_currentOver, _ballsPlayed, _runs, _wicketsLost, _fours, _sixes);
            }
            else if(_isTutorialMatch)
            {
                _tutorialScoreManager.UpdateMyScore(_currentOver, _ballsPlayed, _runs, _wicketsLost, _fours, _sixes);
            }
            else if(_isChallengeMatch)
            {
                _challengeScoreManager.UpdateMyScore(_currentOver, _ballsPlayed, _runs, _wicketsLost);
            }
            else if(SessionManager._isFourPlayerTournament)
            {
                _fourPlayerTournamentScoreManager.UpdateMyScore(_currentOver, _ballsPlayed, _runs, _wicketsLost, _fours, _sixes);
            }
            else
            {
                _scoreManager.UpdateMyScore(_currentOver, _ballsPlayed, _runs, _wicketsLost, _fours, _sixes);
            }
            // _runs holds only the current delivery; the score managers receive it along with the
            // running totals, and it is then cleared for the next ball.
            SetRuns(0);
        }

        _isWicket = false;
        _isDeliveryOngoing = false;
        ResetCameras();

        // Boosters are hidden for good once the match ends. Between deliveries the idle ones come
        // back, except in challenge and practice matches.
        if (_currentOver == _totalOvers || _wicketsLost >= _totalWickets)
        {
            _boosterButton1.transform.parent.gameObject.SetActive(false);
            _boosterButton2.transform.parent.gameObject.SetActive(false);
            _boosterButton3.transform.parent.gameObject.SetActive(false);

            if (_isMultiPlayer || _isPlayingWithAI || _isChallengeMatch || _isTutorialMatch)
            {
                _hud.SetActive(false);
                if (_isPlayingWithAI)
                {
                    Debug.Log("Match Finished");
                    _aiScoreManager.ShowResult();
                }
                else if (_isTutorialMatch)
                {
                    _tutorialScoreManager.ShowResult();
                }
                else if (_isChallengeMatch)
                {
                    _challengeScoreManager.ShowResult();
                }
                else if (SessionManager._isFourPlayerTournament)
                {
                    _fourPlayerTournamentScoreManager.ShowResult();
                }
                else
                {
                    _scoreManager.ShowResult();
                }
            }
            else if (_isPractice)
            {
                _popupMessage.SetActive(true);
            }
        }
        else if (!_isChallengeMatch && !_isPractice)
        {
            EnableBoosterButtons(true);
        }
    }

    
    /// <summary>
    /// Slots whose booster is in use are left untouched, so an active booster's button keeps its
    /// animator state.
    /// </summary>
    public void EnableBoosterButtons(bool status)
    {
        if (!_isBooster1Active)
            _boosterButton1.transform.parent.gameObject.SetActive(status);
        if (!_isBooster2Active)
            _boosterButton2.transform.parent.gameObject.SetActive(status);
        if (!_isBooster3Active)
            _boosterButton3.transform.parent.gameObject.SetActive(status);
    }

    /// <summary>
    /// The 4 and 6 counters go up on every call with those values, so each delivery's runs should
    /// be passed once.
    /// </summary>
    public void SetRuns(int runs)
    {
        if(runs == 4)
        {
            _fours++;
        }
        else if(runs == 6)
        {
            _sixes++;
        }
        Debug.Log("Runs " +_runs);
        _runs = runs;
    }

    /// <summary>
    /// _isWicket stops a second dismissal in the same delivery from being counted; OnDeliveryEnd
    /// clears it. The commentary receives the wicket count before the increment.
    /// </summary>
    public void SetWicket()
    {
        Debug.Log("WicketLost");
        if (!_isWicket)
        {
            commentry.commandry_wkt(_wicketsLost);
            PlayEffect("out");
            _isWicket = true;
            _wicketsLost++;
        }
    }

    /// <summary>
    /// Also restores normal time after the slow motion of the special-shot meter.
    /// </summary>
    private void ResetCameras()
    {
        SwitchTarget(_ball.transform);
        _bowlingShot2.SetActive(false);
        _fieldingCamera.SetActive(false);
        Time.timeScale = 1;
    }

    public void SwitchTarget(Transform target)
    {
        _fieldingCamera.GetComponent<Cinemachine.CinemachineVirtualCamera>().LookAt = target;
        _fieldingCamera.GetComponent<Cinemachine.CinemachineVirtualCamera>().Follow = target;
    }
    public void SetLofter(bool isActive)
    {
        _batsman.GetComponent<Batsman>().Lofter = isActive;
    }
    /// <summary>
    /// Receives the match's bowling data (locally or by RPC), sets up the bowler and the current
    /// over's field, then releases _isPreparing after a delay.
    /// </summary>
    [PunRPC]
    public void SetBowlingInfoForOver(float[] xPos, float[] zPos, float[] speed, float[] swing, BowlingStyle bowlerType, byte[] fieldingSetup)
    {
        // Each new set of bowling data puts the two runners back in their starting lanes.
        _nonStriker.GetComponent<NonStriker>().LeftLane = false;
        _batsman.GetComponent<NonStriker>().LeftLane = true;

        this.xPosition = xPos;
        this.zPosition = zPos;
        this._speed = speed;
        this._swingOrSpin = swing;

        for (int i = 0; i < xPos.Length; i++)
        {
            Debug.Log(xPos[i] + "   " + zPos[i] + "   " + speed[i] + "   " + swing[i]);
        }

        // The bowler is created on the first call and reused after that; only its animator and
        // style change.
        if (!_currentBowler)
        {
            _currentBowler = Instantiate(_bowlerPrefab);
        }
        if (bowlerType == BowlingStyle.FAST)
        {
            _currentBowler.GetComponent<Animator>().runtimeAnimatorController = _fastBowlerAnimController;
            _currentBowler.GetComponent<Bowler>().BowlerType = BowlingStyle.FAST;
        }
        else
        {
            _currentBowler.GetComponent<Animator>().runtimeAnimatorController = _spinBowlerAnimController;
            _currentBowler.GetComponent<Bowler>().BowlerType = BowlingStyle.SPIN;
        }
        _currentBowler.GetComponent<Bowler>().SetBall(_ball);
        _fieldingSetup = fieldingSetup;
        _fieldingControl.SetFielderPositions(_fieldingSetup[_currentOver], false);
        StartCoroutine(DelayStart());
    }

    IEnumerator DelayStart()
    {
        yield return new WaitForSeconds(3);
        _isPreparing = false;
    }

    /// <summary>
    /// The short delay lets the run command follow the shot before both runners set off together.
    /// </summary>
    public void RunBetweenWickets()
    {
        StartCoroutine(startRun());
    }

    private IEnumerator startRun()
    {
        yield return new WaitForSeconds(0.3f);
        _batsman.GetComponent<NonStriker>().StartRunning();
        _nonStriker.GetComponent<NonStriker>().StartRunning();
    }

    public void CallForStop()
    {
        _batsman.GetComponent<NonStriker>().StopRunning();
        _nonStriker.GetComponent<NonStriker>().StopRunning();
        _stopButton.gameObject.SetActive(false);
        _runButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// The runner who is out is the one heading to the end the other runner has not reached. If the
    /// non-striker object is already at the striker's end, the batsman object is run out.
    /// </summary>
    public void RunOut()
    {
        if (_nonStriker.GetComponent<NonStriker>()._isAtStrikerEnd)
        {
            _batsman.GetComponent<NonStriker>().RunOut();
        }
        else
        {
            _nonStriker.GetComponent<NonStriker>().RunOut();
        }
    }

    /// <summary>
    /// Tears the session down in order: the socket, the static instance, session state and the
    /// Photon room. It then loads the "Loading" scene.
    /// </summary>
    public void Finish()
    {
        Analytics.CustomEvent("backToLobby", new Dictionary<string, object> { { "backToLobby", "clicked" } });
        if (GameObject.FindWithTag("NetworkManager") && GameObject.FindWithTag("NetworkManager").GetComponent<SocketManager>().socket)
        {
            GameObject.FindWithTag("NetworkManager").GetComponent<SocketManager>().socket.Close();
        }
        GameManagerObject = null;
        SessionManager.ResetSession();

        if (PhotonNetwork.inRoom)
        {
            PhotonNetwork.LeaveRoom();
        }
        PhotonNetwork.LoadLevel("Loading");

    }

    /// <summary>
    /// Any running bat power boost is deactivated first, so a new level replaces it. Levels 1–3 add
    /// 0.01 per upgrade level of that booster to a base of 0.4, 0.5 or 0.6; for example, level 2
    /// with upgrade level 5 gives 0.55. Other levels leave the power unchanged.
    /// </summary>
    public void SetPower(int level)
    {
        if (!string.IsNullOrEmpty(_batPowerBoostActive))
        {
            DeactivateBooster(_batPowerBoostActive);
            _batPowerBoostActive = null;
        }

        if (level == 0)
            GameObject.Find("Bat").GetComponent<Bat>()._batPower = 0.35f;
        else if (level == 1)
        {
            int boosterLevel = SessionManager.PlayerInfo.boosterLevels[Convert.ToInt32("1")];
            GameObject.Find("Bat").GetComponent<Bat>()._batPower = 0.4f + (boosterLevel * 0.01f);
        }
        else if (level == 2)
        {
            int boosterLevel = SessionManager.PlayerInfo.boosterLevels[Convert.ToInt32("2")];
            GameObject.Find("Bat").GetComponent<Bat>()._batPower = 0.5f + (boosterLevel * 0.01f);
        }
        else if (level == 3)
        {
            int boosterLevel = SessionManager.PlayerInfo.boosterLevels[Convert.ToInt32("3")];
            GameObject.Find("Bat").GetComponent<Bat>()._batPower = 0.6f + (boosterLevel * 0.01f);
        }

    }

    /// <summary>
    /// _isEffectPlaying holds back the next delivery in Update until the chosen effect finishes.
    /// </summary>
    public void PlayEffect(string particleEffectName)
    {
        _isEffectPlaying = true;

        GameObject effect = null;

        switch (particleEffectName)
        {
            case "four":
                effect = _fourEffect;
                break;
            case "six":
                effect = _sixEffect;
                break;
            case "out":
                effect = _outEffect;
                break;
            case "powerPlay":
                effect = _powerplayEffect;
                break;
            case "won":
                effect = _winEffect;
                break;
            case "lost":
                effect = _lostEffect;
                break;
        }

        if (effect != null)
        {
            StartCoroutine(DelayForParticleEffect(effect));
        }
       
    }

    /// <summary>
    /// Polls the ParticleSystem on the effect's first child once per frame. When it stops, it
    /// clears the flag and hides the effect.
    /// </summary>
    private IEnumerator DelayForParticleEffect(GameObject particleEffectObject)
    {
        particleEffectObject.SetActive(true);
        ParticleSystem particleEffect = particleEffectObject.transform.GetChild(0).GetComponent<ParticleSystem>();
        while (particleEffect.isPlaying)
        {
            yield return null;
        }
        _isEffectPlaying = false;
        particleEffectObject.SetActive(false);
    }

    /// <summary>
    /// A missing key reads as 0, so the first call stores 1.
    /// </summary>
    public void IncrementRewardCounter()
    {
        int value = PlayerPrefs.GetInt("current_rewards_counter");
        PlayerPrefs.SetInt("current_rewards_counter", value+=1);
    }

    public void GiveUpConfirmation()
    {
        _popupMessage.GetComponent<UIController>().Show();
    }

    /// <summary>
    /// Against the AI, the match is closed out through the AI score manager before leaving; every
    /// mode then leaves through Finish.
    /// </summary>
    public void GiveUp()
    {
        if(_isPlayingWithAI)
        {
            _aiScoreManager.FinishMatchAbruptly();
            Finish();
        }
        else
        {
            Finish();
        }
    }

    public void ShareResult()
    {
        if (_isPlayingWithAI)
        {
            _aiScoreManager.ShareOnFB();
        }
        else if(_isChallengeMatch)
        {
            _challengeScoreManager.ShareOnFB();
        }
        else if(SessionManager._isFourPlayerTournament)
        {
            _fourPlayerTournamentScoreManager.ShareOnFB();
        }
        else
        {
            _scoreManager.ShareOnFB();
        }
    }
    #endregion

    /// <summary>
    /// Sets up the three booster buttons from the session's chosen boosters. Each id must match the
    /// name of a sprite in _boosterSprites, since First() throws InvalidOperationException when
    /// nothing matches.
    /// </summary>
    private void ConfigureBoosters()
    {
        if (SessionManager.PlayerInfo != null)
        {
            // Booster "4" (power play) sets its duration in deliveries from the player's upgrade
            // level for that booster.
            _numberOfBallsForPowerPlay = SessionManager.PlayerInfo.boosterLevels[Convert.ToInt32("4")];
        }

        if (!string.IsNullOrEmpty(SessionManager.ActiveBooster1))
        {
            _boosterButton1.sprite = _boosterSprites.Where(x => x.name.Equals(SessionManager.ActiveBooster1)).First();
        }
        else
        {
            _boosterButton1.GetComponent<Image>().enabled = false;
            _boosterButton1.transform.parent.GetComponent<Image>().enabled = false;
            _boosterButton1.transform.parent.GetComponent<Button>().interactable = false;
        }

        if (!string.IsNullOrEmpty(SessionManager.ActiveBooster2))
        {
            _boosterButton2.sprite = _boosterSprites.Where(x => x.name.Equals(SessionManager.ActiveBooster2)).First();
        }
        else
        {
            _boosterButton2.GetComponent<Image>().enabled = false;
            _boosterButton2.transform.parent.GetComponent<Image>().enabled = false;
            _boosterButton2.transform.parent.GetComponent<Button>().interactable = false;
        }

        if (!string.IsNullOrEmpty(SessionManager.ActiveBooster3))
        {
            _boosterButton3.sprite = _boosterSprites.Where(x => x.name.Equals(SessionManager.ActiveBooster3)).First();
        }
        else
        {
            _boosterButton3.GetComponent<Image>().enabled = false;
            _boosterButton3.transform.parent.GetComponent<Image>().enabled = false;
            _boosterButton3.transform.parent.GetComponent<Button>().interactable = false;
        }


        // Booster "5" gives wicket immunity at once: it starts active with its button locked and
        // is never triggered by a tap.
        if (!string.IsNullOrEmpty(SessionManager.ActiveBooster1) && SessionManager.ActiveBooster1.Equals("5"))
        {
            _isBooster1Active = true;
            _boosterButton1.transform.parent.parent.GetComponent<Animator>().SetTrigger("isActivated");
            _boosterButton1.transform.parent.GetComponent<Button>().interactable = false;
            _wicketImmunity = true;
        }

        if (!string.IsNullOrEmpty(SessionManager.ActiveBooster2) && SessionManager.ActiveBooster2.Equals("5"))
        {
            _isBooster2Active = true;
            _boosterButton2.transform.parent.parent.GetComponent<Animator>().SetTrigger("isActivated");
            _boosterButton2.transform.parent.GetComponent<Button>().interactable = false;
            _wicketImmunity = true;
        }

        if (!string.IsNullOrEmpty(SessionManager.ActiveBooster3) && SessionManager.ActiveBooster3.Equals("5"))
        {
            _isBooster3Active = true;
            _boosterButton3.transform.parent.parent.GetComponent<Animator>().SetTrigger("isActivated");
            _boosterButton3.transform.parent.GetComponent<Button>().interactable = false;
            _wicketImmunity = true;
        }
    }

    /// <summary>
    /// Button handler for a booster slot. The sprite name picks the effect, and the parent's name
    /// ("Booster1", "Booster2" or any other for slot 3) picks which slot is flagged active.
    /// </summary>
    public void ActivateBooster(Image image)
    {
        // While a special shot is running, another special shot ("8"–"11") is ignored, but other
        // boosters can still be used.
        if (!_isSpecialShotActive || !(image.sprite.name.Equals("11") ||
            image.sprite.name.Equals("10") ||
            image.sprite.name.Equals("9") ||
            image.sprite.name.Equals("8")))
        {
            if (image.sprite.name.Equals("1"))
            {
                // SetPower must come before the id is stored, because SetPower clears
                // _batPowerBoostActive.
                SetPower(1);
                _batPowerBoostActive = "1";
                _boostedPowerBallCount = _numberOfBallsForBatPowerBoost;
                image.transform.parent.GetComponent<Button>().interactable = false;
            }
            else if (image.sprite.name.Equals("2"))
            {
                SetPower(2);
                _batPowerBoostActive = "2";
                _boostedPowerBallCount = _numberOfBallsForBatPowerBoost;
                image.transform.parent.GetComponent<Button>().interactable = false;
            }
            else if (image.sprite.name.Equals("3"))
            {
                SetPower(3);
                _batPowerBoostActive = "3";
                _boostedPowerBallCount = _numberOfBallsForBatPowerBoost;
                image.transform.parent.GetComponent<Button>().interactable = false;
            }
            else if (image.sprite.name.Equals("4"))
            {
                _isPowerPlayActive = true;
                _powerPlayBallCount = _numberOfBallsForPowerPlay;
                image.transform.parent.GetComponent<Button>().interactable = false;
            }
            else if (image.sprite.name.Equals("8"))
            {
                _isSpecialShotActive = true;
                _specialShotActive = "8";
                ActivateSpecialShot("hcptr");
                image.transform.parent.GetComponent<Button>().interactable = false;
            }
            else if (image.sprite.name.Equals("9"))
            {
                _isSpecialShotActive = true;
                _specialShotActive = "9";
                ActivateSpecialShot("switchit");
                image.transform.parent.GetComponent<Button>().interactable = false;
            }
            else if (image.sprite.name.Equals("10"))
            {
                _isSpecialShotActive = true;
                _specialShotActive = "10";
                ActivateSpecialShot("rvswp");
                image.transform.parent.GetComponent<Button>().interactable = false;
            }
            else if (image.sprite.name.Equals("11"))
            {
                _isSpecialShotActive = true;
                _specialShotActive = "11";
                ActivateSpecialShot("dllscop");
                image.transform.parent.GetComponent<Button>().interactable = false;
            }

            if (image.transform.parent.name.Equals("Booster1"))
            {
                _isBooster1Active = true;
                image.transform.parent.parent.GetComponent<Animator>().SetTrigger("isActivated");
            }
            else if (image.transform.parent.name.Equals("Booster2"))
            {
                _isBooster2Active = true;
                image.transform.parent.parent.GetComponent<Animator>().SetTrigger("isActivated");
            }
            else
            {
                _isBooster3Active = true;
                image.transform.parent.parent.GetComponent<Animator>().SetTrigger("isActivated");
            }
        }

    }

    /// <summary>
    /// Sends NetworkManager a list of every booster used in the match, keyed "0", "1" and so on. A
    /// sponsor product goes first if any sponsor uses are left. For example, sponsor plus slots "4"
    /// and "8" gives {"0": sponsor id, "1": "4", "2": "8"}.
    /// </summary>
    public void DeductBoosters()
    {
        Dictionary<string, string> boosterDetails = new Dictionary<string, string>();
        int boosterCount = 0;
        if (SessionManager.SponsorUsability > 0)
        {
            boosterDetails[boosterCount.ToString()] = SessionManager.GetProducts().Where(x => x.Value.type.Equals("sponsor")).First().Value.id.ToString();
            boosterCount++;
        }

        if (!string.IsNullOrEmpty(SessionManager.ActiveBooster1))
        {
            boosterDetails[boosterCount.ToString()] = SessionManager.ActiveBooster1;
            boosterCount++;
        }

        if (!string.IsNullOrEmpty(SessionManager.ActiveBooster2))
        {
            boosterDetails[boosterCount.ToString()] = SessionManager.ActiveBooster2;
            boosterCount++;
        }

        if (!string.IsNullOrEmpty(SessionManager.ActiveBooster3))
        {
            boosterDetails[boosterCount.ToString()] = SessionManager.ActiveBooster3;
            boosterCount++;
        }
        GameObject.FindWithTag("NetworkManager").GetComponent<SocketManager>().DeductBooster(boosterDetails);
    }

    /// <summary>
    /// Fills the inventory screen with one entry per booster the player owns and stores the
    /// callback for ReadyForRematchContinue. The entry's object name is set to the booster id,
    /// which SelectBooster later compares.
    /// </summary>
    private void LoadInventory(InventoryScreenCallback inventoryCallback)
    {
        _inventoryCallback = inventoryCallback;
        _maxSelection = SessionManager._selectedGame._maxSelection;
        _selectionOutOf.text = "/" + _maxSelection + " " + LocalizationService.Instance.GetTextByKey("BOOSTER_SELECTED");
        
        foreach (var boosterId in SessionManager.PlayerInfo.boosters.Keys)
        {
            GameObject boosterObj = Instantiate(_inventoryBoosterPrefab);
            boosterObj.transform.SetParent(_inventoryContent);
            Booster booster = boosterObj.GetComponent<Booster>();
            boosterObj.GetComponent<RectTransform>().localScale = Vector3.one;
            booster.boosterUsability.text = SessionManager.PlayerInfo.boosters[boosterId].ToString();
            booster.boosterSprite.sprite = _boosterSprites.Where(x => x.name.Equals(boosterId.ToString())).First();
            boosterObj.name = boosterId.ToString();
            booster.buyButton.SetActive(false);

            // Boosters with no uses left show but cannot be picked.
            if (SessionManager.PlayerInfo.boosters[boosterId] == 0)
            {
                boosterObj.transform.GetChild(0).GetComponent<Button>().interactable = false;
            }
            else
            {
                boosterObj.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
                {
                    SelectBooster(booster);
                });
            }
        }

    }

    /// <summary>
    /// Toggles a booster by name and keeps the session slots packed from slot 1. Removing the
    /// slot-1 booster from {"1","4","8"} shifts the rest up to {"4","8",""}. A new pick goes into
    /// the slot numbered by the new count, so picks fill slots 1, 2, 3 in order.
    /// </summary>
    public void SelectBooster(Booster selectedBooster)
    {
        Booster[] allBoosters = _inventoryContent.GetComponentsInChildren<Booster>();
        foreach (Booster booster in allBoosters)
        {
            if (booster.name.Equals(selectedBooster.name))
            {
                if (booster.isSelected)
                {
                    // Deselect Booster
                    booster.isSelected = false;
                    if (booster.name.Equals(SessionManager.ActiveBooster1))
                    {
                        SessionManager.ActiveBooster1 = SessionManager.ActiveBooster2;
                        SessionManager.ActiveBooster2 = SessionManager.ActiveBooster3;
                    }else if (booster.name.Equals(SessionManager.ActiveBooster2))
                    {
                        SessionManager.ActiveBooster2 = SessionManager.ActiveBooster3;
                    }
                    SessionManager.ActiveBooster3 = string.Empty;
                    _selectedBoosters--;
                }
                else
                {
                    // Select Booster
                    if (_selectedBoosters < _maxSelection)
                    {
                        booster.isSelected = true;
                        _selectedBoosters++;
                        if (_selectedBoosters == 1)
                        {
                            SessionManager.ActiveBooster1 = booster.name;
                        }
                        else if (_selectedBoosters == 2)
                        {
                            SessionManager.ActiveBooster2 = booster.name;
                        }
                        else if (_selectedBoosters == 3)
                        {
                            SessionManager.ActiveBooster3 = booster.name;
                        }
                    }
                    else
                    {
                        MenuManager.Instance.PopUpMessage(LocalizationService.Instance.GetTextByKey("BOOSTERS_MAX_SELECTED"), false);
                    }
                }
            }
        }
        _selection.text = _selectedBoosters.ToString();
    }


    /// <summary>
    /// Arms a special shot for the next ball. The bat starts at 0.5 special power until the meter
    /// result changes it, and ActivateMeter is enabled.
    /// </summary>
    public void ActivateSpecialShot(string shotName)
    {
        _batsman.GetComponent<Batsman>().SetSpecialShot(_ball, shotName);
        _ball.GetComponent<Ball>().SetSpecialShot();
        _bowlingPositionMarkerScript.ChangeMarkerForSpecialShot(shotName);
        GameObject.Find("Bat").GetComponent<Bat>()._specialShotPower = 0.5f;
        isSpecialShotMeterActive = true;
    }

    /// <summary>
    /// Slows time to a tenth while the meter is shown; calls without an armed special shot do
    /// nothing.
    /// </summary>
    public void ActivateMeter()
    {
        if (isSpecialShotMeterActive)
        {
            Time.timeScale = 0.1f;
            _specialShotMeter.SetActive(true);
        }
    }

    /// <summary>
    /// A tap scores by the trigger's distance from the centre. |x| &lt; 60 gives 1, |x| &lt; 80
    /// gives 0.75 and |x| &lt; 100 gives 0.5; for example, x = 70 gives 0.75. Outside ±100, or with
    /// no tap, the 0.5 set at activation stays. Time then runs at 0.6 until the next delivery
    /// resets it.
    /// </summary>
    public void DeactivateMeter(bool isTriggered)
    {
        if (isTriggered)
        {
            if (_specialShotTrigger.anchoredPosition.x > -60 && _specialShotTrigger.anchoredPosition.x < 60)
            {
                GameObject.Find("Bat").GetComponent<Bat>()._specialShotPower = 1f;
                
            }
            else if(_specialShotTrigger.anchoredPosition.x > -80 && _specialShotTrigger.anchoredPosition.x < 80)
            {
                GameObject.Find("Bat").GetComponent<Bat>()._specialShotPower = 0.75f;

            }
            else if (_specialShotTrigger.anchoredPosition.x > -100 && _specialShotTrigger.anchoredPosition.x < 100)
            {
                GameObject.Find("Bat").GetComponent<Bat>()._specialShotPower = 0.5f;
            }
        }

        isSpecialShotMeterActive = false;
        _specialShotMeter.SetActive(false);
        Time.timeScale = 0.6f;
    }

    /// <summary>
    /// The id indexes _textures directly, so it must be in range.
    /// </summary>
    public void SetBattingTeamTexture(int id)
    {
        _battingTeamMaterial.mainTexture = _textures[id];
    }
    public void SetFieldingTeamTexture(int id)
    {
        _fieldingTeamMaterial.mainTexture = _textures[id];
    }
}
