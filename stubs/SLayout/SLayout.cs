// Stand-in for the SLayout UI library: a panel's position and width; Animate slides the position.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A panel's position is its transform's local position; Animate slides only that, linearly on
/// unscaled time.
/// </summary>
public class SLayout : MonoBehaviour
{
    public float width;
    public bool isAnimating;

    public Vector2 position
    {
        get => transform.localPosition;
        set => transform.localPosition = value;
    }

    public void CancelAnimations()
    {
        StopAllCoroutines();
        isAnimating = false;
    }

    public void Animate(float duration, Action change, Action whenDone)
    {
        Vector2 from = position;
        change();
        StartCoroutine(Slide(from, position, duration, whenDone));
    }

    IEnumerator Slide(Vector2 from, Vector2 to, float duration, Action whenDone)
    {
        isAnimating = true;
        for (float t = 0; t < duration; t += Time.unscaledDeltaTime)
        {
            position = Vector3.Lerp(from, to, t / duration);
            yield return null;
        }
        position = to;
        isAnimating = false;
        whenDone?.Invoke();
    }
}
