// Stand-in for the Android vibrator (a device): it keeps each pattern it is given.
using System.Collections.Generic;

namespace Android
{
    public static class Vibrator
    {
        public static readonly List<long[]> patterns = new List<long[]>();

        public static void Vibrate(long[] pattern, int repeat)
        {
            patterns.Add(pattern);
        }
    }
}
