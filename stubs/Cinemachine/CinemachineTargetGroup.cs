// Stand-in for Unity's Cinemachine package: target group and impulse (camera shake).
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Cinemachine
{
    public class CinemachineTargetGroup : MonoBehaviour
    {
        [Serializable]
        public struct Target
        {
            public Transform target;
            public float weight;
            public float radius;
        }

        public Target[] m_Targets = new Target[0];

        // Weighted centre and box size (radii included) of the targets with weight > 0.
        internal bool GetFraming(out Vector3 center, out Vector2 size)
        {
            Vector3 sum = Vector3.zero;
            float w = 0f, minX = float.MaxValue, minY = float.MaxValue;
            float maxX = float.MinValue, maxY = float.MinValue;
            foreach (Target t in m_Targets)
            {
                if (t.target == null || t.weight <= 0f)
                {
                    continue;
                }
                Vector3 p = t.target.position;
                sum += p * t.weight;
                w += t.weight;
                minX = Mathf.Min(minX, p.x - t.radius);
                minY = Mathf.Min(minY, p.y - t.radius);
                maxX = Mathf.Max(maxX, p.x + t.radius);
                maxY = Mathf.Max(maxY, p.y + t.radius);
            }
            center = w > 0f ? sum / w : transform.position;
            size = w > 0f ? new Vector2(maxX - minX, maxY - minY) : Vector2.zero;
            return w > 0f;
        }

        private void LateUpdate()
        {
            if (GetFraming(out Vector3 c, out Vector2 s))
            {
                transform.position = c;
            }
        }
    }

    public class CinemachineImpulseSource : MonoBehaviour
    {
        public float m_Amplitude = 0.3f;
        public float m_Duration = 0.3f;

        private float m_End;

        /// <summary>
        /// In this stub every source shakes Camera.main through the virtual camera, with the shake
        /// shrinking linearly over m_Duration. In Cinemachine an impulse reaches only cameras that
        /// have an impulse listener, and it follows the source's signal shape.
        /// </summary>
        public void GenerateImpulse()
        {
            m_End = Time.time + m_Duration;
        }

        // Sum of the live sources' shakes: a random offset that fades out, then none.
        internal static Vector3 Shake()
        {
            Vector3 offset = Vector3.zero;
            foreach (CinemachineImpulseSource s in FindObjectsOfType<CinemachineImpulseSource>())
            {
                float a = s.m_Amplitude * (s.m_End - Time.time) / s.m_Duration;
                if (a > 0f)
                {
                    offset += new Vector3(Random.Range(-a, a), Random.Range(-a, a), 0f);
                }
            }
            return offset;
        }
    }
}
