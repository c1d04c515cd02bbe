using Person;
using UnityEngine;

/// <summary>
/// Hands the player's input to the local hero.
/// </summary>
public class InputSelector : MonoBehaviour
{
    internal Player pl;
    internal bool disableControls;
}
