/*
 * Sets up Google Play Games when the scene starts, signs the local user in, and offers calls for a
 * debug achievement button, a fixed score post, the leaderboard screen and sign-out. Start must
 * run first, because it initializes and activates the platform that every later
 * PlayGamesPlatform.Instance call relies on. The class also passes itself as the real-time
 * multiplayer listener to each room call. Room progress, connection, peer and message callbacks
 * land in public fields, which other scripts read to follow the match.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Quests;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.SavedGame;
using System.Collections.Generic;

// Start()に実装することでシーンがロードされるとき、自動ログインする
public class GooglePlayGameServiceManager : MonoBehaviour, RealTimeMultiplayerListener {
    // リーダーボード
    private const string leaderboard = "xxx";
    /// <summary>
    /// Both bounds are 1, so quick games and invitation rooms always hold the local player and
    /// exactly one opponent.
    /// </summary>
    private const int MinOpponents = 1, MaxOpponents = 1;
    private const int GameVariant = 0;

    /// <summary>
    /// Set only inside the Authenticate callback, so it stays false until sign-in answers and then
    /// holds the latest result.
    /// </summary>
    private bool isAuthenticated = false;

    public string m_message = string.Empty;
    public bool m_roomLoaded = false, m_peerConnected = false;
    public float m_roomProgress;
    /// <summary>
    /// Set true on each incoming message and never cleared here, so a reader has to reset it to
    /// notice the next one.
    /// </summary>
    public bool m_messageReceived = false;

    void Start() {
        // InitializeInstance has to run before Activate so the configuration, which includes the
        // invitation handler, is in place when the platform becomes the active Social
        // implementation.
        PlayGamesPlatform.InitializeInstance(new PlayGamesClientConfiguration.Builder().WithInvitationDelegate(OnInvitationReceived).Build());
        PlayGamesPlatform.Activate();
        Login();
    }

    public void Login()
    {
        Debug.Log("[Start] Authenticate");
        // ローカルユーザー ログイン
        Social.localUser.Authenticate((bool success) => {
            isAuthenticated = success;
            if (success) {
                print("Success logged in");
            } else {
                print("log in failed");
            }
        });
    }

    public void OnGUI()
    {
        // Each click reports the achievement at 100 percent. The callback then records in the
        // unlocked field whether the report succeeded.
        if(GUILayout.Button("Auth: " + isAuthenticated)) {
            // ローカルユーザー アチーブメント 100%達成
            Social.ReportProgress("YOUR_ACHIEVEMENT_ID", 100.0, (bool success) => {
                unlocked = success;
            });
        }
        GUILayout.Button("Unlocked: " + unlocked);
    }

    public void PostScore()
    {
        // Always posts the fixed value 12345 to the leaderboard used by ShowLeaderboard.
        Social.ReportScore(12345L, leaderboard, (bool success) => {
            // ローカルユーザー リーダーボード投稿
            if (success) {
                print("posted score");
            } else {
                print("post failed");
            }
        });
    }

    public void ShowLeaderboard()
    {
        PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboard);
    }

    public void SignOut()
    {
        PlayGamesPlatform.Instance.SignOut();
    }
		
	public void quickGame() {
		// Passing this makes the room callbacks below arrive on this object.
		PlayGamesPlatform.Instance.RealTime.CreateQuickGame(MinOpponents, MaxOpponents, GameVariant, this);
	}
	
	public void inviteFriendGame() {
		PlayGamesPlatform.Instance.RealTime.CreateWithInvitationScreen(MinOpponents, MaxOpponents, GameVariant, this);
	}
	
	public void accept_inbox(){
		PlayGamesPlatform.Instance.RealTime.AcceptFromInbox (this);
	}
	
	public void OnRoomSetupProgress (float percent){
		m_roomProgress = percent;
		print (m_roomProgress);
	}

	public void OnRoomConnected(bool success){
		m_roomLoaded = success;
		if (success) {
			print("Success");
		} else {
			print("Error");
		}
	}
	public void getParticipantID(){
		Participant player = PlayGamesPlatform.Instance.RealTime.GetSelf ();
	}
	public List<Participant> getPlayerList(){
		return PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants ();
	}
	public void OnLeftRoom(){
		m_roomLoaded = false;
	}
	/// <summary>
	/// A single flag rather than a count, so any disconnect clears it even if another peer is still
	/// in the room.
	/// </summary>
	public void OnPeersConnected(string[] participantIds){
		m_peerConnected = true;
	}
	public void OnPeersDisconnected(string[] participantIds){
		m_peerConnected = false;
	}
	public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data){
		// Payloads are decoded as UTF-8 and replace the previous message. The reliability flag and
		// sender id are ignored.
		m_message = System.Text.Encoding.UTF8.GetString(data);
		m_messageReceived = true;
	}
	public void LeaveGame(){
		PlayGamesPlatform.Instance.RealTime.LeaveRoom ();
	}
	
	Invitation mIncomingInvitation = null;

	/// <summary>
	/// With shouldAutoAccept the invitation is accepted at once with this object as listener.
	/// Otherwise it is only kept in mIncomingInvitation.
	/// </summary>
	public void OnInvitationReceived(Invitation invitation, bool shouldAutoAccept) {
		if (shouldAutoAccept) {
			ShowWaitScreen();
			PlayGamesPlatform.Instance.RealTime.AcceptInvitation(invitation.InvitationId, this);
		}
		else {
			mIncomingInvitation = invitation;
		}
	}
	private void ShowWaitScreen() {
	}
	
    bool unlocked = false;
}
