using UnityEngine;

namespace Ragdoll.Targets
{
    /// <summary>
    /// A fighter of the arena, on the root of its hero.
    /// </summary>
    public class Target : MonoBehaviour
    {
        public TargetType type;
    }
}
