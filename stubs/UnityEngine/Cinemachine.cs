// Stand-in for Unity: the two Cinemachine components the scene uses, reduced to what they do to the camera.
using UnityEngine;

namespace Cinemachine
{
    public struct LensSettings
    {
        public float OrthographicSize;
    }

    // Moves itself to the weighted centre of its targets.
    public class CinemachineTargetGroup : MonoBehaviour
    {
        public struct Target
        {
            public Transform target;
            public float weight;
            public float radius;
        }

        public Target[] m_Targets = new Target[0];

        private void LateUpdate()
        {
            float total = 0f, x = 0f, y = 0f;
            foreach (Target t in m_Targets)
            {
                if (t.target == null || t.weight <= 0f) continue;
                Vector3 p = t.target.position;
                x += p.x * t.weight;
                y += p.y * t.weight;
                total += t.weight;
            }
            if (total <= 0f) return;
            transform.position = new Vector3(x / total, y / total, transform.position.z);
        }
    }

    // Puts the main camera on its Follow target and gives it the lens size.
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public LensSettings m_Lens = new LensSettings { OrthographicSize = 6f };
        public Transform Follow;

        private void LateUpdate()
        {
            Camera cam = Camera.main;
            if (cam == null) return;
            if (Follow != null)
            {
                Vector3 f = Follow.position;
                cam.transform.position = new Vector3(f.x, f.y, cam.transform.position.z);
            }
            cam.orthographicSize = m_Lens.OrthographicSize;
        }
    }
}
