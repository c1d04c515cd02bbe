/*
 * Camera extension that, at the Body stage, shifts the view downward while the local player is
 * below yToCheck and back to normal height otherwise, easing the offset on each call.
 */
using Cinemachine;
using Person;
using UnityEngine;

[AddComponentMenu("")] // Hide in menu
[SaveDuringPlay]
[ExecuteAlways]
[DocumentationSorting(DocumentationSortingAttribute.Level.UserRef)]
public class CinemachineLookDown : CinemachineExtension
{
    public float downVelOffset;
    public float yToCheck;

    [Range(0f, 1f)]
    public float lerpSpeed;

    [Range(0, 20)]
    public float maxDownOffset;
    public float getBackSpeed;
    // Our temporary data for each virtual camera
    class VcamExtraState
    {
        public Vector3 m_previousFramePos;
        public float prevDeltaY;
    }

    Rigidbody2D rb;
    protected override void PostPipelineStageCallback(
        CinemachineVirtualCameraBase vcam,
            CinemachineCore.Stage stage, ref CameraState state, float deltaTime)
    {
        // Make sure extra state data exists for this virtual camera.
        VcamExtraState extra = GetExtraState<VcamExtraState>(vcam);
        

        // The player's rigidbody is fetched once the local player exists; at that moment the
        // per-camera offset restarts at 0.
        if (Player.LocalPlayerInstance != null && rb == null)
        {
            rb = Player.LocalPlayerInstance.GetComponent<Rigidbody2D>();
            extra.m_previousFramePos = state.RawPosition;
            extra.prevDeltaY = 0f;
        }

        if (stage == CinemachineCore.Stage.Body && rb != null)
        {
            float targetY;
            if (rb.transform.position.y > yToCheck)
            {
                targetY = 0;
            }
            else
            {
                targetY = -maxDownOffset;
            }
            
            // Moves a fixed fraction lerpSpeed of the way on each call; e.g. lerpSpeed 0.1 from 0
            // toward -10 gives -1, then -1.9, approaching -maxDownOffset.
            float lerpedY = Mathf.Lerp(extra.prevDeltaY, targetY, lerpSpeed);

            state.PositionCorrection += new Vector3(0, lerpedY,0);

            extra.prevDeltaY = lerpedY;
        }
    }
}
