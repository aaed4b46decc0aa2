// Stand-in for the Unity Input System's InputAction (not the real package): the host sets its
// value with Press / Release / SetValue; the change is taken in on the next frame, before Update,
// as the engine takes in device input, and fires started / performed / canceled.
using System;

namespace UnityEngine.InputSystem
{
    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    public class InputAction
    {
        const float pressPoint = 0.5f;

        public string name { get; }
        public InputActionPhase phase { get; private set; } = InputActionPhase.Waiting;

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        object value;
        bool pressed;
        int pressedFrame = -1;
        int releasedFrame = -1;

        public InputAction(string name = null) { this.name = name; }

        public bool inProgress => phase == InputActionPhase.Started || phase == InputActionPhase.Performed;
        public bool IsPressed() => pressed;
        public bool WasPressedThisFrame() => pressedFrame == Time.frameCount;
        public bool WasReleasedThisFrame() => releasedFrame == Time.frameCount;

        public T ReadValue<T>() where T : struct => value is T t ? t : default;

        // Host: a button going down (value 1) and up (value 0).
        public void Press() => SetValue(1f);
        public void Release() => SetValue(0f);

        // Host: sets the value (float, Vector2, bool ...) from the next frame on. A non-zero value starts
        // and performs the action, further changes perform it again, zero cancels it.
        public void SetValue<T>(T newValue) where T : struct => EngineHost.Post(() => Apply(newValue));

        void Apply(object newValue)
        {
            value = newValue;
            float magnitude = Magnitude(newValue);

            bool nowPressed = magnitude >= pressPoint;
            if (nowPressed && !pressed) pressedFrame = Time.frameCount;
            if (!nowPressed && pressed) releasedFrame = Time.frameCount;
            pressed = nowPressed;

            if (magnitude > 0f)
            {
                if (phase == InputActionPhase.Waiting)
                {
                    phase = InputActionPhase.Started;
                    started?.Invoke(new CallbackContext(this, phase, newValue));
                }
                phase = InputActionPhase.Performed;
                performed?.Invoke(new CallbackContext(this, phase, newValue));
            }
            else if (inProgress)
            {
                phase = InputActionPhase.Canceled;
                canceled?.Invoke(new CallbackContext(this, phase, newValue));
                phase = InputActionPhase.Waiting;
            }
        }

        static float Magnitude(object v) => v switch
        {
            float f => Mathf.Abs(f),
            int i => Mathf.Abs(i),
            bool b => b ? 1f : 0f,
            Vector2 v2 => v2.magnitude,
            Vector3 v3 => v3.magnitude,
            _ => 0f,
        };

        public readonly struct CallbackContext
        {
            readonly object value;

            public CallbackContext(InputAction action, InputActionPhase phase, object value)
            {
                this.action = action;
                this.phase = phase;
                this.value = value;
            }

            public InputAction action { get; }
            public InputActionPhase phase { get; }
            public bool started => phase == InputActionPhase.Started;
            public bool performed => phase == InputActionPhase.Performed;
            public bool canceled => phase == InputActionPhase.Canceled;

            public T ReadValue<T>() where T : struct => value is T t ? t : default;
        }
    }
}
