using System;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// One achievement: its texts, images, tier thresholds, prizes, points and tier states.
/// </summary>
[Serializable]
public class AchievementInfo
{
    public int index;
    public string nameToDisplay;
    public string description;
    [JsonIgnore] public Sprite lockedImage, tier1Image, tier2Image, tier3Image;
    public int t1Pts, t2Pts, t3Pts;
    public int currentPoints;
    public int t1coins, t2coins, t3coins;
    public int t1souls, t2souls, t3souls;
    public bool t1got, t1claimed, t1more;
    public bool t2got, t2claimed, t2more;
    public bool t3got, t3claimed, t3more;
}
