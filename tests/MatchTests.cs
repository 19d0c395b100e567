using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.GameAssets.Scripts.BOs;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MatchTests
{
    // From the menu's General stadium card to the waiting screen (a logged-in player signs up first and starts from the
    // booster inventory).
    static LoadingManager Matchmake(bool loggedIn)
    {
        MenuManager menu = World.StartToMenu();
        if (loggedIn)
        {
            menu.FBSignUp();
            Assert.True(Engine.RunUntil(() => SessionManager.PlayerInfo != null && !menu._loadingPanel.activeSelf, 30f), "sign-up did not finish");
        }
        menu.ShowInventory(World.Card("General"));
        if (loggedIn)
            menu.StartMatchUp();
        Engine.Step();
        return UnityEngine.Object.FindObjectOfType<LoadingManager>();
    }

    // Matchmaking alone until the waiting screen falls back to the AI opponent and "Game" loads.
    static GameManager AIMatch(bool loggedIn)
    {
        Matchmake(loggedIn);
        Assert.True(Engine.RunUntil(() => GameManager.GameManagerObject != null, 60f), "the AI match did not load");
        return GameManager.GameManagerObject;
    }

    // Ends the player's next deliveries as the game does, the first one scoring the runs.
    static void Bat(GameManager gm, int balls, int runs)
    {
        for (int i = 0; i < balls; i++)
        {
            gm.SetRuns(i == 0 ? runs : 0);
            gm.OnDeliveryEnd();
        }
    }

    // The same, a six a ball, until the innings is over (the HUD goes).
    static void BatOut(GameManager gm)
    {
        while (gm._hud.activeSelf)
        {
            gm.SetRuns(6);
            gm.OnDeliveryEnd();
        }
    }

    static string PanelText(GameObject scorePanel, int child)
    {
        return scorePanel.transform.GetChild(1).GetChild(child).GetComponent<Text>().text;
    }

    static GameObject Waiting(PlayerResult result)
    {
        return result.transform.Find("WaitingForOpponent").gameObject;
    }

    static int[] Plan(AIScoreManager ai, string field)
    {
        return (int[])typeof(AIScoreManager).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ai);
    }

    // J7 (+ issue 5): three join attempts 3 s apart, then a room for the stadium; the countdown, its messages and the
    // player's card; a second player fills the room and the StartMatch RPC reaches the network manager.
    [Fact]
    public void MatchmakingCreatesARoomAfterThreeJoinAttemptsAndCountsDown()
    {
        LoadingManager lm = Matchmake(false);
        float start = Time.time;

        Assert.True(Engine.RunUntil(() => PhotonNetwork.inRoom, 10f));
        Assert.InRange(Time.time - start, 5.9f, 6f);
        Assert.True(PhotonNetwork.isMasterClient);
        Assert.Equal(1, PhotonNetwork.room.CustomProperties["id"]);
        Assert.Equal(1, GameObject.Find("PlayerList").transform.childCount);
        Assert.True(lm.myInfo.panel.activeSelf);
        Assert.Equal(PlayerPrefs.GetString("playerName"), lm.myInfo.playerName.text);
        Assert.Equal("100", lm.myInfo.entryFees.text);
        Assert.Equal("General", lm._stadiumName.text);
        Engine.Run(1f);
        Assert.Equal("Getting the stadium ready...", lm._message.text);
        Assert.True(Engine.RunUntil(() => lm._message.text == "Searching for an opponent...", 10f));
        Assert.Equal("20", lm._counter.text);

        PhotonNetwork.AddRemotePlayer("", null);
        Engine.Step();
        Assert.False(PhotonNetwork.room.IsVisible);
        Assert.Equal("1", World.Network()._stadiumId);
        Assert.NotNull(World.Network()._player.GetComponent<Player>().matchInfo);
    }

    // J8: alone at 5-10 s left, the waiting screen leaves the room and shows a fetched AI opponent; a logged-in player's
    // match is created on the server, then "Game" loads with the AI score manager.
    [Fact]
    public void WaitingScreenFallsBackToAnAIOpponentAndLoadsTheGame()
    {
        LoadingManager lm = Matchmake(true);

        Assert.True(Engine.RunUntil(() => lm._stamp.activeSelf, 40f));
        Assert.False(PhotonNetwork.inRoom);
        Assert.InRange(int.Parse(lm._counter.text), 5, 10);
        Assert.Equal("Ravi", lm.normalOpponentInfo.playerName.text);
        Assert.Equal("2", lm.normalOpponentInfo.level.text);
        Assert.Equal("1", lm.normalOpponentInfo.profilePic.sprite.name);
        Assert.Contains(GameServer.Instance.Received, r => r.StartsWith("FETCH_AI_PLAYER"));
        Assert.Equal("1", World.Network()._aiMatchId);

        Assert.True(Engine.RunUntil(() => GameManager.GameManagerObject != null, 10f));
        var ai = GameManager.GameManagerObject.GetComponent<AIScoreManager>();
        Assert.True(ai.enabled);
        Assert.Equal("Ravi", PanelText(ai._playerScorePanels[1], 1));
        Assert.Equal("180", ai._playerResults[0]._prize.text);
    }

    // J18: the AI bats in game time beside the player (live gap, commentary); after both innings a logged-in winner gets the
    // war points and prize, and the match and performance are submitted (the server's reply is handled).
    [Fact]
    public void AIInningsRunsBesideThePlayersAndTheWinIsSubmitted()
    {
        var log = new List<string>();
        Application.LogCallback onLog = (text, stack, type) => log.Add(text);
        Application.logMessageReceived += onLog;
        GameManager gm = AIMatch(true);
        var ai = gm.GetComponent<AIScoreManager>();

        Bat(gm, 6, 36);
        Assert.True(Engine.RunUntil(() => !string.IsNullOrEmpty(ai._textCommentary.text), 25f));
        Assert.StartsWith("Ravi ", ai._textCommentary.text);
        Assert.True(ai._textCommentary.transform.parent.gameObject.activeSelf);
        Func<string, int> runs = score => int.Parse(score.Split('/')[0]);
        Assert.Equal(runs(PanelText(ai._playerScorePanels[0], 3)) - runs(PanelText(ai._playerScorePanels[1], 3)), int.Parse(PanelText(ai._playerScorePanels[0], 4)));

        BatOut(gm);
        Assert.True(Waiting(ai._playerResults[1]).activeSelf);
        Assert.True(Engine.RunUntil(() => !Waiting(ai._playerResults[1]).activeSelf, 300f));
        Engine.Run(0.5f);
        Application.logMessageReceived -= onLog;
        Assert.StartsWith("YOU WON BY", gm._winOrLoseText.text);
        Assert.Equal("+10", ai._playerResults[0]._playerScore.text);
        Assert.Equal("180", ai._playerResults[0]._total.text);
        Assert.True(gm._shareToFacebook.activeSelf);
        string uid = SessionManager.PlayerInfo.id;
        Assert.Single(GameServer.Instance.Received, r => r.StartsWith("SUBMIT_MATCH_INFO") && r.Contains("\"winner_player_ids\":[\"" + uid + "\"]"));
        Assert.Single(GameServer.Instance.Received, r => r.StartsWith("SUBMIT_PLAYER_PERFORMANCE") && r.Contains("\"runs\":" + ai._playerResults[0]._playerRuns.text + ","));
        Assert.Contains("Match Information Submitted", log);
        GameServer.Player me = GameServer.Instance.Players[uid];
        Assert.Equal(1, me.wins);
        Assert.Equal(5080, me.zeal_coins);
    }

    // J18: a guest's win, draw and loss against an AI plan of one run a ball; the prize goes to the coins kept on the device.
    [Theory]
    [InlineData(13, "YOU WON BY", 180)]
    [InlineData(12, "MATCH DRAWN", 180)]
    [InlineData(11, "YOU LOST BY", 0)]
    public void GuestResultAgainstTheAIKeepsThePrizeOnTheDevice(int runs, string result, int prize)
    {
        GameManager gm = AIMatch(false);
        var ai = gm.GetComponent<AIScoreManager>();
        Array.Fill(Plan(ai, "_runs"), 1);
        Array.Clear(Plan(ai, "_wicketSequence"));

        Bat(gm, 12, runs);
        Assert.True(Engine.RunUntil(() => gm._finishButton.activeSelf, 300f));
        Assert.StartsWith(result, gm._winOrLoseText.text);
        Assert.Equal("12", ai._playerResults[1]._playerRuns.text);
        Assert.Equal(prize.ToString(), ai._playerResults[0]._total.text);
        Assert.Equal(5000 - 100 + prize, PlayerPrefs.GetInt("zealCoins"));
        Assert.DoesNotContain(GameServer.Instance.Received, r => r.StartsWith("SUBMIT"));
    }

    // J18: the AI all out first (the usual order in play): the result waits for the end of the player's innings.
    [Fact]
    public void ResultWaitsForThePlayerWhenTheAIIsAllOutFirst()
    {
        GameManager gm = AIMatch(false);
        var ai = gm.GetComponent<AIScoreManager>();
        Array.Copy(new[] { 1, 2, 3 }, Plan(ai, "_wicketSequence"), 3);

        Assert.True(Engine.RunUntil(() => PanelText(ai._playerScorePanels[1], 3) == "0/3", 45f));
        Engine.Run(1f);
        Assert.False(gm._finishButton.activeSelf);
        BatOut(gm);
        Engine.Step();
        Assert.True(gm._finishButton.activeSelf);
        Assert.StartsWith("YOU WON BY", gm._winOrLoseText.text);
    }

    // J18 rule: every over of the AI's plan makes its target, the AI's runs per over give or take 3 and never below 0.
    [Theory]
    [InlineData(300, 27, 33)]
    [InlineData(0, 0, 3)]
    public void EveryOverOfTheAIsPlanMeetsItsTarget(int runsIn10Overs, int least, int most)
    {
        World.Fresh();
        int[] plan = new AIPlayer(new PlayerInfo { total_runs = runsIn10Overs, total_overs = 10 }, 20, 3).GetAIPlayerRuns();
        for (int over = 0; over < 20; over++)
            Assert.InRange(plan.Skip(over * 6).Take(6).Sum(), least, most);
    }

    // J9: practice from the menu: no stadium id gives 25 overs and 100 wickets with no scoring; the end shows the pop-up.
    [Fact]
    public void PracticeIsAnUnscoredMatchOf25OversEndingInThePopup()
    {
        MenuManager menu = World.StartToMenu();
        var errors = new List<string>();
        Application.LogCallback onLog = (text, stack, type) => { if (type != LogType.Log) errors.Add(text); };
        Application.logMessageReceived += onLog;
        menu.LaunchPracticeSession();
        Assert.True(Engine.RunUntil(() => GameManager.GameManagerObject != null, 10f));
        Engine.Run(1f);
        Application.logMessageReceived -= onLog;
        GameManager gm = GameManager.GameManagerObject;

        Assert.Empty(errors);
        Assert.True(gm._isPractice);
        Assert.Equal(25, gm._totalOvers);
        Assert.Equal(100, gm._totalWickets);
        Assert.False(gm.GetComponent<ScoreManager>().enabled || gm.GetComponent<AIScoreManager>().enabled);
        Assert.False(gm.GetComponent<ScoreManager>()._playerScorePanels[0].activeSelf);
        Assert.True(gm._practiceQuitMatchButton.activeSelf);
        Bat(gm, 149, 0);
        Assert.False(gm._popupMessage.activeSelf);
        Bat(gm, 1, 0);
        Assert.True(gm._popupMessage.activeSelf);
    }

    // J10: the first launch offers the tutorial (then marked played); it starts almost frozen until "continue", and the
    // player's over and the scripted AI's over end in the result and the Finish button.
    [Fact]
    public void TutorialFromTheFirstLaunchPromptEndsInAResult()
    {
        MenuManager menu = World.StartToMenu();
        Assert.True(menu._tutorialCanvas.activeSelf);
        menu.TutorialSelect(true);
        Assert.True(Engine.RunUntil(() => GameManager.GameManagerObject != null, 10f));
        GameManager gm = GameManager.GameManagerObject;
        var tutorial = gm.GetComponent<TutorialScoreManager>();
        Assert.True(gm._isTutorialMatch);
        Assert.Equal(0.01f, Time.timeScale);
        Assert.Equal(1, PlayerPrefs.GetInt("isTutorialPlayed"));

        tutorial.ContinueTutorial();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1, gm._totalOvers);
        Bat(gm, 6, 37);
        Assert.True(Engine.RunUntil(() => gm._finishButton.activeSelf, 200f));
        Assert.StartsWith("YOU WON BY", gm._winOrLoseText.text);
        Assert.Equal("Kris Srikkanth", tutorial._playerResults[1]._playerName.text);
        Assert.Equal("1.0", tutorial._playerResults[1]._overs.text);
    }
}
