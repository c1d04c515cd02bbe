using System;

namespace Ragdoll.Upgrades
{
    /// <summary>
    /// A fighter's upgrade levels.
    /// </summary>
    [Serializable]
    public class UpgradesList
    {
        public int health;
        public int damage;
    }
}
