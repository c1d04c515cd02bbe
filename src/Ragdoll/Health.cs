using Photon.Pun;

namespace Ragdoll.HealthSystem
{
    /// <summary>
    /// A fighter's health.
    /// </summary>
    public class Health : MonoBehaviourPun
    {
        public float health;
    }
}
