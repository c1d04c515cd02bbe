/*
 * A player-controlled fighter. On Awake it caches its own Target and the scene's InputSelector.
 * LocalPlayerInstance is the object HealthDamageManager compares against to find the opponent.
 */
using Ragdoll.Targets;
using UnityEngine;

namespace Person
{
    /// <summary>
    /// A hero played by a person.
    /// </summary>
    public class Player : MonoBehaviour
    {
        public static GameObject LocalPlayerInstance;

        public GunPosition gunPos;
        internal Target current;
        internal InputSelector inputManager;

        void Awake()
        {
            current = GetComponent<Target>();
            inputManager = FindObjectOfType<InputSelector>();
        }
    }
}
