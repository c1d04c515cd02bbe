using Ragdoll.Targets;
using UnityEngine;

namespace ArtificialIntelligence
{
    /// <summary>
    /// A hero played by the computer.
    /// </summary>
    public class Bot : MonoBehaviour
    {
        public GunPosition gunPos;
        internal Target current;

        void Awake()
        {
            current = GetComponent<Target>();
        }
    }
}
