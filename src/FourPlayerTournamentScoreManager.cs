/*
 * Keeps the live scoreboard and the end-of-match results screen for a networked match, with one
 * score panel and one result panel per child of the PlayerList object, and the local player always
 * in slot 0. Start pairs each player with its panels, fills in names, levels and pictures, and
 * charges the entry cost. UpdateMyScore and UpdateOthersScore store each player's totals,
 * recompute the local player's lead through GetScoreDifference, and refresh the panels. ShowResult
 * sets _isGameOver, and from then on Update waits until no result panel shows its waiting marker.
 * It then submits the match once through SubmitMatchInfo and shows a win, draw or loss with the
 * prize.
 */
using Assets.GameAssets.Scripts.BOs;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;

public class FourPlayerTournamentScoreManager : MonoBehaviour
{

    public GameObject[] _playerScorePanels;
    public PlayerResult[] _playerResults;
    public Text _textCommentary;
    /// <summary>
    /// Runs taken from the local total once per UpdateMyScore call in which the reported wicket
    /// count is above the stored one, unless wicket immunity is active.
    /// </summary>
    public int WICKET_PENALTY = 5;
    GameObject _playerList;
    Player[] _players;
    /// <summary>
    /// Keyed by the GameObject name of each remote player under PlayerList; the local player is
    /// never added, so only remote names can be looked up here.
    /// </summary>
    public Dictionary<string, GameObject> _playerToScoreMap = new Dictionary<string, GameObject>();
    public Dictionary<string, PlayerResult> _playerToResultMap = new Dictionary<string, PlayerResult>();
    /// <summary>
    /// Created on the first SetPlayerDisconnected call, so it stays null until someone drops;
    /// Update and SubmitMatchInfo check for null before using it.
    /// </summary>
    List<Player> _disconnectedPlayers;
    List<Player> _disconnectedPlayersInWaiting;
    /// <summary>
    /// Set only by ShowResult; it switches UpdateOthersScore from the live panels to the result
    /// rows and enables the submission logic in Update.
    /// </summary>
    bool _isGameOver;
    /// <summary>
    /// Guards Update so that SubmitMatchInfo and the outcome display run only once.
    /// </summary>
    bool _isMatchInfoSubmitted;
    Match _matchInfo;
    SocketManager _socketManager;
    /// <summary>
    /// Margin of the top total over the second total, computed in SubmitMatchInfo; Update and
    /// ShareOnFB read it, so it is 0 until submission.
    /// </summary>
    int _winnerScore;

	void Awake () 
	{
        // Because the component disables itself for AI and challenge matches, Unity never calls
        // Start or Update in those modes, although Awake still locates the SocketManager.
        this.enabled = !SessionManager._isAIGame && !SessionManager._isChallengeMatch;
		_socketManager = GameObject.FindWithTag ("NetworkManager")
			.GetComponent<SocketManager> ();
	}
	
	void Start () {
        _playerList = GameObject.Find("PlayerList");
        // Panels at indexes at or above the player count are hidden, then both arrays are reduced
        // to the active ones. For example, 3 players and 4 panels hide panel 3 and leave arrays of
        // length 3.
        int playerCount = _playerList.transform.childCount;

		for (int index = playerCount; index < 
            _playerScorePanels.Length; index++)
        {
            _playerScorePanels[index].SetActive(false);
            _playerResults[index].transform.gameObject.SetActive(false);
            
        }
        _playerScorePanels = _playerScorePanels.Where(x => x.activeSelf).ToArray();
        _playerResults = _playerResults.Where(x => x.transform.gameObject.activeSelf).ToArray();
        _players = new Player[playerCount];

        // Slot 0 is reserved for the player whose PhotonView is local, and remote players fill
        // slots 1, 2 and so on in child order. The same index is used in _players,
        // _playerScorePanels and _playerResults.
        int playerCounter = 1;
        for (int index = 0; index < playerCount; index++)
        {
            Transform t = _playerList.transform.GetChild(index);
            if (t.GetComponent<PhotonView>().isMine)
            {
                _players[0] = t.GetComponent<Player>();
                // The local jersey becomes the batting team texture, while each remote jersey is
                // passed on as the fielding team texture.
                GameManager.GameManagerObject.SetBattingTeamTexture(_players[0]._jerseyId);
                _matchInfo = _players[0].matchInfo;
                _playerScorePanels[0].transform.GetChild(1).GetChild(1).GetComponent<Text>().text = 
                    (_players[0]._playerName);
                
                _playerResults[0]._playerName.text =  _players[0]._playerName;
                _playerResults[0]._playerLevel.text =  _players[0]._level.ToString();
                // Avatar id 0 means the player's own image is used, cropped to a 128 by 128 rect.
                // Any other id selects the first sprite in _avatars whose name is that id as text,
                // and if none matches the existing sprite stays.
                if (_players[0]._avatarId == 0)
                {
                    if (_players[0]._playerImage != null)
                    {
                        _playerScorePanels[0].transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite =
                            Sprite.Create(_players[0]._playerImage, new Rect(0, 0, 128, 128), new Vector2());
                        _playerResults[0]._playerPic.GetComponent<Image>().sprite = Sprite.Create(_players[0]._playerImage, new Rect(0, 0, 128, 128), new Vector2());
                    }
                }
                else
                {
                    Sprite[] matchedSprites = GameManager.GameManagerObject._avatars.Where(x => x.name.Equals(_players[0]._avatarId.ToString())).ToArray();
                    if (matchedSprites.Length > 0)
                    {
                        _playerScorePanels[0].transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = matchedSprites[0];
                        _playerResults[0]._playerPic.GetComponent<Image>().sprite = matchedSprites[0];
                    }
                }
            }
            else
            {
                // Only remote players are entered into the two lookup maps, under their GameObject
                // name.
                _players[playerCounter] = t.GetComponent<Player>();
                GameManager.GameManagerObject.SetFieldingTeamTexture(_players[playerCounter]._jerseyId);
                _playerToScoreMap.Add(t.name, _playerScorePanels[playerCounter]);
                _playerToResultMap.Add(t.name, _playerResults[playerCounter]);
                _playerScorePanels[playerCounter].transform.GetChild(1).GetChild(1).GetComponent<Text>().text = 
                    (_players[playerCounter]._playerName );
                _playerResults[playerCounter]._playerName.text =  _players[playerCounter]._playerName;
                _playerResults[playerCounter]._playerLevel.text =  _players[playerCounter]._level.ToString();
                if (_players[playerCounter]._avatarId == 0)
                {
                    if (_players[playerCounter]._playerImage != null)
                    {
                        _playerScorePanels[playerCounter].transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite =
                            Sprite.Create(_players[playerCounter]._playerImage, new Rect(0, 0, 128, 128), new Vector2());

                        _playerResults[playerCounter]._playerPic.GetComponent<Image>().sprite = Sprite.Create(_players[playerCounter]._playerImage, new Rect(0, 0, 128, 128), new Vector2());
                    }
                }
                else
                {
                    Sprite[] matchedSprites = GameManager.GameManagerObject._avatars.Where(x => x.name.Equals(_players[playerCounter]._avatarId.ToString())).ToArray();
                    if (matchedSprites.Length > 0)
                    {
                        _playerScorePanels[playerCounter].transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = matchedSprites[0];
                        _playerResults[playerCounter]._playerPic.GetComponent<Image>().sprite = matchedSprites[0];
                    }
                }
                playerCounter++;
            }

        }
		// The entry cost is charged only when more than one player is present. With a Photon
		// player name, coins for the stadium are deducted through the socket manager and boosters
		// are consumed; otherwise the entry fee comes off the locally stored zealCoins balance.
		if (playerCount > 1) {
			if(!string.IsNullOrEmpty(PhotonNetwork.playerName))
			{
				_socketManager.DeductZealCoins(_socketManager.GetComponent<NetworkManager> ()._stadiumId);
				GameManager.GameManagerObject.DeductBoosters();
			}
		else
			{
				PlayerPrefs.SetInt ("zealCoins", 
					PlayerPrefs.GetInt ("zealCoins") - SessionManager._selectedGame.EntryFees);
			}
		}
	}

    /// <summary>
    /// The runs argument is added to the running total, while over, balls, wickets, fours and sixes
    /// replace the stored values. Example: stored 20 runs and 1 wicket, then a call with runs 4 and
    /// wickets 2 gives 20 + 4 - 5 = 19. With immunity active it gives 24, and the immunity and
    /// booster "5" are used up.
    /// </summary>
    public void UpdateMyScore(int over, int balls, int runs, int wickets, int fours, int sixes)
    {
        int wicketPenalty = 0;
        if (_players[0]._performance.wickets < wickets)
        {
            wicketPenalty = WICKET_PENALTY;
            if (GameManager.GameManagerObject._wicketImmunity)
            {
                wicketPenalty = 0;
                GameManager.GameManagerObject._wicketImmunity = false;
                GameManager.GameManagerObject.DeactivateBooster("5");
            }
        }
        _players[0]._performance.wickets = wickets;
        _players[0]._performance.fours = fours;
        _players[0]._performance.sixes = sixes;
        _players[0]._performance.runs += (runs - wicketPenalty);
        // The running total is clamped so that penalties never push it below zero.
        _players[0]._performance.runs = _players[0]._performance.runs >= 0 ? _players[0]._performance.runs : 0;
        // Overs are stored as over plus balls divided by ten, so 3 overs and 4 balls become 3.4.
        // The result rows later split this value at the decimal separator to count balls left.
        _players[0]._performance.over = over + (float)balls / 10;
        _playerScorePanels[0].transform.GetChild(1).GetChild(2).GetComponent<Text>().text = _players[0]._performance.over.ToString();
        _playerScorePanels[0].transform.GetChild(1).GetChild(3).GetComponent<Text>().text = _players[0]._performance.runs + "/" + _players[0]._performance.wickets;
        // The lead must be recomputed before the label below is coloured, because it depends on
        // the new total.
        _players[0]._performance.score = this.GetScoreDifference();
        if(_players[0]._performance.score > 0)
        {
            // Commentary is triggered only when an over has just finished, that is when balls is 0
            // and over is above 0.
            if(over>0 && balls == 0)
            {
                GameManager.GameManagerObject.commentry.commandry_lead();
            }
            // Child 4 of the local panel shows the lead: cyan with a plus sign when ahead, red
            // when behind, and white when level.
            _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().color = Color.cyan;
            _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().text = "+" + (_players[0]._performance.score);
        }
        else if (_players[0]._performance.score < 0)
        {
            if (over > 0 && balls == 0)
            {
                GameManager.GameManagerObject.commentry.commandry_pickup();
            }
            _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().color = Color.red;
            _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().text = _players[0]._performance.score.ToString();
        }
        else
        {
            _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().color = Color.white;
            _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().text = _players[0]._performance.score.ToString();
        }
        // The totals sent already include any wicket penalty and the clamp.
        _players[0].SendScoreUpdateToOthers(_players[0]._performance.over, _players[0]._performance.runs, 
            _players[0]._performance.wickets, _players[0]._performance.fours, _players[0]._performance.sixes);
       
    }

	/// <summary>
	/// The dropped player is found by comparing its "id" custom property with _objectName. First
	/// throws when no player matches. The player is marked game over, so ShowResult gives it no
	/// waiting marker and Update keeps its marker hidden.
	/// </summary>
	internal void SetPlayerDisconnected (PhotonPlayer player)
	{
		if (_disconnectedPlayers == null) {
			_disconnectedPlayers = new List<Player> ();
		}
		Player playerDisconnected = _players.First
			(x => x._objectName.Equals (player.CustomProperties ["id"].ToString ()));
		playerDisconnected._isGameOver = true;
        foreach (Player player1 in _players)
        {
            Debug.Log(player1._playerName + " Status Game Over  : " + player1._isGameOver);
        }
		_disconnectedPlayers.Add (playerDisconnected);
	}

    /// <summary>
    /// otherPlayer is matched against transform names. The values are totals, so the runs of the
    /// last ball are worked out as the new total minus the stored one. That is why the commentary
    /// is built before the stored values are overwritten.
    /// </summary>
    public void UpdateOthersScore(string otherPlayer, float currentOver, int currentTotalRuns, int wickets, int fours, int sixes)
    {
		Player updatedPerformancePlayer = _players.Where
			(x => x.transform.name.Equals(otherPlayer)).First ();
       
        // A wicket takes priority over runs, and a difference of exactly 6 is reported as a six.
        // Example: stored 30 and new 36 with unchanged wickets gives "hit a sixer".
        if (wickets > updatedPerformancePlayer._performance.wickets)
        {
            _textCommentary.text = updatedPerformancePlayer._playerName + " lost a wicket";
        }
        else if(currentTotalRuns - updatedPerformancePlayer._performance.runs == 6)
        {
            _textCommentary.text = updatedPerformancePlayer._playerName + " hit a sixer ";
        }
        else
        {
            _textCommentary.text = updatedPerformancePlayer._playerName + " scored " + (currentTotalRuns - updatedPerformancePlayer._performance.runs) + " runs";
        }
        // ShowCommentary shows the commentary panel for three seconds.
        StartCoroutine(ShowCommentary());
		updatedPerformancePlayer._performance.runs = currentTotalRuns;
		updatedPerformancePlayer._performance.over = currentOver;
		updatedPerformancePlayer._performance.wickets = wickets;
        updatedPerformancePlayer._performance.fours = fours;
        updatedPerformancePlayer._performance.sixes = sixes;
        // The local lead is recomputed because another player's total changed, even though the
        // local score did not.
        _players[0]._performance.score = this.GetScoreDifference();
        if (!_isGameOver)
        {
            // While the match is live, the remote player's panel and the local lead label are
            // refreshed, and the colour is changed only when it differs.
            GameObject scoreObject = _playerToScoreMap[otherPlayer];
            scoreObject.transform.GetChild(1).GetChild(2).GetComponent<Text>().text = updatedPerformancePlayer._performance.over.ToString();
            scoreObject.transform.GetChild(1).GetChild(3).GetComponent<Text>().text = updatedPerformancePlayer._performance.runs + "/" + updatedPerformancePlayer._performance.wickets;

            if (_players[0]._performance.score > 0)
            {
                if (_playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().color != Color.cyan)
                {
                    _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().color = Color.cyan;
                }
                _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().text = "+" + (_players[0]._performance.score);
            }
            else if (_players[0]._performance.score < 0)
            {
                if (_playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().color != Color.red)
                {
                    _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().color = Color.red;
                }
                _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().text = _players[0]._performance.score.ToString();

            }
            else
            {
                if (_playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().color != Color.white)
                {
                    _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().color = Color.white;
                }
                _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().text = _players[0]._performance.score.ToString();
            }
        }
        else
        {
            // After the local game is over, the remote player's result row is filled instead, and
            // its waiting text counts the balls that player still has.
            PlayerResult otherPlayerResult = _playerToResultMap[otherPlayer];
            otherPlayerResult._playerRuns.text =  updatedPerformancePlayer._performance.runs.ToString();
            otherPlayerResult._playerWicketsLost.text = updatedPerformancePlayer._performance.wickets.ToString();
            otherPlayerResult._overs.text = updatedPerformancePlayer._performance.over.ToString();
            Transform waitingObject = otherPlayerResult.transform.Find ("WaitingForOpponent");
            // This relies on the overs text having been produced by float.ToString in the
            // over.balls form, with the locale's decimal separator.
            string[] oversTotal = otherPlayerResult._overs.text.Split(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0]);
            int ballsLeft = 0;
            if (oversTotal.Length > 1)
            {
                // Example: with 5 total overs and text "3.4" this gives 30 - (18 + 4) = 8 balls
                // left, and text "3" gives 30 - 18 = 12.
                ballsLeft = ((GameManager.GameManagerObject._totalOvers * 6)
                    - (Convert.ToInt32(oversTotal[0])*6+Convert.ToInt32(oversTotal[1])));
            }else{
                ballsLeft = ((GameManager.GameManagerObject._totalOvers * 6)
                    - (Convert.ToInt32(oversTotal[0])*6));
            }

			// Literal backslash-n sequences in the localized text are turned into real newlines
			// before the ball count is appended.
			waitingObject.GetComponent<Text> ().text =
				LocalizationService.Instance.GetTextByKey ("SUMMARY_WAITING").Replace (@"\n", System.Environment.NewLine) + ballsLeft;

        }
		
    }

    /// <summary>
    /// Hides the waiting marker of a remote player who has finished; when no marker is left
    /// visible, Update goes on to submit the match.
    /// </summary>
    public void UpdateOthersGameOver(Player player)
    {
        PlayerResult otherPlayerResult = _playerToResultMap[player.transform.name];
        if (otherPlayerResult.transform.Find("WaitingForOpponent").gameObject.activeSelf)
        {
            otherPlayerResult.transform.Find("WaitingForOpponent").gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Returns the local total minus the highest total. Example: runs 30, 40, 10 give 30 - 40 =
    /// -10, and runs 40, 40 give 0.
    /// </summary>
    int GetScoreDifference()
    {
        int maxRuns = 0;
        int maxScoreCount = 0;
        int[] playerRuns = _players.Select(x => x._performance.runs).ToArray();
        maxRuns = playerRuns.Max();
        maxScoreCount = playerRuns.Count(x => x == maxRuns);
        // A top total shared with another player (or a lone player) stays 0 against the shared
        // maximum.
        if (_players[0]._performance.runs == maxRuns && maxScoreCount == 1 && _players.GetLength(0) > 1)
        {
            // When the local player is the sole top scorer, the lead is measured against the next
            // distinct total instead. Example: runs 40, 30, 30, 10 give 40 - 30 = +10.
            maxRuns = playerRuns.OrderByDescending(x => x).Distinct().Skip(1).Max();
        }
        return _players[0]._performance.runs - maxRuns;
    }

    /// <summary>
    /// Shows the parent of the commentary text, then hides it after three seconds.
    /// </summary>
    IEnumerator ShowCommentary()
    {
        _textCommentary.transform.parent.gameObject.SetActive(true);
        yield return new WaitForSeconds(3f);
        _textCommentary.transform.parent.gameObject.SetActive(false);
    }
    /// <summary>
    /// Fills each result row from the player in the same slot, relying on Start having put matching
    /// indexes into both arrays. The local lead is written only when it is positive.
    /// </summary>
    public void ShowResult()
    {
        if (_playerResults.Length > 0)
        {
            _playerResults[0]._playerRuns.transform.parent.gameObject.SetActive(true);
            _playerResults[0]._playerWicketsLost.transform.parent.gameObject.SetActive(true);
            _playerResults[0]._overs.transform.parent.gameObject.SetActive(true);
            _playerResults[0]._playerRuns.text = _players[0]._performance.runs.ToString();
            _playerResults[0]._playerWicketsLost.text = _players[0]._performance.wickets.ToString();
            _playerResults[0]._overs.text = _players[0]._performance.over.ToString();
            if(_players[0]._performance.score >0)
            {
                _playerResults[0].GetComponent<PlayerResult>()._playerScore.text = "+" + _players[0]._performance.score;
            }
            
            for (int index = 1; index < _playerResults.Length; index++)
            {
                _playerResults[index]._playerRuns.transform.parent.gameObject.SetActive(true);
                _playerResults[index]._playerWicketsLost.transform.parent.gameObject.SetActive(true);
                _playerResults[index]._overs.transform.parent.gameObject.SetActive(true);
                _playerResults[index]._playerRuns.text = _players[index]._performance.runs.ToString();
                _playerResults[index]._playerWicketsLost.text = _players[index]._performance.wickets.ToString();
                _playerResults[index]._overs.text = _players[index]._performance.over.ToString();
            }
        }
        // After the result panel is shown, the game-over flag and the broadcast happen in that
        // order, so score updates that arrive later go to the result rows.
        GameManager.GameManagerObject._resultPanel.GetComponent<UIController>().Show();
        _isGameOver = true;
        _players[0].SendGameOverInfoToOthers();
        // Players already flagged as game over, such as those dropped through
        // SetPlayerDisconnected, get no waiting marker. Each remaining player gets the same
        // balls-left count as in UpdateOthersScore, read from the overs text written above.
        foreach (Player player in _players.Where(x => !x._isGameOver))
        {
            PlayerResult playerResult = _playerToResultMap[player._objectName];
            Transform waitingObject = playerResult.transform.Find("WaitingForOpponent");
            string[] oversTotal = playerResult._overs.text.Split(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0]);
            int ballsLeft = 0;
            if (oversTotal.Length > 1)
            {
                ballsLeft = ((GameManager.GameManagerObject._totalOvers * 6)
                            - (Convert.ToInt32(oversTotal[0]) * 6 + Convert.ToInt32(oversTotal[1])));
            }
            else {
                ballsLeft = ((GameManager.GameManagerObject._totalOvers * 6)
                    - (Convert.ToInt32(oversTotal[0]) * 6));
            }
			waitingObject.GetComponent<Text> ().text =
				LocalizationService.Instance.GetTextByKey ("SUMMARY_WAITING").Replace (@"\n", System.Environment.NewLine) + ballsLeft;
            waitingObject.gameObject.SetActive(true);
        }
       
    }

    /// <summary>
    /// Update calls this once all waiting markers are hidden. Every client computes _winnerScore,
    /// but only the master client with a match id sends the match record. In that record each
    /// player with the top total is listed as a winner, so a tie lists several.
    /// </summary>
    void SubmitMatchInfo()
    {
        int[] playerRuns = _players.Select(x => x._performance.runs).ToArray();
        string[] playerIds = _players.Select(x => x._playerId).ToArray();

        // The margin is the top score less the second highest, so a shared top score gives 0.
        // Example: 50, 35, 35, 20 give 50 - 35 = 15; 50, 50, 20 give 0.
        int secondMaxRuns = playerRuns.OrderByDescending(x => x).Distinct().ToArray().GetLength(0) <= 1 ? playerRuns.Max() : playerRuns.OrderByDescending(x => x).Skip(1).First();
        // A second total of zero or less counts as 0, so 25 and 0 give 25; a single player, or all
        // equal totals, gives 0.
        _winnerScore = playerRuns.Max() - (secondMaxRuns <= 0 ? 0 : secondMaxRuns);
        if (PhotonNetwork.isMasterClient && _matchInfo.match_id != null)
        {
            int stadiumId = Convert.ToInt32(_socketManager.GetComponent<NetworkManager>()._stadiumId);
            string[] winnerIds = _players.Where(x => x._performance.runs == playerRuns.Max()).Select(x => x._playerId).ToArray();
            _matchInfo.player_ids = playerIds;
            _matchInfo.winner_player_ids = winnerIds;
            _matchInfo.stadium_id = stadiumId;
			_matchInfo.winner_score = _winnerScore;
			_socketManager.SubmitMatchInformation(_matchInfo);

            // Dropped players are reported only when at least one of them is not a guest, meaning
            // a name containing GUEST in any case. Guests are then filtered out, and each
            // remaining score is that player's runs minus the local runs.
            if(_disconnectedPlayers != null && _disconnectedPlayers.Count > 0)
            {
                if(_disconnectedPlayers.Count(x=>x._playerName.ToUpper().Contains("GUEST")) < _disconnectedPlayers.Count)
                {
                    _disconnectedPlayers = _disconnectedPlayers.Where(x => !x._playerName.ToUpper().Contains("GUEST")).ToList();
                    if(_disconnectedPlayers.Count>0){
                        _disconnectedPlayers.ForEach(x => x._performance.player_id = x._playerId);
                        List<PlayerPerformance> disconnectedPlayerPerformance = _disconnectedPlayers.Select(x => x._performance).ToList<PlayerPerformance>();
                        disconnectedPlayerPerformance.ForEach(x =>
                        {
                            x.score = x.runs - _players[0]._performance.runs;
                            x.match_id = _matchInfo.match_id;
                            x.stadium_id = _matchInfo.stadium_id.ToString();

                        });
                        _socketManager.SubmitDisconnectedPlayerInformation(disconnectedPlayerPerformance);
                    }
                    
                }
            }
        }
        // Each client with a Photon player name submits its own performance, tagged with the
        // match, player and stadium ids.
        if(!string.IsNullOrEmpty(PhotonNetwork.playerName))
        {
            _players[0]._performance.match_id = _players[0].matchInfo.match_id;
            _players[0]._performance.player_id = _players[0]._playerId;
            _players[0]._performance.stadium_id = _socketManager.GetComponent<NetworkManager>()._stadiumId;
            _socketManager.SubmitPerformanceInformation(_players[0]._performance);
        }
    }

    /// <summary>
    /// Runs every frame once the game is over: it keeps the waiting markers of dropped players
    /// hidden, and when none are visible it submits once and shows the outcome.
    /// </summary>
    void Update()
    {
        if (_isGameOver)
        {
            if (_disconnectedPlayers != null && _disconnectedPlayers.Count > 0)
            {
                foreach(Player player in _disconnectedPlayers)
                {
                    if (_playerToResultMap[player._objectName].transform.Find("WaitingForOpponent").gameObject.activeSelf)
                    {
                        _playerToResultMap[player._objectName].transform.Find("WaitingForOpponent").gameObject.SetActive(false);
                    }
                }
            }
            if (!_isMatchInfoSubmitted)
            {
                // Submission waits until every remote result row has its waiting marker hidden.
                if (_playerToResultMap.Values.Count(x => x.transform.Find("WaitingForOpponent").gameObject.GetActive() == true) == 0)
                {
                    _isMatchInfoSubmitted = true;
                    this.SubmitMatchInfo();
                    // The stadium whose id matches the current stadium id supplies the prize;
                    // First throws if none matches.
                    Stadium stadium = SessionManager.GetStadiums().Values.Where(x => x.id.Equals(_socketManager.GetComponent<NetworkManager>()._stadiumId)).First();

                    // The local player wins when their lead equals the winner margin. A zero
                    // margin means the top score is shared, which is shown as a draw.
                    if (_winnerScore == _players[0]._performance.score)
                    {
                        GameManager.GameManagerObject._winnerImage.SetActive(true);
                        GameManager.GameManagerObject._winOrLoseText.text = 
							_winnerScore != 0 ? 
							(LocalizationService.Instance.GetTextByKey("SUMMARY_WON_MATCH_PREFIX") + " "
								+ _players[0]._performance.score + " "
								+ LocalizationService.Instance.GetTextByKey("SUMMARY_WON_MATCH_SUFIX")) :
							LocalizationService.Instance.GetTextByKey ("SUMMARY_MATCH_DRAW");
                        GameManager.GameManagerObject._winOrLoseText.gameObject.SetActive(true);
                        GameManager.GameManagerObject.IncrementRewardCounter();
                        // This branch also runs on a draw. Online sessions with a match id and
                        // player info show the prize and the share button, while offline play adds
                        // the prize to the locally stored zealCoins.
                        if (!string.IsNullOrEmpty(_matchInfo.match_id) && SessionManager.PlayerInfo != null)
                        {
                            _playerResults[0]._total.text = stadium.prize_amount.ToString();
                            GameManager.GameManagerObject._total.SetActive(true);
                            GameManager.GameManagerObject._shareToFacebook.SetActive(true);
                        }
                        else
                        {
							PlayerPrefs.SetInt ("zealCoins", PlayerPrefs.GetInt ("zealCoins") + stadium.prize_amount);
                            _playerResults[0]._total.text = stadium.prize_amount.ToString();
                            GameManager.GameManagerObject._total.SetActive(true);
                        }
                    }
                    else
                    {
                        // On a loss the prize shows 0, and the deficit is shown as the absolute
                        // value of the local lead.
                        _playerResults[0]._total.text = "0";
                        GameManager.GameManagerObject._total.SetActive(true);
                        GameManager.GameManagerObject.IncrementRewardCounter();
                        GameManager.GameManagerObject._winOrLoseText.text = 
							LocalizationService.Instance.GetTextByKey("SUMMARY_LOST_MATCH_PREFIX") 
									+ " " + Mathf.Abs(_players[0]._performance.score) + " "
									+ LocalizationService.Instance.GetTextByKey("SUMMARY_LOST_MATCH_SUFIX");
                        GameManager.GameManagerObject._winOrLoseText.gameObject.SetActive(true);
                        GameManager.GameManagerObject._winnerOpponentImage.SetActive(true);
                    }
                    // Every remote player who has the top total gets the prize amount in their
                    // result row, so in a tie more than one row shows it.
                    int maxRuns = _players.Select(x => x._performance.runs).ToArray().Max<int>();
                    for (int index = 1; index < _players.Length; index++)
                    {
                        if (maxRuns == _players[index]._performance.runs)
                        {
                            _playerToResultMap[_players[index].name]._total.text = stadium.prize_amount.ToString();
                        }
                    }
                    GameManager.GameManagerObject._finishButton.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Builds a share title and description from the local name, _winnerScore and the local totals.
    /// It is only meaningful after SubmitMatchInfo has set the margin, and it passes them to the
    /// FBManager on the socket manager object.
    /// </summary>
    public void ShareOnFB()
    {
        string title = _players[0]._playerName + " crushed the opponents in a Four player tournament with +" + _winnerScore;
        string description = _players[0]._playerName + " hit " + _players[0]._performance.runs + " runs in " + _players[0]._performance.over
            + " overs with " + _players[0]._performance.wickets + " wickets";
        _socketManager.GetComponent<FBManager>().Share(title, description);
    }
}
