/*
 * Plays boss emotions by driving an exposed VFX float along an AnimationCurve. PlayAnger screams
 * and runs three 0.5-second passes over the rotating parts' Radius. It then invokes
 * EmotionFinished and drops its runtime listeners, so subscribers such as AIController fire once
 * per play.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.VFX;
using UnityEngine.Events;

public class Emotions : MonoBehaviour
{
    [SerializeField] private VisualEffect _rotationParts;
    [SerializeField] private VisualEffect _shield;
    [SerializeField] private VisualEffect _body;
    [SerializeField] private AnimationCurve _angerCurve = new AnimationCurve();
    
    public UnityEvent EmotionFinished = new UnityEvent();

    private Coroutine _emotionCoroutineSingle;
    private float _rotationPartsRadius
    {
        get => _rotationParts.GetFloat("Radius");
        set => _rotationParts.SetFloat("Radius", value);
    }

    private void Start()
    {
        
    }

    private void Update()                                                                           
    {
        
    }

    public void PlayAnger()
    {
        SoundContainer.ActiveInstance.PlaySound("Scream");
        StartCoroutine(EmotionAnimationLoop(x => _rotationPartsRadius = x, _rotationPartsRadius, _angerCurve, 0.5f, 0.37f, 3));
    }

    /// <summary>
    /// Runs single passes back to back, polling the shared _emotionCoroutineSingle handle that each
    /// pass nulls when done; firstValue is captured once, so every pass oscillates around the same
    /// base.
    /// </summary>
    private IEnumerator EmotionAnimationLoop(System.Action<float> valueSetter, float firstValue, AnimationCurve animationCurve, float duration, float offsetMultiplier, float loopCount)
    {
        while (loopCount > 0)
        {
            _emotionCoroutineSingle = StartCoroutine(EmotionAnimationSingle(valueSetter, firstValue, animationCurve, duration, offsetMultiplier, 0));
            yield return new WaitUntil(() => _emotionCoroutineSingle == null);
            --loopCount;
        }

        EmotionFinished.Invoke();
        EmotionFinished.RemoveAllListeners();
    }

    private IEnumerator EmotionAnimationSingle(System.Action<float> valueSetter, float firstValue, AnimationCurve animationCurve, float duration, float offsetMultiplier, float t)
    {
        while (t < duration)
        {
            yield return new WaitForFixedUpdate();
            // Advances on physics steps; the clamp makes the last sample land exactly on the
            // curve's end.
            t += Time.fixedDeltaTime;
            float currentTime = System.Math.Clamp(t, 0, duration);
            // The curve is centred on 0.5: with PlayAnger's 0.37 multiplier, a curve value of 1
            // gives firstValue + 0.185, and 0.5 leaves firstValue unchanged.
            valueSetter(firstValue + (animationCurve.Evaluate(currentTime / duration) - 0.5f) * offsetMultiplier);
        }

        _emotionCoroutineSingle = null;
    }

    public void PlayEmotion()
    {
        
    }
}
