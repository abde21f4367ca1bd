/*
 * A UI button for one creature's body part. It shows that part's current count from the
 * ResourceManager stack and bobs its image while hovered, as long as the count is above zero. On
 * click, if any are in stock, it copies its sprite into the shared preview image and records the
 * creature as pending for its part type. Whenever no part type is pending, it puts back the
 * preview sprite it saw at Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class BodyPartButton : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler, IPointerExitHandler {
    public BodyPartType bodyPart;
    public Creature creature;
    public Image preview;
    Text counter;

    public void OnPointerClick(PointerEventData eventData) {
        if (GetCount() > 0) {
            preview.sprite = image.sprite;
            switch (bodyPart) {
                case BodyPartType.Legs:
                    ResourceManager.get.pendingLegs = creature;
                    break;
                case BodyPartType.Torso:
                    ResourceManager.get.pendingTorso = creature;
                    break;
                case BodyPartType.Head:
                    ResourceManager.get.pendingHead = creature;
                    break;
                default:
                    break;
            }
        }
    }

    bool hover;
    Vector3 basePos;
    void Start() {
        counter = GetComponentInChildren<Text>();
        // The preview's starting sprite is kept as the empty look to restore once nothing is
        // pending.
        emptySprite = preview.sprite;
        image = transform.Find("Image").GetComponent<Image>();
        basePos = image.transform.localPosition;
    }

    Sprite emptySprite;
    Image image;
    void Update() {
        int count = GetCount();
        if (hover && count > 0) {
            // This is the same clamped half-sine hop used by collectable parts: a 0.5-second
            // period, up to 6.4 units high, resting during the negative half.
            image.transform.localPosition = basePos + Vector3.up * Mathf.Max(0, Mathf.Sin(2 * Mathf.PI * Time.time / 0.5f)) * 6.4f;
        } else {
            image.transform.localPosition = basePos;
        }
        counter.text = count.ToString();

        var res = ResourceManager.get;
        if (!res.pendingHead.HasValue && !res.pendingLegs.HasValue && !res.pendingTorso.HasValue) {
            preview.sprite = emptySprite;
        }
    }

    int GetCount() {
        return ResourceManager.get.GetStack(bodyPart).GetCount(creature);
    }

    public void OnPointerEnter(PointerEventData eventData) {
        hover = true;
    }

    public void OnPointerExit(PointerEventData eventData) {
        hover = false;
    }
}
