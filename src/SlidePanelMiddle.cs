/*
 * Turns a sliding panel's stages into the Messenger broadcasts slideMiddle and slideStart, and
 * hides the panel on End.
 */
using UnityEngine;

public class SlidePanelMiddle : MonoBehaviour
{
    public void Middle()
    {
        Messenger.Broadcast("slideMiddle");
    }

    public void End()
    {
        gameObject.SetActive(false);
    }

    public void EndMessage()
    {
    }

    public void ResetTimeScale()
    {
        Messenger.Broadcast("slideStart");
    }
}
