/*
 * Builds one panel per achievement on Start. For each info it copies the four sprites from the
 * images entry with the same index, instantiates panelPrefab under content, and hands it the coin
 * and soul handlers and the info. UpdatePanel is called last so the panel sees every field already
 * set.
 */
using System;
using UnityEngine;

/// <summary>
/// The achievements screen: a panel for each achievement, with its images and the balances.
/// </summary>
public class AchievementsList : MonoBehaviour
{
    public AchievementInfo[] infos;
    public AchievementImages images;
    public AchievementConstruct panelPrefab;
    public Transform content;
    public CoinsHandler coinsHandler;
    public SoulsHandler soulsHandler;

    void Start()
    {
        foreach (AchievementInfo info in infos)
        {
            ImageData data = Array.Find(images.data, d => d.index == info.index);
            info.lockedImage = data.lockedImage;
            info.tier1Image = data.tier1Image;
            info.tier2Image = data.tier2Image;
            info.tier3Image = data.tier3Image;
            AchievementConstruct panel = Instantiate(panelPrefab, content);
            panel.coinsHandler = coinsHandler;
            panel.soulsHandler = soulsHandler;
            panel.currentInfo = info;
            panel.UpdatePanel();
        }
    }
}
