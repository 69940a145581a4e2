/*
 * Reacts to direct hits with a brief freeze of game time, a hit sound, a camera shake and a colour
 * shift toward the dead colour, and clamps the player inside the screen after movement each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.VFX;

public class Player : MonoBehaviour
{
    [SerializeField]
    private CameraEffects CameraEffects;
    [SerializeField]
    private int OnHitPauseFrames = 5;
    [SerializeField]
    private Color _healthyColor;
    [SerializeField]
    private Color _deadColor;

    private Health _health;
    private VisualEffect _model;
    private Vector2 _screenBounds;

    // Start is called before the first frame update
    private void Start()
    {
        _health = this.GetComponent<Health>();
        // Both listeners run on each direct hit.
        _health.Events._DamageTakenEvents.OnDamagedByDirectHit.AddListener(DamageTaken);
        _health.Events._DamageTakenEvents.OnDamagedByDirectHit.AddListener(UpdateVFXModel);
        _health.Events._DamageTakenEvents.OnDied.AddListener(Died);
        _model = this.GetComponent<VisualEffect>();

        // Bounds are taken once, from the top-right screen corner, so a later window resize is not
        // picked up.
        _screenBounds = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, Camera.main.transform.position.z));
    }

    private void LateUpdate()
    {
        Vector3 viewPos = transform.position;
        // The clamp is symmetric about the world origin, so it matches the view only while the
        // camera is centred there.
        viewPos.x = Mathf.Clamp(viewPos.x, -_screenBounds.x, _screenBounds.x);
        viewPos.y = Mathf.Clamp(viewPos.y, -_screenBounds.y, _screenBounds.y);
        transform.position = viewPos;
    }

    private void DamageTaken(Health.DamageInfo damageInfo)
    {
        StartCoroutine(HitPause());
        SoundContainer.ActiveInstance.PlaySound("PlayerHit");
        CameraEffects.Shake();
    }

    private void UpdateVFXModel(Health.DamageInfo damageInfo)
    {
        _model.SetVector4("PlayerColor", Color.Lerp(_healthyColor, _deadColor, 1.0f - (_health.HP / _health.MaxHP)));
    }

    private void Died(Health.DamageInfo damageInfo)
    {

    }

    private IEnumerator HitPause()
    {
        Time.timeScale = 0;
        // Counts from OnHitPauseFrames down to 0 inclusive, so the default of 5 waits six frames,
        // and end-of-frame waits still advance while timeScale is 0.
        for (int i = OnHitPauseFrames; i >= 0; i--)
        {
            yield return new WaitForEndOfFrame();
        }
        Time.timeScale = 1;
    }
}
