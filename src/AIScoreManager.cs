/*
 * Runs a single-player match against a computer opponent. Awake does the setup only when
 * SessionManager._isAIGame is set: it charges the entry cost and fills both score panels. The
 * player's innings is fed in through UpdateMyScore, while the UpdateAIScore coroutine plays the
 * opponent's innings in real time from per-ball runs and wicket balls. Both share _performance and
 * _aiTotalRuns, which GetScoreDifference turns into the live lead. ShowResult ends the player's
 * side; once the opponent's innings also ends, Update settles the result once, submits it and
 * shows rewards.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class AIScoreManager : MonoBehaviour
{
    /// <summary>
    /// Index 0 is the human player's panel and index 1 the opponent's. Text is reached by fixed
    /// child indices (child 1/2 overs, 1/3 "runs/wickets", 1/4 the lead), so the panel hierarchy
    /// must keep that order.
    /// </summary>
    public GameObject[] _playerScorePanels;
    /// <summary>
    /// Uses the same order as the score panels, 0 for the player and 1 for the opponent, and is
    /// filled in at match end.
    /// </summary>
    public PlayerResult[] _playerResults;
    public Text _textCommentary;

    /// <summary>
    /// Runs taken off a side's total for each wicket. It applies to the player in UpdateMyScore and
    /// to the opponent in UpdateAIScore and FinishMatchAbruptly.
    /// </summary>
    public int WICKET_PENALTY = 5;

    /// <summary>
    /// Set only when the network manager supplies an AI match id. Non-null means results go to the
    /// server; null means a local match paid from PlayerPrefs.
    /// </summary>
    private Match _matchInfo;
    /// <summary>
    /// The player's running totals. runs already includes wicket penalties, and score holds the
    /// current lead over the opponent.
    /// </summary>
    private PlayerPerformance _performance;
    /// <summary>
    /// Set by ShowResult. It switches UpdateAIScore from updating the live panel to updating the
    /// result panel.
    /// </summary>
    private bool _isGameOver = false;

    //AI variables
    private AIPlayer _aiPlayer;
    /// <summary>
    /// Completed overs for display. The coroutine increments it on every sixth ball, so after ball
    /// 6 the panel shows "1.0".
    /// </summary>
    private int _aiOver;
    /// <summary>
    /// One-based index of the opponent's current ball, also used as runs[_aiBall - 1].
    /// </summary>
    private int _aiBall = 1;
    private int _aiWickets;
    private int _aiTotalRuns;
    /// <summary>
    /// Set when the opponent's innings ends; Update waits for it.
    /// </summary>
    private bool _isAIGameOver = false;

    private SocketManager _socketManager;
    /// <summary>
    /// Non-negative winning margin set by SubmitMatchInfo; zero means a draw.
    /// </summary>
    private int _winnerScore;
    private Stadium _stadium;

    /// <summary>
    /// Per-ball runs and wicket balls, cached by UpdateAIScore so FinishMatchAbruptly can total the
    /// innings. Both stay null until that coroutine starts.
    /// </summary>
    private int[] _runs;
    private int[] _wicketSequence;

    // Use this for initialization
    void Awake()
    {
        // Disabling the component also stops Update in non-AI games, and all the setup below is
        // skipped.
        enabled = SessionManager._isAIGame;
        if (SessionManager._isAIGame)
        {
            _socketManager = GameObject.FindWithTag("NetworkManager").GetComponent<SocketManager>();
            var networkManager = _socketManager.GetComponent<NetworkManager>();
            _performance = new PlayerPerformance();
            _performance.player_id = SessionManager.PlayerInfo != null ? SessionManager.PlayerInfo.id : "0";
            _performance.stadium_id = networkManager._stadiumId;
            // LINQ First throws if no stadium id matches the network manager's stadium id.
            _stadium = SessionManager.GetStadiums().Values.Where(x => x.id.Equals(networkManager._stadiumId.ToString())).First();

            var matchId = networkManager._aiMatchId;
            // A match id marks a server-backed match, where cost, boosters and prize go through
            // the socket manager. Without one, the entry fee is subtracted from the locally stored
            // coin count.
            if (!string.IsNullOrEmpty(matchId))
            {
                _matchInfo = new Match();
                _matchInfo.match_id = matchId;
                _matchInfo.stadium_id = Convert.ToInt32(networkManager._stadiumId);
                _performance.match_id = matchId;
                _socketManager.DeductZealCoins(networkManager._stadiumId);
                GameManager.GameManagerObject.DeductBoosters();
                _playerResults[0]._prize.text = _stadium.prize_amount.ToString();
            }
            else PlayerPrefs.SetInt("zealCoins", PlayerPrefs.GetInt("zealCoins") - SessionManager._selectedGame.EntryFees);

            // Without signed-in player info, the code shows a default jersey, the stored name (or
            // "Guest") and level 1.
            if (SessionManager.PlayerInfo != null)
            {
                GameManager.GameManagerObject.SetBattingTeamTexture(SessionManager.PlayerInfo.jersey_id);
                _playerScorePanels[0].transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = SessionManager.PlayerInfo.currentDP;
                _playerResults[0]._playerPic.GetComponent<Image>().sprite = SessionManager.PlayerInfo.currentDP;
                _playerScorePanels[0].transform.GetChild(1).GetChild(1).GetComponent<Text>().text = SessionManager.PlayerInfo.name;
                _playerResults[0]._playerName.text = SessionManager.PlayerInfo.name;
                _playerResults[0]._playerLevel.text = SessionManager.PlayerInfo.level.ToString();                
            }
            else
            {
                GameManager.GameManagerObject.SetBattingTeamTexture(0);
                _playerScorePanels[0].transform.GetChild(1).GetChild(1).GetComponent<Text>().text = PlayerPrefs.GetString("playerName", "Guest");
                _playerResults[0]._playerName.text = PlayerPrefs.GetString("playerName", "Guest");
                _playerResults[0]._playerLevel.text = "1";
            }

            PlayerInfo aiPlayer = networkManager._aiPlayer;
            GameManager.GameManagerObject.SetFieldingTeamTexture(aiPlayer.jersey_id);
            // The avatar sprite is matched by name to the opponent's avatar id. If none matches,
            // the opponent's picture is left unchanged.
            Sprite[] spriteArray = GameManager.GameManagerObject._avatars.Where(x => x.name.Equals(aiPlayer.avatar_id.ToString())).ToArray();
            if (spriteArray.Length > 0)
            {
                _playerScorePanels[1].transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = spriteArray[0];
                _playerResults[1]._playerPic.GetComponent<Image>().sprite = spriteArray[0];
            }
            _playerScorePanels[1].transform.GetChild(1).GetChild(1).GetComponent<Text>().text = aiPlayer.name;
            _playerResults[1]._playerName.text = aiPlayer.name;
            _playerResults[1]._playerLevel.text = aiPlayer.level.ToString();
            // The AIPlayer receives total overs and wickets, which bound the run and wicket
            // sequences that UpdateAIScore reads.
            _aiPlayer = new AIPlayer(aiPlayer, GameManager.GameManagerObject._totalOvers, GameManager.GameManagerObject._totalWickets);
        }
    }

    /// <summary>
    /// Called as the player's innings goes on. wickets, fours and sixes are running totals that
    /// overwrite the stored values, but runs is added, so it must hold only the runs since the last
    /// call.
    /// </summary>
    public void UpdateMyScore(int over, int balls, int runs, int wickets, int fours, int sixes)
    {
        var prevWickets = _performance.wickets;
        var wicketPenalty = 0;
        // The penalty applies only when the wicket count rises. An active wicket immunity cancels
        // one penalty, then is cleared and booster "5" is deactivated.
        if (prevWickets < wickets)
        {
            wicketPenalty = WICKET_PENALTY;
            if (GameManager.GameManagerObject._wicketImmunity)
            {
                wicketPenalty = 0;
                GameManager.GameManagerObject._wicketImmunity = false;
                GameManager.GameManagerObject.DeactivateBooster("5");
            }
        }

        _performance.wickets = wickets;
        _performance.fours = fours;
        _performance.sixes = sixes;
        // Example: a call with 3 runs that also raises wickets adds 3 - 5 = -2. From a total of 1
        // that gives -1, which the next line clamps to 0.
        _performance.runs += runs - wicketPenalty;
        _performance.runs = _performance.runs >= 0 ? _performance.runs : 0;
        // Packs overs in cricket notation into a float: 3 overs and 4 balls gives 3.4.
        _performance.over = over + (float)balls / 10;

        _playerScorePanels[0].transform.GetChild(1).GetChild(2).GetComponent<Text>().text = _performance.over.ToString();
        _playerScorePanels[0].transform.GetChild(1).GetChild(3).GetComponent<Text>().text = _performance.runs + "/" + _performance.wickets;
        // Lead over the opponent: shown in cyan with a plus sign when positive, red when negative,
        // white when level.
        _performance.score = GetScoreDifference();
        if (_performance.score > 0)
        {
            // Lead or catch-up commentary plays only at the end of a completed over, never after
            // the last over.
            if (over > 0 && balls == 0 && over != GameManager.GameManagerObject._totalOvers)
            {
                GameManager.GameManagerObject.commentry.commandry_lead();
            }
            _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().color = Color.cyan;
            _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().text = "+" + _performance.score.ToString();
        }
        else if (_performance.score < 0)
        {
            if (over > 0 && balls == 0 && over != GameManager.GameManagerObject._totalOvers)
            {
                GameManager.GameManagerObject.commentry.commandry_pickup();
            }
            _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().color = Color.red;
            _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().text = _performance.score.ToString();
        }
        else
        {
            _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().color = Color.white;
            _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().text = _performance.score.ToString();
        }
        Debug.Log("Total runs: " + _performance.runs);
    }

    /// <summary>
    /// Plays the opponent's innings ball by ball. Each ball waits by its run value (10 s for a
    /// wicket or 0, 1, 4, 6; 16 s for 2; 20 s for 3; no wait for other values). It then applies the
    /// ball and refreshes either the live panel or, after ShowResult, the result panel.
    /// </summary>
    IEnumerator UpdateAIScore()
    {
        int[] runs = _runs = _aiPlayer.GetAIPlayerRuns();
        int[] wicketSequence = _wicketSequence = _aiPlayer.GetAiWicketSequence();
        while (_aiBall <= GameManager.GameManagerObject._totalOvers * 6)
        {
            if (_aiBall % 6 == 0) _aiOver++;
            // The wicket check comes first, so a wicket ball waits 10 s whatever its run entry is.
            if (wicketSequence.Contains(_aiBall) || runs[_aiBall - 1] == 0 || runs[_aiBall - 1] == 1 || runs[_aiBall - 1] == 4 || runs[_aiBall - 1] == 6)
            {
                yield return new WaitForSeconds(10);
            }
            else if (runs[_aiBall - 1] == 2)
            {
                yield return new WaitForSeconds(16);
            }
            else if (runs[_aiBall - 1] == 3)
            {
                yield return new WaitForSeconds(20);
            }

            // A wicket ball scores none of its listed runs. It only takes the penalty, clamped at
            // zero, and adds a wicket.
            if (wicketSequence.Contains(_aiBall))
            {
                _aiTotalRuns -= WICKET_PENALTY;
                _aiTotalRuns = _aiTotalRuns < 0 ? 0 : _aiTotalRuns;
                _aiWickets++;
                _textCommentary.text = _aiPlayer._aiPlayerInfo.name + " " + LocalizationService.Instance.GetTextByKey("COMMENTARY_WICKET");                
            }
            else
            {
                if (runs[_aiBall - 1] == 6)
                {
                    _textCommentary.text = _aiPlayer._aiPlayerInfo.name + " " + LocalizationService.Instance.GetTextByKey("COMMENTARY_SIXER");
                }
                else
                {
                    _textCommentary.text = _aiPlayer._aiPlayerInfo.name + " " + LocalizationService.Instance.GetTextByKey("COMMENTARY_RUNS_PREFIX") + " " + runs[_aiBall - 1] + " " + LocalizationService.Instance.GetTextByKey("COMMENTARY_RUNS_SUFIX");
                }
                _aiTotalRuns += runs[_aiBall - 1];
            }
            // The lead is recomputed here because the opponent's total has changed even if
            // UpdateMyScore was not called.
            _performance.score = GetScoreDifference();
            if (!_isGameOver)
            {
                StartCoroutine(ShowCommentary());
                // Example: at ball 8, _aiOver is 1 and 8 % 6 is 2, so the panel shows "1.2".
                _playerScorePanels[1].transform.GetChild(1).GetChild(2).GetComponent<Text>().text = _aiOver + "." + (_aiBall % 6);
                _playerScorePanels[1].transform.GetChild(1).GetChild(3).GetComponent<Text>().text = _aiTotalRuns + "/" + _aiWickets;
                if (_performance.score > 0)
                {
                    if (_playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().color != Color.cyan) _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().color = Color.cyan;
                    _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().text = "+" + _performance.score.ToString();
                }
                else if (_performance.score < 0)
                {
                    if (_playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().color != Color.red) _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().color = Color.red;
                    _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().text = _performance.score.ToString();
                }
                else
                {
                    if (_playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().color != Color.white) _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().color = Color.white;
                    _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().text = _performance.score.ToString();
                }
            }
            else
            {
                _playerResults[1]._playerRuns.text = _aiTotalRuns.ToString();
                _playerResults[1]._playerWicketsLost.text = _aiWickets.ToString();
                _playerResults[1]._overs.text = _aiOver + "." + (_aiBall % 6);
                var waitForOppTextObject = _playerResults[1].transform.Find("WaitingForOpponent");
                // Example: in a 2-over match with ball 9 just bowled, 12 - 9 = 3 balls remain.
                int ballsRemaining = GameManager.GameManagerObject._totalOvers * 6 - _aiBall;
                waitForOppTextObject.GetComponent<Text>().text = LocalizationService.Instance.GetTextByKey("SUMMARY_WAITING").Replace("\\n", Environment.NewLine) + ballsRemaining;
            }

            // All wickets down ends the innings early. The break skips the _aiBall++ below, so
            // _aiBall stays at the last ball bowled.
            if (_aiWickets == GameManager.GameManagerObject._totalWickets)
            {
                _isAIGameOver = true;
                break;
            }

            _aiBall++;
        }
        // After a full innings the loop leaves _aiBall one past the last ball (13 for 2 overs).
        // Stepping back keeps the displayed over at the last ball and balls remaining at 0.
        if (_aiBall > GameManager.GameManagerObject._totalOvers * 6) _aiBall--;
        _isAIGameOver = true;
    }

    /// <summary>
    /// Shows the commentary panel for 3 seconds per ball.
    /// </summary>
    IEnumerator ShowCommentary()
    {
        _textCommentary.transform.parent.gameObject.SetActive(true);
        yield return new WaitForSeconds(3f);
        _textCommentary.transform.parent.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Runs once. It needs the opponent's innings over and the waiting text active, which only
        // ShowResult turns on, and it hides that text straight away so later frames skip this
        // block.
        if (_isAIGameOver && _playerResults[1].transform.Find("WaitingForOpponent").gameObject.activeSelf)
        {
            GameManager.GameManagerObject._giveUpButton.SetActive(false);
            _playerResults[1].transform.Find("WaitingForOpponent").gameObject.SetActive(false);
            // SubmitMatchInfo must run first because it sets _winnerScore, which is used just
            // below.
            SubmitMatchInfo();
            // Equal only when the player's lead is zero or positive, because _winnerScore is the
            // lead then and its absolute value otherwise. So this branch covers both a win and a
            // draw.
            if (_winnerScore == _performance.score)
            {
                GameManager.GameManagerObject._winnerImage.SetActive(true);
                GameManager.GameManagerObject._winOrLoseText.text = _winnerScore != 0 ? LocalizationService.Instance.GetTextByKey("SUMMARY_WON_MATCH_PREFIX") + " " + _performance.score + " " + LocalizationService.Instance.GetTextByKey("SUMMARY_WON_MATCH_SUFIX") : LocalizationService.Instance.GetTextByKey("SUMMARY_MATCH_DRAW");
                GameManager.GameManagerObject._winOrLoseText.gameObject.SetActive(true);
                GameManager.GameManagerObject.IncrementRewardCounter();

                // A zero margin is a draw, and the opponent's column then also shows win points
                // and the prize. Otherwise it shows loss points and 0.
                if (_winnerScore == 0)
                {
                    _playerResults[1]._playerScore.text = "+" + _stadium.win_war_points;
                    _playerResults[1]._total.text = _stadium.prize_amount.ToString();
                }
                else
                {
                    _playerResults[1]._playerScore.text = "-" + _stadium.loss_war_points;
                    _playerResults[1]._total.text = "0";
                }

                // A server match with a signed-in player shows war points and enables sharing.
                // Otherwise the prize is added straight to the locally stored coins.
                if (_matchInfo != null && SessionManager.PlayerInfo != null)
                {
                    _playerResults[0]._playerScore.text = "+" + _stadium.win_war_points;
                    _playerResults[0]._total.text = _stadium.prize_amount.ToString();
                    GameManager.GameManagerObject._total.SetActive(true);
                    GameManager.GameManagerObject._shareToFacebook.SetActive(true);
                }
                else
                {
                    PlayerPrefs.SetInt("zealCoins", PlayerPrefs.GetInt("zealCoins") + _stadium.prize_amount);
                    _playerResults[0]._total.text = _stadium.prize_amount.ToString();
                    GameManager.GameManagerObject._total.SetActive(true);
                }
            }
            else
            {
                if (_matchInfo != null && SessionManager.PlayerInfo != null)
                {
                    _playerResults[0]._playerScore.text = "-" + _stadium.loss_war_points;
                    _playerResults[0]._total.text = "0";
                    GameManager.GameManagerObject._total.SetActive(true);
                }
                else
                {
                    _playerResults[0]._total.text = "0";
                    GameManager.GameManagerObject._total.SetActive(true);
                }

                _playerResults[1]._playerScore.text = "+" + _stadium.win_war_points;
                _playerResults[1]._total.text = _stadium.prize_amount.ToString();
                GameManager.GameManagerObject.IncrementRewardCounter();
                GameManager.GameManagerObject._winOrLoseText.text = LocalizationService.Instance.GetTextByKey("SUMMARY_LOST_MATCH_PREFIX") + " " + Mathf.Abs(_performance.score) + " " + LocalizationService.Instance.GetTextByKey("SUMMARY_LOST_MATCH_SUFIX");
                GameManager.GameManagerObject._winOrLoseText.gameObject.SetActive(true);
                GameManager.GameManagerObject._winnerOpponentImage.SetActive(true);
            }

            GameManager.GameManagerObject._finishButton.SetActive(true);
            GameManager.GameManagerObject._rematchButton.SetActive(true);
        }
    }

    /// <summary>
    /// Ends the opponent's innings at once by stopping the coroutine held in
    /// GameManager._updateAIScoreCoroutine. The total is settled from the whole cached sequence, so
    /// UpdateAIScore must already have started.
    /// </summary>
    public void FinishMatchAbruptly()
    {
        StopCoroutine(GameManager.GameManagerObject._updateAIScoreCoroutine);
        int aiWicketsLost = _wicketSequence.Where(x => x > 0).Count();
        // Sums every ball's runs, including wicket balls, minus a penalty per positive wicket
        // entry, with no zero clamp. Example: a sum of 40 with 2 wickets gives 30.
        _aiTotalRuns = _runs.Sum() - (aiWicketsLost * WICKET_PENALTY);
        _performance.score = GetScoreDifference();
        SubmitMatchInfo();
    }

    /// <summary>
    /// Fixes the winning margin as an absolute value. For server matches only, it sends match and
    /// performance data through the socket manager.
    /// </summary>
    void SubmitMatchInfo()
    {
        // Example: a lead of -7 (opponent ahead by 7) gives 7, a lead of 5 gives 5, and a tie
        // gives 0.
        _winnerScore = _performance.score < 0 ? _aiTotalRuns - _performance.runs : _performance.score;
        if (_matchInfo != null)
        {
            var winnerIds = new string[1];
            // A tie lists both ids as winners.
            if (_performance.score > 0)
                winnerIds[0] = _performance.player_id;
            else if (_performance.score == 0)
                winnerIds = new string[2] { _performance.player_id, _aiPlayer._aiPlayerInfo.id };
            else
                winnerIds[0] = _aiPlayer._aiPlayerInfo.id;

            _matchInfo.player_ids = new string[2] { _performance.player_id, _aiPlayer._aiPlayerInfo.id };
            _matchInfo.winner_player_ids = winnerIds;
            _matchInfo.winner_score = _winnerScore;
            _socketManager.SubmitMatchInformation(_matchInfo);
            _socketManager.SubmitPerformanceInformation(_performance);
        }
    }

    /// <summary>
    /// Called when the player's innings ends. It fills both result columns, shows the waiting text
    /// with the balls left, and sets _isGameOver so UpdateAIScore writes to the result panel from
    /// then on.
    /// </summary>
    public void ShowResult()
    {
        if (_playerResults.Length > 0)
        {
            _playerResults[0]._playerRuns.transform.parent.gameObject.SetActive(true);
            _playerResults[0]._playerWicketsLost.transform.parent.gameObject.SetActive(true);
            _playerResults[0]._playerRuns.text = _performance.runs.ToString();
            _playerResults[0]._playerWicketsLost.text = _performance.wickets.ToString();
            _playerResults[0]._overs.text = _performance.over.ToString();

            _playerResults[1]._playerRuns.transform.parent.gameObject.SetActive(true);
            _playerResults[1]._playerWicketsLost.transform.parent.gameObject.SetActive(true);
            _playerResults[1]._playerRuns.text = _aiTotalRuns.ToString();
            _playerResults[1]._playerWicketsLost.text = _aiWickets.ToString();
            _playerResults[1]._overs.text = _aiOver + "." + (_aiBall % 6);
            var waitForOpponentTransform = _playerResults[1].transform.Find("WaitingForOpponent");
            int ballsRemaining = GameManager.GameManagerObject._totalOvers * 6 - _aiBall;
            waitForOpponentTransform.GetComponent<Text>().text = LocalizationService.Instance.GetTextByKey("SUMMARY_WAITING").Replace("\\n", Environment.NewLine) + ballsRemaining;
            waitForOpponentTransform.gameObject.SetActive(true);
            GameManager.GameManagerObject._giveUpButton.SetActive(true);
        }

        GameManager.GameManagerObject._resultPanel.GetComponent<UIController>().Show();
        _isGameOver = true;
    }

    /// <summary>
    /// Player runs minus opponent runs, both already net of wicket penalties.
    /// </summary>
    int GetScoreDifference()
    {
        return (_performance.runs - _aiTotalRuns);
    }

    public void ShareOnFB()
    {
        var title = SessionManager.PlayerInfo.name + " crushed the opponent with +" + _winnerScore + " score in CricWars";
        var description = SessionManager.PlayerInfo.name + " hit " + _performance.runs + " runs in " + _performance.over + " overs with " + _performance.wickets + " wickets";
        _socketManager.GetComponent<FBManager>().Share(title, description);
    }

    /// <summary>
    /// Counts the displayed total up by one per step, parsing the current text each time. Only the
    /// label changes, not the stored coins, and each step waits at least one frame.
    /// </summary>
    public IEnumerator AddZealCoinsForAd(int coinsToBeAdded)
    {
        while (coinsToBeAdded > 0)
        {
            _playerResults[0]._total.text = (Convert.ToInt32(_playerResults[0]._total.text) + 1).ToString();
            yield return new WaitForSeconds(0.005f);
            coinsToBeAdded--;
        }
    }

    public void ReadyForRematch()
    {
        GameManager.GameManagerObject._rematchButton.SetActive(false);
        GameManager.GameManagerObject._isReadyForRematch = true;
        _playerResults[0]._readyForRematch.text = LocalizationService.Instance.GetTextByKey("SUMMARY_REMATCH_READY");
        _playerResults[0]._readyForRematch.transform.parent.GetComponent<Image>().enabled = true;
        // The opponent's answer comes through a name-based Invoke 4 seconds later.
        Invoke("AIReadyForRematch", 4f);
    }

    private void AIReadyForRematch()
    {
        // The int overload of Random.Range excludes the upper bound, giving 0 to 9. An 8 or 9
        // accepts, a 2 in 10 chance.
        var random = UnityEngine.Random.Range(0, 10);
        if (random >= 8)
        {
            Analytics.CustomEvent("rematch", new Dictionary<string, object>() { { "airematch", "accepted" } });
            GameManager.GameManagerObject._isOpponentReadyForRematch = true;
            _playerResults[1]._readyForRematch.text = LocalizationService.Instance.GetTextByKey("SUMMARY_REMATCH_READY");
            _playerResults[1]._readyForRematch.transform.parent.GetComponent<Image>().enabled = true;
        }
        else
        {
            Analytics.CustomEvent("rematch", new Dictionary<string, object>() { { "airematch", "declined" } });
            _playerResults[1]._readyForRematch.text = LocalizationService.Instance.GetTextByKey("SUMMARY_REMATCH_LEFT");
            _playerResults[1]._readyForRematch.transform.parent.GetComponent<Image>().enabled = true;
        }
    }
}
