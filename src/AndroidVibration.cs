/// <summary>
/// The phone's vibrator.
/// </summary>
public static class AndroidVibration
{
    /// <summary>
    /// Pattern: wait, on, off, on... in ms; repeat -1 plays it once.
    /// </summary>
    public static void Vibrate(long[] pattern, int repeat)
    {
        Android.Vibrator.Vibrate(pattern, repeat);
    }
}
