// Stand-in for the Photon cloud: the in-process game server and the opponent a host plays, for runs and tests.
using System;
using System.Collections.Generic;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    // An RPC that reached the other player.
    public record SentRpc(PhotonView View, string MethodName, object[] Args);

    public static class PhotonServer
    {
        static readonly List<Room> rooms = new List<Room>();

        // What the other players received from the local player, in order.
        public static readonly List<SentRpc> ReceivedByOthers = new List<SentRpc>();

        static PhotonServer()
        {
            Engine.reset += () =>
            {
                rooms.Clear();
                ReceivedByOthers.Clear();
            };
        }

        // A remote player opens a room of two and waits in it as its master (actor 1).
        public static Player OpenRemoteRoom() => Join(Open(2), new Player());

        // A remote player joins the local player's room and receives what was buffered there.
        public static Player JoinRemote()
        {
            Player remote = Join(LocalRoom(), new Player());
            ReceivedByOthers.AddRange(remote.room.buffer);
            PhotonNetwork.Post(() => PhotonNetwork.Call<MonoBehaviourPunCallbacks>(t => t.OnPlayerEnteredRoom(remote)));
            return remote;
        }

        public static void LeaveRemote(Player remote)
        {
            if (remote.room != null && remote.room == PhotonNetwork.CurrentRoom)
            {
                PhotonNetwork.Post(() => PhotonNetwork.Call<MonoBehaviourPunCallbacks>(t => t.OnPlayerLeftRoom(remote)));
            }
            Leave(remote);
        }

        // The other player in the local room calls a [PunRPC] method of a local view.
        public static void Rpc(PhotonView view, string methodName, params object[] args)
        {
            LocalRoom();
            PhotonNetwork.Post(() => view.Execute(methodName, args ?? new object[0]));
        }

        // The remote master loads a level; the local player follows only with AutomaticallySyncScene on.
        public static void LoadLevel(string levelName)
        {
            LocalRoom();
            if (PhotonNetwork.AutomaticallySyncScene)
            {
                PhotonNetwork.Post(() => PhotonNetwork.LoadLevel(levelName));
            }
        }

        public static void TimeOut() => PhotonNetwork.Drop(DisconnectCause.ClientTimeout);

        static Room LocalRoom() => PhotonNetwork.CurrentRoom ?? throw new InvalidOperationException("The local player is in no room");

        internal static Room Find() => rooms.Find(r => r.IsOpen && r.IsVisible && r.players.Count < r.maxPlayers);

        internal static Room Open(byte maxPlayers)
        {
            Room room = new Room { maxPlayers = maxPlayers };
            rooms.Add(room);
            return room;
        }

        internal static Player Join(Room room, Player player)
        {
            player.ActorNumber = room.nextActor++;
            player.room = room;
            room.players.Add(player);
            return player;
        }

        // The first player left in a room is its master; an empty room closes.
        internal static void Leave(Player player)
        {
            if (player.room != null && player.room.players.Remove(player) && player.room.players.Count == 0)
            {
                rooms.Remove(player.room);
            }
            player.room = null;
        }

        internal static void Send(SentRpc rpc, bool buffered)
        {
            Room room = PhotonNetwork.CurrentRoom;
            if (room != null && buffered)
            {
                room.buffer.Add(rpc);
            }
            if (room != null && room.players.Count > 1)
            {
                ReceivedByOthers.Add(rpc);
            }
        }
    }
}
