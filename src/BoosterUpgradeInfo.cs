/*
 * Groups the UI references for the booster upgrade panel: bat stat sliders with their labels, a
 * power-play slider, upgrade buttons and cost labels. boosterId and upgradeCost are internal, so
 * Unity does not serialize them. They start at 0 until set by other code.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoosterUpgradeInfo : MonoBehaviour {
    public Text boosterName;
    public Transform boosterImageTransform;
    public GameObject batInfo;
    public GameObject powerPlayInfo;
    public GameObject noUpgrades;
    public Text description;
    public Slider power;
    public Text powerValue;
    public Slider balance;
    public Text balanceValue;
    public Slider drives;
    public Text drivesValue;
    public Slider pullsHooks;
    public Text pullsHooksValue;
    public Slider specialShots;
    public Text specialShotsValue;
    public Button batUpgradeButton;
    public Slider powerPlay;
    public Text powerPlayValue;
    public Button powerPlayUpgradeButton;
    public Text batUpgradeCoin;
    public GameObject batUpgradeCoinImage;
    public GameObject batUpgradeTo;
    public Text powerPlayUpgradeCoin;
    public GameObject powerplayUpgradeCoinImage;
    public GameObject powerplayUpgradeTo;
    internal int boosterId = 0;
    internal int upgradeCost = 0;
}
