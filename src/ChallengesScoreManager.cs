/*
 * Tracks the local player's score in a challenge match against another player's stored result,
 * keeps the on-screen score panels current and, at the end, shows the outcome and sends it over
 * the socket connection. Awake prepares everything only in a challenge session: it fills panel 0
 * with the local player and panel 1 with the accepted challenge's stored score, or hides panel 1
 * when no challenge was accepted. UpdateMyScore folds each score update into _performance and
 * refreshes the lead over the stored runs. ShowResult then displays the outcome and calls
 * SubmitMatchInfo, which either creates a new challenge or completes the accepted one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class ChallengesScoreManager : MonoBehaviour {

	private ChallengeMatch _matchInfo;
	private PlayerPerformance _performance;
	private bool _isGameOver;
	private AIPlayer _challengedPlayer;
	private int _challengedPlayerOver;
	private int _challengedPlayerWickets;
	private int _challengedPlayerTotalRuns;
	private bool _isChallengeGameOver;
	private int _challengedPlayerBall = 1;

	/// <summary>
	/// Runs removed from the total when the wicket count rises, unless wicket immunity is active;
	/// being public, the Inspector value overrides this default.
	/// </summary>
	public int WICKET_PENALTY = 5;

	public GameObject[] _playerScorePanels;
	public PlayerResult[] _playerResults;
	public Text _textCommentary;

	private SocketManager _socketManager;

	/// <summary>
	/// Names are sent as strings in the match details' winner field, where Player is the side whose
	/// runs are stored in player_runs, the one who set the challenge, and Opponent is the local
	/// player here.
	/// </summary>
	private enum Winner
	{
		Player,
		Opponent,
		Both
	}

	private Winner _winner;

	private void Awake()
	{
		// Outside a challenge match the component is disabled and none of the setup below runs, so
		// _socketManager and _performance stay null.
		this.enabled = SessionManager._isChallengeMatch;
		if (SessionManager._isChallengeMatch)
		{
			_socketManager = GameObject.FindWithTag("NetworkManager").GetComponent<SocketManager>();
			NetworkManager networkManager = _socketManager.GetComponent<NetworkManager>();

			_performance = new PlayerPerformance();

            // With no logged-in player the id falls back to "0".
            _performance.player_id = SessionManager.PlayerInfo != null ? SessionManager.PlayerInfo.id : "0";

			byte[] bytes = null;
			Texture2D playerProfileTexture = null;
			string filePath = "";

			// Reading profile picture
			try
			{
				// The file name comes from the "filename" preference, which FBManager sets when it
				// saves the downloaded profile picture; only a missing file is caught, leaving the
				// default image in place.
				filePath = System.IO.Path.Combine(Application.persistentDataPath, PlayerPrefs.GetString("filename") + ".png");
				bytes = System.IO.File.ReadAllBytes(filePath);
				if (bytes != null && bytes.Count() != 0)
				{
					// LoadImage resizes the texture to the decoded image, so the sprites below
					// take the bottom-left 128 by 128 pixels, the size FBManager requests.
					playerProfileTexture = new Texture2D(1024, 1024);
					playerProfileTexture.LoadImage(bytes);
				}
			}
			catch (System.IO.FileNotFoundException e)
			{
				Debug.Log("File not found" + e);
			}

			if (playerProfileTexture != null)
			{
				// These lookups depend on the panel hierarchy: child 0's first child holds the
				// picture, and child 1 holds the texts, with name at 1, overs at 2, runs/wickets
				// at 3 and score difference at 4.
				_playerScorePanels[0].transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = Sprite.Create(playerProfileTexture, new Rect(0, 0, 128, 128), new Vector2());
				_playerResults[0]._playerPic.GetComponent<Image>().sprite = Sprite.Create(playerProfileTexture, new Rect(0, 0, 128, 128), new Vector2());
			}

            _playerScorePanels[0].transform.GetChild(1).GetChild(1).GetComponent<Text>().text = SessionManager.PlayerInfo.name;
			_playerResults[0]._playerName.text = SessionManager.PlayerInfo.name;
			_playerResults[0]._playerLevel.text = SessionManager.PlayerInfo.level.ToString();


			// No accepted challenge means this player sets the target, so there is no opponent to
			// show and _challengedPlayerTotalRuns stays 0.
			if (networkManager._acceptedChallengeMatchDetails == null)
			{
				_playerScorePanels[1].SetActive(false);
            }	
			else
			{
				// These stored runs are the target that GetScoreDifference and the result checks
				// compare against.
				_challengedPlayerTotalRuns = networkManager._acceptedChallengeMatchDetails.player_runs;

				_playerScorePanels[1].transform.GetChild(1).GetChild(1).GetComponent<Text>().text = networkManager._acceptedChallengeMatchDetails.challenger_name;
				_playerScorePanels[1].transform.GetChild(1).GetChild(2).GetComponent<Text>().text = networkManager._acceptedChallengeMatchDetails.overs.ToString();
				_playerScorePanels[1].transform.GetChild(1).GetChild(3).GetComponent<Text>().text = networkManager._acceptedChallengeMatchDetails.player_runs + "/" + networkManager._acceptedChallengeMatchDetails.player_wickets;

				_playerResults[1]._playerName.text = networkManager._acceptedChallengeMatchDetails.challenger_name;
				_playerResults[1]._playerLevel.text = 1.ToString();
				_playerResults[1]._playerRuns.text = networkManager._acceptedChallengeMatchDetails.player_runs.ToString();
				_playerResults[1]._playerWicketsLost.text = networkManager._acceptedChallengeMatchDetails.player_wickets.ToString();
				_playerResults[1]._overs.text = networkManager._acceptedChallengeMatchDetails.overs.ToString();
				_playerScorePanels[1].SetActive(true);
			}

			// Whatever name was written above, result panel 1 ends up showing _challengedPlayer's
			// name.
			PlayerInfo info = networkManager._challengedPlayer;

			_playerResults[1]._playerName.text = info.name;
        }
    }

    /// <summary>
    /// Over, balls and wickets replace the stored values, while runs is added to the total; the
    /// penalty applies once per call in which the wicket count rises, however much it rises.
    /// </summary>
    public void UpdateMyScore(int over, int balls, int runs, int wickets)
	{
		int reducedScore = 0;
		if (_performance.wickets < wickets)
		{
			// Forfeiting the score earned by wasting one wicket
			reducedScore = WICKET_PENALTY;
			// Immunity absorbs one penalty and is then cleared.
			if (GameManager.GameManagerObject._wicketImmunity)
			{
				reducedScore = 0;
				GameManager.GameManagerObject._wicketImmunity = false;
			}
		}
		_performance.wickets = wickets;
		// Example: total 20, this call adds 4 runs and a wicket falls, so the total becomes 20 + 4
		// - 5 = 19.
		_performance.runs += (runs - reducedScore);
		// The total never goes below zero: with 3 runs and a penalty of 5 it becomes 0, not -2.
		_performance.runs = _performance.runs >= 0 ? _performance.runs : 0;
		// Balls become the decimal part for display, so 3 overs and 4 balls shows as 3.4.
		_performance.over = over + balls / 10f;
		_playerScorePanels[0].transform.GetChild(1).GetChild(2).GetComponent<Text>().text = _performance.over.ToString();
		_playerScorePanels[0].transform.GetChild(1).GetChild(3).GetComponent<Text>().text = _performance.runs + "/" + _performance.wickets;

		// Example: 45 runs against a stored 40 gives +5 in cyan; a deficit shows red with its
		// minus sign, and a tie shows white.
		_performance.score = GetScoreDifference();
		if (_performance.score > 0)
		{
			_playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().color = Color.cyan;
			_playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().text = "+" + _performance.score;
		}
		else if (_performance.score < 0)
		{
			_playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().color = Color.red;
			_playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().text = _performance.score.ToString();
		}
		else
		{
			_playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().color = Color.white;
			_playerScorePanels[0].transform.GetChild(1).GetChild(4).GetComponent<Text>().text = _performance.score.ToString();
		}

    }

	/// <summary>
	/// Sends the final runs and wickets either as a new challenge or as the finishing result of the
	/// accepted one.
	/// </summary>
	private void SubmitMatchInfo()
	{
		NetworkManager networkManager = _socketManager.GetComponent<NetworkManager>();
        if (networkManager._acceptedChallengeMatchDetails == null)
        {
            // Without an accepted challenge, a new one is created with this player's runs as the
            // target for the challenged player.
            _socketManager.CreateChallengeMatch(networkManager._challengedPlayer.id, _performance.runs, _performance.wickets, GameManager.GameManagerObject._totalOvers, SessionManager.PlayerInfo.name, networkManager._challengedPlayer.name);
        }
        else
        {
            // Any exception while filling in or sending the accepted challenge is only logged, so
            // the result is then not submitted.
            try
            {
                networkManager._acceptedChallengeMatchDetails.opponent_runs = _performance.runs;
                networkManager._acceptedChallengeMatchDetails.opponent_wickets = _performance.wickets;
                networkManager._acceptedChallengeMatchDetails.status = ChallengeMatchStatus.Finished.ToString();

                // Example: stored 50 runs against the local 42 gives Player, the challenger; 50
                // against 50 gives Both.
                if (networkManager._acceptedChallengeMatchDetails.player_runs - _performance.runs > 0)
                {
                    networkManager._acceptedChallengeMatchDetails.winner = Winner.Player.ToString();
                }
                else if (networkManager._acceptedChallengeMatchDetails.player_runs == _performance.runs)
                {
                    networkManager._acceptedChallengeMatchDetails.winner = Winner.Both.ToString();
                }
                else
                {
                    networkManager._acceptedChallengeMatchDetails.winner = Winner.Opponent.ToString();
                }

                networkManager._acceptedChallengeMatchDetails.opponent_name = SessionManager.PlayerInfo.name;

                _socketManager.SubmitChallengeMatchInformation(networkManager._acceptedChallengeMatchDetails);
            }
            catch (System.Exception e)
            {
                Debug.Log(e.Message);
            }
        }
	}

	/// <summary>
	/// Shows the result.
	/// </summary>
	public void ShowResult()
	{
		// Shows this player's final figures and the outcome, then submits the result and enables
		// the finish button.
		NetworkManager networkManager = _socketManager.GetComponent<NetworkManager>();

		if (_playerResults.Length > 0)
		{
			_playerResults[0]._playerRuns.transform.parent.gameObject.SetActive(true);
			_playerResults[0]._playerWicketsLost.transform.parent.gameObject.SetActive(true);
			_playerResults[0]._playerRuns.text = _performance.runs.ToString();
			_playerResults[0]._playerWicketsLost.text = _performance.wickets.ToString();
		}

		// A new challenge has no opponent score yet, so the player's runs are shown as the target.
		if (networkManager._acceptedChallengeMatchDetails == null)
		{
			GameManager.GameManagerObject._winOrLoseText.text = "TARGET FOR OPPONENT :" + _performance.runs + " RUNS";
			GameManager.GameManagerObject._winOrLoseText.gameObject.SetActive(true);
		}
		else
		{
			// Margins are runs only: stored 60 against local 52 reads as a loss by 8 runs.
			if (networkManager._acceptedChallengeMatchDetails.player_runs - _performance.runs > 0)
			{
				GameManager.GameManagerObject._winOrLoseText.text = "YOU LOST THE CHALLENGE BY " + (networkManager._acceptedChallengeMatchDetails.player_runs - _performance.runs) + " RUNS";
				GameManager.GameManagerObject._winOrLoseText.gameObject.SetActive(true);
			}
			else if (networkManager._acceptedChallengeMatchDetails.player_runs == _performance.runs)
			{
				GameManager.GameManagerObject._winOrLoseText.text = LocalizationService.Instance.GetTextByKey("SUMMARY_MATCH_DRAW");
				GameManager.GameManagerObject._winOrLoseText.gameObject.SetActive(true);
			}
			else
			{
				GameManager.GameManagerObject._winOrLoseText.text = "YOU WON THE CHALLENGE BY " + (_performance.runs - networkManager._acceptedChallengeMatchDetails.player_runs) + " RUNS";
				GameManager.GameManagerObject._winOrLoseText.gameObject.SetActive(true);
			}
		}

		GameManager.GameManagerObject._resultPanel.GetComponent<UIController>().Show();
		_isGameOver = true;

		SubmitMatchInfo();

		GameManager.GameManagerObject._finishButton.SetActive(true);
	}

	/// <summary>
	/// Without an accepted challenge the target is 0, so this equals the player's own runs.
	/// </summary>
	private int GetScoreDifference()
	{
		return _performance.runs - _challengedPlayerTotalRuns;
	}

	public void ShareOnFB()
	{
		// The share texts use the values last stored by UpdateMyScore; the FBManager is looked up
		// on the same object as SocketManager.
		string title = SessionManager.PlayerInfo.name + " crushed the opponent with +" + _performance.score + " score in CricWars";
		string desc = SessionManager.PlayerInfo.name + " hit " + _performance.runs + " runs in " + _performance.over + " overs with " + _performance.wickets + " wickets";

		_socketManager.GetComponent<FBManager>().Share(title, desc);
	}
}
