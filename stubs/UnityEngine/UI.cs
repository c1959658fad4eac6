// Stand-in for the Unity engine: the UI and TextMeshPro parts the scripts use; a text that changes prints one line.
using System;
using UnityEngine.Events;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 offsetMin, offsetMax;
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Text : TextGraphic
    {
    }

    /// <summary>What Text and TextMeshProUGUI share here.</summary>
    public abstract class TextGraphic : Behaviour
    {
        string m_text = "";

        public string text
        {
            get => m_text;
            set
            {
                if (m_text != value) Console.WriteLine(name + ": " + value);
                m_text = value;
            }
        }
    }

    public class Button : Behaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public class CanvasGroup : Behaviour
    {
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.TextGraphic
    {
    }
}
