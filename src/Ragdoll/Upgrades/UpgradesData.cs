namespace Ragdoll.Upgrades
{
    /// <summary>
    /// The upgrades of the local player and of its opponent in the coming match.
    /// </summary>
    public class UpgradesData
    {
        public static UpgradesData Instance { get; } = new UpgradesData();

        public UpgradesList localPlayer = new UpgradesList();
        public UpgradesList otherPlayer = new UpgradesList();

        /// <summary>
        /// A bot fights with the local player's levels.
        /// </summary>
        public void SetBotUpgrades()
        {
            otherPlayer = new UpgradesList { health = localPlayer.health, damage = localPlayer.damage };
        }

        public void SetOtherMultiUpgrades(UpgradesList upgrades)
        {
            otherPlayer = upgrades;
        }
    }
}
