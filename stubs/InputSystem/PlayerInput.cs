// Stand-in for Unity's Input System (com.unity.inputsystem): an action asset read from its JSON,
// and PlayerInput, which sends "On" + action with an InputValue to its object, as its Send Messages
// behaviour does, when it is enabled and its asset has that action.
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.InputSystem
{
    public class InputActionAsset : ScriptableObject
    {
        internal readonly List<string> _actions = new List<string>();

        public static InputActionAsset FromJson(string json)
        {
            var asset = CreateInstance<InputActionAsset>();
            using var document = JsonDocument.Parse(json);
            asset.name = document.RootElement.GetProperty("name").GetString();
            foreach (var map in document.RootElement.GetProperty("maps").EnumerateArray())
            {
                foreach (var action in map.GetProperty("actions").EnumerateArray())
                {
                    asset._actions.Add(action.GetProperty("name").GetString());
                }
            }
            return asset;
        }
    }

    public class InputValue
    {
        internal object _value;

        public TValue Get<TValue>() where TValue : struct => (TValue)_value;
    }

    public class PlayerInput : MonoBehaviour
    {
        public InputActionAsset actions { get; set; }

        /// <summary>The device gave the action this value: a float or a Vector2.</summary>
        internal void Perform(string action, object value)
        {
            if (isActiveAndEnabled && actions != null && actions._actions.Contains(action))
            {
                gameObject.SendMessage("On" + action, new InputValue { _value = value });
            }
        }
    }
}
