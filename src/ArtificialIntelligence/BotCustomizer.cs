/*
 * Offline, when StaticSettings.IsThisGameThisBot is set, Start spawns one bot at point. GetBot
 * chooses the prefab by matching the character type of BotSkinManager's current bot against the
 * heroType entries in allBots.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Serialization;
using UnityEngine.UI.Extensions;

namespace ArtificialIntelligence
{
    internal class BotCustomizer : MonoBehaviour
    {
        [SerializeField] private Transform point;
        private Bot bot;

        [SerializeField] private List<BotStruct> allBots = new List<BotStruct>();

        private void Start()
        {
            if (Ragdoll.Settings.StaticSettings.IsThisGameThisBot && !Photon.Pun.PhotonNetwork.IsConnected)
                bot = Instantiate(GetBot(), point.transform.position, new Quaternion(0f, 0f, 0f, 0f));
        }

        private Bot GetBot()
        {
            var botType = CharacterStore.HeroType.Man;
            if (BotSkinManager.GetBotObject() != null && BotSkinManager.GetBotObject().currentBot != null)
                botType = BotSkinManager.GetBotObject().currentBot.characterType;
            else
            {
                // With no bot chosen yet, a random one is set first, and its character type is
                // read back.
                BotSkinManager.SetRandomBotObject();
                botType = BotSkinManager.GetBotObject().currentBot.characterType;
            }

            // Find returns the first entry whose heroType matches, so when types repeat in allBots
            // the earliest entry wins.
            return allBots.Find(a => a.heroType == botType).botPrefab;
        }
    }
}
