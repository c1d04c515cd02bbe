/*
 * Sets the framing transposer's orthographic size limits on wake from the level width and the
 * screen's height-to-width ratio; the minimum is half the maximum, less minMaxDelta.
 */
using Cinemachine;
using UnityEngine;

[ExecuteAlways]
public class CameraSize : MonoBehaviour
{
    public CinemachineVirtualCamera cam;
    public float levelWidth;

    public float minMaxDelta;

    CinemachineFramingTransposer fr;
    private void Awake()
    {
        

        fr = cam.GetCinemachineComponent<CinemachineFramingTransposer>();

        fr.m_MaximumOrthoSize = levelWidth * Screen.height / Screen.width;
        fr.m_MinimumOrthoSize = fr.m_MaximumOrthoSize / 2 - minMaxDelta;
    }
}
