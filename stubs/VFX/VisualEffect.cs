// Stand-in for Unity's Visual Effect Graph (com.unity.visualeffectgraph): a VisualEffect holds its
// exposed values by name, and an event sent to it comes back as an output event of that name to
// the VFXOutputEventAbstractHandlers on its object.
using System.Collections.Generic;

namespace UnityEngine.VFX
{
    public class VFXEventAttribute
    {
    }

    public class ExposedProperty
    {
        string _name;

        public static implicit operator ExposedProperty(string name) => new ExposedProperty { _name = name };

        public override string ToString() => _name;
    }

    public class VisualEffect : Behaviour
    {
        internal Dictionary<string, object> _values = new Dictionary<string, object>();
        internal string _lastEvent;

        public float playRate { get; set; } = 1;

        T Get<T>(string name) => _values.TryGetValue(name, out var value) ? (T)value : default;

        public float GetFloat(string name) => Get<float>(name);
        public void SetFloat(string name, float value) => _values[name] = value;
        public int GetInt(string name) => Get<int>(name);
        public void SetInt(string name, int value) => _values[name] = value;
        public bool GetBool(string name) => Get<bool>(name);
        public void SetBool(string name, bool value) => _values[name] = value;
        public Vector3 GetVector3(string name) => Get<Vector3>(name);
        public void SetVector3(string name, Vector3 value) => _values[name] = value;
        public Vector4 GetVector4(string name) => Get<Vector4>(name);
        public void SetVector4(string name, Vector4 value) => _values[name] = value;

        public void Play() => SendEvent("OnPlay");

        /// <summary>
        /// Matching handlers run at once inside SendEvent with an empty attribute, unlike the real
        /// Visual Effect Graph, where an output event comes back only if the graph defines one.
        /// </summary>
        public void SendEvent(string eventName)
        {
            _lastEvent = eventName;
            var attribute = new VFXEventAttribute();
            foreach (var handler in gameObject.GetComponents<Utility.VFXOutputEventAbstractHandler>())
            {
                if (handler.isActiveAndEnabled && handler.m_VisualEffect == this && handler.outputEvent?.ToString() == eventName)
                {
                    handler.OnVFXOutputEvent(attribute);
                }
            }
        }
    }
}

namespace UnityEngine.VFX.Utility
{
    public abstract class VFXOutputEventAbstractHandler : MonoBehaviour
    {
        public ExposedProperty outputEvent = "On Received Event";
        protected internal VisualEffect m_VisualEffect;

        public abstract bool canExecuteInEditor { get; }

        protected virtual void OnEnable()
        {
            m_VisualEffect = GetComponent<VisualEffect>();
        }

        public abstract void OnVFXOutputEvent(VFXEventAttribute eventAttribute);
    }
}
