// Stand-in for Unity's Cinemachine package: virtual camera, lens, state, framing, extensions.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    public sealed class CinemachineCore
    {
        public enum Stage { Body, Aim, Noise, Finalize }
    }

    public struct LensSettings
    {
        public float OrthographicSize;
    }

    public struct CameraState
    {
        public Vector3 RawPosition;
        public Vector3 PositionCorrection;
        public LensSettings Lens;
    }

    public sealed class SaveDuringPlayAttribute : Attribute
    {
    }

    public sealed class DocumentationSortingAttribute : Attribute
    {
        public enum Level { Undoc, API, UserRef }

        public DocumentationSortingAttribute(Level category)
        {
        }
    }

    public abstract class CinemachineVirtualCameraBase : MonoBehaviour
    {
    }

    public abstract class CinemachineComponentBase : MonoBehaviour
    {
    }

    /// <summary>
    /// This stub snaps to the target every frame. Cinemachine's framing transposer damps its
    /// movement by default.
    /// </summary>
    public class CinemachineFramingTransposer : CinemachineComponentBase
    {
        public float m_MinimumOrthoSize = 1f;
        public float m_MaximumOrthoSize = 5000f;
        public float m_Margin = 0.5f;

        // Body stage: follow the target on x/y; frame its group with the lens.
        internal void MutateCameraState(Transform follow, ref CameraState state)
        {
            Vector3 p = follow.position;
            CinemachineTargetGroup group = follow.GetComponent<CinemachineTargetGroup>();
            if (group != null && group.GetFraming(out p, out Vector2 size))
            {
                float aspect = Camera.main != null ? Camera.main.aspect : 1f;
                float ortho = Mathf.Max(size.y, size.x / aspect) / 2f + m_Margin;
                ortho = Mathf.Clamp(ortho, m_MinimumOrthoSize, m_MaximumOrthoSize);
                state.Lens.OrthographicSize = ortho;
            }
            state.RawPosition = new Vector3(p.x, p.y, state.RawPosition.z);
        }
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public LensSettings m_Lens = new LensSettings { OrthographicSize = 5f };
        public Transform m_Follow;

        private bool m_Started;

        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            return GetComponent<T>();
        }

        public T AddCinemachineComponent<T>() where T : CinemachineComponentBase, new()
        {
            return gameObject.AddComponent<T>();
        }

        private void OnEnable()
        {
            m_Started = false;
        }

        /// <summary>
        /// In this stub the virtual camera moves Camera.main itself. In Cinemachine only a
        /// CinemachineBrain on the Unity camera applies a virtual camera's state.
        /// </summary>
        private void LateUpdate()
        {
            float deltaTime = m_Started ? Time.deltaTime : -1f;
            m_Started = true;
            CameraState state = new CameraState { RawPosition = transform.position, Lens = m_Lens };

            CinemachineFramingTransposer body = GetComponent<CinemachineFramingTransposer>();
            if (body != null && m_Follow != null)
            {
                body.MutateCameraState(m_Follow, ref state);
            }
            transform.position = state.RawPosition;

            // Extensions get only the Body stage callback here. Cinemachine calls
            // PostPipelineStageCallback after every pipeline stage, including Aim, Noise and
            // Finalize.
            foreach (CinemachineExtension e in GetComponents<CinemachineExtension>())
            {
                if (e.enabled)
                {
                    e.InvokeBodyCallback(this, ref state, deltaTime);
                }
            }

            Camera cam = Camera.main;
            if (cam != null)
            {
                cam.transform.position = state.RawPosition + state.PositionCorrection
                    + CinemachineImpulseSource.Shake();
                cam.orthographicSize = state.Lens.OrthographicSize;
            }
        }
    }

    public abstract class CinemachineExtension : MonoBehaviour
    {
        [NonSerialized]
        private readonly Dictionary<CinemachineVirtualCameraBase, object> m_ExtraState
            = new Dictionary<CinemachineVirtualCameraBase, object>();

        protected abstract void PostPipelineStageCallback(CinemachineVirtualCameraBase vcam,
            CinemachineCore.Stage stage, ref CameraState state, float deltaTime);

        internal void InvokeBodyCallback(CinemachineVirtualCameraBase vcam, ref CameraState state,
            float deltaTime)
        {
            PostPipelineStageCallback(vcam, CinemachineCore.Stage.Body, ref state, deltaTime);
        }

        protected T GetExtraState<T>(CinemachineVirtualCameraBase vcam) where T : class, new()
        {
            if (!m_ExtraState.TryGetValue(vcam, out object extra) || !(extra is T))
            {
                m_ExtraState[vcam] = extra = new T();
            }
            return (T)extra;
        }
    }
}
