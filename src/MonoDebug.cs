using UnityEngine;

/// <summary>
/// Debug output that each call switches on or off with its flag.
/// </summary>
public static class MonoDebug
{
    public static void Log(string message, bool show)
    {
        if (show)
        {
            Debug.Log(message);
        }
    }

    public static void LogWarning(string message, bool show)
    {
        if (show)
        {
            Debug.LogWarning(message);
        }
    }
}
