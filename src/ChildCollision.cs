/*
 * Tracks what this collider touches. touchSide is set by objects tagged platSide, touchWalkable by
 * objects on a layer in the walkable mask, and collision holds the latest Collision2D, set on
 * enter and cleared on any exit.
 */
using UnityEngine;
using ArtificialIntelligence;

public class ChildCollision : MonoBehaviour
{
    [HideInInspector]
    internal bool touchWalkable;

    [HideInInspector]
    internal bool touchSide;
    
    [HideInInspector]
    internal Collision2D collision;

    void OnCollisionEnter2D(Collision2D other)
    {
        collision = other;
        if(other.gameObject.CompareTag("platSide"))
        {
            touchSide = true;
        }
        // OR-ing in the layer bit leaves the mask unchanged only when that bit is already set. For
        // example, mask 0b0100 with layer 2 stays 0b0100 and matches, while layer 3 gives 0b1100
        // and does not match.
        if(GlobalController.instance.gameSettings.layerMask.walkableLayer.value == 
        (GlobalController.instance.gameSettings.layerMask.walkableLayer | 
        (1 << other.gameObject.layer))) 
        {
            touchWalkable = true;
        }
    }

    void OnCollisionExit2D(Collision2D other)
    {
        if(other.gameObject.CompareTag("platSide"))
        {
            touchSide = false;
        }

        if(GlobalController.instance.gameSettings.layerMask.walkableLayer.value == 
        (GlobalController.instance.gameSettings.layerMask.walkableLayer | 
        (1 << other.gameObject.layer)))
        {
            touchWalkable = false;
        }
        collision = null;
    }
}
