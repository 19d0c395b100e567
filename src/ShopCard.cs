/*
 * One shop card's UI fields and purchase data. Purchase passes the card itself to ShopManager,
 * which reads its ids, values and purchase ids. ShowDescription shows _description in a popup.
 */
using UnityEngine;
using UnityEngine.UI;


public class ShopCard : MonoBehaviour {

    public Text _price;
    public string _description;
    public Image _itemImage;
    public Text _usability;
    public Text _name;
    public int[] _itemId;
    public string _itemType;
    public bool _isInAppPurchaseItem;
    /// <summary>
    /// Separate store ids are kept for Android and iOS.
    /// </summary>
    [Header("In App Purchase Item")]
    public string purchaseId;
    public string iosPurchaseId;
    public bool _isConsumable;
    public Text _isoCurrencyCode;
    public int[] _value;

    private void Awake() {
    }

    public void Purchase() {
        ShopManager.Instance.PurchaseProduct(this);
    }

    public void ShowDescription() {
        MenuManager.Instance.PopUpMessage(_description, true);
    }
}
