using UnityEngine;

/// <summary>
/// The Witcher's shield; spent once its collider is off.
/// </summary>
public class WitcherShield : MonoBehaviour
{
    public Collider2D col;
}
