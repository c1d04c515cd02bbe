using System.Collections.Generic;
using Newtonsoft.Json;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

/// <summary>
/// The player's data on PlayFab.
/// </summary>
public class PlayFabStats : MonoBehaviour
{
    public static PlayFabStats instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Sends the achievements of the list to PlayFab under one user-data key.
    /// </summary>
    public void SetUserAchievementData()
    {
        string data = JsonConvert.SerializeObject(FindObjectOfType<AchievementsList>().infos);
        var request = new UpdateUserDataRequest { Data = new Dictionary<string, string> { ["achievements"] = data } };
        PlayFabClientAPI.UpdateUserData(request, null, null);
    }
}
