/*
 * Represents one networked player, with one copy on every client. The copy the local client owns
 * fills its identity from the session or from PlayerPrefs. Remote copies receive that identity
 * through the UpdateOthersInfo RPC. Each Send method sends an RPC. The matching receiver on
 * non-owned copies forwards scores, game-over and rematch state to whichever score manager fits
 * the mode. Those managers are found by the GameController tag and then cached in private fields.
 */
using System.IO;
using UnityEngine;

namespace Assets.GameAssets.Scripts.BOs {
    public class Player : MonoBehaviour {
        public string _playerId;

        public string _playerName;
        public string _objectName;
        public Texture2D _playerImage;
        public int _level;
        public int _starLevel;
        public int _avatarId;
        public int _jerseyId;
        public Match matchInfo;
        public PlayerPerformance _performance;
        public bool _isGameOver;

        private PhotonView _photonView;
        private ScoreManager _scoreManager;
        private FourPlayerTournamentScoreManager _fourPlayerTournamentScoreManager;

        /// <summary>
        /// Keeps the object alive across scene loads and puts it under the "PlayerList" object.
        /// That object must exist, or reading .transform from the null Find result throws.
        /// </summary>
        private void Awake() {
            DontDestroyOnLoad(gameObject);
            transform.parent = GameObject.Find("PlayerList").transform;
            _photonView = GetComponent<PhotonView>();

            // Only the owning client sets identity here. Other clients keep defaults until
            // UpdateOthersInfo arrives.
            if (_photonView.isMine) {
                if (SessionManager.PlayerInfo != null) {
                    _playerName = SessionManager.PlayerInfo.name;
                    _playerId = SessionManager.PlayerInfo.id;
                    _avatarId = SessionManager.PlayerInfo.avatar_id;
                    _jerseyId = SessionManager.PlayerInfo.jersey_id;
                    _level = SessionManager.PlayerInfo.level;
                    _starLevel = SessionManager.PlayerInfo.star_level;
                }
                else {
                    // Guest fallback: the name comes from PlayerPrefs, defaulting to "Guest". The
                    // network view id stands in as the player id, with level and star level both
                    // 1.
                    _playerName = PlayerPrefs.GetString("playerName", "Guest");
                    _playerId = _photonView.viewID.ToString();
                    _avatarId = 0;
                    _jerseyId = 0;
                    _level = 1;
                    _starLevel = 1;
                }
                // The object name is the player name followed by the view id, so "Guest" with view
                // 1001 gives "Guest1001". The same text is sent as otherPlayer in score updates
                // and published here as the "id" custom property.
                gameObject.name = _playerName + _photonView.viewID;
                _objectName = gameObject.name;
                ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable() {
                    {"id", gameObject.name}
                };
                PhotonNetwork.player.SetCustomProperties(properties);
            }
            // A fresh empty performance record is made on every copy, owned or not.
            _performance = new PlayerPerformance();
        }

        /// <summary>
        /// AllBufferedViaServer also delivers the RPC to the sender and stores it for players who
        /// join later. The sender's own copy ignores it because of the isMine check in UpdateScore.
        /// </summary>
        public void SendScoreUpdateToOthers(float currentOver, int currentTotalRuns, int wickets, int fours, int sixes) {
            _photonView.RPC("UpdateScore", PhotonTargets.AllBufferedViaServer, gameObject.name, currentOver, currentTotalRuns, wickets, fours, sixes);
        }
        
        [PunRPC]
        public void UpdateScore(string otherPlayer, float currentOver, int currentTotalRuns, int wickets, int fours, int sixes) {
            // Only remote copies forward scores, so the owner's own update is never counted as an
            // opponent's.
            if (!_photonView.isMine) {
                // In four-player mode the sender's object name goes along so the manager can tell
                // opponents apart. The two-player manager gets the numbers alone.
                if (SessionManager._isFourPlayerTournament) {
                    // The manager is found once and then cached. An object tagged GameController
                    // with this component must exist when the first update arrives.
                    if (!_fourPlayerTournamentScoreManager) {
                        _fourPlayerTournamentScoreManager = GameObject.FindWithTag("GameController").GetComponent<FourPlayerTournamentScoreManager>();
                    }
                    _fourPlayerTournamentScoreManager.UpdateOthersScore(otherPlayer, currentOver, currentTotalRuns, wickets, fours, sixes);
                }
                else {
                    if (!_scoreManager) {
                        _scoreManager = GameObject.FindWithTag("GameController").GetComponent<ScoreManager>();
                    }
                    _scoreManager.UpdateOthersScore(currentOver, currentTotalRuns, wickets, fours, sixes);
                }
            }
        }

        public void SendGameOverInfoToOthers() {
            // The local flag is set directly, because the RPC does nothing on the owner's copy.
            _isGameOver = true;
            _photonView.RPC("SetGameOver", PhotonTargets.AllBufferedViaServer);
        }

        [PunRPC]
        public void SetGameOver() {
            // The manager is looked up here too, as a game-over can arrive before any score update.
            if (!_photonView.isMine) {
                // The remote copy records game-over before the manager is told, so the manager
                // already sees _isGameOver true on the Player passed to it.
                _isGameOver = true;
                if (SessionManager._isFourPlayerTournament) {
                    if (!_fourPlayerTournamentScoreManager) {
                        _fourPlayerTournamentScoreManager = GameObject.FindWithTag("GameController").GetComponent<FourPlayerTournamentScoreManager>();
                    }
                    _fourPlayerTournamentScoreManager.UpdateOthersGameOver(this);
                }
                else {
                    if (!_scoreManager) {
                        _scoreManager = GameObject.FindWithTag("GameController").GetComponent<ScoreManager>();
                    }
                    _scoreManager.UpdateOthersGameOver(this);
                }
            }
        }

        public void SendProfileInfoToOthers() {
            byte[] data = null;
            // The picture is read only when a Photon player name is set. The file is the
            // PlayerPrefs "filename" value plus ".png" under persistentDataPath.
            if (!string.IsNullOrEmpty(PhotonNetwork.playerName)) {
                try {
                    string filePath = Path.Combine(Application.persistentDataPath,
                        PlayerPrefs.GetString("filename") + ".png");
                    data = File.ReadAllBytes(filePath);
                    if (data != null && data.Length > 0) {
                        // The 1024 by 1024 size is only a start, because LoadImage resizes the
                        // texture to the decoded image. Only FileNotFoundException is caught, so
                        // other IO errors propagate.
                        Texture2D tex = new Texture2D(1024, 1024);
                        tex.LoadImage(data);
                        _playerImage = tex;
                    }
                }
                catch (FileNotFoundException e) {
                    Debug.Log("File not found" + e);
                }
            }
            // data is null when the file was skipped or missing, and the RPC is still sent.
            // OthersBuffered does not run on this client and is kept for later joiners.
            _photonView.RPC("UpdateOthersInfo", PhotonTargets.OthersBuffered, _avatarId, _jerseyId, data, _playerName, _playerId, _level, _starLevel);
        }

        [PunRPC]
        public void UpdateOthersInfo(int avatarId, int jerseyId, byte[] profilePic, string playerName, string playerId, int level, int starLevel) {
            // Overwrites the remote copy's identity with the owner's values. The object name is
            // rebuilt with the shared view id, so it matches the name the owner gave itself.
            _playerId = playerId;
            _avatarId = avatarId;
            _jerseyId = jerseyId;
            _level = level;
            _starLevel = starLevel;
            _playerName = playerName;
            gameObject.name = _playerName + _photonView.viewID;
            _objectName = gameObject.name;
            // With no picture, _playerImage is left as it was and LoadingManager receives a null
            // texture.
            Texture2D profilePicTexture = null;
            if (profilePic != null && profilePic.Length > 0) {
                profilePicTexture = new Texture2D(1024, 1024);
                profilePicTexture.LoadImage(profilePic);
                _playerImage = profilePicTexture;
            }
            // Needs an object named "Canvas" carrying a LoadingManager.
            GameObject.Find("Canvas").GetComponent<LoadingManager>().SetOpponentProfileDetails(playerName, avatarId, profilePicTexture, level, starLevel);
        }

        public void SendReadyForRematch() {
            _photonView.RPC("SetReadyForRematch", PhotonTargets.OthersBuffered);
        }

        [PunRPC]
        public void SetReadyForRematch() {
            // Relies on _scoreManager having already been cached by an earlier UpdateScore or
            // SetGameOver in two-player mode, because it is not looked up here.
            _scoreManager.UpdateOthersReadyForRematch();
        }
    }
}
