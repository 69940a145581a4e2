using UnityEngine;
using UnityEngine.Events;
using UnityEngine.VFX;
using UnityEngine.VFX.Utility;

// Allow an event to be triggered by a Visual Effect Graph's OutputEventHandler.

// Requires that the script be placed on the same Game Object as the Visual Effect component.
[RequireComponent(typeof(VisualEffect))]
public class VFXOutputEventCaller : VFXOutputEventAbstractHandler
{
    /// <summary>
    /// Output events are handled outside play mode as well.
    /// </summary>
    public override bool canExecuteInEditor => true;

    public UnityEvent<string, VFXEventAttribute> OutputEvent = new UnityEvent<string, VFXEventAttribute>();
    public override void OnVFXOutputEvent(VFXEventAttribute eventAttribute)
    {
        Debug.LogError("DDDDDDDD");
        Debug.Log("DDDDDDDD");
        // Listeners get the event's name and its attributes, so one handler can tell several
        // output events apart.
        OutputEvent.Invoke(outputEvent.ToString(), eventAttribute);
    }

    protected void Start()
    {
        Debug.Log(m_VisualEffect.ToString());
    }
}
