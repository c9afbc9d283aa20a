// Stands in for the Unity engine's UI (UnityEngine.UI): the widgets as plain data. A Toggle calls
// onValueChanged, which the scene wires, when isOn changes.
using System;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Button : Component
    {
    }

    public class Slider : Component
    {
        public float value;
    }

    public class Image : Component
    {
        public Color color = Color.white;
    }

    public class Toggle : Component
    {
        bool on = true;
        public Action<bool> onValueChanged;

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on != value)
                {
                    on = value;
                    if (onValueChanged != null)
                    {
                        onValueChanged(value);
                    }
                }
            }
        }
    }
}
