/*
 * Keeps the live score and the end-of-match result for a two-player networked match between the
 * local player and one opponent. Start puts the local player at index 0 and the opponent at index
 * 1 of _players, sets names and pictures on the score panels and result cards, and charges the
 * entry fee. During play, UpdateMyScore and UpdateOthersScore keep both players' performance and
 * the run difference current. ShowResult switches to the result view and sets _isGameOver. Update
 * then waits until the opponent's waiting label is hidden, submits the match once and shows the
 * win, draw or loss rewards; the rematch methods reset both performances.
 */
using Assets.GameAssets.Scripts.BOs;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour
{
    /// <summary>
    /// Live score panels, index 0 for the local player and 1 for the opponent. Child 0 holds the
    /// picture under its first child; child 1 holds name, overs, runs/wickets and run difference at
    /// children 1 to 4.
    /// </summary>
    public GameObject[] _playerScorePanels;
    /// <summary>
    /// End-of-match cards in the same order as _players. Card 1 also owns the WaitingForOpponent
    /// label, whose visibility gates submission in Update.
    /// </summary>
    public PlayerResult[] _playerResults;
    public Text _textCommentary;
    /// <summary>
    /// Runs taken off the local total each time the wicket count rises, unless a wicket immunity is
    /// active; 5 unless changed in the inspector.
    /// </summary>
    public int WICKET_PENALTY = 5;

    private GameObject _playerList;
    private Player[] _players;
    /// <summary>
    /// Set by SetPlayerDisconnected. A non-null _disconnectedPlayerPerformance makes Update stop
    /// waiting for the opponent and makes the master client report the opponent's performance.
    /// </summary>
    private Player _disconnectedPlayer;
    private PlayerPerformance _disconnectedPlayerPerformance;
    private Player _disconnectedPlayerInWaiting;
    /// <summary>
    /// Set by ShowResult once the local innings ends. From then on, opponent updates go to the
    /// result card and Update starts checking for submission.
    /// </summary>
    private bool _isGameOver;
    /// <summary>
    /// Guards Update so the match is submitted and the rewards shown only once.
    /// </summary>
    private bool _isMatchInfoSubmitted;
    private Match _matchInfo;
    private SocketManager _socketManager;
    /// <summary>
    /// Absolute run difference, set by SubmitMatchInfo. Update compares it with the local score
    /// difference to tell a win or draw from a loss.
    /// </summary>
    private int _winnerScore; 

    private void Awake()
    {
        // Unity sends no Start or Update to a disabled component, so in these modes the players
        // are never set up and no result is submitted.
        enabled = !SessionManager._isAIGame && !SessionManager._isChallengeMatch && !GetComponent<GameManager>()._isPractice && !GetComponent<GameManager>()._isTutorialMatch;  // Disable score manager in singleplayer mode
        _socketManager = GameObject.FindWithTag("NetworkManager").GetComponent<SocketManager>();
    }

    void Start()
    {
        _playerList = GameObject.Find("PlayerList");
        // Fewer than two children means the opponent is already gone, so the NetworkManager's
        // opponent-left handling is called and setup stops before the array is built.
        int playersCount = _playerList.transform.childCount;
        if (playersCount < 2)
        {
            _socketManager.GetComponent<NetworkManager>().OpponentLeftTheMatch();
            return;
        }
        _players = new Player[playersCount];
        for (int i = 0; i < playersCount; i++)
        {
            var child = _playerList.transform.GetChild(i);
            // The child whose PhotonView belongs to this client goes to index 0 and any other
            // child goes to index 1; every other method relies on this order.
            if (child.GetComponent<PhotonView>().isMine)
            {
                _players[0] = child.GetComponent<Player>();
            }
            else
            {
                _players[1] = child.GetComponent<Player>();                
            }
        }

        // Unity's overloaded bool check, so a missing or destroyed player skips its panel setup.
        if (_players[0])
        {
            // The local player's jersey is applied to the batting team and the opponent's jersey
            // to the fielding team.
            GameManager.GameManagerObject.SetBattingTeamTexture(_players[0]._jerseyId);
            // Match data comes only from the local player, and SubmitMatchInfo later fills and
            // sends this object.
            _matchInfo = _players[0].matchInfo;
            _playerScorePanels[0].transform.GetChild(1).GetChild(1).GetComponent<Text>().text = _players[0]._playerName;
            _playerResults[0]._playerName.text = _players[0]._playerName;
            _playerResults[0]._playerLevel.text = _players[0]._level.ToString();

            // An avatar id of 0 means a downloaded picture is used; without one, the default image
            // stays.
            if (_players[0]._avatarId == 0)
            {
                if (_players[0]._playerImage != null)
                {
                    // The sprite covers the lower-left 128 by 128 pixels of the texture, with its
                    // pivot at that corner.
                    _playerScorePanels[0].transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite =
                        Sprite.Create(_players[0]._playerImage, new Rect(0, 0, 128, 128), new Vector2());
                    _playerResults[0]._playerPic.GetComponent<Image>().sprite = 
                        Sprite.Create(_players[0]._playerImage, new Rect(0, 0, 128, 128), new Vector2());
                }
                   
            }
            else
            {
                // Any other id picks the avatar sprite whose name is the id as text, so id 7
                // matches a sprite named "7". With no match, the picture is left unchanged.
                var avatar = GameManager.GameManagerObject._avatars.Where(x => x.name.Equals(_players[0]._avatarId.ToString())).ToArray();
                if (avatar.Length > 0)
                {
                    _playerScorePanels[0].transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = avatar[0];
                    _playerResults[0]._playerPic.GetComponent<Image>().sprite = avatar[0];
                }
                  
            }
        }

        if (_players[1])
        {
            GameManager.GameManagerObject.SetFieldingTeamTexture(_players[1]._jerseyId);
            _playerScorePanels[1].transform.GetChild(1).GetChild(1).GetComponent<Text>().text = _players[1]._playerName;
            _playerResults[1]._playerName.text = _players[1]._playerName;
            _playerResults[1]._playerLevel.text = _players[1]._level.ToString();

            // Same picture rules as for the local player.
            if (_players[1]._avatarId == 0)
            {
                if (_players[1]._playerImage != null)
                {
                    _playerScorePanels[1].transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite =
                        Sprite.Create(_players[1]._playerImage, new Rect(0, 0, 128, 128), new Vector2());
                    _playerResults[1]._playerPic.GetComponent<Image>().sprite =
                        Sprite.Create(_players[1]._playerImage, new Rect(0, 0, 128, 128), new Vector2());
                }
            }
            else
            {
                var avatar = GameManager.GameManagerObject._avatars.Where(x => x.name.Equals(_players[1]._avatarId.ToString())).ToArray();
                if (avatar.Length > 0)
                {
                    _playerScorePanels[1].transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = avatar[0];
                    _playerResults[1]._playerPic.GetComponent<Image>().sprite = avatar[0];
                }
            }
        }

        // Deduct entry fee
        if (playersCount > 1)
        {
            // A non-empty Photon player name marks a signed-in player, who is charged through the
            // server together with active boosters. Otherwise the fee is subtracted from the
            // locally stored coin count.
            if (!String.IsNullOrEmpty(PhotonNetwork.playerName))
            {
                _socketManager.DeductZealCoins(_socketManager.GetComponent<NetworkManager>()._stadiumId);

                GameManager.GameManagerObject.DeductBoosters();
            }
            else
            {
                PlayerPrefs.SetInt("zealCoins", PlayerPrefs.GetInt("zealCoins") - SessionManager._selectedGame.EntryFees);
            }
        }
    }

    /// <summary>
    /// Applies the local player's ball result. runs is added to the running total, while wickets,
    /// fours and sixes replace the stored counts, so callers pass totals for those and only the
    /// increment for runs.
    /// </summary>
    public void UpdateMyScore(int over, int balls, int runs, int wickets, int fours, int sixes)
    {
        var wicketPenalty = 0;
        // A rise in the wicket count costs WICKET_PENALTY runs. With 12 runs, wickets going from 1
        // to 2 and 3 runs on this call, the total becomes 12 + 3 - 5 = 10. An active wicket
        // immunity cancels one penalty and is used up.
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
        _players[0]._performance.runs += runs - wicketPenalty;
        // The total never drops below zero: 2 runs, no new runs and a penalty of 5 give -3, which
        // is stored as 0.
        _players[0]._performance.runs = _players[0]._performance.runs >= 0 ? _players[0]._performance.runs : 0;
        // Overs are kept as the over plus balls in tenths, so 3 overs and 4 balls become 3.4; the
        // balls-left calculations later parse this form back.
        _players[0]._performance.over = over + ((float)balls / 10);

        _playerScorePanels[0].transform.GetChild(1).GetChild(2).GetComponent<Text>().text = _players[0]._performance.over.ToString();
        _playerScorePanels[0].transform.GetChild(1).GetChild(3).GetComponent<Text>().text = _players[0]._performance.runs + "/" + _players[0]._performance.wickets;

        // The score field holds the local-minus-opponent run difference, not the player's own
        // runs.
        _players[0]._performance.score = GetScoreDifference();
        if (_players[0]._performance.score > 0)
        {
            // Commentary fires only when balls is 0 at the end of a completed over, and not after
            // the last over.
            if (over > 0 && balls == 0 && over != GameManager.GameManagerObject._totalOvers)
            {
                GameManager.GameManagerObject.commentry.commandry_lead();
            }
            // Difference label: cyan with a plus sign when leading, red when behind, white when
            // level.
            _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().color = Color.cyan;
            _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().text = "+" + _players[0]._performance.score.ToString();
        }
        else if (_players[0]._performance.score < 0)
        {
            if (over > 0 && balls == 0 && over != GameManager.GameManagerObject._totalOvers)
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

        // Sends the stored totals after the penalty and clamping, so the opponent sees the same
        // figures.
        _players[0].SendScoreUpdateToOthers(_players[0]._performance.over, _players[0]._performance.runs, _players[0]._performance.wickets, _players[0]._performance.fours, _players[0]._performance.sixes);
    }

    internal void SetPlayerDisconnected(PhotonPlayer player)
    {
        // Always treats the opponent at index 1 as the player who left, keeps a reference to its
        // performance and marks it finished.
        _disconnectedPlayer = _players[1];
        _disconnectedPlayerPerformance = _disconnectedPlayer._performance;
        _disconnectedPlayer._isGameOver = true;
    }

    /// <summary>
    /// Applies a score update received from the opponent. Unlike UpdateMyScore, every value here is
    /// a total, and currentOver already uses the over-point-balls form.
    /// </summary>
    public void UpdateOthersScore(float currentOver, int currentTotalRuns, int wickets, int fours, int sixes)
    {
        var others = _players[1];
        // The commentary compares against the previous totals, so it must run before they are
        // overwritten. A wicket takes precedence over runs; a gain of exactly 6, such as 20 to 26,
        // gets the six text; any other gain is named, including 0.
        if (wickets > others._performance.wickets)
        {
            _textCommentary.text = others._playerName + " " + MonoSingleton<LocalizationService>.Instance.GetTextByKey("COMMENTARY_WICKET");
        }
        else if ((currentTotalRuns - others._performance.runs) == 6)
        {
            _textCommentary.text = others._playerName + " " + MonoSingleton<LocalizationService>.Instance.GetTextByKey("COMMENTARY_SIXER");
        }
        else
        {
            _textCommentary.text = others._playerName + " " + MonoSingleton<LocalizationService>.Instance.GetTextByKey("COMMENTARY_RUNS_PREFIX") + " " + (currentTotalRuns - others._performance.runs) + " " + MonoSingleton<LocalizationService>.Instance.GetTextByKey("COMMENTARY_RUNS_SUFIX");
        }
        StartCoroutine(ShowCommentary());

        others._performance.runs = currentTotalRuns;
        others._performance.over = currentOver;
        others._performance.wickets = wickets;
        others._performance.fours = fours;
        others._performance.sixes = sixes;

        // The difference is recomputed on the local side so both panels agree.
        _players[0]._performance.score = GetScoreDifference();

        // During the local innings, the opponent's live panel and the local difference label are
        // updated, and colours are set only when they change.
        if (!_isGameOver)
        {
            var playerScorePanel = _playerScorePanels[1];
            playerScorePanel.transform.GetChild(1).GetChild(2).GetComponent<Text>().text = others._performance.over.ToString();
            playerScorePanel.transform.GetChild(1).GetChild(3).GetComponent<Text>().text = others._performance.runs + "/" + others._performance.wickets;

            if (_players[0]._performance.score > 0)
            {
                if (_playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().color != Color.cyan)
                    _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().color = Color.cyan;
                _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().text = "+" + _players[0]._performance.score.ToString();
            }
            else if (_players[0]._performance.score < 0)
            {
                if (_playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().color != Color.red)
                    _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().color = Color.red;
                _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().text = _players[0]._performance.score.ToString();
            }
            else
            {
                if (_playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().color != Color.white)
                    _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().color = Color.white;
                _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().text = _players[0]._performance.score.ToString();
            }
        }
        else
        {
            // After the local innings ends, updates go to the opponent's result card, and the
            // waiting label counts the opponent's remaining balls.
            var otherPlayerResult = _playerResults[1];

            otherPlayerResult._playerRuns.text = others._performance.runs.ToString();
            otherPlayerResult._playerWicketsLost.text = others._performance.wickets.ToString();
            otherPlayerResult._overs.text = others._performance.over.ToString();

            var waitingForOpponent = otherPlayerResult.transform.Find("WaitingForOpponent");
            // The over text is split on the first character of the current culture's decimal
            // separator. With 5 total overs and "3.4", balls left are 30 - (18 + 4) = 8; a whole
            // value such as "2" gives 30 - 12 = 18.
            var overSplit = otherPlayerResult._overs.text.Split(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0]);
            var numBallsLeft = 0;
            if (overSplit.Length > 1)
                numBallsLeft = GameManager.GameManagerObject._totalOvers * 6 - ((Convert.ToInt32(overSplit[0]) * 6) + (Convert.ToInt32((overSplit[1]))));
            else
                numBallsLeft = GameManager.GameManagerObject._totalOvers * 6 - (Convert.ToInt32(overSplit[0])*6);
            // The localized text can hold a literal backslash-n, which is turned into a real line
            // break before the count is appended.
            waitingForOpponent.GetComponent<Text>().text = MonoSingleton<LocalizationService>.Instance.GetTextByKey("SUMMARY_WAITING").Replace("\\n", System.Environment.NewLine) + numBallsLeft;
        }
    }
        
    /// <summary>
    /// Hiding the waiting label is what lets Update submit the match and show the outcome.
    /// </summary>
    public void UpdateOthersGameOver(Player player)
    {
        var otherPlayerResult = _playerResults[1];
        otherPlayerResult.transform.Find("WaitingForOpponent").gameObject.SetActive(false);
    }

    /// <summary>
    /// Local runs minus opponent runs, so 40 and 52 give -12.
    /// </summary>
    private int GetScoreDifference()
    {
        return _players[0]._performance.runs - _players[1]._performance.runs;
    }

    /// <summary>
    /// Shows the commentary's parent object for three seconds, then hides it; overlapping calls
    /// each start their own timer.
    /// </summary>
    IEnumerator ShowCommentary()
    {
        _textCommentary.transform.parent.gameObject.SetActive(true);
        yield return new WaitForSeconds(3);
        _textCommentary.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Ends the local innings: fills both result cards, opens the result panel, sets _isGameOver
    /// and notifies the opponent.
    /// </summary>
    public void ShowResult()
    {
        if (_playerResults.Length > 0)
        {
            _playerResults[0]._playerRuns.transform.parent.gameObject.SetActive(true);
            _playerResults[0]._playerWicketsLost.transform.parent.gameObject.SetActive(true);
            _playerResults[0]._playerRuns.text = _players[0]._performance.runs.ToString();
            _playerResults[0]._playerWicketsLost.text = _players[0]._performance.wickets.ToString();
            _playerResults[0]._overs.text = _players[0]._performance.over.ToString();

            _playerResults[1]._playerRuns.transform.parent.gameObject.SetActive(true);
            _playerResults[1]._playerWicketsLost.transform.parent.gameObject.SetActive(true);
            _playerResults[1]._playerRuns.text = _players[1]._performance.runs.ToString();
            _playerResults[1]._playerWicketsLost.text = _players[1]._performance.wickets.ToString();
            _playerResults[1]._overs.text = _players[1]._performance.over.ToString();
        }
        GameManager.GameManagerObject._resultPanel.GetComponent<UIController>().Show();   
        
        _isGameOver = true;
        _players[0].SendGameOverInfoToOthers();


        // While the opponent is still playing, the waiting label shows its remaining balls,
        // computed as in UpdateOthersScore from the over text just written, and the give-up button
        // is offered.
        if (!_players[1]._isGameOver)
        {        
            var playerResult = _playerResults[1];
            var waitingForOpponent = playerResult.transform.Find("WaitingForOpponent");
            string[] overarray = playerResult._overs.text.Split(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0]);
            var numBallsLeft = 0;
            if (overarray.Length > 1)
                numBallsLeft = GameManager.GameManagerObject._totalOvers * 6 - ((Convert.ToInt32(overarray[0]) * 6) + (Convert.ToInt32((overarray[1]))));
            else
                numBallsLeft = GameManager.GameManagerObject._totalOvers * 6 - (Convert.ToInt32(overarray[0]) * 6);
            waitingForOpponent.GetComponent<Text>().text = MonoSingleton<LocalizationService>.Instance.GetTextByKey("SUMMARY_WAITING").Replace("\\n", System.Environment.NewLine) + numBallsLeft;
            waitingForOpponent.gameObject.SetActive(true);
            GameManager.GameManagerObject._giveUpButton.SetActive(true);
        }
    }

    /// <summary>
    /// Sends the match outcome. It runs from Update once the waiting label is hidden, and it must
    /// set _winnerScore before Update reads it.
    /// </summary>
    private void SubmitMatchInfo()
    {
        // _winnerScore is the absolute run difference: a score of -12 with runs of 40 and 52 gives
        // 52 - 40 = 12, and a score of +5 stays 5.
        _winnerScore = _players[0]._performance.score < 0
            ? (_players[1]._performance.runs - _players[0]._performance.runs) 
            : _players[0]._performance.score;

        var playerRuns = _players.Select(x => x._performance.runs).ToArray();
        var playerIds = _players.Select(x => x._playerId).ToArray();
        // Only the master client reports the match, and only when the match has an id, so a single
        // client sends it.
        if (PhotonNetwork.isMasterClient && _matchInfo.match_id != null)
        {
            int stadiumId = Convert.ToInt32(_socketManager.GetComponent<NetworkManager>()._stadiumId);
            string[] winnerIds;
            // Winners follow the local difference: positive names the local player, zero names
            // both as a draw, and negative names the opponent.
            if (_players[0]._performance.score > 0)
            {
                winnerIds = new string[] { _players[0]._playerId };
            }
            else if(_players[0]._performance.score == 0)
            {
                winnerIds = new string[] { _players[0]._playerId, _players[1]._playerId };
            } 
            else
            {
                winnerIds = new string[] { _players[1]._playerId };
            }
               
            
            _matchInfo.player_ids = new string[] { _players[0]._playerId, _players[1]._playerId };
            _matchInfo.winner_player_ids = winnerIds;
            _matchInfo.stadium_id = stadiumId;
            _matchInfo.winner_score = _winnerScore;
            _socketManager.SubmitMatchInformation(_matchInfo);

            // A disconnected opponent whose name does not contain GUEST, in any letter case, gets
            // its own performance record, scored as its runs minus the local runs.
            if (_disconnectedPlayerPerformance != null && !_disconnectedPlayer._playerName.ToUpper().Contains("GUEST"))
            {
                _disconnectedPlayerPerformance.player_id = _disconnectedPlayer._playerId;
                _disconnectedPlayerPerformance.score = _disconnectedPlayerPerformance.runs - _players[0]._performance.runs;
                _disconnectedPlayerPerformance.match_id = _matchInfo.match_id;
                _disconnectedPlayerPerformance.stadium_id = _matchInfo.stadium_id.ToString();
                _socketManager.SubmitDisconnectedPlayerInformation(_disconnectedPlayerPerformance);
            }
        }

        // Player performance
        if (!String.IsNullOrEmpty(PhotonNetwork.playerName))
        {
            _players[0]._performance.match_id = _players[0].matchInfo.match_id;
            _players[0]._performance.player_id = _players[0]._playerId;
            _players[0]._performance.stadium_id = _socketManager.GetComponent<NetworkManager>()._stadiumId;
            _socketManager.SubmitPerformanceInformation(_players[0]._performance);
        }
    }

    /// <summary>
    /// Waits for both innings to end. A disconnected opponent has its waiting label hidden at once;
    /// once the label is hidden for any reason, the match is submitted and the outcome shown,
    /// guarded by _isMatchInfoSubmitted.
    /// </summary>
    private void Update()
    {
        if (_isGameOver)
        {
            if (_disconnectedPlayerPerformance != null && _playerResults[1].transform.Find("WaitingForOpponent").gameObject.activeSelf)
            {
                _playerResults[1].transform.Find("WaitingForOpponent").gameObject.SetActive(false);
            }

            if (!_isMatchInfoSubmitted && !_playerResults[1].transform.Find("WaitingForOpponent").gameObject.activeSelf)
            {
                _isMatchInfoSubmitted = true;
                GameManager.GameManagerObject._giveUpButton.SetActive(false);
                SubmitMatchInfo();
                // The stadium whose id matches the current one supplies the war points and prize
                // amount shown below.
                var stadium = SessionManager.GetStadiums().Values.Where(x => x.id.Equals(_socketManager.GetComponent<NetworkManager>()._stadiumId)).First();
                // Equality holds when the local difference is zero or positive, because
                // _winnerScore is then the same value. A draw goes through this branch and shows
                // the draw text.
                if (_winnerScore == _players[0]._performance.score)
                {
                    GameManager.GameManagerObject._winnerImage.SetActive(true);
                    GameManager.GameManagerObject._winOrLoseText.text = _winnerScore != 0 ? MonoSingleton<LocalizationService>.Instance.GetTextByKey("SUMMARY_WON_MATCH_PREFIX") + " " + _players[0]._performance.score + " " + MonoSingleton<LocalizationService>.Instance.GetTextByKey("SUMMARY_WON_MATCH_SUFIX") : MonoSingleton<LocalizationService>.Instance.GetTextByKey("SUMMARY_MATCH_DRAW");
                    GameManager.GameManagerObject._winOrLoseText.gameObject.SetActive(true);
                    GameManager.GameManagerObject.IncrementRewardCounter();

                    // On a draw the opponent's card shows the win points and prize; otherwise it
                    // shows the loss points and nothing won. A guest opponent's points show as 0.
                    if (_winnerScore == 0)
                    {
                        _playerResults[1]._playerScore.text = "+" + stadium.win_war_points.ToString();
                        _playerResults[1]._total.text = stadium.prize_amount.ToString();
                    }
                    else
                    {
                        _playerResults[1]._playerScore.text = "-" + stadium.loss_war_points.ToString();
                        _playerResults[1]._total.text = "0";
                    }
                        
                    if (_players[1]._playerName.ToUpper().Contains("GUEST"))
                    {
                        _playerResults[1]._playerScore.text = "0";
                    }

                    // With a match id and player info, the prize is shown and sharing is offered;
                    // otherwise the prize is added to the locally stored coin count.
                    if (!String.IsNullOrEmpty(_matchInfo.match_id) && SessionManager.PlayerInfo != null)
                    {
                        _playerResults[0]._playerScore.text = "+" + stadium.win_war_points.ToString();
                        _playerResults[0]._total.text = stadium.prize_amount.ToString();
                        GameManager.GameManagerObject._total.SetActive(true);
                        GameManager.GameManagerObject._shareToFacebook.SetActive(true);
                    }
                    else
                    {
                        PlayerPrefs.SetInt("zealCoins", PlayerPrefs.GetInt("zealCoins") + stadium.prize_amount);
                        _playerResults[0]._total.text = stadium.prize_amount.ToString();
                        GameManager.GameManagerObject._total.SetActive(true);
                    }
                }
                else
                {
                    // On a loss, the local card shows the loss points when signed in and no prize
                    // either way. The opponent's card shows the win points and prize, with 0
                    // points for a guest.
                    if (!String.IsNullOrEmpty(_matchInfo.match_id) && SessionManager.PlayerInfo != null)
                    {
                        _playerResults[0]._playerScore.text = "-" + stadium.loss_war_points.ToString();
                        _playerResults[0]._total.text = "0";
                        GameManager.GameManagerObject._total.SetActive(true);
                    }
                    else
                    {
                        _playerResults[0]._total.text = "0";
                        GameManager.GameManagerObject._total.SetActive(true);
                    }

                    if (_playerResults[1]._playerName.text.ToUpper().Contains("GUEST"))
                    {
                        _playerResults[1]._playerScore.text = "0";
                        _playerResults[1]._total.text = stadium.prize_amount.ToString();
                    }
                    else
                    {
                        _playerResults[1]._playerScore.text = "+" + stadium.win_war_points.ToString();
                        _playerResults[1]._total.text = stadium.prize_amount.ToString();
                    }

                    GameManager.GameManagerObject.IncrementRewardCounter();
                    // Mathf.Abs turns the negative difference into the margin, so -12 shows as 12.
                    GameManager.GameManagerObject._winOrLoseText.text = MonoSingleton<LocalizationService>.Instance.GetTextByKey("SUMMARY_LOST_MATCH_PREFIX") + " " + Mathf.Abs(_players[0]._performance.score) + " " + MonoSingleton<LocalizationService>.Instance.GetTextByKey("SUMMARY_LOST_MATCH_SUFIX");
                    GameManager.GameManagerObject._winOrLoseText.gameObject.SetActive(true);
                    GameManager.GameManagerObject._winnerOpponentImage.SetActive(true);
                }

                GameManager.GameManagerObject._finishButton.SetActive(true);
                GameManager.GameManagerObject._rematchButton.SetActive(true);
                                    
            }
        }
    }

    /// <summary>
    /// Builds the share text from the local runs, overs and wickets and from _winnerScore, which is
    /// only set once SubmitMatchInfo has run.
    /// </summary>
    public void ShareOnFB()
    {
        var title = _players[0]._playerName + " crushed the opponent with +" + _winnerScore + " score in CricWars";
        var caption = _players[0]._playerName + " hit " + _players[0]._performance.runs + " runs in " + _players[0]._performance.over + " overs with " + _players[0]._performance.wickets + " wickets";
        _socketManager.GetComponent<FBManager>().Share(title, caption);
    }

    /// <summary>
    /// Resets both players to fresh performances and unfinished innings, marks the local card ready
    /// and notifies the opponent; the GameManager flag records the local choice.
    /// </summary>
    public void ReadyForRematch()
    {
        GameManager.GameManagerObject._rematchButton.SetActive(false);
        GameManager.GameManagerObject._isReadyForRematch = true;
        _players[0]._performance = new PlayerPerformance();
        _players[0]._isGameOver = false;
        _players[1]._performance = new PlayerPerformance();
        _players[1]._isGameOver = false;
        _playerResults[0]._readyForRematch.text = MonoSingleton<LocalizationService>.Instance.GetTextByKey("SUMMARY_REMATCH_READY");
        _playerResults[0]._readyForRematch.transform.parent.GetComponent<Image>().enabled = true;
        _players[0].SendReadyForRematch();
    }

    /// <summary>
    /// Records and shows that the opponent chose a rematch.
    /// </summary>
    public void UpdateOthersReadyForRematch()
    {
        GameManager.GameManagerObject._isOpponentReadyForRematch = true;
        _playerResults[1]._readyForRematch.text = MonoSingleton<LocalizationService>.Instance.GetTextByKey("SUMMARY_REMATCH_READY");
        _playerResults[1]._readyForRematch.transform.parent.GetComponent<Image>().enabled = true;
    }

    /// <summary>
    /// Logs a declined rematch to Unity Analytics and shows on the opponent's card that it left.
    /// </summary>
    public void OpponentLeftMatch()
    {
        Analytics.CustomEvent("rematch", new Dictionary<string, object>{{ "rematch", "declined" }});
        _playerResults[1]._readyForRematch.text = MonoSingleton<LocalizationService>.Instance.GetTextByKey("SUMMARY_REMATCH_LEFT");
        _playerResults[1]._readyForRematch.transform.parent.GetComponent<Image>().enabled = true;
    }
}
