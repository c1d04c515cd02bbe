/*
 * Spawns the local player's character and runs the pre-match countdown, online through Photon or
 * offline. Online, each client instantiates its networked character and sends a Loaded RPC to all;
 * each client starts the countdown once both actors have reported, and the master then sends
 * StartGame through the server. Offline, Start spawns a character if needed, invokes the static
 * instantiating delegate and starts the countdown directly. Input stays blocked until StartGame,
 * and later Photon callbacks turn an opponent leaving, leaving the room or a disconnect into win,
 * lose or menu transitions.
 */
using UnityEngine;
using System.Collections;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine.SceneManagement;
using Person;
using Ragdoll.Roulette;
using Ragdoll.Settings;
using UnityEngine.UI;
using Player = Person.Player;

/// <summary>
/// Manager of multiplayer mode
/// PlayerMasterInstantiating-Delegate - for instantiating Prefabs
/// </summary>

public delegate void PlayerMasterInstantiating();
public class MultiplayerManager : MonoBehaviourPunCallbacks
{


    /// <summary>
    /// Static hook invoked only on the offline path of Start, after the local character exists.
    /// </summary>
    internal static PlayerMasterInstantiating instantiating;

    public GameSettingsMenu settingsMenu;

    /// <summary>
    /// The master client spawns at left and the other client at right; offline play always uses
    /// left.
    /// </summary>
    [Header("Multiplayer Setup")]
    public Transform left;
    public Transform right;

    public Text ping;
    public GameObject inputBlocker;
    public GraphicRaycaster raycaster;
    public Text counter;
    public GameObject clock;
    /// <summary>
    /// When set, the countdown is skipped and the offline path leaves input unblocked.
    /// </summary>
    public bool skipCounter;
    public ResultsHandler results;
    /// <summary>
    /// MonoBehaviour method called on GameObject by Unity during initialization phase
    /// </summary>
    void Start()
    {
        if (PlayerGlobalSettings.Instance != null)
        {
            PlayerGlobalSettings.Instance.LoadSelectedCharacter();
        }

        if (PhotonNetwork.IsConnected)
        {
            AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.waitCharacters);
            if (GlobalController.instance.gameSettings.showPing)
            {
                ping.gameObject.SetActive(true);
            }
            else
            {
                ping.gameObject.SetActive(false);
            }
            // Input and UI raycasts stay off until the StartGame RPC arrives.
            inputBlocker.SetActive(true);
            raycaster.enabled = false;

            // we're in a room. spawn a character for the local player
            if (Player.LocalPlayerInstance == null)
            {
                MonoDebug.Log(
                    "We are Instantiating LocalPlayer", true);
                DailyQuestData.Instance.AddStatistic(DailyStatName.charPlayed,
                    PlayerGlobalSettings.Instance.GetCurrentType().ToString());
                // The networked prefab is named after the selected character type, so that name
                // must match a loadable resource.
                if (PhotonNetwork.IsMasterClient)
                {
                    
                    GameObject PlayerObj = PhotonNetwork.Instantiate(
                        PlayerGlobalSettings.Instance.GetCurrentType().ToString(),
                        left.position, Quaternion.identity, 0);
                    Player.LocalPlayerInstance = PlayerObj;
                    FindObjectOfType<InputSelector>().pl = PlayerObj.GetComponent<Player>();
                }
                else
                {

                    GameObject PlayerObj = PhotonNetwork.Instantiate(
                        PlayerGlobalSettings.Instance.GetCurrentType().ToString(),
                        right.position, Quaternion.identity, 0);
                        Player.LocalPlayerInstance = PlayerObj;
                    FindObjectOfType<InputSelector>().pl = PlayerObj.GetComponent<Player>();
                }

                OnPlayerInstantiated();
            }
            else
            {
                MonoDebug.Log(
                    "Ignoring scene load", true);
            }
        }
        else
        {
            StaticSettings.IsGameStarted = false;
            Player[] players = FindObjectsOfType<Player>();
            // Spawns only when the scene has no Player, or exactly one Player that is a bot;
            // otherwise nothing is spawned here.
            if (players.Length == 0 || (players[0].current.type == Ragdoll.Targets.TargetType.Bot && players.Length == 1))
            {
                GameObject g = Instantiate(Resources.Load(PlayerGlobalSettings.Instance.GetCurrentType().ToString()),
                    left.position, Quaternion.identity) as GameObject;
                FindObjectOfType<InputSelector>().pl = g.GetComponent<Player>();
                Player.LocalPlayerInstance = g;
                DailyQuestData.Instance.AddStatistic(DailyStatName.charPlayed,
                    PlayerGlobalSettings.Instance.GetCurrentType().ToString());
            }

            if (SceneManager.GetActiveScene().name == "Tutorial_3.2")
            {
                // LocalPlayerInstance must already be set here, either by the spawn above or
                // beforehand.
                Player.LocalPlayerInstance.GetComponent<Ragdoll.HealthSystem.Health>().health = 10;
            }

            if (instantiating != null)
            {
                instantiating();
            }

            OnPlayerInstantiated();
            if (!skipCounter)
            {
                inputBlocker.SetActive(true);
            }
            ping.gameObject.SetActive(false);
        }
    }

    private void OnPlayerInstantiated()
    {
        if (PhotonNetwork.IsConnected)
        {
            // Every client receives each Loaded call, including its own.
            photonView.RPC("Loaded", RpcTarget.All, PhotonNetwork.LocalPlayer.ActorNumber);
        }
        else
        {
            StartCoroutine(StartTimer());
        }
    }

    /// <summary>
    /// Per-client flags, set from the Loaded RPCs this client receives.
    /// </summary>
    bool p1Loaded = false;
    bool p2Loaded = false;

    [PunRPC]
    void Loaded(int actorID)
    {
        MonoDebug.Log(actorID + " loaded", true);
        // Actor number 1 marks the first player and any other number the second, so only two
        // players are tracked; actor 2, for example, sets p2Loaded.
        if (actorID == 1)
        {
            p1Loaded = true;
        }
        else
        {
            p2Loaded = true;
        }

        CheckAllPlayers();
    }

    void CheckAllPlayers()
    {
        // Runs after every Loaded call; the call that finds both flags set starts the countdown.
        if (p1Loaded && p2Loaded)
        {
            StartCoroutine(StartTimer());
        }
    }

    /// <summary>
    /// Starts the timer before start of game
    /// </summary>
    /// <returns></returns>
    private IEnumerator StartTimer()
    {
        clock.SetActive(false);
        if (!skipCounter)
        {
            // Counts 3, 2, 1 in real-time seconds, so a changed Time.timeScale does not stretch
            // it.
            for (int i = 3; i > 0; i--)
            {
                AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.startTimerSecond);
                counter.text = i.ToString();
                yield return new WaitForSecondsRealtime(1f);
            }
            
            AudioManager.instance.PlayOneShotUiMixer(AudioManager.instance.audioFiles.startTimerEnd);

            if (PlayerGlobalSettings.Instance.Vibro)
            {
                AndroidVibration.Vibrate(new long[] { 0, 100L, 100L, 100L }, -1);
            }
        }

        // Only the master broadcasts StartGame, routed through the server so every client gets it;
        // offline, StartGame is called directly.
        if (PhotonNetwork.IsMasterClient)
        {
            photonView.RPC("StartGame", RpcTarget.AllViaServer);
        } 

        if (!PhotonNetwork.IsConnected)
        {
            StartGame();
        }
    }

    [PunRPC]
    void StartGame()
    {
        inputBlocker.SetActive(false);
        raycaster.enabled = true;
        Messenger.Broadcast("startSpawn");
        
        // Online it notifies the roulette mode manager if one exists; offline it sets
        // IsGameStarted, which Start cleared.
        if (PhotonNetwork.IsConnected)
        {
            if (RouletteModManager.instance != null)
            {
                RouletteModManager.instance.OnPlayWithPeople();
            }
        }
        else
            StaticSettings.IsGameStarted = true;
    }

    private void Update()
    {
        if (PhotonNetwork.IsConnected && ping != null && ping.gameObject.activeInHierarchy)
        {
            // Refreshes the round-trip ping each frame while its label is shown.
            ping.text = PhotonNetwork.GetPing().ToString();
        }
    }



    /// <summary>
    /// When someone leaves and player wins then update camera to losers target
    /// </summary>
    /// <param name="otherPlayer">Player who left</param>
    public override void OnPlayerLeftRoom(Photon.Realtime.Player otherPlayer)
    {
        MonoDebug.Log("OnPhotonPlayerDisconnected() " + otherPlayer.NickName, true);
        if (PhotonNetwork.IsMasterClient)
        {
            MonoDebug.Log("OnPhotonPlayerDisconnected isMasterClient " + PhotonNetwork.IsMasterClient, true);
        }

        // The remaining player wins: the death camera follows the local character and the win
        // panel opens.
        Messenger<Transform>.Broadcast("updateDeathCamTarget", Player.LocalPlayerInstance.transform);
        Messenger<bool>.Broadcast("winPanel", true);

    }

    /// <summary>
    /// LeftRoom method to trigger loose Result and update camera to your target
    /// </summary>
    public override void OnLeftRoom()
    {
        // Once results report game over, leaving the room no longer shows the lose panel.
        if (results.gameOver)
            return;
        if (Player.LocalPlayerInstance != null)
        {
            Messenger<Transform>.Broadcast("updateDeathCamTarget", Player.LocalPlayerInstance.transform);
        }
        Messenger<bool>.Broadcast("losePanel", true);

    }



    /// <summary>
    /// After disconnection from photon fades to menu
    /// </summary>
    /// <param name="cause"></param>
    public override void OnDisconnected(DisconnectCause cause)
    {
        // Returns while results are showing an ad; otherwise it restores normal time scale and a
        // 0.02 s physics step before fading to the menu.
        if (results.showingAds)
            return;
        Time.timeScale = 1f;
        Time.fixedDeltaTime = 0.02f;
        FindObjectOfType<ResultsHandler>().FaderToMenu(false);
    }

    #region MonoBehaviour CallBacks

    /// <summary>
    /// Registers this object for Photon callbacks only while enabled; OnDisable removes it.
    /// </summary>
    public override void OnEnable()
    {
        PhotonNetwork.AddCallbackTarget(this);
    }

    public override void OnDisable()
    {
        PhotonNetwork.RemoveCallbackTarget(this);
    }

    #endregion






}
