/*
 * Makes a slot accept a booster dragged with BoosterDragHandler. On drop it replaces the slot's
 * current booster with a copy of the dragged icon and records the booster name in the
 * SessionManager entry that matches the slot's name.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BoosterDropHandler : MonoBehaviour, IDropHandler
{
    public Text _boosterName;

    /// <summary>
    /// The placed booster is the slot's second child; a slot with one child holds no booster.
    /// </summary>
    public GameObject Item
    {
        get
        {
            if (transform.childCount > 1)
            {
                return transform.GetChild(1).gameObject;
            }
            return null;
        }
    }

    public void OnDrop(PointerEventData pointerEventData)
    {
        if (BoosterDragHandler._itemBeingDragged != null)
        {
            var activeBooster1 = SessionManager.ActiveBooster1;
            var activeBooster2 = SessionManager.ActiveBooster2;
            var activeBooster3 = SessionManager.ActiveBooster3;
            // A booster already active in any of the three slots can't be added again. All three
            // entries must be non-null strings for Equals to be called on them.
            if (!activeBooster1.Equals(BoosterDragHandler._itemBeingDragged.name)
                && !activeBooster2.Equals(BoosterDragHandler._itemBeingDragged.name)
                && !activeBooster3.Equals(BoosterDragHandler._itemBeingDragged.name))
            {
                if (Item != null)
                {
                    Destroy(Item);
                }
                // The copy is made here, before the drag handler's OnEndDrag returns or destroys
                // the original.
                GameObject newItem = Instantiate(BoosterDragHandler._itemBeingDragged, transform);
                newItem.GetComponent<RectTransform>().anchoredPosition = BoosterDragHandler._startPosition;
                newItem.GetComponent<RectTransform>().offsetMax = BoosterDragHandler._startRectTransformMax;
                newItem.GetComponent<RectTransform>().offsetMin = BoosterDragHandler._startRectTransformMin;
                newItem.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(newItem.GetComponent<RectTransform>().anchoredPosition3D.x, newItem.GetComponent<RectTransform>().anchoredPosition3D.y, 0f);
                newItem.GetComponent<RectTransform>().localRotation = Quaternion.Euler(Vector3.zero);
                newItem.GetComponent<CanvasGroup>().blocksRaycasts = true;
                newItem.GetComponent<BoosterDragHandler>().isActive = true;
                // Instantiate appends "(Clone)" to the name, so the source name is restored here;
                // the slot entries are compared by these names.
                newItem.name = BoosterDragHandler._itemBeingDragged.name;
                if (transform.name.Equals("Slot1"))
                    SessionManager.ActiveBooster1 = newItem.name;
                else if (transform.name.Equals("Slot2"))
                    SessionManager.ActiveBooster2 = newItem.name;
                else if (transform.name.Equals("Slot3"))
                    SessionManager.ActiveBooster3 = newItem.name;
            }
            else if (!BoosterDragHandler._itemBeingDragged.GetComponent<BoosterDragHandler>().isActive && MenuManager.Instance != null)
            {
                MenuManager.Instance.PopUpMessage(LocalizationService.Instance.GetTextByKey("BOOSTER_ALREADY_ACTIVE"), false);
            }
        }
    }
}
