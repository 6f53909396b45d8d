// Stand-in for UnityEngine.EventSystems: the always-present EventSystem, pointer event data and the pointer handler
// interfaces. There is no raycasting: the pointer counts as over the UI while a press fed through Host.Press/Click
// (which start on a UI element) is held.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    /// <summary>What a pointer handler gets: a left-button press, whose details no handler reads.</summary>
    public class PointerEventData { }

    public class EventSystem
    {
        static EventSystem instance;
        /// <summary>Always available: the stand-in needs no EventSystem object in the scene.</summary>
        public static EventSystem current
        {
            get
            {
                if (instance == null) { instance = new EventSystem(); Host.Resetting += () => instance.pressed.Clear(); }
                return instance;
            }
        }

        /// <summary>UI objects a press started on and that are not released yet.</summary>
        internal readonly HashSet<GameObject> pressed = new HashSet<GameObject>();

        public bool IsPointerOverGameObject() => pressed.Count > 0;
        public bool IsPointerOverGameObject(int pointerId) => pressed.Count > 0;
    }
}
