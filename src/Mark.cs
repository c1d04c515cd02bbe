/*
 * Every LateUpdate, after target has moved, keeps this mark yOffset plus 0.7 above target with its
 * up axis pointing away from target. SetColor swaps its sprite.
 */
using UnityEngine;
using ArtificialIntelligence;

public class Mark : MonoBehaviour
{
    public float yOffset;
    public Transform target;
    private float newMarkDelta = 0.7f;

    void LateUpdate()
    {
        transform.position = new Vector2(target.position.x, target.position.y + yOffset + newMarkDelta);
        transform.up = transform.position - target.position;
    }

    public void SetColor(Sprite spr)
    {
        this.GetComponent<SpriteRenderer>().sprite = spr;
    }
}
