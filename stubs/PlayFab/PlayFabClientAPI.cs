// Stand-in for the PlayFab client SDK: it keeps the user data it is given, and sends nothing.
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;

namespace PlayFab.ClientModels
{
    public class UpdateUserDataRequest
    {
        public Dictionary<string, string> Data;
    }

    public class UpdateUserDataResult
    {
    }
}

namespace PlayFab
{
    public class PlayFabError
    {
    }

    public static class PlayFabClientAPI
    {
        /// <summary>The user data given so far, by key.</summary>
        public static readonly Dictionary<string, string> userData = new Dictionary<string, string>();

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            foreach (KeyValuePair<string, string> pair in request.Data)
            {
                userData[pair.Key] = pair.Value;
            }
            resultCallback?.Invoke(new UpdateUserDataResult());
        }
    }
}
