/*
 * One settings asset, grouped in nested serializable classes: layer masks, per-hero special
 * tuning, PvP levels and multiplayer values. The three groups are created with the asset, so their
 * fields can be read or set without a null check.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "GameSettings", menuName = "Settings/Game Settings")]
public class GameSettings : ScriptableObject
{
    [Serializable]
    public class LayerMasks
    {
        public LayerMask walkableLayer;
        /// <summary>
        /// CollisionEffectsController tests a hit object's layer against this mask with 1 &lt;&lt;
        /// layer. For example, layer 8 counts only when bit 256 is set.
        /// </summary>
        public LayerMask bodyLayerMask;
    }

    [Serializable]
    public class Specials
    {
        [Header("Deadpool")]
        public float healDeltaTime;
        public float hpToHeal;
        [Header("Wonder Woman and Witcher")]
        public int hitsToBlock;
        public GameObject wwShield;
        public GameObject witcherShieldPrefab;
        [Header("Aquaman")]
        public GameObject shield;
        public GameObject shieldHit;
        public float shieldHealth;
        public float shieldAbsorb;
        [Header("Rick")]
        public int cyclesToCheck;
        public float rickMoveTime;
        public GameObject teleport;
        public GameObject portalExpl;
        [Header("Harley")]
        public float hammerLiveTime;
        public GameObject harleyHit;
        public GameObject harleyGround;
    }

    [Serializable]
    public class PvpLevels
    {
        public bool random;
        public string[] sceneNames;
    }

    public LayerMasks layerMask = new LayerMasks();
    public Specials specials = new Specials();
    public PvpLevels pvpLevels = new PvpLevels();

    [Header("Multiplayer")]
    public string OverallMultiVersion;
    public float photonTimeOut;
    public bool changeRate;
    public int sendRate;
    public int sendRateOnSerialize;
    public float timeToLoadSingle;
    public bool showPing;
    public float delayBeforeSceneLoad;
    /// <summary>
    /// Scene names for bot matches; Program sets both this and pvpLevels.sceneNames to "Level1".
    /// </summary>
    public string[] botLevels;
}
