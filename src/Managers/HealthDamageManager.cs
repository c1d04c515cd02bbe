/*
 * Each frame until targetsCount fighters are known, scans the scene for Target components and
 * records each with its Health. It broadcasts "allTargets" on the frame the count is reached.
 * Nothing removes entries, so later frames return at once and the broadcast happens once.
 * FindOtherTarget then returns the first recorded fighter that is not the local player's object.
 */
using System.Collections.Generic;
using System.Linq;
using Ragdoll.HealthSystem;
using Ragdoll.Targets;
using UnityEngine;

namespace Managers
{
    /// <summary>
    /// Keeps the arena's fighters; broadcasts "allTargets" once they are all there.
    /// </summary>
    public class HealthDamageManager : MonoBehaviour
    {
        public int targetsCount = 2;
        internal Dictionary<Target, Health> healthDict = new Dictionary<Target, Health>();

        void Update()
        {
            if (healthDict.Count >= targetsCount)
            {
                return;
            }
            foreach (Target target in FindObjectsOfType<Target>())
            {
                // Assigning by key means a target found again on a later scan is not counted
                // twice.
                healthDict[target] = target.GetComponent<Health>();
            }
            if (healthDict.Count >= targetsCount)
            {
                Messenger.Broadcast("allTargets");
            }
        }

        /// <summary>
        /// The opponent of the local player.
        /// </summary>
        public Transform FindOtherTarget()
        {
            return healthDict.Keys.FirstOrDefault(t => t.gameObject != Person.Player.LocalPlayerInstance)?.transform;
        }
    }
}
