// Stand-in for Photon PUN (Photon.Pun): the client of the in-process game server, for runs and tests.
using System;
using System.Collections.Generic;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Photon.Pun
{
    public static class PhotonNetwork
    {
        static readonly List<object> targets = new List<object>();
        static readonly List<KeyValuePair<int, Action>> queue = new List<KeyValuePair<int, Action>>();
        static PhotonHandler handler;

        public static string GameVersion;
        public static bool UseRpcMonoBehaviourCache, AutomaticallySyncScene, IsMessageQueueRunning = true;
        public static float KeepAliveInBackground = 60f;
        public static int SendRate = 30, SerializationRate = 10;

        static PhotonNetwork()
        {
            Engine.reset += () =>
            {
                targets.Clear();
                queue.Clear();
                IsConnected = IsConnectedAndReady = false;
                IsMessageQueueRunning = true;
                CurrentRoom = null;
                LocalPlayer = new Player();
            };
        }

        public static bool IsConnected { get; private set; }
        // False until the master server is reached, and again while leaving a room.
        public static bool IsConnectedAndReady { get; private set; }
        public static Room CurrentRoom { get; private set; }
        public static Player LocalPlayer { get; private set; } = new Player();
        public static bool InRoom => CurrentRoom != null;
        public static bool IsMasterClient => LocalPlayer.IsMasterClient;

        // In process a message takes one frame to arrive.
        public static int GetPing() => IsConnected ? (int)Math.Round(Time.unscaledDeltaTime * 1000f) : 0;

        public static bool ConnectUsingSettings()
        {
            if (IsConnected)
            {
                return false;
            }
            IsConnected = true;
            Post(ToMaster);
            return true;
        }

        public static bool JoinRandomRoom()
        {
            Room room = PhotonServer.Find();
            if (IsConnected && !InRoom && room == null)
            {
                Post(() => Call<IMatchmakingCallbacks>(t => t.OnJoinRandomFailed(32760, "No match found")));
                return true;
            }
            return Enter(room);
        }

        /// <summary>
        /// In this stub the room name and lobby are ignored, a null roomOptions throws, and only
        /// OnJoinedRoom follows. In PUN the room takes the given name, roomOptions may be null, and
        /// OnCreatedRoom comes before OnJoinedRoom.
        /// </summary>
        public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
        {
            return Enter(PhotonServer.Open(roomOptions.MaxPlayers));
        }

        static bool Enter(Room room)
        {
            if (!IsConnected || InRoom || room == null)
            {
                return false;
            }
            PhotonServer.Join(room, LocalPlayer);
            CurrentRoom = room;
            Post(() => Call<IMatchmakingCallbacks>(t => t.OnJoinedRoom()));
            return true;
        }

        // Leaving puts the client back on the master server.
        public static bool LeaveRoom()
        {
            if (!InRoom)
            {
                return false;
            }
            PhotonServer.Leave(LocalPlayer);
            CurrentRoom = null;
            IsConnectedAndReady = false;
            Post(() => Call<IMatchmakingCallbacks>(t => t.OnLeftRoom()));
            Post(ToMaster);
            return true;
        }

        static void ToMaster()
        {
            IsConnectedAndReady = true;
            Call<MonoBehaviourPunCallbacks>(t => t.OnConnectedToMaster());
        }

        public static void Disconnect() => Drop(DisconnectCause.DisconnectByClientLogic);

        // Messages still on their way are lost.
        internal static void Drop(DisconnectCause cause)
        {
            if (IsConnected)
            {
                PhotonServer.Leave(LocalPlayer);
                CurrentRoom = null;
                IsConnected = IsConnectedAndReady = false;
                queue.Clear();
                Post(() => Call<MonoBehaviourPunCallbacks>(t => t.OnDisconnected(cause)));
            }
        }

        public static void AddCallbackTarget(object target)
        {
            RemoveCallbackTarget(target);
            targets.Add(target);
        }

        public static void RemoveCallbackTarget(object target) => targets.Remove(target);

        /// <summary>
        /// In this stub the scene loads at once and no other client is told. PUN loads the scene
        /// asynchronously, and on a master client with AutomaticallySyncScene on, the other clients
        /// in the room load it too.
        /// </summary>
        public static void LoadLevel(string levelName) => SceneManager.LoadScene(levelName);

        /// <summary>
        /// In this stub the copy is made locally even with no connection or room, and the group is
        /// ignored. PUN refuses to instantiate outside a room and creates the object on the other
        /// clients as well.
        /// </summary>
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0)
        {
            GameObject copy = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(prefabName), position, rotation);
            copy.GetComponent<PhotonView>().Owner = LocalPlayer;
            return copy;
        }

        // Runs the action on the next frame.
        internal static void Post(Action action)
        {
            if (handler == null)
            {
                handler = new GameObject("PhotonMono").AddComponent<PhotonHandler>();
                UnityEngine.Object.DontDestroyOnLoad(handler.gameObject);
            }
            queue.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
        }

        internal static void Flush()
        {
            while (queue.Count > 0 && queue[0].Key < Time.frameCount)
            {
                Action action = queue[0].Value;
                queue.RemoveAt(0);
                action();
            }
        }

        internal static void Call<T>(Action<T> callback) where T : class
        {
            foreach (object target in targets.ToArray())
            {
                if (target is T && targets.Contains(target) && !(target is UnityEngine.Object o && o == null))
                {
                    callback((T)target);
                }
            }
        }
    }

    internal class PhotonHandler : MonoBehaviour
    {
        void Update() => PhotonNetwork.Flush();
    }
}
