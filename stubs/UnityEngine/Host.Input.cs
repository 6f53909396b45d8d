// Stand-in for the Unity player's input feed (part of Host, a stand-in-only API): keys, the mouse and clicks on UI buttons.
// Keys and the mouse take effect at the start of the next frame (Input.BeginFrame). Press/Release/Click act on the UI at
// once, as the event system would: Press sends OnPointerDown to the object's active handlers, Release sends OnPointerUp
// and then the click (Button.onClick when the button is active and interactable; a Toggle flips), since the pointer
// comes up over the object it went down on. While pressed, EventSystem.IsPointerOverGameObject() is true. Click is a
// tap: unless the mouse is already held, the mouse goes down for one frame (the game's input sees a touch begin over
// the UI) before the release, and comes up on the next frame.
using System;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Host
    {
        public static void KeyDown(KeyCode key) => Input.Feed(key, true);
        public static void KeyUp(KeyCode key) => Input.Feed(key, false);
        public static void SetMouse(Vector2 screenPos, bool pressed) => Input.Feed(KeyCode.Mouse0, pressed, screenPos);

        public static string Click(GameObject buttonObject)
        {
            string pressed = Press(buttonObject);
            if (!pressed.StartsWith("pressed ")) return pressed;
            bool tap = !Input.GetMouseButton(0);
            if (tap) { Input.Feed(KeyCode.Mouse0, true); Frame(); }
            string released = Release(buttonObject);
            if (tap) Input.Feed(KeyCode.Mouse0, false);
            return released;
        }

        public static string Press(GameObject buttonObject)
        {
            if (ActiveSelectable(buttonObject) == null) return "no active Button on " + buttonObject.name;
            EventSystem.current.pressed.Add(buttonObject);
            Send<IPointerDownHandler>(buttonObject, (h, e) => h.OnPointerDown(e));
            return "pressed " + buttonObject.name;
        }

        public static string Release(GameObject buttonObject)
        {
            var pressed = EventSystem.current.pressed;
            if (!pressed.Contains(buttonObject)) return buttonObject.name + " is not pressed";
            try
            {
                Send<IPointerUpHandler>(buttonObject, (h, e) => h.OnPointerUp(e));
                var target = ActiveSelectable(buttonObject);
                if (target == null) return "no active Button on " + buttonObject.name;
                if (!target.IsInteractable()) return buttonObject.name + " is not interactable";
                Send<IPointerClickHandler>(buttonObject, (h, e) => h.OnPointerClick(e));
                return "clicked " + buttonObject.name;
            }
            finally { pressed.Remove(buttonObject); }
        }

        static Selectable ActiveSelectable(GameObject go)
            => go == null ? null : go.GetComponents<Selectable>().FirstOrDefault(s => s.isActiveAndEnabled);

        /// <summary>Sends a pointer event to each active handler on the object; an exception is logged, as Unity's
        /// event system does, and the other handlers still run.</summary>
        static void Send<T>(GameObject go, Action<T, PointerEventData> call) where T : class, IEventSystemHandler
        {
            var data = new PointerEventData();
            foreach (var handler in go.GetComponents<Component>().OfType<T>())
            {
                if (handler is Behaviour b && !b.isActiveAndEnabled) continue;
                try { call(handler, data); } catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
