/*
 * Holds the Inspector-assigned texts, picture and chest animator for one player's result display,
 * with no logic of its own.
 */
using Assets.GameAssets.Scripts;
using Assets.GameAssets.Scripts.UI;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class PlayerResult : MonoBehaviour
{
    public Text _playerName;
    public Image _playerPic;
    public Text _playerLevel;
    public Text _playerRuns;
    public Text _playerWicketsLost;
    public Text _playerScore;
    public Text _overs;
    public Text _prize;
    public Text _sponsor;
    public Text _total;
    public Animator _chestAnimation;
    public Text _readyForRematch;

}
