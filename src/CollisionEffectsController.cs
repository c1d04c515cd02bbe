using Ragdoll.HealthSystem;
using Ragdoll.Targets;
using UnityEngine;

/// <summary>
/// Damages the unit whose body this object hits, unless it is shootedUnit, the unit it came from.
/// </summary>
public class CollisionEffectsController : MonoBehaviour
{
    public float damage;
    internal Target shootedUnit;

    void OnCollisionEnter2D(Collision2D other)
    {
        int body = GlobalController.instance.gameSettings.layerMask.bodyLayerMask;
        Health unit = other.gameObject.GetComponentInParent<Health>();
        if ((body & 1 << other.gameObject.layer) != 0 && unit != null && unit.gameObject != shootedUnit.gameObject)
        {
            unit.TakeDamage(damage);
        }
    }
}
