/*
 * Wraps a Cinemachine virtual camera with impulse shakes and tweened orthographic zooms.
 */
using UnityEngine;
using Cinemachine;
using DG.Tweening;

public class CameraEffects : MonoBehaviour
{
    public CinemachineImpulseSource cinemachineCollisionImpulseSource;

    public CinemachineVirtualCamera virutalCamera;
    private CinemachineComponentBase cinemachineComponentBase;
    private void Start() 
    {
        cinemachineComponentBase = virutalCamera.GetCinemachineComponent(CinemachineCore.Stage.Body);
    }

    private void Update() 
    {

    }

    public void Shake()
    {
        cinemachineCollisionImpulseSource.GenerateImpulse();
    }

    /// <summary>
    /// Zooms tween OrthographicSize relative to its value at call time, so ZoomIn(.25f, 1.5f) from
    /// size 5 ends at 3.5; a matching ZoomOut restores it only if no other zoom overlaps.
    /// </summary>
    public void ZoomIn(float seconds, float distance)
    {
        DOTween.To(()=> virutalCamera.m_Lens.OrthographicSize, x=> virutalCamera.m_Lens.OrthographicSize = x, virutalCamera.m_Lens.OrthographicSize - distance, seconds);
    }

    public void ZoomOut(float seconds, float distance)
    {
        DOTween.To(()=> virutalCamera.m_Lens.OrthographicSize, x=> virutalCamera.m_Lens.OrthographicSize = x, virutalCamera.m_Lens.OrthographicSize + distance, seconds);
    }
}
