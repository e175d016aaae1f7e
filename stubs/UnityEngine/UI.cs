// Stand-in for Unity's uGUI (UnityEngine.UI: Graphic, Image, Text, Selectable, Button, Slider, InputField,
// CanvasScaler) and UnityEngine.Events (UnityAction, UnityEvent): the values the game sets, no layout or drawing.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        // Removes every listener equal to call (same method and target, so a method group added earlier matches).
        public void RemoveListener(UnityAction call) { listeners.RemoveAll(l => l == call); }

        // Calls the listeners that were there when Invoke began, in the order they were added.
        public void Invoke()
        {
            foreach (UnityAction l in listeners.ToArray()) l();
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;

        private float m_FillAmount = 1f;

        // Kept within 0..1, as in Unity.
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        // Runtime listeners only: a clone of the button starts with none, as in Unity.
        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }
    }

    public class Slider : Selectable
    {
        private float m_Value;

        // Kept within 0..1 (the default min and max of a Slider).
        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp01(value); }
        }
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class CanvasScaler : MonoBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800f, 600f);
    }
}
