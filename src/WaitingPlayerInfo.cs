/*
 * UI references for one waiting-player panel. isFound is internal, so Unity does not serialize it.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaitingPlayerInfo : MonoBehaviour {
    public Text playerName;
    public Animator avatarAnimator;
    public Image profilePic;
    public Image[] loyalty;
    public Text level;
    public Text entryFees;
    public GameObject panel;
    internal bool isFound;
}
