using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.GameAssets.Scripts.BOs;
using Example;
using Facebook.Unity;
using SocketIO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MultiplayerTests
{
    static GameServer Server { get { return GameServer.Instance; } }
    static GameServer.Player Me { get { return Server.Players[FBSettings.UserId]; } }
    static GameManager Gm { get { return GameManager.GameManagerObject; } }

    // From the loading screen to the menu, then signed in with Facebook (J4); friends are set up first.
    static MenuManager SignedIn(params string[] friends)
    {
        MenuManager menu = World.StartToMenu();
        foreach (string f in friends)
        {
            Server.AddPlayer("uid-" + f, f);
            FBSettings.Friends["uid-" + f] = f;
        }
        menu.FBSignUp();
        Assert.True(Engine.RunUntil(() => SessionManager.PlayerInfo != null && PhotonNetwork.playerName != "", 10f));
        return menu;
    }

    // Picks a stadium card (and, signed in, these boosters) and waits for the room matchmaking creates (J7).
    static void ToRoom(MenuManager menu, string card, params string[] boosters)
    {
        menu.ShowInventory(World.Card(card));
        foreach (string id in boosters)
            World.Tap(menu, id);
        menu.StartMatchUp();
        Assert.True(Engine.RunUntil(() => PhotonNetwork.inRoom, 15f));
    }

    // Another player joins the room, instantiates its Player object and sends its profile.
    static PhotonView Join(string name)
    {
        Server.AddPlayer("uid-" + name, name);
        PhotonPlayer other = PhotonNetwork.AddRemotePlayer(name, null);
        GameObject go = PhotonNetwork.InstantiateRemote(other, "Player", Vector3.zero, Quaternion.identity);
        go.GetComponent<PhotonView>().ReceiveRemoteRPC("UpdateOthersInfo", 0, 1, null, name, "uid-" + name, 1, 1);
        other.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "id", go.name } });
        return go.GetComponent<PhotonView>();
    }

    // Waits for the match scene; its bowling plan is set, the first ball not yet bowled.
    static void WaitForMatch()
    {
        Assert.True(Engine.RunUntil(() => Gm, 60f));
        Engine.Run(1f);
    }

    // The local innings: each delivery ends (as the ball does) with these runs.
    static void Bat(int runsPerBall)
    {
        for (int i = 0; i < Gm._totalOvers * 6; i++)
        {
            Gm.SetRuns(runsPerBall);
            Gm.OnDeliveryEnd();
        }
        Engine.Run(1f);
    }

    static void Score(PhotonView other, int runs)
    {
        other.ReceiveRemoteRPC("UpdateScore", other.name, 2f, runs, 0, 0, 0);
    }

    // Signed in, a two-player match on "General" against Rival, who has scored 5.
    static PhotonView TwoPlayerMatch()
    {
        ToRoom(SignedIn(), "General");
        PhotonView rival = Join("Rival");
        WaitForMatch();
        Score(rival, 5);
        return rival;
    }

    // ... the player scores 12 (1 a ball), then Rival finishes.
    static PhotonView WonTwoPlayerMatch()
    {
        PhotonView rival = TwoPlayerMatch();
        Bat(1);
        rival.ReceiveRemoteRPC("SetGameOver");
        Engine.Run(1f);
        return rival;
    }

    // J19: the master's bowling plan reaches every client, the opponent's score and game over arrive by RPC,
    // and once both innings are over the master submits the match.
    [Fact]
    public void TwoPlayerMatchEndsWithTheMastersSubmission()
    {
        PhotonView rival = TwoPlayerMatch();
        Assert.NotNull(GameObject.FindWithTag("Bowler"));
        Bat(1);
        Assert.True(Gm._resultPanel.activeSelf);
        Assert.False(Server.Matches[1].submitted);

        rival.ReceiveRemoteRPC("SetGameOver");
        Engine.Run(1f);

        Assert.Equal("YOU WON BY 7 RUNS", Gm._winOrLoseText.text);
        Assert.True(Server.Matches[1].submitted);
        Assert.Equal(1, Me.wins);
        Assert.Equal(5000 - 100 + 180, Me.zeal_coins);
        Assert.Equal(1, Server.Players["uid-Rival"].matches_played);
    }

    // J19: an opponent who leaves mid-match loses; the master submits their innings so far without waiting.
    [Fact]
    public void OpponentLeavingMidMatchLosesIt()
    {
        TwoPlayerMatch();
        PhotonNetwork.RemoveRemotePlayer(PhotonNetwork.playerList.Last());
        Bat(1);

        Assert.Equal("YOU WON BY 7 RUNS", Gm._winOrLoseText.text);
        Assert.Equal(1, Me.wins);
        Assert.Equal(5, Server.Players["uid-Rival"].total_runs);
        Assert.Equal(0, Server.Players["uid-Rival"].wins);
    }

    // J7: an opponent who leaves before the start sends the player back to the lobby, out of the room,
    // so the next search creates a fresh room for the stadium picked.
    [Fact]
    public void OpponentLeavingBeforeTheStartLeavesTheRoom()
    {
        ToRoom(SignedIn(), "General");
        Join("Rival");
        PhotonNetwork.RemoveRemotePlayer(PhotonNetwork.playerList.Last());
        Assert.True(Engine.RunUntil(Scenes.MenuShown, 30f));
        Assert.False(PhotonNetwork.inRoom);

        int chepauk = World.Card("Chepauk").Id;
        ToRoom(MenuManager.Instance, "Chepauk");
        Assert.Equal(chepauk, PhotonNetwork.room.CustomProperties["id"]);
        Assert.Equal(1, PhotonNetwork.room.PlayerCount);
    }

    // J19: the opponent's game over may come before any of its scores; the match still ends in the player's win.
    [Fact]
    public void OpponentsGameOverBeforeItsFirstScoreEndsTheMatch()
    {
        ToRoom(SignedIn(), "General");
        PhotonView rival = Join("Rival");
        WaitForMatch();
        rival.ReceiveRemoteRPC("SetGameOver");
        Bat(1);
        Assert.Equal("YOU WON BY 12 RUNS", Gm._winOrLoseText.text);
    }

    // J19: an opponent who leaves just before the match scene loads: the match starts alone and the pop-up sends the player back.
    [Fact]
    public void OpponentLeavingAsTheMatchLoadsShowsThePopUp()
    {
        var errors = new List<string>();
        Application.LogCallback onLog = (text, stack, type) => { if (type == LogType.Exception) errors.Add(text); };
        ToRoom(SignedIn(), "General");
        Join("Rival");
        Engine.Run(4f);
        PhotonNetwork.RemoveRemotePlayer(PhotonNetwork.playerList.Last());
        Application.logMessageReceived += onLog;
        WaitForMatch();
        Application.logMessageReceived -= onLog;
        Assert.Empty(errors);
        Assert.True(World.Network()._popUp.activeSelf);
    }

    // J19: with a comma as the decimal separator, the waiting label counts the balls an opponent has left mid-over.
    [Fact]
    public void BallsLeftUnderACommaDecimalLocale()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        try
        {
            PhotonView rival = TwoPlayerMatch();
            CultureInfo.CurrentCulture = comma;
            rival.ReceiveRemoteRPC("UpdateScore", rival.name, 1.3f, 8, 0, 0, 0);
            Bat(1);
            Text waiting = Gm.GetComponent<ScoreManager>()._playerResults[1].transform.Find("WaitingForOpponent").GetComponent<Text>();
            Assert.EndsWith(": 3", waiting.text);
            rival.ReceiveRemoteRPC("UpdateScore", rival.name, 1.4f, 9, 0, 0, 0);
            Assert.EndsWith(": 2", waiting.text);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    // J11: a tournament room with three players starts at the timeout, charging the fee and the chosen booster once;
    // the two top scorers share the win, shown as a draw.
    [Fact]
    public void TournamentStartsWithThreeAtTheTimeoutAndPaysTheTopScorers()
    {
        ToRoom(SignedIn(), "FourPlayerTournament", "1");
        PhotonView a = Join("Anil"), b = Join("Bala");
        WaitForMatch();
        Assert.Equal(new long[] { 5000 - 250, 3 - 1 }, new long[] { Me.zeal_coins, Me.boosters[1][0] });
        Assert.Equal(3, GameObject.Find("PlayerList").transform.childCount);
        Score(a, 12);
        Score(b, 5);
        Bat(1);
        a.ReceiveRemoteRPC("SetGameOver");
        b.ReceiveRemoteRPC("SetGameOver");
        Engine.Run(1f);

        Assert.Equal("MATCH DRAWN", Gm._winOrLoseText.text);
        Assert.Equal(new[] { 1, 1, 0 }, new[] { Me.wins, Server.Players["uid-Anil"].wins, Server.Players["uid-Bala"].wins });
        FourPlayerTournamentScoreManager t = Gm.GetComponent<FourPlayerTournamentScoreManager>();
        Assert.Equal("800", t._playerToResultMap[a.name]._total.text);
        Assert.NotEqual("800", t._playerToResultMap[b.name]._total.text);
    }

    // J11: all players level on runs: a draw, and the prize for each.
    [Fact]
    public void TournamentWithAllLevelIsDrawn()
    {
        ToRoom(SignedIn(), "FourPlayerTournament");
        PhotonView a = Join("Anil"), b = Join("Bala");
        WaitForMatch();
        Score(a, 12);
        Score(b, 12);
        Bat(1);
        a.ReceiveRemoteRPC("SetGameOver");
        b.ReceiveRemoteRPC("SetGameOver");
        Engine.Run(1f);

        Assert.Equal("MATCH DRAWN", Gm._winOrLoseText.text);
        Assert.Equal("800", Gm.GetComponent<FourPlayerTournamentScoreManager>()._playerResults[0]._total.text);
    }

    // J20: both players opt in for a rematch; the master creates a new match and the game reloads.
    [Fact]
    public void TwoPlayerRematchStartsANewMatch()
    {
        PhotonView rival = WonTwoPlayerMatch();
        GameManager first = Gm;
        first.ReadyForRematch();
        first.ReadyForRematchContinue();
        rival.ReceiveRemoteRPC("SetReadyForRematch");
        Assert.True(Engine.RunUntil(() => Gm && Gm != first, 20f));
        Assert.Equal(2, Server.Matches.Count);
    }

    // J22: a signed-in winner shares the result to Facebook.
    [Fact]
    public void WinnerSharesTheResult()
    {
        WonTwoPlayerMatch();
        Assert.True(Gm._shareToFacebook.activeSelf);
        Gm.ShareResult();
        Engine.Run(0.5f);
        Assert.StartsWith("Local crushed the opponent with +7 ", FB.LastShare[0]);
    }

    // Signed in, from the waiting screen to a match against the AI opponent (J8).
    static void AIMatch()
    {
        ToRoom(SignedIn(), "General");
        WaitForMatch();
        Assert.True(SessionManager._isAIGame);
    }

    // J20: against the AI, the rematch starts when the AI accepts (its 20 % draw).
    [Fact]
    public void AIRematchStartsWhenTheAIAccepts()
    {
        AIMatch();
        Bat(1);
        Engine.FrameTime = 0.5f;
        Assert.True(Engine.RunUntil(() => Gm._rematchButton.activeSelf, 300f));
        GameManager first = Gm;
        Random.InitState(4);
        first.ReadyForRematch();
        first.ReadyForRematchContinue();
        Assert.True(Engine.RunUntil(() => Gm && Gm != first, 20f));
        Assert.Equal(2, Server.Matches.Count);
    }

    // J21: giving up an AI match submits it (the AI keeps all its balls) and goes back to the lobby.
    [Fact]
    public void GivingUpSubmitsTheMatchAndReturnsToTheLobby()
    {
        AIMatch();
        Gm.GiveUpConfirmation();
        Assert.True(Gm._popupMessage.activeSelf);
        Gm.GiveUp();
        Assert.True(Server.Matches[1].submitted);
        Assert.Equal(1, Me.matches_played);
        Assert.True(Engine.RunUntil(Scenes.MenuShown, 30f));
        Assert.False(SessionManager._isAIGame);
    }

    // J25: the player challenges a friend: a solo innings on "General", then the server records the target.
    [Fact]
    public void ChallengingAFriendSetsTheirTarget()
    {
        MenuManager menu = SignedIn("Mate");
        Assert.True(Engine.RunUntil(() => SessionManager.GetFriends() != null, 5f));
        menu.LaunchChallengeMatch("uid-Mate");
        WaitForMatch();
        Bat(1);

        Assert.Equal("TARGET FOR OPPONENT :12 RUNS", Gm._winOrLoseText.text);
        GameServer.Challenge c = Server.Challenges.Values.Single();
        Assert.Equal(new object[] { "uid-Mate", 12, 2 }, new object[] { c.opponent_id, c.player_runs, c.overs });
    }

    // Another signed-in player (its own socket) challenges this player with these targets.
    static void ChallengedBy(string name, params int[] targets)
    {
        SocketIOComponent s = new GameObject(name).AddComponent<SocketIOComponent>();
        s.Connect();
        s.Emit("SIGN_UP", new JSONObject(new Dictionary<string, string> { { "uid", "uid-" + name }, { "userName", name } }));
        foreach (int runs in targets)
            s.Emit("CREATE_CHALLENGE_MATCH", new JSONObject(new Dictionary<string, string> { { "opponent_id", FBSettings.UserId }, { "player_runs", runs.ToString() },
                { "player_wickets", "1" }, { "overs", "2" }, { "challenger_name", name }, { "opponent_name", FBSettings.UserName } }));
    }

    // J26: two new challenges are offered with accept and decline; the player declines one and accepts the other, beats its
    // target and the result is submitted.
    [Fact]
    public void ChallengesAreDeclinedOrAcceptedAndPlayed()
    {
        MenuManager menu = SignedIn();
        ChallengedBy("Mate", 20, 8);
        Assert.True(Engine.RunUntil(() => SessionManager._playerChallengeNotifications != null && SessionManager._playerChallengeNotifications.Count == 2, 5f));
        menu.SetChallengeNotifications();
        ChallengeNotification[] n = SessionManager._playerChallengeNotifications.Values.OrderBy(x => x.id).ToArray();
        Transform rows = menu._challengeNotificationsParent.transform;
        Assert.All(n, x => Assert.True(rows.Find(x.id + "/Accept").gameObject.activeSelf && rows.Find(x.id + "/Decline").gameObject.activeSelf));
        rows.Find(n[0].id.ToString()).Find("Decline").GetComponent<Button>().onClick.Invoke();
        rows.Find(n[1].id.ToString()).Find("Accept").GetComponent<Button>().onClick.Invoke();
        WaitForMatch();
        Assert.Equal("8/1", Gm.GetComponent<ChallengesScoreManager>()._playerScorePanels[1].transform.GetChild(1).GetChild(3).GetComponent<Text>().text);
        Bat(1);

        Assert.Equal("YOU WON THE CHALLENGE BY 4 RUNS", Gm._winOrLoseText.text);
        GameServer.Challenge declined = Server.Challenges[n[0].challenge_match_id.ToString()], accepted = Server.Challenges[n[1].challenge_match_id.ToString()];
        Assert.Equal("Declined", declined.status);
        Assert.Equal(new object[] { "Finished", 12, "Opponent" }, new object[] { accepted.status, accepted.opponent_runs, accepted.winner });
    }
}
