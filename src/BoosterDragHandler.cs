/*
 * Lets a booster icon be dragged from the inventory into one of three slots, working with
 * BoosterDropHandler through static fields. OnBeginDrag records the icon, its anchored position
 * and offsets, and moves it under the booster panel. The slot's OnDrop then copies it, and
 * OnEndDrag either returns the original or, if the icon was itself a slot copy, destroys it and
 * clears that slot. Because this state is static, only one drag is tracked at a time.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BoosterDragHandler : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    /// <summary>
    /// Read by BoosterDropHandler in OnDrop; null outside a drag.
    /// </summary>
    public static GameObject _itemBeingDragged;
    public static Vector2 _startPosition;
    public static Vector2 _startRectTransformMax;
    public static Vector2 _startRectTransformMin;

    private Transform _boosterPanelTransform;
    private Transform _startParent;

    /// <summary>
    /// True only on copies placed in a slot by BoosterDropHandler; inventory originals stay false.
    /// </summary>
    public bool isActive = false;

    private void Start()
    {
        // The booster panel is taken from the game scene's inventory when a GameController-tagged
        // object exists, otherwise from the menu's inventory.
        if (GameObject.FindWithTag("GameController"))
            _boosterPanelTransform = GameManager.GameManagerObject._inventoryPanel.transform.Find("BoosterPanel");
        else
            _boosterPanelTransform = MenuManager.Instance._inventoryPanel.transform.Find("BoosterPanel");
    }

    #region IBeginDragHandler implementation
    public void OnBeginDrag(PointerEventData pointerEventData)
    {
        Debug.Log(GetComponent<RectTransform>().anchoredPosition);
        _startPosition = GetComponent<RectTransform>().anchoredPosition;
        _startRectTransformMax = new Vector2(GetComponent<RectTransform>().offsetMax.x, GetComponent<RectTransform>().offsetMax.y);
        _startRectTransformMin = new Vector2(GetComponent<RectTransform>().offsetMin.x, GetComponent<RectTransform>().offsetMin.y);
        _startParent = this.transform.parent;
        _itemBeingDragged = this.gameObject;
        _itemBeingDragged.transform.SetParent(_boosterPanelTransform);
        // Turned off so raycasts pass through the dragged icon to the slot beneath it, which lets
        // that slot's OnDrop fire.
        GetComponent<CanvasGroup>().blocksRaycasts = false;
    }
    #endregion

    #region IDragHandler implementation
    public void OnDrag(PointerEventData pointerEventData)
    {     
        // Follows the mouse through the main camera at depth 100 instead of using the pointer
        // event data.
        _itemBeingDragged.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 100));
    }
    #endregion

    #region IEndDragHandler implementation
    public void OnEndDrag(PointerEventData pointerEventData)
    {
        GetComponent<CanvasGroup>().blocksRaycasts = true;
        // The old parent's name picks which SessionManager booster entry to clear; any other
        // parent clears none.
        if (isActive)
        {
            Destroy(this.gameObject);
            if (_startParent.name.Equals("Slot1"))
                SessionManager.ActiveBooster1 = string.Empty;
            else if (_startParent.name.Equals("Slot2"))
                SessionManager.ActiveBooster2 = string.Empty;
            else if (_startParent.name.Equals("Slot3"))
                SessionManager.ActiveBooster3 = string.Empty;
        }
        else
        {
            _itemBeingDragged.transform.SetParent(_startParent);
            _itemBeingDragged.GetComponent<RectTransform>().anchoredPosition = _startPosition;
            _itemBeingDragged.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(_itemBeingDragged.GetComponent<RectTransform>().anchoredPosition3D.x, _itemBeingDragged.GetComponent<RectTransform>().anchoredPosition3D.y, 0f);
            _itemBeingDragged.GetComponent<RectTransform>().localRotation = Quaternion.Euler(Vector3.zero);
        }
        _itemBeingDragged = null;       
    }
    #endregion
}
