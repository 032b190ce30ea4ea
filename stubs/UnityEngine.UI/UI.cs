// Stand-ins for UnityEngine.UI's Image and Button: they hold what the game sets; a click is onClick.Invoke().
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;

        public RectTransform rectTransform => GetComponent<RectTransform>();
    }

    public class Button : Behaviour
    {
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();

            public void AddListener(Action call)
            {
                listeners.Add(call);
            }

            public void Invoke()
            {
                foreach (Action listener in listeners.ToArray())
                {
                    listener();
                }
            }
        }
    }
}
