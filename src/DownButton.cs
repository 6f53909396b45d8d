/*
 * Adds a polled IsDown flag to a standard button, true from pointer down until pointer up.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DownButton : Button {
    public bool IsDown { get; private set; }

    public override void OnPointerDown(PointerEventData ev) {
        base.OnPointerDown(ev);
        IsDown = true;
    }

    public override void OnPointerUp(PointerEventData ev) {
        base.OnPointerUp(ev);
        IsDown = false;
    }
}
