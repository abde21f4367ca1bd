/*
 * A button that opens or closes a menu on click or on the Space key, animating the menu's vertical
 * scale between 0 and 16. Opening activates the menu at zero height and grows it, while closing
 * shrinks it and deactivates it at the end. The button image hops while hovered.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class OpenMenuButton : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler {
    public RectTransform menu;
    Transform image;

    public void OnPointerClick(PointerEventData eventData) {
        // Clicks are ignored while an animation is running. The Space key has no such check and
        // restarts from full scale or zero depending on whether the menu is active.
        if (state == State.Idle) {
            if (menu.gameObject.activeSelf) {
                state = State.Close;
                menu.localScale = Vector3.one * normalScale;
            } else {
                state = State.Open;
                menu.localScale = new Vector3(normalScale, 0, normalScale);
                menu.gameObject.SetActive(true);
            }
        }
    }

    const float normalScale = 16;
    bool hover;
    Vector3 basePos;
    public State state;
    public enum State {
        Idle,
        Open,
        Close,
    }

    void Start() {
        basePos = transform.localPosition;
        menu.gameObject.SetActive(false);
        image = transform.Find("Image");
    }
    void Update() {
        if (Input.GetKeyDown(KeyCode.Space)) {
            if (menu.gameObject.activeSelf) {
                state = State.Close;
                menu.localScale = Vector3.one * normalScale;
            } else {
                state = State.Open;
                menu.localScale = new Vector3(normalScale, 0, normalScale);
                menu.gameObject.SetActive(true);
            }
        }

        if (hover) {
            image.localPosition = Vector3.up * Mathf.Max(0, Mathf.Sin(2 * Mathf.PI * Time.time / 0.5f)) * 6.4f;
        } else {
            image.localPosition = Vector3.zero;
        }

        if (state != State.Idle) {
            float target = state == State.Open ? normalScale : 0;
            // The speed is 16 / 0.098 units per second, so a full change from 0 to 16 takes about
            // 0.098 seconds at any frame rate.
            float current = Mathf.MoveTowards(menu.localScale.y, target, Time.deltaTime * normalScale / 0.098f);
            menu.localScale = new Vector3(normalScale, current, normalScale);

            // Once the target is reached the scale snaps to it exactly, a closing menu is
            // deactivated, and the state returns to Idle.
            if (Mathf.Approximately(current, target)) {
                menu.localScale = new Vector3(normalScale, target, normalScale);
                if (state == State.Close)
                    menu.gameObject.SetActive(false);
                state = State.Idle;
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData) {
        hover = true;
    }

    public void OnPointerExit(PointerEventData eventData) {
        hover = false;
    }
}
