/*
 * Turns on the win or lose panel when a "winPanel" or "losePanel" message arrives through
 * Messenger, and marks the game as over. It listens for these messages only while the component is
 * enabled, and FaderToMenu goes back to the Menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Shows the match's result.
/// </summary>
public class ResultsHandler : MonoBehaviour
{
    public GameObject winPanel;
    public GameObject losePanel;
    internal bool gameOver;
    internal bool showingAds;

    void OnEnable()
    {
        Messenger<bool>.AddListener("winPanel", ShowWin);
        Messenger<bool>.AddListener("losePanel", ShowLose);
    }

    void OnDisable()
    {
        Messenger<bool>.RemoveListener("winPanel", ShowWin);
        Messenger<bool>.RemoveListener("losePanel", ShowLose);
    }

    /// <summary>
    /// gameOver becomes true even when show is false, which hides the panel, and nothing here sets
    /// it back to false.
    /// </summary>
    void ShowWin(bool show)
    {
        winPanel.SetActive(show);
        gameOver = true;
    }

    void ShowLose(bool show)
    {
        losePanel.SetActive(show);
        gameOver = true;
    }

    public void FaderToMenu(bool fade)
    {
        SceneManager.LoadScene("Menu");
    }
}
