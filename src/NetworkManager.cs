/*
 * Coordinates the Photon connection, room-based match starts and one shared pop-up for
 * disconnects, server messages and updates, and it survives scene loads. Update waits for the
 * socket server before connecting to Photon. Once a room fills, the master client hides the room
 * and picks a start path through InitCreateMatch. StartMatchCall then routes by the SessionManager
 * flags: AI and challenge games load a scene locally after a delay, while room matches go through
 * a buffered StartMatch RPC on every client. The stadium id set along the way is read by
 * SceneLoader when the match scene opens, and the fatal paths end in OnServerDisconnected, which
 * returns to the Loading scene.
 */
using ExitGames.Client.Photon;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NetworkManager : MonoBehaviour
{
    private const string VERSION = "v1.0";
    public GameObject _popUp;
    public Text _popUpMessage;
    public GameObject _popUpOkButton;
    public GameObject _popUpUpdateButton;
    public string _gameLink;
    public GameObject _playerPrefab;
    [HideInInspector]
    public GameObject _player;
    [HideInInspector]
    public GameObject _playerList;

    /// <summary>
    /// Set once per room so that the full-room check in Update and ForceStartFourPlayerMatch start
    /// a match only once; OnJoinedRoom clears it.
    /// </summary>
    private bool _isGameStarted;
    /// <summary>
    /// True while Photon is known to be connected; Update uses it to catch the change from
    /// connected to disconnected once.
    /// </summary>
    private bool _connectionEstablished;

    public bool _isAdvertisementBeingShown;
    public bool _isFBScreenEnabled;
    /// <summary>
    /// Time the app last lost focus; OnApplicationFocus measures time away from it and advances the
    /// menu server clock by that amount.
    /// </summary>
    DateTime pauseTime;
    public ChallengeMatch _acceptedChallengeMatchDetails;
    /// <summary>
    /// Seconds the app may stay in the background on mobile before regaining focus forces a return
    /// to the Loading scene.
    /// </summary>
    public float PAUSE_INTERVAL = 15.0f;
    /// <summary>
    /// Size of one level group in SetLevelGroup; it must be positive for the loop there to end when
    /// the level is positive.
    /// </summary>
    public int _levelCheckValue = 5;
    /// <summary>
    /// Starts true, so the background timeout in OnApplicationFocus is skipped until something sets
    /// it false.
    /// </summary>
    public bool _isInAppPurchaseBeingDone = true;

    /// <summary>
    /// Read by SceneLoader to choose the stadium prefab; filled from the room property "id", or
    /// from the "General" stadium for challenges.
    /// </summary>
    public string _stadiumId { get; set; }

    public string _aiMatchId { get; private set; }
    public PlayerInfo _aiPlayer { get; private set; }
    public PlayerInfo _challengedPlayer { get; private set; }
    public PlayerInfo _challengingPlayer { get; private set; }
    public string _challengeMatchId { get; private set; }

    public delegate void AIStartGameCallback(PlayerInfo aiPlayerInfo);

    public void Awake()
    {
        DontDestroyOnLoad(this.gameObject);

        // Settings are applied only while the peer is freshly created, before any connection
        // attempt.
        if (PhotonNetwork.connectionStateDetailed == ClientState.PeerCreated)
        {
            PhotonNetwork.autoJoinLobby = false;

            PhotonNetwork.automaticallySyncScene = false;

            // Ten-second disconnect timeout, given in milliseconds.
            PhotonNetwork.networkingPeer.DisconnectTimeout = 10000;
            PhotonNetwork.networkingPeer.SentCountAllowance = 12;
        }
    }

    void Update()
    {
        //Handle server connect/disconnect
        if(!_connectionEstablished && SocketManager.IsConnectedToServer && !PhotonNetwork.connected && !PhotonNetwork.connecting)
        {
            _connectionEstablished = false;
            PhotonNetwork.ConnectUsingSettings(VERSION);
        }
        if(PhotonNetwork.connected && !_connectionEstablished)
        {
            Debug.Log("Connected");
            _connectionEstablished = true;
        }
        // A drop after a confirmed connection is reported once as an in-game disconnect.
        if(_connectionEstablished && !PhotonNetwork.connected)
        {
            Debug.Log("Photon Disconnected " + _connectionEstablished + " " + PhotonNetwork.connected);
            _connectionEstablished = false;
            ServerDisconnected(true);
        }

        // Only the master client starts the match, and only once the room reaches its player
        // limit.
        if (PhotonNetwork.isMasterClient && PhotonNetwork.room.PlayerCount == PhotonNetwork.room.MaxPlayers)
        {
            if (!_isGameStarted)
            {
                PhotonNetwork.room.IsVisible = false; //Close Match/Room for new matches
                InitCreateMatch();
                _isGameStarted = true;
            }
        }
    }

    public void ForceStartFourPlayerMatch()
    {
        // Starts without a full room as long as two or more players are present.
        if (PhotonNetwork.isMasterClient && PhotonNetwork.room.PlayerCount >= 2 && !_isGameStarted)
        {
                PhotonNetwork.room.IsVisible = false; //Close Match/Room for new matches
                InitCreateMatch();
                _isGameStarted = true;
        }
    }

    private void InitCreateMatch()
    {
        // A player with a non-empty nickname marks the room as a real multiplayer match; with
        // none, StartMatchCall(null) follows whichever AI or challenge flag is already set.
        bool isRealPlayer = false;

        foreach (PhotonPlayer player in PhotonNetwork.playerList)
        {
            if (!string.IsNullOrEmpty(player.NickName))
            {
                isRealPlayer = true;
                break;
            }
        }

        if (isRealPlayer)
        {
            SessionManager._isAIGame = false;
            gameObject.GetComponent<SocketManager>().CreateMatch();
        }
        else
        {
            StartMatchCall(null);
        }
    }

    public void SetLevelGroup(int level)
    {
        int x;
        // Finds the smallest x with level <= _levelCheckValue * x and keeps the multiple below it:
        // with 5, level 12 stops at x = 3 giving 10, level 5 stops at x = 1 giving 0, and any
        // level of 0 or less gives 0.
        for (x = 1; level > _levelCheckValue * x; x++)
        {
        }
        GetComponent<MatchMaking>().levelGroup = _levelCheckValue * (x - 1);
    }

    void OnJoinedLobby()
    {
        Debug.Log(PhotonNetwork.lobby);
    }

    void OnJoinedRoom()
    {
        _isGameStarted = false;

        Debug.Log(PhotonNetwork.lobby);

        //Initialize Player List GameObject
        if(!_playerList)
        {
            _playerList = Instantiate(new GameObject());
            DontDestroyOnLoad(_playerList);
            _playerList.name = "PlayerList";
        }

        _player = PhotonNetwork.Instantiate(_playerPrefab.name, Vector3.zero, Quaternion.identity, 0);
        _player.GetComponent<Assets.GameAssets.Scripts.BOs.Player>().SendProfileInfoToOthers();
    }

    void OnLeftRoom()
    {
        Debug.Log("Disconnect from room " + PhotonNetwork.countOfRooms);
    }
    
    public void StartMatchCall(string matchId)
    {
        MenuManager.Instance = null;
        if (SessionManager._isAIGame)
        {
            Debug.Log("Match Created and Player instantiated");
            _aiMatchId = matchId;
            StartCoroutine(AIMatchStartDelay(5));
        }
        else if (SessionManager._isChallengeMatch)
        {
            Debug.Log("Challenge Match Created and Player instantiated");
            _challengeMatchId = matchId;
            StartCoroutine(ChallengeMatchStartDelay(3));
        }
        else
        {
            // Room matches reach every client through a buffered RPC, so each of them, including
            // any that join later, runs StartMatch with the same id.
            GetComponent<PhotonView>().RPC("StartMatch", PhotonTargets.AllBuffered, matchId);
        }
    }

    private IEnumerator AIMatchStartDelay(int secs)
    {
        yield return new WaitForSeconds(secs); //Delay loading to ensure all assets are loaded on remote client
        SceneManager.LoadScene("Game");
    }

    private IEnumerator ChallengeMatchStartDelay(int secs)
    {
        yield return new WaitForSeconds(secs); //Delay loading to ensure all assets are loaded on remote client
        SceneManager.LoadScene("ChallengeGame");
    }

    [PunRPC]
    private void StartMatch(string matchId)
    {
        // Depends on _player having been created in OnJoinedRoom on this client.
        Match match = new Match();
        match.match_id = matchId;
        this._player.GetComponent<Assets.GameAssets.Scripts.BOs.Player>().matchInfo = match;
        if (SessionManager._isFourPlayerTournament)
        {
            // Both branches read the stadium id from the room's custom properties before the
            // delayed load.
            _stadiumId = PhotonNetwork.room.CustomProperties["id"].ToString();
            StartCoroutine(FourPlayerMultiplayerMatchStartDelay()); //Delay loading to ensure all assets are loaded on remote client
        }
        else
        {
            _stadiumId = PhotonNetwork.room.CustomProperties["id"].ToString();
            StartCoroutine(MultiplayerMatchStartDelay()); //Delay loading to ensure all assets are loaded on remote client
        }
    }

    private IEnumerator FourPlayerMultiplayerMatchStartDelay()
    {
        yield return new WaitForSeconds(5);
        // Scene sync stays off, so each client loads the scene itself when its own RPC arrives.
        PhotonNetwork.automaticallySyncScene = false;
        PhotonNetwork.LoadLevel("Tournament");
    }

    private IEnumerator MultiplayerMatchStartDelay()
    {
        yield return new WaitForSeconds(5);
        PhotonNetwork.automaticallySyncScene = false;
        PhotonNetwork.LoadLevel("Game");
    }

    void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        Debug.Log("Disconnected Player");
        // If it is a multiplayer match and a player disconnects, we need to declare the other player as the winner
        if (GameManager.GameManagerObject)
        {
            if(SessionManager._isFourPlayerTournament)
            {
                GameManager.GameManagerObject.GetComponent<FourPlayerTournamentScoreManager>().SetPlayerDisconnected(player);
            }
            else
            {
                GameManager.GameManagerObject.GetComponent<ScoreManager>().SetPlayerDisconnected(player);
            }
        }
        else
        {
            // Before the match scene has a GameManager, the loss of the opponent is passed to the
            // LoadingManager, if a tagged one exists.
            GameObject loadingManager = GameObject.FindGameObjectWithTag("LoadingManager");
            if (loadingManager)
            {
                loadingManager.GetComponent<LoadingManager>().OpponentDisconnected();
            }
        }
    }

    public void StartAIMatch(AIStartGameCallback aiStartGameCallback)
    {
        SessionManager._isAIGame = true;
        // Without a player profile the AI is fetched for level 1, and the match starts locally
        // with no server match id.
        int level = SessionManager.PlayerInfo == null ? 1 : SessionManager.PlayerInfo.level;
        gameObject.GetComponent<SocketManager>().FetchAIPlayer(level,(PlayerInfo aiPlayerInfo) => {

            Debug.Log(PhotonNetwork.lobby);
            if (SessionManager.PlayerInfo != null)
            {
                gameObject.GetComponent<SocketManager>().CreateMatch();
            }
            else
            {
                StartMatchCall(null);
            }

            //Generate Random Star Level to AI Player
            aiPlayerInfo.star_level = UnityEngine.Random.Range(1, 11);

            this._aiPlayer = aiPlayerInfo;
            aiStartGameCallback(aiPlayerInfo);
        });        
    }

    public void StartChallengeMatch(PlayerInfo friend)
    {
        SessionManager._isChallengeMatch = true;
        this._stadiumId = SessionManager.GetStadiumInfo("General").id;
        this._challengedPlayer = friend;
        // No server match is created for an outgoing challenge; the challenge scene loads after
        // three seconds.
        StartCoroutine(ChallengeMatchStartDelay(3));
    }

    public void AcceptChallengeMatch(string challengeMatchID, string challengerName)
    {
        gameObject.GetComponent<SocketManager>().GetChallengeMatchDetails(challengeMatchID,challengeMatch=>
        {
            SessionManager._isChallengeMatch = true;
            this._stadiumId = SessionManager.GetStadiumInfo("General").id;
            this._acceptedChallengeMatchDetails = challengeMatch;
            // The challenger name comes from the caller and overwrites the name in the fetched
            // details.
            _acceptedChallengeMatchDetails.challenger_name = challengerName;
            StartCoroutine(ChallengeMatchStartDelay(3));
        });
    }

    public void StartRematch()
    {
        // Reruns the same start check against the players currently in the room.
        InitCreateMatch();
    }

    public void StartAIRematch()
    {
        // Reuses the AI player from the last StartAIMatch instead of fetching a new one.
        if (SessionManager.PlayerInfo != null)
        {
            gameObject.GetComponent<SocketManager>().CreateMatch();
        }
        else
        {
            StartMatchCall(null);
        }
    }

    void OnApplicationFocus(bool hasFocus)
    {
        if (!hasFocus)
        {
            // Stops the menu server clock while away; it is restarted with the elapsed time added
            // when focus returns.
            pauseTime = DateTime.Now;

            if (MenuManager.Instance != null && MenuManager.Instance._serverClockCoroutine != null)
            {
                StopCoroutine(MenuManager.Instance._serverClockCoroutine);
            }
        }
        // The timeout applies only on mobile while connected, and only when no login, ad, Facebook
        // screen or purchase is in progress.
        if(PhotonNetwork.connected && Application.isMobilePlatform && !FBManager._isLoggingIn && !_isAdvertisementBeingShown && !_isFBScreenEnabled && !_isInAppPurchaseBeingDone)
        {
            if (hasFocus)
            {
                TimeSpan diff = DateTime.Now.Subtract(pauseTime);
                // With the default 15 seconds, returning after 20 seconds away resets the session
                // and skips the clock restart below.
                if (diff.TotalSeconds > PAUSE_INTERVAL)
                {
                    OnServerDisconnected();
                    return;
                }
            }
        }

        if(hasFocus && MenuManager.Instance != null && MenuManager.Instance._serverClockCoroutine != null)
        {
            // Advances the stored server time by the time spent away, so 40 seconds in the
            // background moves it 40 seconds on.
            MenuManager.Instance.StartServerClock(MenuManager.Instance._serverDateTime.AddSeconds(DateTime.Now.Subtract(pauseTime).TotalSeconds));
        }

        if(hasFocus && _isAdvertisementBeingShown && MenuManager.Instance != null) //On App focus if Ad is being shown, Handle old callback 
        {
            MenuManager.Instance.HandleShowAdResult("Finished");
        }
    }

    public void ServerDisconnected(bool isInGame)
    {
        Debug.Log("Disconnected message received " + PhotonNetwork.connected + " " + gameObject.GetComponent<SocketManager>().socket.socket.IsConnected);
        // A pop-up already on screen is left alone, and nothing happens if both Photon and the
        // socket are connected again.
        if (!_popUp.activeSelf)
        {
            if (!(PhotonNetwork.connected && gameObject.GetComponent<SocketManager>().socket.socket.IsConnected))
            {
                SessionManager.ResetSession();
                MenuManager.Instance = null; //Reset Menu Manager so That All Menus Are Loaded freshly
                if (isInGame)
                {
                    _popUpMessage.text = LocalizationService.Instance.GetTextByKey("DISCONNECT");
                }
                else
                {
                    // The localized text holds literal backslash-n pairs, which are turned into
                    // real line breaks.
                    _popUpMessage.text = LocalizationService.Instance.GetTextByKey("DISCONNECT_NO_INTERNET").Replace("\\n", Environment.NewLine);
                }
                // Listeners are cleared first because every pop-up method rewires the same OK
                // button.
                _popUpOkButton.GetComponent<Button>().onClick.RemoveAllListeners();
                _popUpOkButton.GetComponent<Button>().onClick.AddListener(() => { OnServerDisconnected(); });
                _popUpOkButton.SetActive(true);
                _popUpUpdateButton.SetActive(false);
                _popUp.SetActive(true);
                // Nearly freezes gameplay behind the pop-up; OnServerDisconnected restores normal
                // speed.
                Time.timeScale = 0.01f;
            }
        }
    }

    public void OnServerDisconnected()
    {
        Time.timeScale = 1;
        _popUp.SetActive(false);
        // Closes the socket on the tagged NetworkManager object, then clears the game and session
        // state before the Loading scene starts over.
        GameObject.FindWithTag("NetworkManager").GetComponent<SocketManager>().socket.Close();
        GameManager.GameManagerObject = null; //Reset GameManager
        SessionManager.ResetSession();
        SceneManager.LoadScene("Loading");
    }

    internal void WrongServerVersion()
    {
        _popUpMessage.text = LocalizationService.Instance.GetTextByKey("UPDATE_AVAILABLE").Replace("\\n", Environment.NewLine);
        // Only the update button is shown, and it opens _gameLink through UpdateGame.
        _popUpOkButton.SetActive(false);
        _popUpUpdateButton.SetActive(true);
        _popUp.SetActive(true);
    }

    public void UpdateGame()
    {
        Application.OpenURL(_gameLink);
    }

    internal void ServerMessage(string message, bool reload)
    {
        if(!reload) //If we don't have to reload the match then just dismiss pop-up and continue
        {
            _popUpOkButton.GetComponent<Button>().onClick.RemoveAllListeners();
            _popUpOkButton.GetComponent<Button>().onClick.AddListener(() => { _popUp.SetActive(false); });
        }
        else
        {
            _popUpOkButton.GetComponent<Button>().onClick.RemoveAllListeners();
            _popUpOkButton.GetComponent<Button>().onClick.AddListener(() => { OnServerDisconnected(); });
        }
        // Unlike the disconnect pop-ups, this one replaces any pop-up already showing and leaves
        // the time scale unchanged.
        _popUpMessage.text = message;
        _popUpOkButton.SetActive(true);
        _popUpUpdateButton.SetActive(false);
        _popUp.SetActive(true);
    }

    internal void OpponentLeftTheMatch()
    {
        // Same pop-up flow as ServerDisconnected, but without the connection check, and the
        // message is a fixed English string.
        if(!_popUp.activeSelf)
        {
            _popUpMessage.text = "Your opponent has left the game. Redirecting you back to the lobby";
            _popUpOkButton.GetComponent<Button>().onClick.RemoveAllListeners();
            _popUpOkButton.GetComponent<Button>().onClick.AddListener(() => { OnServerDisconnected(); });
            _popUpOkButton.SetActive(true);
            _popUpUpdateButton.SetActive(false);
            _popUp.SetActive(true);
            Time.timeScale = 0.01f;
        }
    }
}
