// Stand-in for the Unity engine's uGUI Scrollbar (not the real engine): value 0..1 (snapped to steps when
// numberOfSteps > 1) with onValueChanged; moving along its own axis with automatic navigation steps the
// value instead of leaving the scrollbar. No handle is drawn or dragged.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

        [Serializable]
        public class ScrollEvent : UnityEvent<float> { }

        [SerializeField] private Direction m_Direction = Direction.LeftToRight;
        [SerializeField] private float m_Value;
        [SerializeField] private float m_Size = 0.2f;
        [SerializeField] private int m_NumberOfSteps;
        [SerializeField] private ScrollEvent m_OnValueChanged = new ScrollEvent();

        public Direction direction { get => m_Direction; set => m_Direction = value; }
        public float size { get => m_Size; set => m_Size = Mathf.Clamp01(value); }
        public int numberOfSteps { get => m_NumberOfSteps; set { m_NumberOfSteps = value; Set(m_Value, true); } }
        public ScrollEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public float value
        {
            get
            {
                float v = m_Value;
                if (m_NumberOfSteps > 1) v = Mathf.Round(v * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1);
                return v;
            }
            set => Set(value, true);
        }

        public void SetValueWithoutNotify(float input) => Set(input, false);

        private void Set(float input, bool notify)
        {
            float previous = value;
            m_Value = Mathf.Clamp01(input);
            if (notify && previous != value) m_OnValueChanged.Invoke(value);
        }

        private bool vertical => m_Direction == Direction.BottomToTop || m_Direction == Direction.TopToBottom;
        private bool reverse => m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom;
        private float stepSize => m_NumberOfSteps > 1 ? 1f / (m_NumberOfSteps - 1) : 0.1f;

        public override void OnMove(AxisEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                base.OnMove(eventData);
                return;
            }
            switch (eventData.moveDir)
            {
                case MoveDirection.Left when !vertical && FindSelectableOnLeft() == null:
                    Set(reverse ? value + stepSize : value - stepSize, true);
                    break;
                case MoveDirection.Right when !vertical && FindSelectableOnRight() == null:
                    Set(reverse ? value - stepSize : value + stepSize, true);
                    break;
                case MoveDirection.Up when vertical && FindSelectableOnUp() == null:
                    Set(reverse ? value - stepSize : value + stepSize, true);
                    break;
                case MoveDirection.Down when vertical && FindSelectableOnDown() == null:
                    Set(reverse ? value + stepSize : value - stepSize, true);
                    break;
                default:
                    base.OnMove(eventData);
                    break;
            }
        }

        public override Selectable FindSelectableOnLeft() =>
            navigation.mode == Navigation.Mode.Automatic && !vertical ? null : base.FindSelectableOnLeft();
        public override Selectable FindSelectableOnRight() =>
            navigation.mode == Navigation.Mode.Automatic && !vertical ? null : base.FindSelectableOnRight();
        public override Selectable FindSelectableOnUp() =>
            navigation.mode == Navigation.Mode.Automatic && vertical ? null : base.FindSelectableOnUp();
        public override Selectable FindSelectableOnDown() =>
            navigation.mode == Navigation.Mode.Automatic && vertical ? null : base.FindSelectableOnDown();
    }
}
