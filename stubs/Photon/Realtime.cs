// Stand-in for Photon Realtime (Photon.Realtime): the players, rooms and settings the in-process server deals in.
using System.Collections.Generic;

namespace Photon.Realtime
{
    /// <summary>
    /// Rooms and players are plain objects here; IsMasterClient means first in the room's player
    /// list, where Photon follows the room's master-client id.
    /// </summary>
    public class Player
    {
        internal Room room;

        public int ActorNumber { get; internal set; } = -1;
        public string NickName { get; set; } = "";
        public bool IsMasterClient => room != null && room.players[0] == this;
    }

    public class Room
    {
        internal readonly List<Player> players = new List<Player>();
        internal readonly List<Photon.Pun.SentRpc> buffer = new List<Photon.Pun.SentRpc>();
        internal byte maxPlayers;
        internal int nextActor = 1;

        public bool IsOpen { get; set; } = true;
        public bool IsVisible { get; set; } = true;
        public int PlayerCount => players.Count;
    }

    public class RoomOptions
    {
        public byte MaxPlayers { get; set; }
    }

    public class TypedLobby
    {
    }

    public class AppSettings
    {
        public string AppVersion;
    }

    public enum DisconnectCause
    {
        None,
        ClientTimeout,
        DisconnectByClientLogic
    }

    public interface IMatchmakingCallbacks
    {
        void OnJoinedRoom();
        void OnJoinRandomFailed(short returnCode, string message);
        void OnLeftRoom();
    }
}
