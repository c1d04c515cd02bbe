/*
 * Animates a sprite light that sways on rotCurve while rising at verSpeed. Once it passes maxY, it
 * restarts from its start point with a new scale, x position and delay. Its alpha is randomized
 * only once, in Start.
 */
using UnityEngine;

public class LightsRotation : MonoBehaviour
{
    public AnimationCurve rotCurve;
    public float timeMod;
    public float curveMod;
    public float delay;
    public float horCurveMod;
    public float verSpeed;
    public float maxY;
    private Vector2 startPoint;
    private float posX;
    private float startPosX;
    private float startDelay;
    private SpriteRenderer rend;
    
    void Start()
    {
        startPoint = transform.position;
        posX = transform.position.x;
        startDelay = delay;
        startPosX = posX;
        rend = GetComponent<SpriteRenderer>();
        ChangeScale();
        ChangePos();
        ChangeDelay();
        ChangeColor();
    }

    void Update()
    {
        float time = Time.time - delay;
        if(time >= 0)
        {
            // One curve sample drives both the tilt, scaled by curveMod, and the horizontal offset
            // from posX, scaled by horCurveMod.
            float z = rotCurve.Evaluate(time * timeMod) * curveMod;
            transform.rotation = Quaternion.Euler(0,0,z);
            Vector2 pos = transform.position;
            pos.x = posX + rotCurve.Evaluate(time * timeMod) * horCurveMod;
            transform.position = pos;
            // Translate moves along the rotated local up, but x is rewritten from posX on the next
            // frame, so only the vertical rise builds up.
            transform.Translate(Vector2.up * verSpeed * Time.deltaTime);
            if(transform.position.y > maxY)
            {
                transform.position = startPoint;
                ChangeScale();
                ChangePos();
                ChangeDelay();
                // ChangeDelay sets delay to startDelay plus 0 to 1. Adding Time.time makes the
                // wait count from now, so 2.4 at time 10 gives a delay of 12.4.
                delay += Time.time;
            }
        }
    }

    private void ChangeScale()
    {
        float rnd = Random.Range(0.5f, 1f);
        transform.localScale = Vector3.one * rnd;
    }
    private void ChangePos()
    {
        float rnd = Random.Range(-2f, 2f);
        posX = startPosX + rnd;
    }
    private void ChangeDelay()
    {
        float rnd = Random.Range(0f,1f);
        delay = startDelay + rnd;
    }
    private void ChangeColor()
    {
        float alpha = Random.Range(0.3f, 0.8f);
        rend.color = new Color(1,1,1,alpha);
    }
}
