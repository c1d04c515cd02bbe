/*
 * Project asset listing, per index, an achievement's locked sprite and its three tier sprites for
 * display.
 */
using UnityEngine;

[System.Serializable]
public class ImageData
{
    public int index;
    public Sprite lockedImage;
    public Sprite tier1Image;
    public Sprite tier2Image;
    public Sprite tier3Image;

}

[CreateAssetMenu(fileName = "AchievementImages", menuName = "Achievements/Images")]
public class AchievementImages : ScriptableObject
{
    public ImageData[] data;

}
