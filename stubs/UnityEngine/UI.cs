// Stand-in for the Unity engine (not Unity itself): UI components that only hold their values, and
// the pointer interfaces that the host calls on a UI object as Unity's EventSystem would.
namespace UnityEngine.UI {
    public class Image : Behaviour {
        public Sprite sprite;
    }

    public class Text : Behaviour {
        public string text = "";
    }

    public class Slider : Behaviour {
        public float value;
    }
}

namespace UnityEngine.EventSystems {
    public class PointerEventData { }

    public interface IPointerClickHandler {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerEnterHandler {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler {
        void OnPointerExit(PointerEventData eventData);
    }
}

namespace UnityEngine.Events {
    public delegate void UnityAction();
}
