/*
 * Drives one booster card in the menu. The GameObject's name must be the numeric product id, which
 * the description and upgrade actions parse. Selection state is mirrored onto the selection
 * object.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Booster : MonoBehaviour {

    public Text boosterUsability;
    public Image boosterSprite;
    public Text boosterName;
    public Text boosterLevel;
    public Text boosterLevelMaxCount;
    public Image upgradeIcon;
    bool isBoosterSelected;

    public bool isSelected {
        get { return isBoosterSelected; }
        set {
            // The backing field and the highlight object are always set together. The selection
            // object must be assigned.
            isBoosterSelected = value;
            selection.SetActive(value);
        }
    }

    public GameObject selection;
    public GameObject buyButton;

    public void ShowDescription() {

        // Convert.ToInt32 throws if the object name is not a number, and First throws if no
        // product has that id.
        MenuManager.Instance.PopUpMessage(SessionManager.GetProducts().Values.Where(x => x.id.Equals(System.Convert.ToInt32(gameObject.name))).First().description, true);

    }

    public void UpgradePopUp() {
        // A copy of this card is handed to the popup, so the original stays in place.
        MenuManager.Instance.UpgradeBoosterPopUp(System.Convert.ToInt32(gameObject.name), Instantiate(gameObject));
    }

    public void OpenShop() {
        MenuManager.Instance.LockedPopUp(GameObject.Find("Shop"));
    }

}
