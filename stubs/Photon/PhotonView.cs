// Stand-in for Photon PUN (Photon.Pun): network views, RPCs and the callback behaviours of the in-process server.
using System;
using System.Linq;
using System.Reflection;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    public enum RpcTarget
    {
        All,
        Others,
        AllBuffered,
        OthersBuffered,
        AllViaServer
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class PunRPC : Attribute
    {
    }

    public class ServerSettings : ScriptableObject
    {
        public AppSettings AppSettings = new AppSettings();
    }

    public class PhotonView : MonoBehaviour
    {
        // Null for a scene view, which belongs to the master client.
        public Player Owner { get; internal set; }

        public bool IsMine => !PhotonNetwork.IsConnected || (Owner == null ? PhotonNetwork.IsMasterClient : Owner == PhotonNetwork.LocalPlayer);

        public static PhotonView Get(Component component) => component.GetComponent<PhotonView>();

        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            if (target == RpcTarget.All || target == RpcTarget.AllBuffered)
            {
                Execute(methodName, parameters);
            }
            else if (target == RpcTarget.AllViaServer)
            {
                PhotonNetwork.Post(() => Execute(methodName, parameters));
            }
            PhotonServer.Send(new SentRpc(this, methodName, parameters), target == RpcTarget.AllBuffered || target == RpcTarget.OthersBuffered);
        }

        // Calls the [PunRPC] method of that name and argument count on each script of this object.
        internal void Execute(string methodName, object[] args)
        {
            if (this == null)
            {
                return;
            }
            var calls = GetComponents<MonoBehaviour>()
                .Select(b => (b, m: Find(b.GetType(), methodName, args.Length))).Where(c => c.m != null).ToList();
            if (calls.Count == 0)
            {
                Debug.LogError("No RPC method '" + methodName + "' with " + args.Length + " arguments on " + name);
            }
            foreach (var (behaviour, method) in calls)
            {
                method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }

        /// <summary>
        /// In this stub a method matches by name and parameter count only. PUN also checks the
        /// argument types against the method's parameters.
        /// </summary>
        static MethodInfo Find(Type type, string methodName, int count)
        {
            MethodInfo found = null;
            for (; found == null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                found = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == count && m.IsDefined(typeof(PunRPC)));
            }
            return found;
        }
    }

    public class MonoBehaviourPun : MonoBehaviour
    {
        PhotonView view;

        public PhotonView photonView => view == null ? view = GetComponent<PhotonView>() : view;
    }

    /// <summary>
    /// Only these callbacks exist in this stub. PUN's class also implements the connection,
    /// in-room, lobby and other callback interfaces, with more methods such as OnCreatedRoom.
    /// </summary>
    public class MonoBehaviourPunCallbacks : MonoBehaviourPun, IMatchmakingCallbacks
    {
        public virtual void OnEnable() => PhotonNetwork.AddCallbackTarget(this);
        public virtual void OnDisable() => PhotonNetwork.RemoveCallbackTarget(this);

        public virtual void OnConnectedToMaster() { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnJoinRandomFailed(short returnCode, string message) { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPlayerEnteredRoom(Player newPlayer) { }
        public virtual void OnPlayerLeftRoom(Player otherPlayer) { }
        public virtual void OnDisconnected(DisconnectCause cause) { }
    }
}
