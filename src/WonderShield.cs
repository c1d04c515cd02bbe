using UnityEngine;

/// <summary>
/// The shield Wonder Woman gets every hitsToBlock-th hit.
/// </summary>
public class WonderShield : MonoBehaviour
{
}
