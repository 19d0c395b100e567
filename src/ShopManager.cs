/*
 * Runs the in-game shop: it registers the inspector's in-app cards with Unity IAP, builds booster
 * cards from the session's shop items, filters them by tab and drives each purchase. A purchase
 * starts in PurchaseProduct, which first asks the game server through SocketManager whether it may
 * proceed. In-app items then go to the store, whose ProcessPurchase callback asks the server to
 * grant the item, while coin-priced items go straight to the server. The result does not come back
 * through a callback here: Update polls _isZealcoinsUpdated, _isBoostersUpdated and
 * _isPurchaseFailed, which other code sets, and DisableLoadingPanel resets them. The
 * NetworkManager's _isInAppPurchaseBeingDone flag is raised when a purchase starts and lowered
 * again when the store or Update handles a result.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class ShopManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Set in Start, so it is null until this component has started.
    /// </summary>
    public static ShopManager Instance;

    #region Inspector Data Members
    [Header("Boosters")]
    public Sprite[] _boosterSprites;

    public Transform _shopItemList;

    public GameObject _boosterCard;

    /// <summary>
    /// Cards placed in the inspector. Those flagged as in-app purchases are registered with the
    /// store by purchaseId, and DestroyShopItems keeps this many leading children of _shopItemList.
    /// </summary>
    public ShopCard[] _shopInAppItems;

    [Header("Shop Tabs")]
    public GameObject _allTab;

    public GameObject _boosterTab;

    public GameObject _zealcoinTab;
    #endregion

    #region Public Data Members
    /// <summary>
    /// Set true by other code once the coin balance has been refreshed after a purchase; Update
    /// waits for both this and _isBoostersUpdated.
    /// </summary>
    [HideInInspector]
    public bool _isZealcoinsUpdated;

    [HideInInspector]
    public bool _isBoostersUpdated;

    /// <summary>
    /// Set true by other code when the server rejects a purchase; Update turns it into an error
    /// message.
    /// </summary>
    [HideInInspector]
    public bool _isPurchaseFailed;

    /// <summary>
    /// True while a purchase is in flight. Update only polls while both this and
    /// _itemBeingPurchased are set.
    /// </summary>
    [HideInInspector]
    public bool _loadingActive;
    #endregion

    #region Private Data Members
    private IStoreController m_StoreController;

    private IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// Makes PopulateShopItems build cards only once for the lifetime of this component.
    /// </summary>
    private bool _isShopLoaded;

    /// <summary>
    /// Compared with the name of the clicked tab object in SelectTab.
    /// </summary>
    private readonly string ALL_TAB = "AllHolder";

    private readonly string BOOSTER_TAB = "BoostersHolder";

    private readonly string ZEALCOINS_TAB = "ZealCoinsHolder";

    /// <summary>
    /// Every ShopCard under _shopItemList, captured after PopulateShopItems builds its cards.
    /// SelectTab shows and hides cards from this array.
    /// </summary>
    private ShopCard[] _shopCards;

    private ShopCard _itemBeingPurchased;

    /// <summary>
    /// Gate for ProcessPurchase. It is cleared just before a store purchase starts and set by the
    /// first ProcessPurchase that follows. While it stays set, later callbacks are completed
    /// without granting anything again.
    /// </summary>
    private bool _isPurchasing;
    #endregion

    void Start ()
    {
        Instance = this;

        // Skips initialization when a controller already exists.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    /// <summary>
    /// Registers only cards marked _isInAppPurchaseItem, as Consumable or NonConsumable according
    /// to _isConsumable. Initialize is asynchronous and answers through OnInitialized or
    /// OnInitializeFailed, so IsInitialized stays false until then.
    /// </summary>
    public void InitializePurchasing()
    {
        if (IsInitialized()) { return; }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        
        for (int i = 0; i < _shopInAppItems.Length; i++)
        {
            if (_shopInAppItems[i]._isInAppPurchaseItem)
            {
                if (_shopInAppItems[i]._isConsumable)
                {
                    builder.AddProduct(_shopInAppItems[i].purchaseId, ProductType.Consumable);
                }
                else
                {
                    builder.AddProduct(_shopInAppItems[i].purchaseId, ProductType.NonConsumable);
                }
            }
        }

        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// True only after OnInitialized has supplied both the controller and the extension provider.
    /// </summary>
    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        this.m_StoreController = controller;
        this.m_StoreExtensionProvider = extensions;

    }

    /// <summary>
    /// Only logs, leaving IsInitialized false.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Called by the store when a purchase succeeds. It maps the store product id back to its
    /// inspector card and asks the server to grant the card's first item id. It always reports
    /// Complete, so the store treats the purchase as finished.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (!_isPurchasing)
        {
            _isPurchasing = true;

            ShopCard purchasedItem = _shopInAppItems.Where(x => x.purchaseId.Equals(args.purchasedProduct.definition.id)).First();

            GameObject.FindWithTag("NetworkManager").GetComponent<NetworkManager>()._isInAppPurchaseBeingDone = false;

            if (purchasedItem != null)
            {
                GameObject.FindWithTag("NetworkManager").GetComponent<SocketManager>().BuyItem(purchasedItem._itemId[0]);
            }
            Analytics.CustomEvent("shop", new Dictionary<string, object>
            {
                {"buy", "successful" },
                {"type", "inAppPurchase" }
            });
        }

        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Handles a store-side failure or cancellation: it shows the purchase error and resets the
    /// purchase state so Update stops polling.
    /// </summary>
    public void OnPurchaseFailed(UnityEngine.Purchasing.Product product, PurchaseFailureReason failureReason)
    {
        GameObject.FindWithTag("NetworkManager").GetComponent<NetworkManager>()._isInAppPurchaseBeingDone = false;
        Analytics.CustomEvent("shop", new Dictionary<string, object>
            {
                {"buy", "failed" },
                {"type", "inAppPurchase" }
            });
        Debug.Log("Purchase Failed");
        MenuManager.Instance.ErrorPurchasingItem();
        DisableLoadingPanel();
    }

    /// <summary>
    /// Starts buying a card. It shows the loading panel, clears the result flags left from any
    /// earlier attempt and asks the server whether the purchase may begin; the callback then
    /// chooses the store path or the coin path.
    /// </summary>
    public void PurchaseProduct(ShopCard item)
    {
        _itemBeingPurchased = item;

        MenuManager.Instance._loadingPanel.SetActive(true);
        MenuManager.Instance._loadingPanel.transform.GetChild(1).gameObject.SetActive(true);
        GameObject.FindWithTag("NetworkManager").GetComponent<NetworkManager>()._isInAppPurchaseBeingDone = true;

        _loadingActive = true;
        _isBoostersUpdated = false;
        _isZealcoinsUpdated = false;
        _isPurchaseFailed = false;

        // Only the card's first item id is sent, here and in every BuyItem call.
        GameObject.FindWithTag("NetworkManager").GetComponent<SocketManager>().InitiatePurchase(item._itemId[0], new SocketManager.InitiatePurchaseCallback(status =>
        {
            if (status)
            {
                if (item._isInAppPurchaseItem)
                {
                    if (IsInitialized())
                    {
                        Analytics.CustomEvent("shop", new Dictionary<string, object>
                        {
                            {"buy", "initiated" },
                            {"type", "inAppPurchase" }
                        });
                        // Cleared right before the store purchase so that the ProcessPurchase call
                        // it triggers is handled.
                        _isPurchasing = false;

                        UnityEngine.Purchasing.Product product = m_StoreController.products.WithID(item.purchaseId);

                        // The store product must exist and be available to purchase; otherwise the
                        // error is shown and the purchase state is reset.
                        if (product != null && product.availableToPurchase)
                        {
                            Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                            m_StoreController.InitiatePurchase(product);
                        }
                        else
                        {
                            Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                            MenuManager.Instance.ErrorPurchasingItem();
                            DisableLoadingPanel();
                        }
                    }
                    else
                    {
                        Debug.Log("BuyProductID FAIL. Not initialized.");
                    }
                }
                else
                {
                    // Coin path: the first price must not exceed the balance, and an equal balance
                    // is enough. For example, a price of 500 with 500 coins goes through, while a
                    // price of 501 does not. After BuyItem, Update waits for the server to set the
                    // result flags.
                    if (item._value[0] <= SessionManager.PlayerInfo.zeal_coins)
                    {
                        GameObject.FindWithTag("NetworkManager").GetComponent<SocketManager>().BuyItem(item._itemId[0]);
                        Analytics.CustomEvent("shop", new Dictionary<string, object>
                        {
                            {"buy", "initiated" },
                            {"type", "inGameItem" }
                        });
                    }
                    else
                    {
                        MenuManager.Instance.ErrorPurchasingInAppItem();
                    }
                }
            }
            else
            {
                // The server refused to start the purchase.
                MenuManager.Instance.ErrorPurchasingItem();
                DisableLoadingPanel();
            }
        }));
    }

    /// <summary>
    /// Builds the shop once. It writes the store's localized price and currency code onto the
    /// inspector cards, then creates one card per session shop item priced in zeal coins. The store
    /// must be initialized, and SessionManager's shop items and products loaded, before this runs.
    /// </summary>
    public void PopulateShopItems()
    {
        if(!_isShopLoaded)
        {
            foreach (ShopCard shopCard in _shopInAppItems)
            {
                var item = m_StoreController.products.WithID(shopCard.purchaseId);
                if (item != null)
                {
                    shopCard._price.text = item.metadata.localizedPrice.ToString();
                    shopCard._isoCurrencyCode.text = item.metadata.isoCurrencyCode.ToString();
                }
            }
            Dictionary<int, Product> products = SessionManager.GetProducts();
            foreach (ShopItem shopItem in SessionManager.GetShopItems().Values)
            {
                // Only items whose purchase_type is "zealcoins" get a card; all others are
                // skipped.
                if(shopItem.purchase_type == "zealcoins")
                {
                    GameObject newBoosterCard = Instantiate(_boosterCard);
                    // SetParent keeps world position by default, so scale and z are reset to keep
                    // the card flat in the UI list.
                    newBoosterCard.transform.SetParent(_shopItemList);
                    newBoosterCard.GetComponent<RectTransform>().localScale = Vector3.one;
                    newBoosterCard.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(newBoosterCard.GetComponent<RectTransform>().anchoredPosition3D.x, newBoosterCard.GetComponent<RectTransform>().anchoredPosition3D.y, 0);
                    ShopCard shopCard = newBoosterCard.GetComponent<ShopCard>();
                    shopCard._price.text = Utility.CurrencyStringConvertor(shopItem.value);
                    shopCard._itemId = new int[1];
                    shopCard._itemId[0] = shopItem.id;
                    shopCard._value = new int[1];
                    shopCard._value[0] = shopItem.value;
                    // More than one product id makes a booster pack whose sprite is named PACK
                    // plus the item id, so id 7 uses PACK7. First throws if no sprite has that
                    // name. An item with no product ids keeps the prefab's defaults for name, type
                    // and sprite.
                    if (shopItem.productIds.GetLength(0) > 1)
                    {
                        shopCard._description = shopItem.description;
                        shopCard._name.text = "BOOSTER PACK";
                        shopCard._usability.text = string.Empty;
                        shopCard._itemType = "booster_pack";
                        shopCard._itemImage.sprite = _boosterSprites.Where(x => x.name.Equals("PACK" + shopItem.id.ToString())).First();
                    }
                    else if(shopItem.productIds.GetLength(0) == 1)
                    {
                        // With a single product id the card shows that product. Its name is looked
                        // up under BOOSTER_ plus the upper-cased product name, so "shield" becomes
                        // BOOSTER_SHIELD. The raw name is used instead when the lookup result
                        // contains "[ERROR KEY".
                        Product product = products[shopItem.productIds[0]];
                        shopCard._description = product.description;
                        shopCard._name.text = !MonoSingleton<LocalizationService>.Instance.GetTextByKey("BOOSTER_" + product.name.ToUpper()).Contains("[ERROR KEY") ? MonoSingleton<LocalizationService>.Instance.GetTextByKey("BOOSTER_" + product.name.ToUpper()) : product.name;
                        shopCard._usability.text = shopItem.unit_values[0] + " " + MonoSingleton<LocalizationService>.Instance.GetTextByKey("PROFILE_MATCHES");
                        // Taken from the product, and it is the value SelectTab filters on.
                        shopCard._itemType = product.type;
                        shopCard._itemImage.sprite = _boosterSprites.Where(x => x.name.Equals(product.id.ToString())).First();
                    }
                }
            }
            // Collected from all descendants, so it also includes any inspector cards placed under
            // the list.
            _shopCards = _shopItemList.transform.GetComponentsInChildren<ShopCard>();

            _isShopLoaded= true;
        }
    }

    /// <summary>
    /// Highlights the chosen tab's label and shows cards by _itemType. All shows every card,
    /// Boosters shows only "booster" and Zeal Coins only "zealcoins", so booster packs appear only
    /// under All. A name that matches no tab changes nothing, and _shopCards must already have been
    /// filled by PopulateShopItems.
    /// </summary>
    public void SelectTab(GameObject selectedTab)
    {
        if(selectedTab.name.Equals(ALL_TAB))
        {
            _allTab.transform.GetChild(0).GetComponent<Text>().color = new Color32(255, 172, 23, 255);
            _boosterTab.transform.GetChild(0).GetComponent<Text>().color = Color.white;
            _zealcoinTab.transform.GetChild(0).GetComponent<Text>().color = Color.white;
            foreach (ShopCard shopCard in _shopCards)
            {
                shopCard.gameObject.SetActive(true);
            }
        }
        else if (selectedTab.name.Equals(BOOSTER_TAB))
        {
            _allTab.transform.GetChild(0).GetComponent<Text>().color = Color.white;
            _boosterTab.transform.GetChild(0).GetComponent<Text>().color = new Color32(255, 172, 23, 255);
            _zealcoinTab.transform.GetChild(0).GetComponent<Text>().color = Color.white;
            foreach (ShopCard shopCard in _shopCards)
            {
                if (shopCard._itemType.Equals("booster"))
                {
                    shopCard.gameObject.SetActive(true);
                }
                else
                {
                    shopCard.gameObject.SetActive(false);
                }
            }
        }
        else if (selectedTab.name.Equals(ZEALCOINS_TAB))
        {
            _allTab.transform.GetChild(0).GetComponent<Text>().color = Color.white;
            _boosterTab.transform.GetChild(0).GetComponent<Text>().color = Color.white;
            _zealcoinTab.transform.GetChild(0).GetComponent<Text>().color = new Color32(255, 172, 23, 255);
            foreach (ShopCard shopCard in _shopCards)
            {
                if (shopCard._itemType.Equals("zealcoins"))
                {
                    shopCard.gameObject.SetActive(true);
                }
                else
                {
                    shopCard.gameObject.SetActive(false);
                }
            }
        }
    }

    public void DestroyShopItems()
    {
        int itemListCount = _shopItemList.childCount;
        if (itemListCount > 0)
        {
            // Counts down from the last child and stops at index _shopInAppItems.Length, keeping
            // the leading cards. For example, with 10 children and 4 in-app cards, indices 9 to 4
            // are destroyed. Counting down keeps the remaining indices valid as each child is
            // removed immediately.
            for (int i = itemListCount - 1; i >= _shopInAppItems.Length; i--)
            {
                DestroyImmediate(_shopItemList.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Polls every frame for the result of the purchase in flight. Success needs both update flags,
    /// and failure needs _isPurchaseFailed. Either branch calls DisableLoadingPanel, which clears
    /// _itemBeingPurchased and so stops further checks.
    /// </summary>
    void Update()
    {
        if (_loadingActive && _itemBeingPurchased)
        {
            if (_isZealcoinsUpdated && _isBoostersUpdated)
            {
                DisableLoadingPanel();
                MenuManager.Instance._loadingPanel.SetActive(false);
                MenuManager.Instance._loadingPanel.transform.GetChild(1).gameObject.SetActive(false);

                MenuManager.Instance.PopUpMessage(MonoSingleton<LocalizationService>.Instance.GetTextByKey("SHOP_BOOSTERS_ALERT_SUCCESS"), true);
                GameObject.FindWithTag("NetworkManager").GetComponent<NetworkManager>()._isInAppPurchaseBeingDone = false;
                Analytics.CustomEvent("shop", new Dictionary<string, object>
                {
                    {"buy", "itemReceived" }
                });
            }
            else if (_isPurchaseFailed)
            {
                Analytics.CustomEvent("shop", new Dictionary<string, object>
                {
                    {"buy", "failed" },
                    {"type", "inGameItem" }
                });
                MenuManager.Instance.ErrorPurchasingItem();
                GameObject.FindWithTag("NetworkManager").GetComponent<NetworkManager>()._isInAppPurchaseBeingDone = false;
                DisableLoadingPanel();
            }
        }
    }

    /// <summary>
    /// Resets every purchase flag and forgets the current item. It does not hide the loading panel
    /// itself; the success branch in Update does that separately.
    /// </summary>
    private void DisableLoadingPanel()
    {
        _isPurchaseFailed = false;
        _loadingActive = false;
        _isBoostersUpdated = false;
        _isZealcoinsUpdated = false;
        _itemBeingPurchased = null;
    }
}
