using ArtificialIntelligence;
using UnityEngine;

/// <summary>
/// Where a fighter holds its gun, and whose gun it is.
/// </summary>
public class GunPosition : MonoBehaviour
{
    public CharacterType type;
    public Person.Player player;
    public Bot bot;
    public Rigidbody2D gunRB;
}
