/*
 * Fires one Cinemachine impulse from the attached impulse source on start.
 */
using UnityEngine;
using Cinemachine;
public class EndGameCamShake : MonoBehaviour
{
    void Start()
    {
       GetComponent<CinemachineImpulseSource>().GenerateImpulse();
    }
}
