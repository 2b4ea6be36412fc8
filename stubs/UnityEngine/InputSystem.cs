// Stand-in for Unity's Input System package, written for this project from the game's own callers.
// It covers actions with plain and composite bindings ("2DVector", "1DAxis"), the started /
// performed / canceled callbacks, devices (Gamepad.all), and host-only members (Press, Release,
// SetStick, Reset) through which the host simulates input; the host's changes reach the actions at the
// next frame's input update. Control paths compare ignoring case.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value, Button, PassThrough }

    /// <summary>One binding of an action. A composite is one binding (path "2DVector" or
    /// "1DAxis", isComposite) followed by its parts (isPartOfComposite, name "up", "positive"...).</summary>
    public class InputBinding
    {
        public string path;
        public string name;
        public bool isComposite;
        public bool isPartOfComposite;
    }

    public class InputAction
    {
        /// <summary>Argument of the callbacks: the action and the value it had when it fired.</summary>
        public struct CallbackContext
        {
            private readonly object value;

            internal CallbackContext(InputAction action, object value)
            {
                this.action = action;
                this.value = value;
            }

            public InputAction action { get; }

            public T ReadValue<T>() where T : struct
            {
                if (value == null) return default;
                if (value is T t) return t;
                throw new InvalidOperationException(
                    $"Cannot read value of type '{typeof(T).Name}' from action '{action?.name}' whose value is of type '{value.GetType().Name}'");
            }
        }

        /// <summary>Returned by AddCompositeBinding; each With adds one part.</summary>
        public struct CompositeSyntax
        {
            private readonly InputAction action;
            private readonly Group group;

            internal CompositeSyntax(InputAction action, Group group)
            {
                this.action = action;
                this.group = group;
            }

            public CompositeSyntax With(string part, string path)
            {
                var binding = new InputBinding { path = path, name = part, isPartOfComposite = true };
                action.bindingList.Add(binding);
                group.parts.Add(binding);
                return this;
            }
        }

        // A plain binding or a composite with its parts; each group has its own value.
        internal class Group
        {
            public string composite; // null for a plain binding
            public InputBinding binding;
            public readonly List<InputBinding> parts = new List<InputBinding>();

            bool PartPressed(string part)
            {
                foreach (var p in parts)
                    if (string.Equals(p.name, part, StringComparison.OrdinalIgnoreCase) && InputSystem.IsPressed(p.path))
                        return true;
                return false;
            }

            public IEnumerable<string> Paths()
            {
                if (composite == null) yield return binding.path;
                foreach (var p in parts) yield return p.path;
            }

            public object Value()
            {
                if (composite == null)
                {
                    if (InputSystem.IsStick(binding.path)) return InputSystem.StickValue(binding.path);
                    return InputSystem.IsPressed(binding.path) ? 1f : 0f;
                }
                if (string.Equals(composite, "2DVector", StringComparison.OrdinalIgnoreCase))
                {
                    float x = (PartPressed("Right") ? 1f : 0f) - (PartPressed("Left") ? 1f : 0f);
                    float y = (PartPressed("Up") ? 1f : 0f) - (PartPressed("Down") ? 1f : 0f);
                    return new Vector2(x, y);
                }
                if (string.Equals(composite, "1DAxis", StringComparison.OrdinalIgnoreCase))
                    return (PartPressed("Positive") ? 1f : 0f) - (PartPressed("Negative") ? 1f : 0f);
                throw new NotSupportedException("Composite '" + composite + "' is not supported by the stand-in");
            }
        }

        private readonly List<InputBinding> bindingList = new List<InputBinding>();
        private readonly List<Group> groups = new List<Group>();
        private bool pressed;      // Button: currently started
        private object lastValue;  // Value / PassThrough: last value seen

        public InputAction(string name = null, InputActionType type = InputActionType.Button, string binding = null)
        {
            this.name = name;
            this.type = type;
            if (binding != null) AddBinding(binding);
        }

        public string name { get; }
        public InputActionType type { get; }
        public bool enabled { get; private set; }
        public IReadOnlyList<InputBinding> bindings => bindingList;

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public InputAction AddBinding(string path)
        {
            var binding = new InputBinding { path = path };
            bindingList.Add(binding);
            groups.Add(new Group { binding = binding });
            return this;
        }

        public CompositeSyntax AddCompositeBinding(string composite)
        {
            var binding = new InputBinding { path = composite, name = composite, isComposite = true };
            bindingList.Add(binding);
            var group = new Group { composite = composite, binding = binding };
            groups.Add(group);
            return new CompositeSyntax(this, group);
        }

        /// <summary>Starts listening. A Button starts released (a control already held has to be
        /// pressed again); a value action takes the current value without firing.</summary>
        public void Enable()
        {
            if (enabled) return;
            enabled = true;
            pressed = false;
            lastValue = CurrentValue();
            InputSystem.Register(this);
        }

        /// <summary>Stops listening; an action in progress (Button held, non-zero value) gets canceled.</summary>
        public void Disable()
        {
            if (!enabled) return;
            enabled = false;
            InputSystem.Unregister(this);
            bool inProgress = type == InputActionType.Button ? pressed : !IsZero(lastValue);
            object zero = type == InputActionType.Button ? 0f : ZeroLike(lastValue);
            pressed = false;
            lastValue = null;
            if (inProgress) canceled?.Invoke(new CallbackContext(this, zero));
        }

        // Forgets state without firing anything (InputSystem.Reset).
        internal void ForgetState()
        {
            enabled = false;
            pressed = false;
            lastValue = null;
        }

        internal bool Uses(string path)
        {
            foreach (var g in groups)
                foreach (var p in g.Paths())
                    if (string.Equals(p, path, StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }

        // Called by InputSystem after the state of a control this action uses has changed.
        internal void OnControlChanged()
        {
            if (!enabled) return;
            if (type == InputActionType.Button)
            {
                bool now = AnyPressed();
                if (now == pressed) return;
                pressed = now;
                if (now)
                {
                    var ctx = new CallbackContext(this, 1f);
                    started?.Invoke(ctx);
                    if (enabled) performed?.Invoke(ctx);
                }
                else
                {
                    canceled?.Invoke(new CallbackContext(this, 0f));
                }
                return;
            }
            object value = CurrentValue();
            if (Equals(value, lastValue)) return;
            lastValue = value;
            performed?.Invoke(new CallbackContext(this, value));
        }

        private bool AnyPressed()
        {
            foreach (var g in groups)
                if (!IsZero(g.Value())) return true;
            return false;
        }

        // The value of the group with the largest magnitude (the first one on a tie).
        private object CurrentValue()
        {
            object best = null;
            float bestMagnitude = -1f;
            foreach (var g in groups)
            {
                object v = g.Value();
                float m = Magnitude(v);
                if (m > bestMagnitude)
                {
                    best = v;
                    bestMagnitude = m;
                }
            }
            return best;
        }

        private static float Magnitude(object v)
        {
            if (v is float f) return Math.Abs(f);
            if (v is Vector2 vec) return (float)Math.Sqrt(vec.x * vec.x + vec.y * vec.y);
            return 0f;
        }

        private static bool IsZero(object v) => Magnitude(v) == 0f;

        private static object ZeroLike(object v) => v is Vector2 ? (object)new Vector2(0f, 0f) : v is float ? 0f : null;
    }

    public class InputDevice { }

    public class Gamepad : InputDevice
    {
        /// <summary>The gamepads currently added (InputSystem.AddDevice).</summary>
        public static IReadOnlyList<Gamepad> all => InputSystem.devices.OfType<Gamepad>().ToList();
    }

    public static class InputSystem
    {
        private static readonly List<InputDevice> deviceList = new List<InputDevice>();
        private static readonly List<InputAction> enabledActions = new List<InputAction>();
        private static readonly HashSet<string> pressedControls = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, Vector2> sticks = new Dictionary<string, Vector2>(StringComparer.OrdinalIgnoreCase);
        private static readonly List<Action> queued = new List<Action>();

        internal static IReadOnlyList<InputDevice> devices => deviceList;

        public static T AddDevice<T>() where T : InputDevice, new()
        {
            var device = new T();
            deviceList.Add(device);
            return device;
        }

        public static void RemoveDevice(InputDevice device) => deviceList.Remove(device);

        /// <summary>Host-only: presses a control such as "&lt;Keyboard&gt;/e" or "&lt;Gamepad&gt;/buttonSouth".
        /// Pressing a control already held does nothing.</summary>
        public static void Press(string path) => queued.Add(() => { if (pressedControls.Add(path)) Notify(path); });

        /// <summary>Host-only: releases a control; releasing one not held does nothing.</summary>
        public static void Release(string path) => queued.Add(() => { if (pressedControls.Remove(path)) Notify(path); });

        /// <summary>Host-only: sets a stick such as "&lt;Gamepad&gt;/leftStick" (zero to let it go).</summary>
        public static void SetStick(string path, Vector2 value) => queued.Add(() => ApplyStick(path, value));

        /// <summary>Delivers the host's changes in the order made, as Unity's input update does once a
        /// frame, after the fixed updates and before Update.</summary>
        internal static void Update()
        {
            var changes = queued.ToArray();
            queued.Clear();
            foreach (var change in changes) change();
        }

        private static void ApplyStick(string path, Vector2 value)
        {
            bool had = sticks.TryGetValue(path, out var old);
            if (had && old.x == value.x && old.y == value.y) return;
            if (!had && value.x == 0f && value.y == 0f) return;
            if (value.x == 0f && value.y == 0f) sticks.Remove(path);
            else sticks[path] = value;
            Notify(path);
        }

        internal static bool IsPressed(string path) => path != null && pressedControls.Contains(path);

        /// <summary>Host-only: removes all devices, lets go of every control and forgets every
        /// enabled action (without firing callbacks).</summary>
        public static void Reset()
        {
            foreach (var a in enabledActions) a.ForgetState();
            enabledActions.Clear();
            queued.Clear();
            deviceList.Clear();
            pressedControls.Clear();
            sticks.Clear();
        }

        internal static bool IsStick(string path) =>
            path != null && path.EndsWith("Stick", StringComparison.OrdinalIgnoreCase);

        internal static Vector2 StickValue(string path) =>
            sticks.TryGetValue(path, out var v) ? v : new Vector2(0f, 0f);

        internal static void Register(InputAction action)
        {
            if (!enabledActions.Contains(action)) enabledActions.Add(action);
        }

        internal static void Unregister(InputAction action) => enabledActions.Remove(action);

        // Actions are told in the order they were enabled; an action enabled by a callback during
        // this dispatch took the new state at Enable and is not told again.
        private static void Notify(string path)
        {
            foreach (var action in enabledActions.ToArray())
                if (action.enabled && action.Uses(path)) action.OnControlChanged();
        }
    }
}
