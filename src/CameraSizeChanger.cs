/*
 * Picks one of two fixed orthographic sizes at start: iPadSize when the main camera's
 * width-to-height aspect is at or below iPadRatio, otherwise otherSize.
 */
using Cinemachine;
using UnityEngine;

public class CameraSizeChanger : MonoBehaviour
{
    public float iPadSize;
    public float otherSize;
    public float iPadRatio;

    private CinemachineVirtualCamera virtCam;
    private void Start()
    {
        virtCam = GetComponent<CinemachineVirtualCamera>();

        if(Camera.main.aspect <= iPadRatio)
        {
            virtCam.m_Lens.OrthographicSize = iPadSize;
        }
        else
        {
            virtCam.m_Lens.OrthographicSize = otherSize;
        }
    }
}
