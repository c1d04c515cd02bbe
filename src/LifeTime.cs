/*
 * Deactivates its GameObject lifeTime seconds after each enable. Disabling stops the pending
 * timer, so each enable starts a fresh countdown.
 */
using UnityEngine;

public class LifeTime : MonoBehaviour
{
    [SerializeField] private float lifeTime = 5f;
    private Coroutine routine;
    private void OnEnable()
    {
        routine = StartCoroutine(Work());
    }
    private void OnDisable()
    {
        StopCoroutine(routine);
    }

    private System.Collections.IEnumerator Work()
    {
        yield return new WaitForSeconds(lifeTime);
        this.gameObject.SetActive(false);
    }
}
