// Stands in for the Unity engine: UI (UnityEngine.UI), events (UnityEngine.Events) and the event
// system components (UnityEngine.EventSystems). Engine.Click invokes a Button's onClick.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Runtime listeners only; Instantiate gives a copy a fresh, empty event.</summary>
    [Serializable]
    public abstract class UnityEventBase { }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour { }

    public abstract class BaseInputModule : UIBehaviour { }

    public class StandaloneInputModule : BaseInputModule { }
}

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        internal bool interactableValue = true;

        public bool interactable
        {
            get { return interactableValue; }
            set { interactableValue = value; }
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : Events.UnityEvent { }

        internal ButtonClickedEvent onClickValue = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return onClickValue; }
            set { onClickValue = value; }
        }
    }

    public class Slider : Selectable
    {
        internal float minValueField;
        internal float maxValueField = 1f;
        internal float valueField;

        public float minValue { get { return minValueField; } set { minValueField = value; valueField = Clamp(valueField); } }
        public float maxValue { get { return maxValueField; } set { maxValueField = value; valueField = Clamp(valueField); } }

        /// <summary>Clamped to minValue..maxValue.</summary>
        public float value { get { return valueField; } set { valueField = Clamp(value); } }

        /// <summary>
        /// Unlike Unity's Slider, setting value, minValue or maxValue here raises no onValueChanged
        /// event, and there is no wholeNumbers rounding.
        /// </summary>
        private float Clamp(float v) { return Mathf.Clamp(v, minValueField, maxValueField); }
    }

    public abstract class Graphic : UIBehaviour
    {
        internal Color colorValue = Color.white;

        public virtual Color color
        {
            get { return colorValue; }
            set { colorValue = value; }
        }
    }

    public class Image : Graphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        public enum FillMethod
        {
            Horizontal,
            Vertical,
            Radial90,
            Radial180,
            Radial360
        }

        internal float fillAmountValue = 1f;

        public Sprite sprite;
        public Type type;
        public FillMethod fillMethod = FillMethod.Radial360;
        public int fillOrigin;

        /// <summary>Clamped to 0..1.</summary>
        public float fillAmount
        {
            get { return fillAmountValue; }
            set { fillAmountValue = Mathf.Clamp01(value); }
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }
}
