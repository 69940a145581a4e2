// Stand-in for Cinemachine (com.unity.cinemachine): a virtual camera whose lens and position drive
// the main camera each LateUpdate, and an impulse source that shakes it for a moment.
using System.Linq;
using UnityEngine;

namespace Cinemachine
{
    public struct LensSettings
    {
        public float OrthographicSize;
    }

    public sealed class CinemachineCore
    {
        public enum Stage
        {
            Body,
            Aim,
            Noise,
            Finalize
        }
    }

    public abstract class CinemachineComponentBase : MonoBehaviour
    {
        public abstract CinemachineCore.Stage Stage { get; }
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public LensSettings m_Lens;

        public CinemachineComponentBase GetCinemachineComponent(CinemachineCore.Stage stage)
        {
            return gameObject.GetComponents<CinemachineComponentBase>().FirstOrDefault(c => c.Stage == stage);
        }

        private void LateUpdate()
        {
            var camera = Camera.main;
            camera.orthographicSize = m_Lens.OrthographicSize;
            camera.transform.position = transform.position + CinemachineImpulseSource.Displacement();
        }
    }

    public class CinemachineImpulseSource : MonoBehaviour
    {
        const float _duration = 0.2f;
        const float _amplitude = 0.15f;
        static float _shakeUntil;

        public void GenerateImpulse() => _shakeUntil = Time.unscaledTime + _duration;

        internal static Vector3 Displacement()
        {
            return Time.unscaledTime < _shakeUntil ? new Vector3(Random.Range(-_amplitude, _amplitude), Random.Range(-_amplitude, _amplitude), 0) : Vector3.zero;
        }
    }
}
