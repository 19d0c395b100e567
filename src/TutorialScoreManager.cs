/*
 * Runs the scoring for a tutorial match between the human player and a scripted opponent. Awake
 * fills both score panels and result cards and builds the shared PlayerPerformance and AIPlayer,
 * but only when the tutorial flag is set; every other method reads _performance and assumes Awake
 * has done so. UpdateMyScore folds each human report into _performance. The UpdateAIScore
 * coroutine replays the opponent's planned runs and wickets ball by ball, and both keep the lead
 * shown on panel 0 in step through GetScoreDifference. ShowResult sets _isGameOver, which makes
 * the coroutine write to the result card instead of the live panel. Update then waits for
 * _isAIGameOver to announce the winner.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
public class TutorialScoreManager : MonoBehaviour
{
    private Match _matchInfo;
    private PlayerPerformance _performance;
    private bool _isGameOver;
    /// <summary>
    /// Index 0 is the human and 1 the opponent; under child 1, children 1 to 4 hold the name,
    /// overs, runs/wickets and run difference, and child 0/0 holds the picture.
    /// </summary>
    public GameObject[] _playerScorePanels;
    /// <summary>
    /// Result cards in the same order as the score panels: 0 for the human, 1 for the opponent.
    /// </summary>
    public PlayerResult[] _playerResults;
    private AIPlayer _aiPlayer;
    private int _aiOver;
    private int _aiWickets;
    private int _aiTotalRuns;
    private bool _isAIGameOver;
    public Text _textCommentary;
    private SocketManager _socketManager;
    private int _winnerScore;
    private Stadium _stadium;
    private PlayerInfo _tutorialAI;
    /// <summary>
    /// Subtracted from a side's runs each time it loses a wicket, with the total floored at zero
    /// for both the human and the opponent.
    /// </summary>
    public int WICKET_PENALTY = 5;
    private int[] _runs;
    private int[] _wicketSequence;
    /// <summary>
    /// One-based index of the opponent's current ball, so its planned runs sit at _runs[_aiBall -
    /// 1]; it starts at the first ball.
    /// </summary>
    private int _aiBall = 1;
    void Awake()
    {
        if (GameManager.GameManagerObject._isTutorialMatch)
        {
            _performance = new PlayerPerformance();
            // Without a session the id falls back to "0", and the guest branch below supplies name
            // and level instead.
            _performance.player_id = SessionManager.PlayerInfo != null
                ? SessionManager.PlayerInfo.id
                : "0";

            //Player Session Info
            if (SessionManager.PlayerInfo != null)
            {
                GameManager.GameManagerObject.SetBattingTeamTexture(SessionManager.PlayerInfo.jersey_id);
                _playerScorePanels[0].transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = SessionManager.PlayerInfo.currentDP;
                _playerResults[0]._playerPic.GetComponent<Image>().sprite = SessionManager.PlayerInfo.currentDP;
                _playerScorePanels[0].transform.GetChild(1).GetChild(1).GetComponent<Text>().text = SessionManager.PlayerInfo.name;
                _playerResults[0]._playerName.text = SessionManager.PlayerInfo.name;
                _playerResults[0]._playerLevel.text = SessionManager.PlayerInfo.level.ToString();
            }
            //Guest Info
            else
            {
                GameManager.GameManagerObject.SetBattingTeamTexture(0);
                // Guests show their stored name, or "Guest" if none was saved.
                _playerScorePanels[0].transform.GetChild(1).GetChild(1).GetComponent<Text>().text = PlayerPrefs.GetString("playerName", "Guest");
                _playerResults[0]._playerName.text = PlayerPrefs.GetString("playerName", "Guest");
                _playerResults[0]._playerLevel.text = "1";
            }
            _tutorialAI = new PlayerInfo();
            _tutorialAI.name = "Kris Srikkanth";
            _tutorialAI.jersey_id = 0;
            // The scripted opponent's record is fixed rather than loaded, so every tutorial shows
            // the same numbers.
            _tutorialAI.total_runs = 9;
            _tutorialAI.total_overs = 3;
            PlayerInfo aiPlayer = _tutorialAI;

            GameManager.GameManagerObject.SetFieldingTeamTexture(aiPlayer.jersey_id);
            var sprites =
                GameManager.GameManagerObject._avatars
                    .Where(x => x.name.Equals(aiPlayer.avatar_id.ToString()))
                    .ToArray();


            _playerScorePanels[1].transform.GetChild(1).GetChild(1).GetComponent<Text>().text = aiPlayer.name;

            _playerResults[1]._playerName.text = aiPlayer.name;
            _playerResults[1]._playerLevel.text = aiPlayer.level.ToString();
            // The tutorial opponent's innings is planned for one over and one wicket.
            _aiPlayer = new AIPlayer(aiPlayer, 1, 1);
        }
    }
    /// <summary>
    /// Restores normal time flow, so anything that set Time.timeScale to 0 resumes.
    /// </summary>
    public void ContinueTutorial()
    {
        Time.timeScale = 1;
    }
    /// <summary>
    /// Here runs is the number of runs since the last call and is added to the total, while wickets
    /// is the cumulative count, so a rise in it marks a new dismissal.
    /// </summary>
    public void UpdateMyScore(int over, int balls, int runs, int wickets, int fours, int sixes)
    {
        var penalty = 0;
        if (_performance.wickets < wickets)
        {
            penalty = WICKET_PENALTY; 
            // An active wicket immunity absorbs this dismissal's penalty and is used up, and its
            // booster is switched off.
            if(GameManager.GameManagerObject._wicketImmunity)
            {
                penalty = 0;
                GameManager.GameManagerObject._wicketImmunity = false;
                GameManager.GameManagerObject.DeactivateBooster("5");
            }
        }

        _performance.wickets = wickets;
        _performance.fours = fours;
        _performance.sixes = sixes;
        // Example: 3 runs stored, a wicket and 1 new run gives 3 + 1 - 5 = -1, which the next line
        // clamps to 0.
        _performance.runs = _performance.runs + runs - penalty;
        _performance.runs = _performance.runs >= 0 ? _performance.runs : 0;
        // Overs are encoded as over plus balls in tenths, e.g. 2 overs and 3 balls becomes 2.3.
        _performance.over = over + balls / 10f;
        _playerScorePanels[0].transform.GetChild(1).GetChild(2).GetComponent<Text>().text = _performance.over.ToString();
        _playerScorePanels[0].transform.GetChild(1).GetChild(3).GetComponent<Text>().text = _performance.runs + "/" + _performance.wickets;
        // A positive score means the human leads by that many runs, and a negative one means the
        // human trails.
        _performance.score = GetScoreDifference();

        if (_performance.score > 0)
        {
            // Lead or pickup commentary plays only when an over has just been completed (balls ==
            // 0, over > 0), and not after the final over.
            if(over>0 && balls == 0 && over!=GameManager.GameManagerObject._totalOvers)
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
    /// The innings is paced in real time: a wicket ball and balls worth 0, 1, 4 or 6 wait 10 s, 2
    /// runs wait 16 s, 3 runs wait 20 s, and any other value adds no wait. The planned runs must
    /// cover _totalOvers * 6 balls.
    /// </summary>
    IEnumerator UpdateAIScore()
    {
        var runs = _runs = _aiPlayer.GetAIPlayerRuns();
        var wicketSequence = _wicketSequence = _aiPlayer.GetAiWicketSequence();
        while (_aiBall <= (GameManager.GameManagerObject._totalOvers) * 6)
        {
            // The over count rises on each sixth ball, so _aiOver + "." + _aiBall % 6 reads "0.5"
            // at ball 5, "1.0" at ball 6 and "1.1" at ball 7.
            if (_aiBall % 6 == 0)
            {
                _aiOver++;
            }
            if (wicketSequence.Contains(_aiBall) || runs[_aiBall - 1] == 0 || runs[_aiBall - 1] == 1 || runs[_aiBall - 1] == 4 || runs[_aiBall - 1] == 6)
            {
                yield return new WaitForSeconds(10f);
            }
            else if (runs[_aiBall - 1] == 2)
            {
                yield return new WaitForSeconds(16f);
            }
            else if (runs[_aiBall - 1] == 3)
            {
                yield return new WaitForSeconds(20f);
            }
            // A wicket ball scores no runs from the plan: it only takes the penalty and adds a
            // wicket.
            if (wicketSequence.Contains(_aiBall))
            {
                _aiTotalRuns -= WICKET_PENALTY;
                _aiTotalRuns = _aiTotalRuns < 0 ? 0 : _aiTotalRuns;
                _aiWickets++;
                _textCommentary.text = _aiPlayer._aiPlayerInfo.name + " " + MonoSingleton<LocalizationService>.Instance.GetTextByKey("COMMENTARY_WICKET");
        }
            else
            {
                if (runs[_aiBall - 1] == 6)
                {
                    _textCommentary.text = _aiPlayer._aiPlayerInfo.name + " " + MonoSingleton<LocalizationService>.Instance.GetTextByKey("COMMENTARY_SIXER");
            }
                else
                {
                    _textCommentary.text = _aiPlayer._aiPlayerInfo.name
                        + " " + MonoSingleton<LocalizationService>.Instance.GetTextByKey("COMMENTARY_RUNS_PREFIX")
                        + " "
                        + runs[_aiBall - 1]
                        + " " + MonoSingleton<LocalizationService>.Instance.GetTextByKey("COMMENTARY_RUNS_SUFIX");
                }
                _aiTotalRuns += runs[_aiBall - 1];
            }
            // The lead is recomputed after every opponent ball, so the human panel changes even
            // while the human is not batting.
            _performance.score = GetScoreDifference();
            // While the human is still playing, the live panels update; after ShowResult, the
            // opponent's progress goes to its result card instead.
            if (!_isGameOver)
            {
                StartCoroutine(ShowCommentary());
                _playerScorePanels[1].transform.GetChild(1).GetChild(2).GetComponent<Text>().text = _aiOver + "." + _aiBall % 6;
                _playerScorePanels[1].transform.GetChild(1).GetChild(3).GetComponent<Text>().text = _aiTotalRuns + "/" + _aiWickets;
                // Cyan marks a human lead, red a deficit and white a tie; the colour is written
                // only when it differs from the current one.
                if (_performance.score > 0)
                {
                    if (_playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().color != Color.cyan)
                    {
                        _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().color = Color.cyan;
                    }
                    _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().text = "+" + _performance.score.ToString();
                }
                else if (_performance.score < 0)
                {
                    if (_playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().color != Color.red)
                    {
                        _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().color = Color.red;
                    }
                    _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().text = _performance.score.ToString();
                }
                else
                {
                    if (_playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().color != Color.white)
                    {
                        _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().color = Color.white;
                    }
                    _playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().text = _performance.score.ToString();
                }
            }
            else
            {
                _playerResults[1]._playerRuns.text = _aiTotalRuns.ToString();
                _playerResults[1]._playerWicketsLost.text = _aiWickets.ToString();
                _playerResults[1]._overs.text = _aiOver + "." + _aiBall % 6;
                var waitingText = _playerResults[1].transform.Find("WaitingForOpponent");
                // Example: one over and the opponent on ball 4 shows 6 - 4 = 2 balls remaining.
                var remainingBalls = GameManager.GameManagerObject._totalOvers * 6 - _aiBall;
                waitingText.GetComponent<Text>().text = MonoSingleton<LocalizationService>.Instance.GetTextByKey("SUMMARY_WAITING").Replace("\\n", System.Environment.NewLine) + remainingBalls;
            }
            // Once every wicket has fallen the innings ends early, and _aiBall stays on the
            // dismissal ball.
            if (_aiWickets == GameManager.GameManagerObject._totalWickets)
            {
                _isAIGameOver = true;
                break;
            }
            _aiBall++; 
        }
        // When all balls are bowled the loop leaves _aiBall one past the last ball, so it is
        // pulled back so that the overs read "N.0" and the remaining balls read 0.
        if (_aiBall > GameManager.GameManagerObject._totalOvers * 6) _aiBall--; 
        _isAIGameOver = true;
    }
    /// <summary>
    /// Shows the commentary box (the text's parent) for three seconds after each opponent ball.
    /// </summary>
    IEnumerator ShowCommentary()
    {
        _textCommentary.transform.parent.gameObject.SetActive(true);
        yield return new WaitForSeconds(3f);
        _textCommentary.transform.parent.gameObject.SetActive(false);
    }
    /// <summary>
    /// The verdict is given once: it needs the opponent innings finished and the waiting text that
    /// ShowResult activates, and the body hides that text so later frames skip it.
    /// </summary>
    void Update()
    {

        if (_isAIGameOver && _playerResults[1].transform.Find("WaitingForOpponent").gameObject.GetActive())
        {
            _playerResults[1].transform.Find("WaitingForOpponent").gameObject.SetActive(false);
            // A trailing human gets the opponent's margin as a positive number, e.g. 10 runs
            // against 14 gives score -4 and _winnerScore 4. Since that no longer equals score, the
            // loss branch runs; with score 0 or more both are equal and the win/draw branch runs.
            _winnerScore = _performance.score < 0
                ? _aiTotalRuns - _performance.runs
                : _performance.score;
            if (_winnerScore == _performance.score)
            {
                GameManager.GameManagerObject._winnerImage.SetActive(true);
                // A zero difference is reported as a draw rather than a win by 0.
                GameManager.GameManagerObject._winOrLoseText.text = _winnerScore != 0
                    ? MonoSingleton<LocalizationService>.Instance.GetTextByKey("SUMMARY_WON_MATCH_PREFIX") + " " + _performance.score + " " + MonoSingleton<LocalizationService>.Instance.GetTextByKey("SUMMARY_WON_MATCH_SUFIX")
                    : MonoSingleton<LocalizationService>.Instance.GetTextByKey("SUMMARY_MATCH_DRAW");
                GameManager.GameManagerObject._winOrLoseText.gameObject.SetActive(true);
            }
            else
            {
                // The losing margin is the absolute difference, e.g. 4 for a score of -4.
                GameManager.GameManagerObject._winOrLoseText.text = MonoSingleton<LocalizationService>.Instance.GetTextByKey("SUMMARY_LOST_MATCH_PREFIX") + " " + Mathf.Abs(_performance.score) + " " + MonoSingleton<LocalizationService>.Instance.GetTextByKey("SUMMARY_LOST_MATCH_SUFIX");
                GameManager.GameManagerObject._winOrLoseText.gameObject.SetActive(true);
                GameManager.GameManagerObject._winnerOpponentImage.SetActive(true);
            }
            GameManager.GameManagerObject._finishButton.SetActive(true);
        }
        
    }
    /// <summary>
    /// Ends the human innings: fills both result cards, shows the opponent's progress and remaining
    /// balls, then shows the result panel. Setting _isGameOver last makes later opponent balls
    /// update the result card.
    /// </summary>
    public void ShowResult()
    {
        if(_playerResults.Length > 0)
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
            _playerResults[1]._overs.text = _aiOver + "." + _aiBall % 6;
            var waitingText = _playerResults[1].transform.Find("WaitingForOpponent");
            var remainingBalls = GameManager.GameManagerObject._totalOvers * 6 - _aiBall;
            waitingText.GetComponent<Text>().text = MonoSingleton<LocalizationService>.Instance.GetTextByKey("SUMMARY_WAITING").Replace("\\n", System.Environment.NewLine) + remainingBalls;
            waitingText.gameObject.SetActive(true);

        }
        GameManager.GameManagerObject._resultPanel.GetComponent<UIController>().Show();
        _isGameOver = true;
    }
    /// <summary>
    /// Returns human runs minus opponent runs, both already net of wicket penalties.
    /// </summary>
    int GetScoreDifference()
    {
        return _performance.runs - _aiTotalRuns;
    }
}
