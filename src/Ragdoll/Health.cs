using ArtificialIntelligence;
using Photon.Pun;
using UnityEngine;

namespace Ragdoll.HealthSystem
{
    /// <summary>
    /// A fighter's health; its start, hits and death run the hero's specials.
    /// </summary>
    public class Health : MonoBehaviourPun
    {
        public float health;
        public Transform deathEffect;
        [SerializeField] internal Rigidbody2D chestRb;
        internal bool alive = true;
        internal SpecialsCon specials;
        internal GunPosition current;
        internal Person.Player pl;
        internal Bot bot;

        void Awake()
        {
            current = GetComponent<GunPosition>();
            pl = GetComponent<Person.Player>();
            bot = GetComponent<Bot>();
        }

        void Start()
        {
            if (specials != null && specials.specialType == SpecialType.Aquaman)
            {
                specials.SetAquaManShield();
            }
        }

        internal Rigidbody2D ChestRb()
        {
            return chestRb;
        }

        internal void AddHealth(float hp)
        {
            health += hp;
        }

        /// <summary>
        /// Aquaman's shield takes its part first; a hit that leaves the fighter alive brings the
        /// shields and Rick's teleport.
        /// </summary>
        internal void TakeDamage(float damage)
        {
            specials.AquaMan(damage, out damage);
            health -= damage;
            if (health <= 0)
            {
                alive = false;
                specials.DisableWaterShield();
                return;
            }
            specials.WonderWomanShield();
            specials.WitcherShield();
            specials.RickTeleport();
        }
    }
}
