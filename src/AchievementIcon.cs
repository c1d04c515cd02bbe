/*
 * Puts one sprite on every image in the array and sets the label to the given name.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementIcon : MonoBehaviour
{
    public Image[] images;
    public Text text;
    public void SetImage(Sprite sprite, string name)
    {
        text.text = name;

        foreach(Image image in images)
        {
            image.sprite = sprite;
        }
    }
}
