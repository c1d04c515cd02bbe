/*
 * Smooths orthographic zoom by moving the lens size, on each Body-stage call, a fraction lerpSpeed
 * from the last output toward the size the pipeline asks for; e.g. 5 toward 7 with 0.2 gives 5.4.
 */
using Cinemachine;
using UnityEngine;

[AddComponentMenu("")] // Hide in menu
[SaveDuringPlay]
[ExecuteAlways]
[DocumentationSorting(DocumentationSortingAttribute.Level.UserRef)]
public class CinemachineSmoothZoom : CinemachineExtension
{
    [Range(0f, 1f)]
    public float lerpSpeed;

    internal float targetSize;

    class VcamExtraState
    {
        public float m_previousFrameSize;
    }

    protected override void PostPipelineStageCallback(
        CinemachineVirtualCameraBase vcam,
            CinemachineCore.Stage stage, ref CameraState state, float deltaTime)
    {
        VcamExtraState extra = GetExtraState<VcamExtraState>(vcam);
        // A negative deltaTime snaps the stored size to the current one, so that frame gets no
        // easing.
        if (deltaTime < 0)
            extra.m_previousFrameSize = state.Lens.OrthographicSize;

        if (stage == CinemachineCore.Stage.Body)
        {
            targetSize = Mathf.Lerp(extra.m_previousFrameSize, state.Lens.OrthographicSize, lerpSpeed);
            LensSettings lens = state.Lens;
            lens.OrthographicSize = extra.m_previousFrameSize = targetSize;
            state.Lens = lens;
        }

    }
}
