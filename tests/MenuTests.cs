/*
 * Each test drives the menu scene through the engine harness, starting at the menu with
 * World.StartToMenu. Players are seeded on the in-process GameServer, and friends in FBSettings,
 * before World.SignUp runs. The test then invokes menu methods or button onClick handlers and
 * checks UI text, PlayerPrefs and the server's records. Engine.RunUntil polls a condition for up
 * to the given seconds of game time while server replies arrive, and Engine.Run advances a fixed
 * time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Reads the "Name" Text of each child in child order, so assertions check display order as
    /// well as content; a row without a Name child makes Find return null and the chained
    /// GetComponent throw.
    /// </summary>
    static string[] Names(Transform list)
    {
        return Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).Find("Name").GetComponent<Text>().text).ToArray();
    }

    // J23: Facebook friends who play are listed by war points; "View" shows a friend's card.
    [Fact]
    public void FriendsWhoPlayAreListedByWarPoints()
    {
        MenuManager menu = World.StartToMenu();
        GameServer.Instance.AddPlayer("201", "Asha").total_war_points = 30;
        GameServer.Instance.AddPlayer("202", "Ravi").total_war_points = 50;
        // "203" has no player on the server, so it stands for a Facebook friend who does not play
        // and must not be listed.
        FBSettings.Friends = new Dictionary<string, string> { { "201", "Asha" }, { "202", "Ravi" }, { "203", "Not Playing" } };
        World.SignUp(menu);
        // Friends arrive asynchronously after sign-up; the list can only be populated once
        // SessionManager holds them.
        Assert.True(Engine.RunUntil(() => SessionManager.GetFriends() != null, 2f));

        menu.PopulateWarriorsInfo();

        // Ravi (50 war points) comes before Asha (30): descending order. The non-playing friend is
        // left out.
        Assert.Equal(new[] { "Ravi", "Asha" }, Names(menu._friendList));
        Assert.False(menu._noMates.activeSelf);
        // Child 1 is Asha in that order, so her card must show 30.
        menu._friendList.GetChild(1).Find("View").GetComponent<Button>().onClick.Invoke();
        Assert.True(menu._playersInfoPanel.activeSelf);
        Assert.Equal("30", menu._playersInfoWarPoints.text);
    }

    // J24: the invite button opens the app-invite dialog; its answer closes it.
    [Fact]
    public void InviteOpensTheAppInviteDialogUntilItAnswers()
    {
        MenuManager menu = World.SignUp(World.StartToMenu());
        var log = new List<string>();
        Application.LogCallback keep = (m, s, t) => log.Add(m);
        Application.logMessageReceived += keep;

        menu.InviteFBFriends();
        Assert.True(World.Network()._isFBScreenEnabled);
        // The 0.2 s lets the dialog answer arrive; the handler is removed afterwards so the log
        // list stops growing.
        Engine.Run(0.2f);
        Application.logMessageReceived -= keep;

        Assert.False(World.Network()._isFBScreenEnabled);
        Assert.Contains(log, m => m.StartsWith("Invite success!"));
    }

    // J27: the daily board per stadium (runs today, or "nobody played"), the hall of fame with the own row pinned, the reset clock.
    [Fact]
    public void LeaderboardsShowDailyRunsTheHallOfFameAndTheResetClock()
    {
        MenuManager menu = World.StartToMenu();
        GameServer server = GameServer.Instance;
        // Daily runs are keyed by stadium id, a bar and the server's current date, e.g. "1|"
        // followed by yyyy-MM-dd; both entries are for stadium "1" today.
        string today = "|" + server.Now.ToString("yyyy-MM-dd");
        server.AddPlayer("301", "Asha").daily_runs["1" + today] = 40;
        server.AddPlayer("302", "Ravi").daily_runs["1" + today] = 75;
        server.AddPlayer("303", "Top").total_war_points = 900;
        World.SignUp(menu);

        menu.LockedPopUp(GameObject.Find("Leaderboards"));
        // The daily board for the default dropdown choice is filled asynchronously, so the test
        // waits for both rows.
        Assert.True(Engine.RunUntil(() => menu._dailyLeaderboardContent.childCount == 2, 2f));
        Assert.Equal(new[] { "Ravi", "Asha" }, Names(menu._dailyLeaderboardContent));
        Assert.Equal("75", menu._dailyLeaderboardContent.GetChild(0).Find("ScoreHolder/Score").GetComponent<Text>().text);
        Assert.Equal("General", menu._dailyLeaderboardName.text);
        // Choosing entry 2 picks a stadium nobody played today: the rows are cleared and the
        // "nobody played" panel shows.
        menu._leaderboardDropdown.value = 2;
        Assert.True(Engine.RunUntil(() => menu._noMatchPlayedToday.activeSelf && menu._dailyLeaderboardContent.childCount == 0, 2f));

        menu._leaderboardDropdown.value = 0;
        // Entry 0 is the hall of fame. "Top" with 900 war points leads, followed by players this
        // test did not add, so only the first four names are compared.
        Assert.Equal(new[] { "Top", "Karthik", "Arjun", "Ravi" }, Names(menu._leaderboardContent).Take(4));
        // The first-ranked row gets the gold sprite.
        Assert.Same(menu._goldSprite, menu._leaderboardContent.GetChild(0).Find("RankHolder").GetComponent<Image>().sprite);
        Assert.Equal(SessionManager.PlayerInfo.name, menu._myRankDetails.transform.Find("Name").GetComponent<Text>().text);
        Assert.Equal(SessionManager.PlayerInfo.rank.ToString(), menu._myRankDetails.transform.Find("RankHolder/Rank").GetComponent<Text>().text);
        Assert.NotEqual(0, SessionManager.PlayerInfo.rank);
        Assert.Equal(SessionManager.PlayerInfo.rank.ToString(), menu._rank.text);

        // The reset clock counts down to the next server midnight. Its text is compared with
        // tomorrow's date minus now, allowing 10 s either way for elapsed time.
        TimeSpan left = TimeSpan.Parse(menu._resetTimer.text);
        Assert.InRange((server.Now.Date.AddDays(1) - server.Now - left).TotalSeconds, -10, 10);
        Engine.Run(10f);
        // After 10 s of engine time the clock must read about 10 s less, which shows that it
        // ticks.
        Assert.InRange((left - TimeSpan.Parse(menu._resetTimer.text)).TotalSeconds, 9, 11);
    }

    // J27: "View" on a row fetches that player's card; a player the server no longer has gives a pop-up.
    [Fact]
    public void ViewShowsAnotherPlayersCardOrAPopUp()
    {
        MenuManager menu = World.StartToMenu();
        GameServer.Player other = GameServer.Instance.AddPlayer("401", "Meera");
        other.total_war_points = 900;
        other.matches_played = 9;
        other.wins = 7;
        other.star_level = 7;
        World.SignUp(menu);
        menu.LockedPopUp(GameObject.Find("Leaderboards"));
        menu._leaderboardDropdown.value = 0;

        // Rows are named after the player's uid, so "401/View" is Meera's button.
        menu._leaderboardContent.Find("401/View").GetComponent<Button>().onClick.Invoke();
        Assert.True(Engine.RunUntil(() => menu._playersInfoPanel.activeSelf, 2f));
        Assert.Equal("Meera", menu._playersInfoName.text);
        // 7 wins in 9 matches is 77.7 %, shown as "77%": the fraction is truncated, not rounded.
        Assert.Equal("77%", menu._playersInfoWinPercentage.text);
        Assert.Equal("Gold", menu._playersInfoLoyaltyLevel.text);
        // Star level 7 expects the Gold tier with two Gold slots and the remaining three left on
        // the default star.
        Assert.Equal(new[] { "Gold", "Gold", null, null, null }, menu._playersInfoLoyaltySlots.Select(i => i.sprite == menu._defaultLoyaltyStar ? null : i.sprite.name));

        // A uid the server does not know makes the lookup fail.
        menu.ViewDetails(null, "gone");
        Assert.True(Engine.RunUntil(() => menu._popUpPanel.activeSelf, 2f));
        Assert.StartsWith("Unable to retrieve player information", menu._popUpMessage.text);
        // The failure path must also hide the loading panel, not only show the pop-up.
        Assert.False(menu._loadingPanel.activeSelf);
    }

    // J33: the profile panel shows the player's stats and stars; the picked avatar and jersey are saved on the server.
    [Fact]
    public void ProfileShowsStatsAndSavesThePickedAvatarAndJersey()
    {
        MenuManager menu = World.StartToMenu();
        // Stats are registered under the Facebook user id before sign-up, so the session's
        // PlayerInfo carries them.
        GameServer.Player me = GameServer.Instance.AddPlayer(FBSettings.UserId, FBSettings.UserName);
        me.matches_played = 3;
        me.wins = 2;
        me.total_runs = 250;
        me.form = "W,L,W";
        me.star_level = 3;
        World.SignUp(menu);

        menu.LockedPopUp(GameObject.Find("PlayerInfo"));
        Assert.True(menu._profilePanel.activeSelf);
        // 2 wins of 3 is 66.6 %, shown truncated as "66%".
        Assert.Equal("66%", menu._winPercentage.text);
        // 250 runs over 3 matches gives 83.33, formatted to two decimals.
        Assert.Equal("83.33", menu._average.text);
        // Each form entry becomes a green W or a red L with a trailing space, and the list is
        // padded with "- " to five entries.
        Assert.Equal("<color=green>W </color><color=red>L </color><color=green>W </color>- - ", menu._form.text);
        Assert.Equal("Silver", menu._loyaltyLevel.text);
        Assert.Equal(3, menu._loyaltySlots.Count(i => i.sprite != null && i.sprite.name == "Silver"));

        menu.EditPanelTabSwitch(GameObject.Find("Jersey"));
        Assert.True(menu._jerseyPanel.activeSelf);
        menu.SelectDP(menu._displayPicSelection[3]);
        menu.SelectJersey(menu._jerseySelection[2]);
        // SaveEdit sends both picks to the server; the following 0.2 s lets the request land
        // before the server's record is checked.
        menu.SaveEdit();
        Engine.Run(0.2f);

        Assert.Equal(3, me.avatar_id);
        Assert.Equal(2, me.jersey_id);
        Assert.Equal("3", menu._fbDisplayImage.sprite.name);
    }

    // J33: after every sixth match the rate-us pop-up shows; rating opens the store link; achievements are "coming soon".
    [Fact]
    public void RateUsAfterSixMatchesOpensTheStore()
    {
        MenuManager menu = World.StartToMenu();
        // Six matches played, a multiple of six, makes the rate-us pop-up appear right after
        // sign-up.
        GameServer.Instance.AddPlayer(FBSettings.UserId, FBSettings.UserName).matches_played = 6;
        World.SignUp(menu);

        Assert.True(menu._rateUsPopUp.activeSelf);
        menu.RateUs();
        Assert.Equal(World.Network()._gameLink, Application.lastOpenedURL);
        Assert.Equal(1, PlayerPrefs.GetInt("hasRated"));

        menu.ShowAchievements();
        Assert.True(menu._popUpPanel.activeSelf);
        Assert.Equal("Coming soon!", menu._popUpMessage.text);
    }

    // J34: saved settings are applied when the menu starts; a new pick is saved and applied, and a match honours sound and commentary.
    [Fact]
    public void SettingsAreAppliedAtStartAndWhenPicked()
    {
        // Prefs are written after World.Fresh and before the Loading scene starts, so the menu
        // applies them on start.
        World.Fresh();
        PlayerPrefs.SetInt("language", 1);
        PlayerPrefs.SetInt("qualityLevel", 0);
        SceneManager.LoadScene("Loading");
        Assert.True(Engine.RunUntil(Scenes.MenuShown, 60f));
        MenuManager menu = MenuManager.Instance;
        // Saved language 1 is applied as Hindi, and choosing 2 below gives Tamil.
        Assert.Equal("Hindi", MonoSingleton<LocalizationService>.Instance.Localization);
        Assert.Equal(0, QualitySettings.GetQualityLevel());

        // Setting each control's value fires its change handler, which saves and applies the pick
        // immediately.
        menu._volume.value = 1;
        menu._quality.value = 3;
        menu._language.value = 2;
        menu._commentry.value = 1;
        float db;
        // Volume choice 1 mutes: the mixer's masterVolume drops to -80 dB, and -80 is what
        // "audioMute" stores.
        Assert.True(menu._audioMixer.GetFloat("masterVolume", out db) && db == -80f);
        Assert.Equal(3, QualitySettings.GetQualityLevel());
        Assert.Equal("Tamil", MonoSingleton<LocalizationService>.Instance.Localization);
        Assert.Equal(new[] { -80, 3, 2, 1 }, new[] { "audioMute", "qualityLevel", "language", "commentry" }.Select(k => PlayerPrefs.GetInt(k)));

        menu.LaunchPracticeSession();
        Assert.True(Engine.RunUntil(() => GameManager.GameManagerObject != null, 10f));
        GameManager game = GameManager.GameManagerObject;
        // One frame lets the match scene apply the saved mute to its own mixer.
        Engine.Step();
        Assert.True(game._audioMixer.GetFloat("masterVolume", out db) && db == -80f);
        // With commentry saved as 1, a wicket starts no commentary audio.
        game.SetWicket();
        Assert.False(game.commentry._audioSource.isPlaying);
    }

    // J35: help pages turn forward and back with their arrows; the external link, sounds and pop-ups.
    [Fact]
    public void HelpPagesTurnAndLinksSoundsAndPopUpsWork()
    {
        MenuManager menu = World.SignUp(World.StartToMenu());
        // Exactly one of the first six pages may be active; Single throws if none or several are,
        // so every call also checks that.
        Func<string> page = () => Enumerable.Range(0, 6).Select(i => menu._helpPagesPanel.transform.GetChild(i)).Single(t => t.gameObject.activeSelf).name;
        // Resetting first makes the count definite: five Next presses from page 1 reach page 6.
        menu.ResetHelpPage();
        for (int i = 0; i < 5; i++)
            menu.ShowNextHelpPage();
        Assert.Equal("6", page());
        Assert.False(menu._nextButtonObject.activeSelf);
        Assert.True(menu._previousButtonObject.activeSelf);
        menu.ShowPreviousHelpPage();
        Assert.Equal("5", page());
        Assert.True(menu._nextButtonObject.activeSelf && menu._previousButtonObject.activeSelf);
        for (int i = 0; i < 4; i++)
            menu.ShowPreviousHelpPage();
        Assert.Equal("1", page());
        Assert.True(menu._nextButtonObject.activeSelf);
        Assert.False(menu._previousButtonObject.activeSelf);

        // The external link opens a Play Store app page.
        menu.RedirectToCricketCareer();
        Assert.StartsWith("https://play.google.com/store/apps/details?id=", Application.lastOpenedURL);
        menu.PlayClickSound();
        menu.PlaySFX(3);
        Assert.True(menu.clickAudioSource.isPlaying && menu._sfx[3].isPlaying);

        // A locked feature shows the INFO header, while PopUpMessage with false shows the ALERT
        // header.
        menu.LockedPopUp(GameObject.Find("Challenge"));
        Assert.Equal(new[] { "INFO", "Coming soon!" }, new[] { menu._popUpHeaderText.text, menu._popUpMessage.text });
        menu.PopUpMessage("No coins", false);
        Assert.Equal(new[] { "ALERT", "No coins" }, new[] { menu._popUpHeaderText.text, menu._popUpMessage.text });
    }
}
