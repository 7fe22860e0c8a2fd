// Stand-in for Unity UI (UnityEngine.UI, UnityEngine.EventSystems): controls keep their values; setting
// a value calls no handler (the host calls the handler a control is wired to, as a click would).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        static EventSystem system;
        internal GameObject selected;
        public static EventSystem current => system ??= new EventSystem();
        /// <summary>The host's typed input never points at a control: it reaches controls with send.</summary>
        public bool IsPointerOverGameObject() => false;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public void Select() => EventSystem.current.selected = gameObject;
    }

    public class Button : Selectable { }

    public class Toggle : Selectable
    {
        public bool isOn;
    }

    public class Slider : Selectable
    {
        public float value;
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
        }

        public int value;
        public List<OptionData> options = new List<OptionData>();
        public void AddOptions(List<OptionData> list) => options.AddRange(list);
    }
}
