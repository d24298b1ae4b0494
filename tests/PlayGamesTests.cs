/*
 * Drives the Google Play Games demo component through its on-screen buttons and through events
 * delivered by PlayGamesPlatform.Instance. Each test starts signed in on a freshly loaded scene.
 * It then checks the manager's room and message fields, the GUILayout button labels, or text
 * printed to the console.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;
using Xunit;

public class PlayGamesTests
{
    private readonly GooglePlayGameServiceManager manager;

    public PlayGamesTests()
    {
        PlayerPrefs.DeleteAll();
        Scene.Load();
        manager = Scene.Find("PlayGames").GetComponent<GooglePlayGameServiceManager>();
    }

    private static void Tap(string button)
    {
        Scene.Tap(Scene.Find("PlayGames", button));
    }

    /// <summary>
    /// What is printed while the button is tapped.
    /// </summary>
    private static string Output(string button)
    {
        // Console.Out is restored in finally, so a tap that throws does not leave later output
        // captured in this writer.
        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { Tap(button); } finally { Console.SetOut(console); }
        return output.ToString();
    }

    [Fact]
    public void SignsInWhenTheSceneLoadsAndFromLogin()
    {
        Assert.Equal("Auth: True", GUILayout.buttons[0]);
        Tap("Sign out");
        Tap("Login");
        Assert.Contains("posted score", Output("Post score"));
    }

    [Fact]
    public void TheAuthButtonUnlocksTheAchievementOnlyWhenSignedIn()
    {
        // Scene.Tap also takes an index here. The result is read from the second button label,
        // which shows an unlock only while signed in.
        Scene.Tap(0);
        Assert.Equal("Unlocked: True", GUILayout.buttons[1]);
        Tap("Sign out");
        Scene.Tap(0);
        Assert.Equal("Unlocked: False", GUILayout.buttons[1]);
    }

    [Fact]
    public void PostsTheScoreAndShowsTheLeaderboardUntilSignedOut()
    {
        Assert.Contains("posted score", Output("Post score"));
        Assert.Contains("12345", Output("Leaderboard"));
        Tap("Sign out");
        Assert.Contains("post failed", Output("Post score"));
        Assert.DoesNotContain("12345", Output("Leaderboard"));
    }

    [Fact]
    public void EachWayIntoARoomConnectsTwoPlayersUntilLeft()
    {
        foreach (var button in new[] { "Quick game", "Invite", "Inbox" })
        {
            Tap(button);
            // Every way in must end with a loaded, fully progressed room of two players. An
            // opponent leaving clears only the peer flag, and the room stays loaded until Leave.
            Assert.True(manager.m_roomLoaded && manager.m_peerConnected);
            Assert.Equal(100, manager.m_roomProgress);
            Assert.Equal(2, manager.getPlayerList().Count);
            PlayGamesPlatform.Instance.RealTime.DeliverOpponentLeft();
            Assert.False(manager.m_peerConnected);
            Tap("Leave");
            Assert.False(manager.m_roomLoaded);
        }
        Tap("Sign out");
        // Once signed out, a quick game loads no room and connects no peer.
        Tap("Quick game");
        Assert.False(manager.m_roomLoaded || manager.m_peerConnected);
    }

    [Fact]
    public void AnAutoAcceptedInvitationJoinsARoomAndAnotherIsHeld()
    {
        // The held invitation is private, so it is read by reflection.
        var held = typeof(GooglePlayGameServiceManager).GetField("mIncomingInvitation", BindingFlags.Instance | BindingFlags.NonPublic);
        var invitation = new Invitation("later");
        // Delivered with false, the invitation is only held. The one delivered with true joins a
        // room and leaves the held one in place.
        PlayGamesPlatform.Instance.DeliverInvitation(invitation, false);
        Assert.Same(invitation, held.GetValue(manager));
        Assert.False(manager.m_roomLoaded);
        PlayGamesPlatform.Instance.DeliverInvitation(new Invitation("now"), true);
        Assert.True(manager.m_roomLoaded);
        Assert.Same(invitation, held.GetValue(manager));
        Tap("Leave");
    }

    [Fact]
    public void AMessageReceivedIsKept()
    {
        Tap("Quick game");
        // The bytes are sent as UTF-8 and expected back as the decoded string.
        PlayGamesPlatform.Instance.RealTime.DeliverMessage(true, Encoding.UTF8.GetBytes("hello"));
        Assert.Equal("hello", manager.m_message);
        Assert.True(manager.m_messageReceived);
        Tap("Leave");
    }
}
