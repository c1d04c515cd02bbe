using UnityEngine;
using System.Collections;
using Photon.Pun;
using Photon.Realtime;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI.Extensions.Managers;
using Newtonsoft.Json;
using Ragdoll.Upgrades;
using Ragdoll.Settings;
using UnityEngine.Serialization;
using Application = UnityEngine.Application;

/// <summary>
/// Launch manager. Connects to Photon Server
/// </summary>
public class Launcher : MonoBehaviourPunCallbacks, IMatchmakingCallbacks
{

    /// <summary>
    /// Maximum number of players per room
    /// </summary>
    [Tooltip("The maximum number of players per room. When a room is full, it can't be joined by new players and so new room will be created")]
    byte MaxPlayersPerRoom = 2;



    /// <summary>
    /// Public reference to the Photon server settings
    /// </summary>
    public ServerSettings settings;


    PhotonView pView;

    
    void Awake()
    {
        // Makes PhotonNetwork.LoadLevel on the master client move the other client to the same
        // scene, which LoadArena relies on.
        PhotonNetwork.AutomaticallySyncScene = true;
    }

    bool isConnecting = false;

    float timeToLoadSingle = 0;

    bool afterTimeOutSingle = false;

    /// <summary>
    /// Resets match data and connects to Photon Server or waits for the game to be started from menu
    /// </summary>
    void Start()
    {
        pView = GetComponent<PhotonView>();
        // Clears match state left over from a previous match before deciding how to start.
        PlayerGlobalSettings.Instance.matchPoints = 0;
        PlayerGlobalSettings.Instance.matchData.Clear();
        PlayerGlobalSettings.Instance.pvpPlayedLevels.Clear();
        if (PhotonNetwork.IsConnected)
        {
            if (PhotonNetwork.InRoom)
            {
                // Closes and hides the room before leaving so nobody joins it in the meantime.
                // OnLeftRoom then calls Connect, so this path returns instead of connecting twice.
                PhotonNetwork.CurrentRoom.IsOpen = false;
                PhotonNetwork.CurrentRoom.IsVisible = false;
                PhotonNetwork.LeaveRoom();
                return;
            }
            Connect();
            return;
        }

        // Returning from a PvP match reconnects straight away instead of waiting for the menu.
        if (!PhotonNetwork.IsConnected && PlayerGlobalSettings.Instance.isFromPvp)
        {
            Connect();
            return;
        }

        // Subscribed only when no automatic connect happened; the game then starts when
        // LevelManager raises onPlayGame.
        LevelManager.onPlayGame += StartGame;

    }

    void OnDestroy()
    {
        if (LevelManager.onPlayGame != null)
        {
            LevelManager.onPlayGame -= StartGame;
        }
    }


    /// <summary>
    /// Starts the game. Use to start a game from Roulette
    /// </summary>
    /// <param name="_index"> _index == 1 means we need to play Single (with Bot)</param>
    private void StartGame(int _index)
    {
        // 1 starts a bot match and 2 starts online matchmaking. Any other value does nothing.
        if (_index == 1)
        {
            PlayerGlobalSettings.Instance.isFromPvp = false;
            UpgradesData.Instance.SetBotUpgrades();
            StartCoroutine(LoadSingle());
        }
        else if(_index == 2)
        {
            PlayerGlobalSettings.Instance.WinCountForAdsPvP = 0;
            Connect();
        }
    }
    /// <summary>
    /// To connect to server
    /// </summary>
    public void Connect()
    {
        isConnecting = true;
        if (PhotonNetwork.IsConnected)
        {
            PhotonNetwork.IsMessageQueueRunning = true;

            // Joins only once back on the master server; until then OnConnectedToMaster joins.
            if (PhotonNetwork.IsConnectedAndReady && !PhotonNetwork.InRoom)
            {
                PhotonNetwork.JoinRandomRoom();
            }
        }
        else
        {
            // The version comes from game settings, so only clients with the same value are
            // matched together.
            PhotonNetwork.GameVersion = GlobalController.instance.gameSettings.OverallMultiVersion;
            settings.AppSettings.AppVersion = PhotonNetwork.GameVersion;
            PhotonNetwork.UseRpcMonoBehaviourCache = true;
            PhotonNetwork.ConnectUsingSettings();
        }

    }

    public override void OnJoinedLobby()
    {
        PhotonNetwork.JoinRandomRoom();
    }

    public override void OnConnectedToMaster()
    {
        // Only joins a room when a connect was requested through Connect.
        if (isConnecting)
        {

            // #Critical: The first we try to do is to join a potential existing room. If there is, good, else, we'll be called back with OnPhotonRandomJoinFailed()
            PhotonNetwork.KeepAliveInBackground = GlobalController.instance.gameSettings.photonTimeOut;
            if (GlobalController.instance.gameSettings.changeRate)
            {
                PhotonNetwork.SendRate = GlobalController.instance.gameSettings.sendRate;
                PhotonNetwork.SerializationRate = GlobalController.instance.gameSettings.sendRateOnSerialize;
            }
            PhotonNetwork.JoinRandomRoom();
        }
        // Restarts the bot-fallback timer from the moment the master server is reached.
        timeToLoadSingle = 0;
    }

    /// <summary>
    /// Creating the room if players havent been found after matchmaking process
    /// </summary>
    /// <param name="returnCode">Exception</param>
    /// <param name="message">Exception message</param>
    public override void OnJoinRandomFailed(short returnCode, string message)
    {
        MonoDebug.Log("OnPhotonRandomJoinFailed() was called by PUN. No random room available, so we create one", true);

        // #Critical: we failed to join a random room, maybe none exists or they are all full. No worries, we create a new room.
        PhotonNetwork.CreateRoom(null, new RoomOptions { MaxPlayers = MaxPlayersPerRoom }, null);
    }


    public override void OnLeftRoom()
    {
        Connect();
    }


    /// <summary>
    /// When a player found a Room sets avatar and sets upgrades
    /// </summary>
    public override void OnJoinedRoom()
    {
        AvatarManager avatarManager = FindObjectOfType<AvatarManager>();
        // AllBuffered makes a player who joins later still receive this avatar.
        PhotonView.Get(avatarManager).RPC("SetAvatar", RpcTarget.AllBuffered, PhotonNetwork.LocalPlayer.ActorNumber, avatarManager.GetHeroType().ToString());

        string json = JsonConvert.SerializeObject(UpgradesData.Instance.localPlayer);
        // OthersBuffered delivers the upgrades to the opponent even if they join after us.
        // Receiving them is what starts LoadArena on that side.
        pView.RPC("SetUpgradeSettings", RpcTarget.OthersBuffered, json,
            PhotonNetwork.LocalPlayer.ActorNumber);


    }

    public override void OnPlayerEnteredRoom(Player otherPlayer)
    {

    }

    /// <summary>
    /// When a player leaves disable avatar and leave room
    /// </summary>
    /// <param name="otherPlayer"></param>
    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        // Stops pending coroutines such as LoadArena so the arena isn't loaded after the opponent
        // has gone.
        StopAllCoroutines();
        FindObjectOfType<AvatarManager>().DisableAvatars();
        if (PhotonNetwork.InRoom)
        {
            PhotonNetwork.CurrentRoom.IsOpen = false;
            PhotonNetwork.CurrentRoom.IsVisible = false;
        }
        PhotonNetwork.LeaveRoom();
        
    }
    bool backPressed = false;
    /// <summary>
    /// After disconnection starts game and sets to Single(Bot) or to Multiplayer
    /// </summary>
    /// <param name="cause">Disconnect cause</param>
    public override void OnDisconnected(DisconnectCause cause)
    {
        MonoDebug.LogWarning("Disconnect cause: " + cause, true);
        // Back button or client timeout returns to the menu instead of falling back to a bot.
        if(backPressed || cause == DisconnectCause.ClientTimeout)
        {
            SceneManager.LoadScene("Menu");
            return;
        }
        // Disconnect caused by the matchmaking timeout in Update: start a bot match instead.
        if (afterTimeOutSingle)
        {
            BotSkinManager.SetRandomBotObject();
            StaticSettings.IsThisGameThisBot = true;
            StartGame(1);
            // Set after StartGame(1), which sets it to false, so the flag ends up true for this
            // fallback match.
            PlayerGlobalSettings.Instance.isFromPvp = true;
        }
    }

    /// <summary>
    /// Loads Single Game Mode
    /// </summary>
    /// <returns></returns>
    IEnumerator LoadSingle()
    {
        Project.SceneManager.SceneManager sceneManager = new Project.SceneManager.SceneManager();
        yield return new WaitForSeconds(GlobalController.instance.gameSettings.delayBeforeSceneLoad);
        SceneManager.LoadScene(sceneManager.GetLevel());
    }


    /// <summary>
    /// Loads Multiplayer Sample
    /// </summary>
    /// <returns></returns>
    IEnumerator LoadArena()
    {
        // Closes the room so a third player can't join once the match is loading.
        PhotonNetwork.CurrentRoom.IsOpen = false;
        PhotonNetwork.CurrentRoom.IsVisible = false;
        PlayerGlobalSettings.Instance.isFromPvp = true;
        // Only the master client picks and loads the level; the other client follows through
        // AutomaticallySyncScene.
        if (PhotonNetwork.IsMasterClient)
        {
            yield return new WaitForSeconds(GlobalController.instance.gameSettings.delayBeforeSceneLoad);
            int lvl = 0;
            if (GlobalController.instance.gameSettings.pvpLevels.random)
            {
                // The upper bound is exclusive, so lvl stays a valid index. Without random, the
                // first scene is always used.
                lvl = UnityEngine.Random.Range(0, GlobalController.instance.gameSettings.pvpLevels.sceneNames.Length);
            }
            PhotonNetwork.LoadLevel(GlobalController.instance.gameSettings.pvpLevels.sceneNames[lvl]);
        }

    }



	public void BackButton()
	{
		LevelManager flow = FindObjectOfType<LevelManager>();
        if (PhotonNetwork.IsConnected)
        {
            flow?.Cansel(false);
            backPressed = true;
            PhotonNetwork.Disconnect();
        }
        else
        {
            flow?.Cansel(true);
        }
    }

	
	[PunRPC]
    void SetUpgradeSettings(string json, int id)
    {
        // Stores only data coming from the opponent.
        if(!GlobalController.instance.IsLocal(id))
            {
                UpgradesData.Instance.SetOtherMultiUpgrades(JsonConvert.DeserializeObject<UpgradesList>(json));
            }
        

        // Runs on both clients once the opponent's upgrades arrive.
        StartCoroutine(LoadArena());
    }

    void Update()
    {
        // The timer grows while the player has no room yet or waits alone in one.
        if (PhotonNetwork.IsConnected && (!PhotonNetwork.InRoom || PhotonNetwork.CurrentRoom.PlayerCount < MaxPlayersPerRoom))
        {
            timeToLoadSingle += Time.deltaTime;
        }

        // afterTimeOutSingle makes this fire once. The disconnect leads to OnDisconnected, which
        // starts the bot match.
        if (timeToLoadSingle >= GlobalController.instance.gameSettings.timeToLoadSingle && !afterTimeOutSingle && PhotonNetwork.IsConnected)
        {
            afterTimeOutSingle = true;
            PhotonNetwork.Disconnect();
        }
    }

	#region MonoBehaviour CallBacks

    /// <summary>
    /// MonoBehaviour method called on GameObject by Unity during initialization phase
    /// </summary>
    public override void OnEnable()
    {
        // Registers this object for Photon callbacks only while it is enabled.
        PhotonNetwork.AddCallbackTarget(this);
    }

    public override void OnDisable()
    {
        PhotonNetwork.RemoveCallbackTarget(this);
    }
    #endregion




}
