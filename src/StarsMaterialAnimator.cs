/*
 * Once Time.time passes each material's delay, sets its alpha from curve at timeMod speed. delay
 * and timeMod are read at the same index as mat. OnDisable sets every material back to opaque
 * white.
 */
using UnityEngine;

public class StarsMaterialAnimator : MonoBehaviour
{
    public Material[] mat;
    public AnimationCurve curve;
    public float[] timeMod;
    public float[] delay;
    
    void Update()
    {
        for(int i = 0;i<mat.Length;i++)
        {
            if(Time.time > delay[i])
            {
                mat[i].color = new Color(1,1,1,
                curve.Evaluate((Time.time - delay[i]) * timeMod[i]));
            }
        }
    }

    void OnDisable()
    {
        foreach (Material item in mat)
        {
            item.color = Color.white;
        }
    }
}
