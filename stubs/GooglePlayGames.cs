// Stand-in for the Google Play Games plugin (namespaces GooglePlayGames, GooglePlayGames.BasicApi and
// its Quests, Multiplayer and SavedGame), whose sign-in and game servers are not on this machine:
// a local player signs in, scores are kept in memory, and a signed-in player's room is filled with
// one stand-in opponent. What a server would send, the host or a test delivers through the Deliver
// methods.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames
{
    /// <summary>
    /// The platform is its own local user.
    /// </summary>
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();
        public readonly RealTimeMultiplayerClient RealTime = new RealTimeMultiplayerClient();
        private readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();
        private PlayGamesClientConfiguration configuration;

        public bool signedIn { get; private set; }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            Instance.configuration = configuration;
        }

        public static void Activate()
        {
            Social.Active = Instance;
        }

        public ILocalUser localUser { get { return this; } }

        public void Authenticate(Action<bool> callback)
        {
            // Signs in at once and always reports success, with no sign-in screen. The plugin can
            // fail to sign in.
            signedIn = true;
            callback(true);
        }

        public void SignOut()
        {
            signedIn = false;
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            callback(signedIn);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (signedIn)
            {
                if (!scores.ContainsKey(board))
                {
                    scores[board] = new List<long>();
                }
                scores[board].Add(score);
            }
            callback(signedIn);
        }

        /// <summary>
        /// There is no UI: the board's scores are printed.
        /// </summary>
        public void ShowLeaderboardUI(string board)
        {
            Console.WriteLine(!signedIn ? "Leaderboard " + board + ": not signed in"
                : "Leaderboard " + board + ": " + (scores.ContainsKey(board) ? string.Join(", ", scores[board]) : "no scores"));
        }

        public void DeliverInvitation(Invitation invitation, bool shouldAutoAccept)
        {
            configuration.InvitationDelegate(invitation, shouldAutoAccept);
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);

    public class PlayGamesClientConfiguration
    {
        public InvitationReceivedDelegate InvitationDelegate { get; private set; }

        public class Builder
        {
            private readonly PlayGamesClientConfiguration configuration = new PlayGamesClientConfiguration();

            public Builder WithInvitationDelegate(InvitationReceivedDelegate invitationDelegate)
            {
                configuration.InvitationDelegate = invitationDelegate;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return configuration;
            }
        }
    }
}

// The script only names these two in a using; a namespace exists in an assembly through a type.
namespace GooglePlayGames.BasicApi.Quests
{
    internal class Placeholder
    {
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    internal class Placeholder
    {
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public interface RealTimeMultiplayerListener
    {
        void OnRoomSetupProgress(float percent);
        void OnRoomConnected(bool success);
        void OnLeftRoom();
        void OnPeersConnected(string[] participantIds);
        void OnPeersDisconnected(string[] participantIds);
        void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
    }

    public class Participant
    {
        public readonly string ParticipantId;

        public Participant(string participantId)
        {
            ParticipantId = participantId;
        }
    }

    public class Invitation
    {
        public readonly string InvitationId;

        public Invitation(string invitationId)
        {
            InvitationId = invitationId;
        }
    }

    public class RealTimeMultiplayerClient
    {
        private static readonly Participant self = new Participant("player"), opponent = new Participant("opponent");
        private RealTimeMultiplayerListener room;
        private readonly List<Participant> participants = new List<Participant>();

        /// <summary>
        /// The opponent counts and variant are ignored. No matchmaking takes place: Join fills the
        /// room at once.
        /// </summary>
        public void CreateQuickGame(int minOpponents, int maxOpponents, int variant, RealTimeMultiplayerListener listener)
        {
            Join(listener);
        }

        /// <summary>
        /// No invitation screen is shown.
        /// </summary>
        public void CreateWithInvitationScreen(int minOpponents, int maxOpponents, int variant, RealTimeMultiplayerListener listener)
        {
            Join(listener);
        }

        public void AcceptFromInbox(RealTimeMultiplayerListener listener)
        {
            Join(listener);
        }

        public void AcceptInvitation(string invitationId, RealTimeMultiplayerListener listener)
        {
            // The invitation id is ignored.
            Join(listener);
        }

        private void Join(RealTimeMultiplayerListener listener)
        {
            // Every callback runs before the create or accept call returns. A player who is not
            // signed in gets OnRoomConnected(false). Otherwise the listener gets progress 100,
            // then the opponent as a connected peer, then OnRoomConnected(true).
            if (!PlayGamesPlatform.Instance.signedIn)
            {
                listener.OnRoomConnected(false);
                return;
            }
            room = listener;
            participants.Clear();
            participants.Add(self);
            participants.Add(opponent);
            listener.OnRoomSetupProgress(100);
            listener.OnPeersConnected(new[] { opponent.ParticipantId });
            listener.OnRoomConnected(true);
        }

        public Participant GetSelf()
        {
            return self;
        }

        public List<Participant> GetConnectedParticipants()
        {
            return new List<Participant>(participants);
        }

        public void LeaveRoom()
        {
            if (room != null)
            {
                var listener = room;
                room = null;
                participants.Clear();
                listener.OnLeftRoom();
            }
        }

        public void DeliverMessage(bool isReliable, byte[] data)
        {
            room.OnRealTimeMessageReceived(isReliable, opponent.ParticipantId, data);
        }

        public void DeliverOpponentLeft()
        {
            participants.Remove(opponent);
            room.OnPeersDisconnected(new[] { opponent.ParticipantId });
        }
    }
}
