using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.GameAssets.Scripts.BOs;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour
{
	//Instantiated NetworkManager ojbect in the lobby
	private GameObject _networkManager;

	//The prefab for NetworkManager that needs to be instantiated at the start of the game
	public GameObject _networkManagerPrefab;

	//The instance of the object to be used by other classes to access the functions in this class
	public static MenuManager Instance;

	//The maximum selection count of the booster (default is 3)
	internal int _maxSelection = 3;
	//One second timespan object for countdown
	readonly TimeSpan oneSecond = new TimeSpan(0, 0, 1);

	//The GameObject of the main menu panel
	public GameObject _mainMenuPanel;

	//The header for Cric Wars UI Section
	[Header("Cric Wars Screen")]
	//The cric wars game scree panel
	public GameObject _stadiumPanel;
	//The stadium info and stats panel
	public Transform _stadiums;
	
	//The default name of the staduim to be shown on the panel
	[Header("Default Stadium Values")]
	public string _defaultStadium;
	
	//The text objects that show the zealCoins count (array to accomodate the auto gift opening calculation)
	[Header("Info Boxes")]
	public Text[] _zealCoinTextList;
	//The text objects that show the warPoints count (array to accomodate the auto gift opening calculation)
	public Text[] _warPointsTextList;

	//Header for the audio section of the scene
	[Header("Audio")]
	//The Audio mixer object that allows to modify the global volume to be used by the settings class
	public AudioMixer _audioMixer;
	//AudioSource object that plays the sounds on button clicks
	public AudioSource clickAudioSource;
	//Array for the single play once audio without the need to restart sounds
	public AudioSource[] _sfx;
	
	//The header for the war room section
	[Header("War Room")]
	//The war room scene
	public GameObject _warRoomPanel;
	//The upgrade pop up scene
	public GameObject _upgradePopUp;
	//The struct for holding the booster upgrade details
	public BoosterUpgradeInfo _boosterUpgradeInfo;
	//Used to log if the user information has been updated in the inventory
	internal bool _isBoosterInfoUpdated;
	//Used to check and allow the upgrade process only once in the scene
	bool _isUpgradingBooster;
	//The section that is used to display all the boosters that the user owns
	public Transform _boostersContent;
	//The booster prefab that contains a booster type
	public GameObject _boosterPrefab;
	//Sponsor useablity information
	public Text _sponsorUsability;
	
	//The header for the profile scene
	[Header("Profile")]
	//The profile scene because it is used by the player info scene too as the panel is the same
	public GameObject _profilePanel;
	//The profile image displayed on the scene
	public Image _profilePic;
	//The total war pointss
	public Text _victoryPoints;
	//The player level
	public Text _level;
	//The player loyalty level
	public Text _loyaltyLevel;
	//The player created development league career aernings
	public Text _careerEarnings;
	//The player matches played in the career
	public Text _matches;
	//The win percentage
	public Text _winPercentage;
	//The batting average
	public Text _average;
	//Total wins acheived
	public Text _wins;
	//The win streak count
	public Text _winStreak;
	//THe form of the player
	public Text _form;
	//The highest score made by the player
	public Text _highScore;
	//The fours count
	public Text _fours;
	//The sixes count
	public Text _sixes;
	//The wickets count
	public Text _wickets;
	
	//The header of the player info section
	[Header("PlayersInfo")]
	//The player info panel (different from other player profile to get a different animation effect)
	public GameObject _playersInfoPanel;
	//To display the player name
	public Text _playersInfoName;
	//The warriors point of the player
	public Text _playersInfoWarPoints;
	//The level of the player
	public Text _playersInfoLevel;
	//The loyalty stars with details
	public Sprite _defaultLoyaltyStar;
	public Image[] _playersInfoLoyaltySlots;
	public Text _playersInfoLoyaltyLevel;
	//CCC career details
	public Text _playersInfoCareerEarnings;
	public Text _playersInfoMatches;
	public Text _playersInfoWinPercentage;
	public Text _playersInfoAverage;
	public Text _playersInfoWins;
	public Text _playersInfoWinStreak;
	public Text _playersInfoForm;
	public Text _playersInfoHighScore;
	public Text _playersInfoFours;
	public Text _playersInfoSixes;
	public Text _playersInfoWickets;

	//The header for the edit panel
	[Header("Avatar and Jersey Selection")]
	//The avatar and jersey selection pop up
	public GameObject _selectionPopUp;
	//The DP panel with all the image options
	public GameObject _dpPanel;
	//The jersey panel with all the image options
	public GameObject _jerseyPanel;
	//The array of the dp selection panel images
	public Image[] _displayPicSelection;
	//The options of the available dps
	public Sprite[] _displayPics;
	//The currently selected dp
	Image _currentSelectedDP;
	//The array of the jersey selection panel images
	public Image[] _jerseySelection;
	//The options of the available jerseys
	public Sprite[] _jerseyPics;
	//The currently selected jersey
	Image _currentSelectedJersey;
	
	//The header of the friends section
	[Header("Friends")]
	//The panel that shows all the friends that have installed the game
	public GameObject _mainMenuInviteFriends;
	//The content aggregator
	public Transform _friendList;
	//The prefab that contains the friends information to be created
	public GameObject _friend;
	//The `NO MATES TO SHOW` text field
	public GameObject _noMates;
	//A check on wether the friendlist has loaded once without the need to reload everytime
	bool _isWarriorsLoaded;

	//The header for the inventory section
	[Header("Inventory")]
	//The inventory panel that shows the boosters currently selected
	public GameObject _inventoryPanel;
	//The content aggregator of the inventory section
	public Transform _inventoryContent;
	//The booster prefab of the inventory booster
	public GameObject _inventoryBoosterPrefab;
	//The selection indicator text of the inventory free messages
	public Text _selection;
	//The maximum selection text
	public Text _selectionOutOf;
	//The count of boosters selected
	internal int selectedBoosters;

	//The header for the shop panel
	[Header("Shop")]
	//The shop panel that will open on buying boosters with zealcoins and warpoints
	public GameObject _shopPanel;

	//The header for the leaderboards section
	[Header("Leaderboards")]
	//The dropdown that switch between stadiums and players
	public Dropdown _leaderboardDropdown;
	//The leaderboard button image on the main menu to change on swtiching the type of leaderboards
	public Image _leaderBoardButtonImage;
	//The new sprite for the leaderboard button image
	public Sprite _leaderBoardButtonSprite; 
	//The leaderboard panel
	public GameObject _leaderboardPanel;
	//The user rank details
	public GameObject _myRankDetails;
	//The card aggregator for the leaderboard
	public Transform _leaderboardContent;
	//The leaderboard card with player's information
	public GameObject _leaderboardPlayer;
	//The stadium selection and name for daily leaderboard
	public Text _dailyLeaderboardName;
	//The card aggregator for the daily leaderboard
	public Transform _dailyLeaderboardContent;
	//The leaderaboard card with player's information
	public GameObject _dailyLeaderboardPlayer;
	//The text that shows when no one played on the stadium yet
	public GameObject _noMatchPlayedToday;
	//The timer leaderboard reset time
	public Text _resetTimer;
	//The gold sprite to show gold ranking
	public Sprite _goldSprite;
	//The silver sprite to show silver ranking
	public Sprite _silverSprite;
	//The bronze sprite to show bronze ranking
	public Sprite _bronzeSprite;
	//Used to check if the main menu leaderboards have been populated
	bool _isLeaderboardPopulated;
	
	//The header for the loyalty panel
	[Header("Loyalty System")]
	[Space]
	//The loyalty panel
	public GameObject _loyaltyPanel;
	//The sprites for the loyalty
	public Image[] _loyaltySlots;
	//The loyalty star type sprites
	public Sprite[] _starSprites;

	//The header for the rewards section
	[Header("Rewards")]
	[Space]
	//The rewards panel for the player to check and claim rewards
	public GameObject _rewardsPanel;
	//The rewards aggregator
	public Transform _rewardList;
	//The reward prefab that contains the reward title and the claim button
	public GameObject _rewardPrefab;
	//The label if the player has no peding reawrds
	public GameObject _noRewardsLabel;
	//The reward panel pop up button
	public GameObject _rewardPopUpPanel;
	//The animator that detects the animation change based on the tarames count
	public Animator _rewardBoxAnimator;
	//The reward count text
	public Text _rewardCount;
	//The reward box effect when there are rewards to be shown
	public GameObject _rewardBoxEffect;
	//The ZealCoin image if there are no rewards
	public GameObject _rewardZC;
	//The Mobile Ads Api for the 5th reward claim
	public UnityAdsApi _adsApi;
	//the reward claim effect to play the animation objects together
	public GameObject _rewardEffect;

	//The header for the notifications
	[Header("Challenges")]
	[Space]
	//The notifications button
	public GameObject _notificationButton;
	//The challenge count in the notfication panel
	public Text _notificationCount;
	//The notifications panel
	public GameObject _challengeNotificationsPanel;
	//The Grid Layout object that arranges all the challenges
	public GameObject _challengeNotificationsParent;
	//The GameObject that holds one challenge object
	public GameObject _challengeMessagePrefab;
	//Used to check wether the challenges are loaded once and to avoid looping in every frame
	bool _isChallengeNotificationsLoaded;
	//Used to assign all the challenge notifciation types
	public enum ChallengeNotificationType
	{
		Invitation,
		Normal
	}
	
	//The header of the settings section
	[Header("Settings")]
	//The commentry turning off or on to decide wether the commentry will be their for the match
	public Dropdown _commentry;
	//Selecting the commentry language based on the supported languages
	public Dropdown _language;
	//Mute settings
	public Dropdown _volume;
	//Quality setting
	public Dropdown _quality;

	//The header for Login
	[Header("Login Intimation")]
	//The pop up panel that is shown on accessing CCC banner
	public GameObject _connectToFBPopUp;

	//The header for main menu
	[Header("Main Menu")]
	//The fading panel that darken the main menu background
	public Image _fadePanel;
	//The loading panel that signifies that the user is waiting for a process to finish
	public GameObject _loadingPanel;
	//The display picture shown on the main menu
	public Image _fbDisplayImage;
	//The Facebook sprite
	public Sprite _fbSprite;
	//Will have the Facebook name on connecting or will have a unique name generated can be edited in the profile section
	public Text _userName;
	//The player overall rank displayed below the user name
	public Text _rank;

	//The header for popup alert
	[Header("Pop Up Panel")]
	//The pop up panel GameObject
	public GameObject _popUpPanel;
	//The message that needs to be shown as alert or information
	public Text _popUpMessage;
	//The sprite of the header panel to be changed for alert and info pop ups
	public Image _popUpHeaderPanel;
	//The message of the header panel depending on alert or info pop ups
	public Text _popUpHeaderText;
	//The pop up button image to be changed for alert and info pop ups
	public Image _popUpButton;
	//The colour of the alert message to be changed for alert and info pop ups
	public Color32 _alertMessageColor;
	//The colour of the info message to be changed for alert and info pop ups
	public Color32 _infoMessageColor;

	//The header for the gift section
	[Header("Kit Gift")]
	//The main kit panel to show all the gifts waiting to be claimed
	public GameObject _kitsPanel;
	//The game object that signifies that there are kits that are available. It is on the war room icon
	public GameObject _kitsAvailableObject;
	//The win streak for special offers indicator
	public Slider _winStreakSlider;
	//The slots for the gifts. Important to check the number of slots on add method
	public GameObject[] _giftSlots;
	//The special effect animaotr that shows on opening kits panel for the first time
	public GameObject _giftGodRays;
	//The kit bag object that has the animation of the kits glowing until the player opens them
	public GameObject _kitBag;
	//The BG that blocks all the actions until the opening is replenished
	public GameObject _giftReceiveBG;
	//The texture for the card views
	public Material[] _giftTextures;
	//The cards aggregator
	public GameObject _cards;
	//The object of the CardController for assigning the texture and showing the values
	public GameObject[] _cardObjects;
	//The gifts that are received on
	Dictionary<string, int> _giftsReceived;
	//Important to unlock the gift that has been opened
	internal int _slotOfGiftBeingOpened;
	//To check if the gifts section has been loaded once to avoid behaviour when panel is deactivated and activated again
	bool _kitsLoaded;
	//Used to check wether the server clock has been started
	bool _serverTimeSet;

	//The header for the help panel
	[Header("Help Panel")]
	//The next help panel navigator
	public GameObject _nextButtonObject;
	//The previous help panel navigator
	public GameObject _previousButtonObject;
	//The help panels aggregator
	public GameObject _helpPagesPanel;
	//Default current help page
	public int _currentHelpPage;
	
	//The object that is to active while running the training
	public GameObject _tutorialCanvas;
	
	//The object that will show when the user changes the version for the 5th time or more than that
	public GameObject _rateUsPopUp;
	
	//The header for the daily rewards panel
	[Header("Daily Reward")]
	//The daily reward panel
	public GameObject _dailyRewardPanel;
	//The boxes to give the daily rewards
	public GameObject[] _dailyRewardBoxes;
	//The daily rwards that can be claimed
	public int[] _dailyRewardValues;
	//The sprite to show the rewards visible
	public Sprite _dailyRewardOpenSprite;
	
	//Used to check wether the loading panel is on as the opening gift logic shouldn't check anytime
	internal bool _loadingActive;
	internal bool _loadingGift;
	//Used to track the completion of the gift opening process
	internal bool _isBoostersUpdated;
	internal bool _isZealCoinsUpdated;
	internal bool _loadingGiftsCompleted;
	internal bool _loadingGiftsError;

	//Wether the player DP and Name is set
	bool isDPAndNameSet;
	//Used to check wether the profile pic is fetched and passed on the Session manager (when the player is loggged in with a facebook account)
	internal bool _isProfilePicFetched;

	//Used to track the selected staduim on starting the war
	GameInfo _selectedGameInfo;
	
	public DateTime _serverDateTime = DateTime.MinValue;

	/// <summary>
	/// Awake is called to launch a network manager game onject to connect to the server.
	/// Launched one for the first time and upon multiple launches need to check connection to server.
	/// </summary>
	void Awake()
	{
		//Audio holder is created to keep play background music in the scenes until the game ends
		if (_sfx[2])
		{
			// The parent of sound 2 survives scene loads, so the background audio keeps playing.
			// Its reference must be set in the inspector.
			DontDestroyOnLoad(_sfx[2].transform.parent.gameObject);
		}
		
		UpdateUserName();
		// Instance is assigned after UpdateUserName, so code reached from that call cannot rely on
		// MenuManager.Instance yet.
		Instance = this;
		
		this._networkManager = GameObject.FindWithTag("NetworkManager");
		if (!_networkManager)
		{
			this._networkManager = Instantiate(this._networkManagerPrefab);
			// The fresh network manager always gets the fixed Photon view id 7.
			this._networkManager.GetComponent<PhotonView>().viewID = 7;
		}
		else
		{
			// On a return to the menu, the old network manager and player list are destroyed and a
			// new one is built, so the socket state starts over as disconnected.
			SocketManager.IsConnectedToServer = false;
			DestroyImmediate(_networkManager);
			var playerList = GameObject.Find("PlayerList");
			if(playerList)
				DestroyImmediate(playerList);
			this._networkManager = Instantiate(this._networkManagerPrefab);
			this._networkManager.GetComponent<PhotonView>().viewID = 7;
		}
	}

	/// <summary>
	/// Start is called to initialize the settings and to set the Zealcoins for the offline users.
	/// Checks if the user is playing the first time and initiates the training session (tutorial).
	/// Checks if the user has received any rewards and updates on start of the scene.
	/// </summary>
	void Start()
	{
		_connectToFBPopUp.SetActive(false);
			
		InitializeSettings();

		// Only the first menu load of the session can show the tutorial, and only for players who
		// are not on Facebook and have not seen it.
		if(SessionManager._initialLoad)
		{
			SessionManager._initialLoad = false;
			
			if(PlayerPrefs.GetInt("isTutorialPlayed", 0) == 0 && !FB.IsLoggedIn)
			{
				_tutorialCanvas.SetActive(true);
			}

			if(FB.IsLoggedIn)
			{
				SetRewardCountForAnimation(PlayerPrefs.GetInt("current_rewards_counter"));
			}
		}
		else
		{
			int current_rewards_counter = PlayerPrefs.GetInt("current_rewards_counter", 0);
			// On later loads with pending rewards, the reward pop-up opens at once.
			if(current_rewards_counter > 0)
			{
				SetRewardCountForAnimation(current_rewards_counter);
				_rewardBoxEffect.SetActive(false);
				_rewardPopUpPanel.GetComponent<UIController>().Show();
				_rewardEffect.SetActive(true);
			}
			else
			{
				SetRewardCountForAnimation(current_rewards_counter);
			}
		}

		if (!FB.IsLoggedIn && SessionManager.PlayerInfo == null)
		{
			// Writing back the default of 5000 creates the key for a new offline player. An
			// existing different balance is left alone.
			if (PlayerPrefs.GetInt("zealCoins", 5000) == 5000)
			{
				PlayerPrefs.SetInt("zealCoins", 5000);
			}
				
			this.UpdateZealCoins(PlayerPrefs.GetInt("zealCoins"));
		}
   	}
	
	public void StartServerClock(DateTime serverDateTime)
	{
		_serverDateTime = serverDateTime;
		// Leaderboard reset is set to the next midnight of the server date. Update shows the gap,
		// e.g. server 18:30:00 gives 05:30:00.
		_resetTime = serverDateTime.Date.AddDays(1);
		RunServerClock();
	}
	
	void RunServerClock()
	{
		// The clock advances locally one second per tick from the last server time. It does not
		// ask the server again.
		_serverDateTime = _serverDateTime.AddSeconds(1);
		// Past midnight the reset moves on to the next midnight.
		if (_serverDateTime > _resetTime)
		{
			_resetTime = _serverDateTime.Date.AddDays(1);
		}
		this._serverClockCoroutine = StartCoroutine("ServerClockTick");
	}

	IEnumerator ServerClockTick()
	{
		yield return new WaitForSeconds(1f);
		RunServerClock();
	}

	/// <summary>
	/// Used to unlock each gift. Opening gift is possible only in socket functionality.
	/// The method will pass the request to the socket method to process the unlocking.
	/// </summary>
	/// <param name="slot">The slot number for which the gift is to be unlocked.</param>
	/// <param name="button">The button to disable and tell the player that gift is being unlocked already.</param>
	public void UnlockGift(int slot, GameObject button)
	{
		_networkManager.GetComponent<SocketManager>().UnlockGiftRequest(slot);
		button.SetActive(false);
		_adsApi.ShowInterstitial();
	}

	/// <summary>
	/// The socket callback function for the Unlock Gift method.
	/// Hides the unlock buttons of the other gifts and starts the unlock timer of the unlocked gift.
	/// </summary>
	/// <param name="slot">The slot number of which the gift is being unlocked.</param>
	/// <param name="activatedTime">The time at which the gift unlocking was activated.</param>
	public void UnlockGiftResponse(int slot, string activatedTime)
	{
		// Unlock buttons on all inactive slots are hidden while one gift unlocks, keeping a single
		// unlock in progress.
		foreach (GiftSlot playerGiftSlot in SessionManager._playerGiftSlots.Values)
		{
			if (playerGiftSlot.slot_status == GiftSlotStatus.Inactive)
			{
				// Slot numbers are 1-based, while _giftSlots is 0-based, hence the minus one.
				_giftSlots[playerGiftSlot.slot - 1].transform.Find("UnlockButton").gameObject.SetActive(false);
			}
		}
		SessionManager._playerGiftSlots[slot].slot_status = GiftSlotStatus.Unlocked;
		SessionManager._playerGiftSlots[slot].status = GiftSlotStatus.Unlocked.ToString();
		SessionManager._playerGiftSlots[slot].activated_time = activatedTime;
		TimeSpan timeSpan = TimeSpan.FromMinutes(SessionManager._playerGiftSlots[slot].unlock_time);
		_giftSlots[slot - 1].transform.Find("TimerButton").gameObject.SetActive(true);
		_unlockedGiftSlot = slot;
		_unlockGiftTimerText = _giftSlots[_unlockedGiftSlot-1].transform.Find("TimerButton").Find("Text").GetComponent<Text>();
		// Any running countdown is stopped first so two timers never decrement the same field.
		if (_unlockTimerCoroutine != null)
		{
			StopCoroutine(_unlockTimerCoroutine);
		}
		
		RunUnlockGiftTimer(timeSpan);
	}

	public void ChangeGiftUnlockToOpen()
	{
		SessionManager._playerGiftSlots[_unlockedGiftSlot].slot_status = GiftSlotStatus.Open;
		SessionManager._playerGiftSlots[_unlockedGiftSlot].status = GiftSlotStatus.Open.ToString();
		_giftSlots[_unlockedGiftSlot - 1].transform.Find("TimerButton").gameObject.SetActive(false);
		
		GameObject giftSlotActionButton = _giftSlots[_unlockedGiftSlot-1].transform.Find("OpenButton").gameObject;
		// The slot is read now, not at the tap, as a later unlock changes _unlockedGiftSlot. The
		// handler of an earlier unlock of this slot is dropped, so one tap opens the gift once.
		int openedGiftSlot = _unlockedGiftSlot;
		giftSlotActionButton.GetComponent<Button>().onClick.RemoveAllListeners();
		giftSlotActionButton.GetComponent<Button>().onClick.AddListener((() => {
			OpenGift(openedGiftSlot, giftSlotActionButton);
		}));
		giftSlotActionButton.SetActive(true);
		
		foreach (GiftSlot playerGiftSlot in SessionManager._playerGiftSlots.Values)
		{
			// Once the unlock finishes, unlock buttons come back on the other inactive slots.
			if (playerGiftSlot.slot != _unlockedGiftSlot && playerGiftSlot.slot_status == GiftSlotStatus.Inactive)
			{
				_giftSlots[playerGiftSlot.slot - 1].transform.Find(playerGiftSlot.image).gameObject.SetActive(true);
				var activateGiftActionButton = _giftSlots[playerGiftSlot.slot - 1].transform.Find("UnlockButton").gameObject;
				activateGiftActionButton.GetComponent<Button>().onClick.RemoveAllListeners();
				activateGiftActionButton.GetComponent<Button>().onClick
				                        .AddListener((() => {
				                        	UnlockGift(playerGiftSlot.slot, activateGiftActionButton);
				                        }));
				activateGiftActionButton.SetActive(true);
			}
		}
	}

	
	private Text _unlockGiftTimerText;
	
	private int _unlockedGiftSlot;

	private TimeSpan _unlockedGiftTimer;

	private Coroutine _unlockTimerCoroutine;

	public void RunUnlockGiftTimer(TimeSpan timeSpan)
	{
		_unlockedGiftTimer = timeSpan;
		// Shows the first 8 characters of the TimeSpan, e.g. 01:29:59. A value of zero or less
		// skips the countdown and makes the gift openable.
		_unlockGiftTimerText.text = _unlockedGiftTimer.ToString().Substring(0, 8);
		if (_unlockedGiftTimer <= TimeSpan.Zero)
		{
			ChangeGiftUnlockToOpen();
		}
		else
		{
			// Each tick waits a second, subtracts one second and calls this method again, so the
			// countdown ends at the first value at or below zero.
			_unlockTimerCoroutine = StartCoroutine("SubractGiftTimer");
		}
	}
	
	IEnumerator SubractGiftTimer()
	{
		yield return new WaitForSeconds(1f);
		_unlockedGiftTimer = _unlockedGiftTimer.Subtract(oneSecond);
		Debug.Log(_unlockedGiftTimer.ToString());
		RunUnlockGiftTimer(_unlockedGiftTimer);
	}
	
	void EnableGiftsLoadingPanel()
	{
		_loadingActive = true;
		_loadingGift = true;
		_loadingPanel.SetActive(true);
		_loadingPanel.transform.GetChild(1).gameObject.SetActive(true);
	}

	void DisableGiftsLoadingPanel()
	{
		_loadingActive = false;
		_loadingGift = false;
		// Clears every completion flag so the next gift opening starts from a clean state.
		_isZealCoinsUpdated = false;
		_isBoostersUpdated = false;
		_loadingGiftsCompleted = false;
		_loadingGiftsError = false;
		
		_loadingPanel.SetActive(false);
		_loadingPanel.transform.GetChild(1).gameObject.SetActive(false);
	}

	/// <summary>
	/// Opens the gift by making changes to the UI.
	/// Also opens the slot and game level up by making a call to the socket manager.
	/// Button is disabled until the gift opening is complete.
	/// </summary>
	/// <param name="slot">The slot number of the gift opened.</param>
	/// <param name="button">the button is disabled until the gift opening is complete.</param>
	public void OpenGift(int slot, GameObject button)
	{
		Debug.Log("Open Gift");
		this.PlaySFX(3);
		EnableGiftsLoadingPanel();
		_slotOfGiftBeingOpened = slot;
		_networkManager.GetComponent<SocketManager>().
		                OpenGift(slot, SessionManager._playerGiftSlots[slot].active_gift_id);
		button.SetActive(false);
	}

	/// <summary>
	/// After the slots are opened the response will be sent from the server, 
	/// this method is used to make necessary changes to the UI.
	/// Also starts the special effects animation on the UI.
	/// </summary>
	/// <param name="giftsReceived">The gifts received dictionary, with the gift name as key and the quantity as Value.</param>
	public void PlayGiftScene(Dictionary<string, int> giftsReceived)
	{
		_giftSlots[_slotOfGiftBeingOpened-1].transform.Find("OpenButton").gameObject.SetActive(false);
		_giftSlots[_slotOfGiftBeingOpened-1].transform.Find(SessionManager._playerGiftSlots[_slotOfGiftBeingOpened].image).gameObject.SetActive(false);
		_giftSlots[_slotOfGiftBeingOpened-1].transform.Find("Label").GetComponentInChildren<Text>().text =
			string.Empty;
		_giftSlots[_slotOfGiftBeingOpened-1].transform.Find("Label").gameObject.SetActive(false);
		
		SessionManager._playerGiftSlots[_slotOfGiftBeingOpened].slot_status = GiftSlotStatus.Inactive;
		SessionManager._playerGiftSlots[_slotOfGiftBeingOpened].status = GiftSlotStatus.Inactive.ToString();
		SessionManager._playerGiftSlots[_slotOfGiftBeingOpened].gift_name = string.Empty;
		SessionManager._playerGiftSlots[_slotOfGiftBeingOpened].image = string.Empty;
		SessionManager._playerGiftSlots[_slotOfGiftBeingOpened].active_gift_id = 0;
		// The slot is cleared back to inactive locally once the server has sent the opened
		// contents.
		_slotOfGiftBeingOpened = 0;

		_giftsReceived = giftsReceived;
		_giftReceiveBG.SetActive(true);
		_giftGodRays.SetActive(true);
		_kitBag.SetActive(true);
		
		UpdateKitButtonAnimation();
	}

	/// <summary>
	/// The method that triggers the card display for the gifts received.
	/// Makes changes to the animators, triggers the show and reset state of the four cards.
	/// Resets the gift collected value.
	/// Also triggers the Coroutine to wait for a fixed time to disable all the game object that was enabled
	/// and reset the cards, gift bag with special effect animator.
	/// </summary>
	public void TriggerShowCards()
	{
		_cards.SetActive(true);
		int index = 0;
		foreach (string giftName in _giftsReceived.Keys)
		{
			// Each gift name must match a card material name. Cards are filled in dictionary
			// order, one per gift.
			_cardObjects[index].GetComponent<MeshRenderer>().material = _giftTextures.Where(x => x.name.Equals(giftName)).First();
			_cardObjects[index].GetComponent<Animator>().SetFloat("Blend", index);
			_cardObjects[index].GetComponent<Animator>().SetTrigger("show");
			_cardObjects[index].transform.GetChild(0).GetComponent<TextMesh>().text = "+" + _giftsReceived[giftName];
			index++;
		}
		
		StartCoroutine(DelayedDisableGiftScene());
	}

	public void ShowCount(Transform card)
	{
		card.GetChild(0).gameObject.SetActive(true);
	}
		
	IEnumerator DelayedDisableGiftScene()
	{
		yield return new WaitForSeconds(3f);
		_giftsReceived = null;
		_giftReceiveBG.SetActive(false);
		_giftGodRays.SetActive(false);
		_kitBag.SetActive(false);
		// This always resets 5 cards, so _cardObjects needs at least 5 entries.
		for (int i = 0; i < 5; i++)
		{
			_cardObjects[i].transform.GetChild(0).gameObject.SetActive(false);
			_cardObjects[i].GetComponent<Animator>().SetTrigger("reset");
		}

		_cards.SetActive(false);
	}

	public void SetGifts()
	{
		// Slots are built only on the first visit. Later visits skip this so listeners and timers
		// are not added twice.
		if (!_kitsLoaded)
		{
			foreach (GiftSlot playerGiftSlot in SessionManager._playerGiftSlots.Values)
			{
				if (playerGiftSlot.slot_status == GiftSlotStatus.Unlocked)
				{
					// Server times become "yyyy-MM-dd HH:mm:ss" by turning the T separator into a
					// space and keeping the first 19 characters. Fractions and zone suffixes are
					// dropped before parsing.
					var activatedDatetime =
						DateTime.Parse(playerGiftSlot.activated_time.Replace("T", " ").Substring(0, 19));
					Debug.Log("Gift Activated Time : " + activatedDatetime);
					// An unlocking gift whose unlock minutes have passed by server time is turned
					// straight into an openable gift before the slots are drawn.
					if ((_serverDateTime - activatedDatetime).TotalMinutes >= playerGiftSlot.unlock_time)
					{
						Debug.Log("Opening Gift");
						playerGiftSlot.slot_status = GiftSlotStatus.Open;
						playerGiftSlot.status = GiftSlotStatus.Open.ToString();
						_giftSlots[playerGiftSlot.slot - 1].transform.Find(playerGiftSlot.image).gameObject.SetActive(true);
						_giftSlots[playerGiftSlot.slot-1].transform.Find("Label").GetComponentInChildren<Text>().text = playerGiftSlot.gift_name;
						_giftSlots[playerGiftSlot.slot-1].transform.Find("Label").gameObject.SetActive(true);
						GameObject giftSlotActionButton = _giftSlots[playerGiftSlot.slot-1].transform.Find("OpenButton").gameObject;
						giftSlotActionButton.GetComponent<Button>().onClick.AddListener((() => {
						                                                                 	OpenGift(playerGiftSlot.slot, giftSlotActionButton);
						                                                                 }));
						giftSlotActionButton.SetActive(true);
					}
				}
			}

			// If any gift is still unlocking, no unlock buttons are offered on the inactive slots.
			// Only one gift unlocks at a time.
			GiftSlot lockedGiftSlot = SessionManager
			                         ._playerGiftSlots.Values.Where(x => x.slot_status == GiftSlotStatus.Unlocked)
			                         .FirstOrDefault();

			foreach (GiftSlot playerGiftSlot in SessionManager._playerGiftSlots.Values)
			{
				if (playerGiftSlot.slot_status == GiftSlotStatus.Inactive)
				{
					_giftSlots[playerGiftSlot.slot - 1].transform.Find(playerGiftSlot.image).gameObject.SetActive(true);
					_giftSlots[playerGiftSlot.slot - 1].transform.Find("Label").GetComponentInChildren<Text>().text =
						playerGiftSlot.gift_name;
					_giftSlots[playerGiftSlot.slot - 1].transform.Find("Label").gameObject.SetActive(true);
					if (lockedGiftSlot == null)
					{
						GameObject giftSlotActionButton = _giftSlots[playerGiftSlot.slot - 1].transform.Find("UnlockButton").gameObject;
						giftSlotActionButton.GetComponent<Button>().onClick
						                    .AddListener((() => { UnlockGift(playerGiftSlot.slot, giftSlotActionButton); }));
						giftSlotActionButton.SetActive(true);
					}
				}
				else if (playerGiftSlot.slot_status == GiftSlotStatus.Unlocked)
				{
					Debug.Log("Unlocked Gift : " + playerGiftSlot.slot);
					_giftSlots[playerGiftSlot.slot - 1].transform.Find(playerGiftSlot.image)
					                                   .gameObject.SetActive(true);
					_giftSlots[playerGiftSlot.slot - 1].transform.Find("Label").GetComponentInChildren<Text>().text =
						playerGiftSlot.gift_name;
					_giftSlots[playerGiftSlot.slot - 1].transform.Find("Label")
					                                   .gameObject.SetActive(true);
					_giftSlots[playerGiftSlot.slot - 1].transform.Find("TimerButton")
					                                   .gameObject.SetActive(true);
					_unlockGiftTimerText = _giftSlots[playerGiftSlot.slot-1].transform.Find("TimerButton").Find("Text").GetComponent<Text>();
					_unlockedGiftSlot = playerGiftSlot.slot;
					var activatedDatetime =
						DateTime.Parse(playerGiftSlot.activated_time.Replace("T", " ").Substring(0, 19));
					var timePassed = _serverDateTime - activatedDatetime;
					// Remaining time is the unlock duration minus the time elapsed on the server
					// clock. It can be zero or negative, which makes RunUnlockGiftTimer open the
					// gift at once.
					TimeSpan remainingTimer = TimeSpan.FromMinutes(playerGiftSlot.unlock_time) - timePassed;
					RunUnlockGiftTimer(remainingTimer);
				}
			}
		}

		// Set even when the loop is skipped, so the flag only ever moves from false to true.
		_kitsLoaded = true;
	}
	
	public void OnEnable()
	{
		// A guest who is past the tutorial gets the Facebook prompt every time this object is
		// enabled.
		if (!FB.IsLoggedIn && SessionManager.PlayerInfo == null && PlayerPrefs.GetInt("isTutorialPlayed", 0) != 0)
		{
			_connectToFBPopUp.GetComponent<UIController>().Show(); 
		}
	}

	public void DelayEnableMainPanelAnimation()
	{
		_mainMenuPanel.GetComponent<Animator>().enabled = true;
	}

	/// <summary>
	/// Load the notifications for the user based on the playerChallengeNotification dictionary.
	/// Accept and decline actions are added for challenges.
	/// </summary>
	public void SetChallengeNotifications()
	{
		if (!_isChallengeNotificationsLoaded)
		{
			foreach (ChallengeNotification challengeNotification in SessionManager._playerChallengeNotifications.Values)
			{
				// Invitations show only while open, that is not yet answered. Every other
				// notification type always shows.
				if (!challengeNotification.notification_type.Equals(ChallengeNotificationType.Invitation.ToString().ToLower()) ||
				    challengeNotification._challengeNotificationStatus == ChallengeNotificationStatus.open)
				{
					GameObject challengeNotificaitonMessageInstance = Instantiate(_challengeMessagePrefab);
					challengeNotificaitonMessageInstance.transform.SetParent(_challengeNotificationsParent.transform);
					challengeNotificaitonMessageInstance.name = challengeNotification.id.ToString();
					challengeNotificaitonMessageInstance.transform.localScale = Vector3.one;
					challengeNotificaitonMessageInstance.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(
						challengeNotificaitonMessageInstance.GetComponent<RectTransform>().anchoredPosition3D.x,
						challengeNotificaitonMessageInstance.GetComponent<RectTransform>().anchoredPosition3D.y, 0);
					if (challengeNotification.notification_type.Equals(ChallengeNotificationType.Invitation.ToString().ToLower()))
					{
						GameObject acceptChallenge = challengeNotificaitonMessageInstance.transform.Find("Accept").gameObject;
						GameObject declineChallenge = challengeNotificaitonMessageInstance.transform.Find("Decline").gameObject;

						acceptChallenge.GetComponent<Button>().onClick.AddListener((() =>
						                                                           {
						                                                           	AcceptChallengeMatch(
						                                                           		challengeNotification.id);
						                                                           }));
						declineChallenge.GetComponent<Button>().onClick.AddListener((() =>
						                                                            {
						                                                            	DeclineChallengeMatch(
						                                                            		challengeNotification.id);
						                                                            }));
						
						acceptChallenge.SetActive(true);
						declineChallenge.SetActive(true);
					}

					challengeNotificaitonMessageInstance.transform.Find("Message")
					                                    .gameObject.GetComponent<Text>().text =
						challengeNotification.message;
				}
			}

			// The list is built once. Later calls do nothing, even if new notifications arrive.
			_isChallengeNotificationsLoaded = true;
		}
	}

	/// <summary>
	/// Set All the Staduims informtion based on the total stadiums shown in the cric wars panel
	/// Fetches the data from the Session Manager
	/// </summary>
	public void SetCricWarsStadiumDetails()
	{
		// Child 0 of _stadiums is skipped, and each remaining child is matched to a stadium by its
		// object name.
		for (int i = 1; i < _stadiums.childCount; i++)
		{
			GameObject gameTypeObject = _stadiums.GetChild(i).gameObject;
			GameInfo gameInfo = gameTypeObject.GetComponent<GameInfo>();
			Stadium stadium = SessionManager.GetStadiumInfo(gameTypeObject.name);
			try
			{
				gameInfo.Id = Convert.ToInt32(stadium.id);
				gameInfo.EntryFees = stadium.entry_fees;
				gameInfo.PrizeAmount = stadium.prize_amount;
				gameInfo.StadiumName = stadium.name;
				gameInfo.StadiumAlias = stadium.alias;
				gameInfo._entryFees.text = stadium.entry_fees.ToString();
				gameInfo._rewardAmount.text = stadium.prize_amount.ToString();
				// The localized stadium name is used if its key exists. Otherwise the service
				// returns an "[ERROR KEY" text and the server alias is used instead.
				gameInfo._stadiumAlias.text = !MonoSingleton<LocalizationService>.Instance.GetTextByKey("WAR_" + stadium.name.Replace(" ", "_").ToUpper()).Contains("[ERROR KEY") ? 
					MonoSingleton<LocalizationService>.Instance.GetTextByKey("WAR_" + stadium.name.Replace(" ", "_").ToUpper()) : 
					stadium.alias;
				gameInfo._maxWarPoint.text = stadium.max_war_points.ToString();
				gameInfo._victoryPointRestriction.text = stadium.victory_points_restriction.ToString();
				// The default stadium is always playable, even when the server marks it locked.
				if (stadium._isUnlocked || _defaultStadium == stadium.name)
				{
					gameTypeObject.transform.Find("Lock").gameObject.SetActive(false);
					gameTypeObject.GetComponent<Button>().interactable = true;
				}
			}
			catch (Exception e)
			{
				Debug.LogError(e);
			}
		}
	}

	public void SetStadiumWarPoints()
	{
		for (int i = 1; i < _stadiums.childCount; i++)
		{
			GameObject gameTypeObject = _stadiums.GetChild(i).gameObject;
			GameInfo gameInfo = gameTypeObject.GetComponent<GameInfo>();
			// Assumes the war points dictionary has an entry for every stadium id, otherwise the
			// lookup throws.
			gameInfo._warPoint.text = SessionManager.GetPlayerStadiumWarPoints()[gameInfo.Id.ToString()].ToString();
		}
	}

	public void ErrorLoggedInFromMultipleDevices()
	{
		StartCoroutine(ErrorDelay(2.5f));
		_loadingPanel.transform.GetChild(1).gameObject.SetActive(false);
		_loadingPanel.transform.GetChild(2).GetComponent<Text>().text =
			"You are already logged in from another device.\nPlease logout on the other device to continue";
		_loadingPanel.transform.GetChild(2).gameObject.SetActive(true);
	}

	public void ErrorWhileConnecting()
	{
		StartCoroutine(ErrorDelay(2f));
		_loadingPanel.transform.GetChild(1).gameObject.SetActive(false);
		_loadingPanel.transform.GetChild(2).GetComponent<Text>().text =
			MonoSingleton<LocalizationService>.Instance.GetTextByKey("DISCONNECT_FB_FAIL")
			                                  .Replace("\\n", Environment.NewLine);
		_loadingPanel.transform.GetChild(2).gameObject.SetActive(true);
	}

	IEnumerator ErrorDelay(float delay)
	{
		yield return new WaitForSeconds(delay);
		_loadingPanel.transform.GetChild(2).gameObject.SetActive(false);
		_loadingPanel.SetActive(false);
	}
	
	/// <summary>
	/// Update is called to set profile pic and to update the global variables that needs to be set
	/// after successful login and landing on the main menu screen.
	/// Player information stats along with gifts will be sent after the network request processed by the server
	/// and the response is received by SocketManager class.
	/// Also runs the server clock and the leaderboard reset timer.
	/// </summary>
	void Update()
	{
		if (!isDPAndNameSet && FB.IsLoggedIn && SessionManager.PlayerInfo != null 
		                      && _isProfilePicFetched)
		{
			byte[] profilePicBytes = null;
			if (!string.IsNullOrEmpty(PlayerPrefs.GetString("filename")))
			{
				string profilePicPath = Path.Combine(Application.persistentDataPath, PlayerPrefs.GetString("filename") + ".png");
				profilePicBytes = File.ReadAllBytes(profilePicPath);
			}

			if (profilePicBytes != null)
			{
				// LoadImage resizes the texture to the real image size. The sprite uses the 128 by
				// 128 area from the bottom-left corner.
				Texture2D profilePicTexture = new Texture2D(1024, 1024);
				profilePicTexture.LoadImage(profilePicBytes);
				SessionManager.PlayerInfo.currentDP = Sprite.Create(profilePicTexture, new Rect(0, 0, 128, 128), Vector2.zero);
				// Named "0" to match avatar_id 0, which stands for the Facebook picture. SaveEdit
				// compares sprite names to the stored avatar id.
				SessionManager.PlayerInfo.currentDP.name = "0";
				_displayPicSelection[0].sprite = SessionManager.PlayerInfo.currentDP;
			}

			if (SessionManager.PlayerInfo.avatar_id == 0)
			{
				UpdateDisplayPic();
				_displayPicSelection[0].transform.parent.GetComponent<Image>().color = new Color(255, 255, 255, 255);
				_currentSelectedDP = _displayPicSelection[0];
			}
			else
			{
				// Preset avatars are found by sprite name equal to the avatar id. First() throws
				// if no sprite has that name.
				SessionManager.PlayerInfo.currentDP = _displayPics.Where(x => x.name.Equals(SessionManager.PlayerInfo.avatar_id.ToString())).First();
				UpdateDisplayPic();
			}

			isDPAndNameSet = true;
			UpdatePlayerInfo();
			UpdateKitButtonAnimation();
			UpdateDisplayPicSelection();
			UpdateJerseySelection();
			
			_loadingPanel.SetActive(false);
		}

		// Gift opening finishes only when boosters, coins and completion have all been flagged by
		// the network side. An error flag ends it early with the error pop-up.
		if (_loadingActive && _loadingGift)
		{
			if (_isBoostersUpdated && _isZealCoinsUpdated && _loadingGiftsCompleted)
			{
				DisableGiftsLoadingPanel();
			}
			else if(_loadingGiftsError)
			{
				ErrorOpeningGift();
				DisableGiftsLoadingPanel();
			}
		}
		
		// The server time arrives asynchronously on SessionManager. This starts the local clock
		// the first time a value other than MinValue shows up.
		if (!_serverTimeSet && SessionManager._receivedServerDateTime != DateTime.MinValue)
		{
			_serverTimeSet = true;
			StartServerClock(SessionManager._receivedServerDateTime);
		}
		
		// This runs every frame, even before the clock starts. At that point both values are
		// MinValue and the text shows 00:00:00.
		_resetTimer.text = (_resetTime - _serverDateTime).ToString().Substring(0, 8);
	}

	/// <summary>
	/// Updates the display picture from the id of DP received.
	/// </summary>
	public void UpdateDisplayPic()
	{
		_fbDisplayImage.sprite = SessionManager.PlayerInfo.currentDP;
		_profilePic.sprite = SessionManager.PlayerInfo.currentDP;
	}

	/// <summary>
	/// Updates the username.
	/// if the player is a facebook user will take in the facebook user name.
	/// Else shows a generated guest name incase the user has skipped the Facebook connection.
	/// </summary>
	public void UpdateUserName()
	{
		if (SessionManager.PlayerInfo != null)
			_userName.text = SessionManager.PlayerInfo.name;
		else
		{
			String playerName = PlayerPrefs.GetString("playerName", String.Empty);
			if (String.IsNullOrEmpty((playerName)))
			{
				// Random.Range orders its bounds, so the value lies between 0.11111 and 0.999999.
				// Multiplied by 10,000,000 it gives names like Guest5000000, often with a decimal
				// part.
				playerName = "Guest" + (UnityEngine.Random.Range(0.999999f, 0.11111f)  * 10000000);
				PlayerPrefs.SetString("playerName", playerName);
			}
			
			_userName.text = playerName;
		}
	}

	/// <summary>
	/// Update the rank text under the user name
	/// </summary>
	public void UpdateRank()
	{
		_rank.text = SessionManager.PlayerInfo.rank.ToString();
	}

	/// <summary>
	/// Updates the zeal coins based on the dictionary of zealcoins set by the call to web service.
	/// </summary>
	public void UpdateZealCoins(long zealCoins)
	{
		if (_zealCoinTextList != null)
		{
			foreach (Text zealCoinText in _zealCoinTextList)
			{
				// Zero and negative balances both show "0". Only positive values go through the
				// currency formatter.
				if (zealCoins > 0)
				{
					zealCoinText.text = Utility.CurrencyStringConvertor(zealCoins);
				}
				else
				{
					zealCoinText.text = "0";
				}
			}
		}
	}
	
	/// <summary>
	/// Updates the total war points texts with the player's total war points.
	/// </summary>
	public void UpdateTotalWarPoints()
	{
		foreach (var warPointsText in _warPointsTextList)
		{
			warPointsText.text = SessionManager.PlayerInfo.total_war_points.ToString();
		}
	}

	/// <summary>
	/// Update the loyalty stars on the UI to show the corresponding number of stars assigned to the user.
	/// </summary>
	public void UpdateLoyaltyStars()
	{
		_loyaltyPanel.SetActive(true);
		string loyaltyStarType = Utility.GetPlayerStarType(SessionManager.PlayerInfo.star_level);
		_loyaltyLevel.text = MonoSingleton<LocalizationService>.Instance.GetTextByKey("PROFILE_" + loyaltyStarType.ToUpper());
		Sprite starSprite = _starSprites.Where(x => x.name.Equals(loyaltyStarType)).First();
		int starCount = Utility.GetPlayerStarCount(SessionManager.PlayerInfo.star_level);
		// Only the earned slots are set. Others keep whatever sprite they already had.
		for (int i = 0; i < starCount; i++)
		{
			_loyaltySlots[i].sprite = starSprite;
		}
	}

	/// <summary>
	/// Updates the dp images in the selection area based on the display pic options available.
	/// Based on the current selected dp, highlight will be switched on for the corresponding image.
	/// </summary>
	public void UpdateDisplayPicSelection()
	{
		for (int index = 1; index < _displayPicSelection.Length; index++)
		{
			_displayPicSelection[index].sprite = _displayPics[index - 1];
			if (SessionManager.PlayerInfo.avatar_id.ToString().Equals(_displayPicSelection[index].sprite.name))
			{
				_displayPicSelection[index].transform.parent.GetComponent<Image>().color = new Color(255, 255, 255, 255);
				_currentSelectedDP = _displayPicSelection[index];
			}
		}
	}

	/// <summary>
	/// Updates the jersey images in the selection area based on the display pic options available.
	/// Based on the current selected jersey, highlight will be switched on for the corresponding image.
	/// </summary>
	public void UpdateJerseySelection()
	{
		for (int index = 0; index < _jerseySelection.Length; index++)
		{
			_jerseySelection[index].sprite = _jerseyPics[index];
			if (_jerseySelection[index].transform.parent.GetChild(1).GetComponent<Text>())
			{
				_jerseySelection[index].transform.parent.GetChild(1).GetComponent<Text>().text = Utility.GetCountryNameFromJerseyId(index);
			}
			else if (_jerseySelection[index].transform.parent.GetChild(0).GetComponent<Text>())
			{
				_jerseySelection[index].transform.parent.GetChild(0).GetComponent<Text>().text = Utility.GetCountryNameFromJerseyId(index);
			}
			
			if (SessionManager.PlayerInfo.jersey_id.ToString().Equals(_jerseySelection[index].sprite.name))
			{
				_jerseySelection[index].transform.parent.GetComponent<Image>().color = new Color(255, 255, 255, 255);
				_currentSelectedJersey = _jerseySelection[index];
			}
		}
	}

	public void UpdateKitButtonAnimation()
	{
		// The kits marker shows when at least one slot is not inactive, that is, a gift is
		// waiting, unlocking or ready.
		if (SessionManager._playerGiftSlots != null && SessionManager._playerGiftSlots.Values.Where(x => x.slot_status == GiftSlotStatus.Inactive).Count() != SessionManager._playerGiftSlots.Count)
		{
			_kitsAvailableObject.SetActive(true);
		}
		else
		{
			_kitsAvailableObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Updates the player information by calling the services of SessionManager.
	/// Updates the username and display pic url if the player is a facebook user.
	/// Updates the Information box information with the data received from the web service.
	/// Updates the zeal coins and the Warpoint counts.
	/// Updates the loyalty stars to show the corresponding number of assigned stars.
	/// Changes the color and sprite of live the leaderboard button to indicate the type of leaderaboard to be shown.
	/// Updates the invite friend button state to enabled based on if the player is a facebook loggedin player or a guest player.
	/// </summary>
	public void UpdatePlayerInfo()
	{
		UpdateUserName();
		UpdateTotalWarPoints();
		UpdateLoyaltyStars();
		
		_leaderBoardButtonImage.sprite = _leaderBoardButtonSprite;
		_mainMenuInviteFriends.SetActive(true);

		if (SessionManager._playerChallengeNotifications != null)
		{
			_notificationCount.text = string.Empty;
			// Open invitations and normal notifications are counted, and the number shows only
			// when there is at least one.
			int notificationCount = SessionManager._playerChallengeNotifications.Where
				                         (x => x.Value.notification_type.Equals("invitation") &&
				                               x.Value._challengeNotificationStatus ==
				                               ChallengeNotificationStatus.open).Count() +
			                         SessionManager._playerChallengeNotifications.Where
				                         (x => x.Value.notification_type.Equals("normal")).Count();

			if (notificationCount > 0)
			{
				_notificationCount.text = notificationCount.ToString();
			}
		}

		_notificationButton.SetActive(true);
		
		_victoryPoints.text = SessionManager.PlayerInfo.victory_points.ToString();
		_level.text = SessionManager.PlayerInfo.level.ToString();
		_careerEarnings.text = SessionManager.PlayerInfo.career_earnings <= 0 ? "0" : Utility.CurrencyStringConvertor(SessionManager.PlayerInfo.career_earnings);
		_fours.text = SessionManager.PlayerInfo.total_fours.ToString();
		_sixes.text = SessionManager.PlayerInfo.total_sixes.ToString();
		_wickets.text = SessionManager.PlayerInfo.total_wickets.ToString();
		_highScore.text = SessionManager.PlayerInfo.highest_score.ToString();
		_matches.text = SessionManager.PlayerInfo.matches_played.ToString();
		_winStreak.text = SessionManager.PlayerInfo.win_streak.ToString();
		_winStreakSlider.value = SessionManager.PlayerInfo.win_streak;
		_wins.text = SessionManager.PlayerInfo.wins.ToString();
		// Integer division truncates. For example, 7 wins in 9 matches shows 77%.
		_winPercentage.text = (SessionManager.PlayerInfo.matches_played > 0
			                       ? (SessionManager.PlayerInfo.wins * 100 /
			                          SessionManager.PlayerInfo.matches_played).ToString()
			                       : "0") + "%";
		// The average is runs per match, rounded to 2 places. For example, 250 runs in 3 matches
		// gives 83.33.
		_average.text = Math.Round((SessionManager.PlayerInfo.matches_played == 0? 
			                            0 : (decimal)SessionManager.PlayerInfo.total_runs/(decimal)SessionManager.PlayerInfo.matches_played), 2).ToString();
		if (String.IsNullOrEmpty(SessionManager.PlayerInfo.form))
		{
			_form.text = "- - - - -";
		}
		else
		{
			// Form is a comma list read for at most 5 entries, and missing entries become dashes.
			// "W,L,W" shows W L W - -, and entries other than W or L add nothing.
			string[] form = SessionManager.PlayerInfo.form.Split(',');
			string formText = string.Empty;
			for (int index = 0; index < 5; index++)
			{
				if (form.Length - 1 < index)
				{
					formText += "- ";
				}
				else if (form[index].Equals("W"))
				{
					formText += "<color=green>W </color>";
				}
				else if (form[index].Equals("L"))
				{
					formText += "<color=red>L </color>";
				}
			}

			_form.text = formText;
		}

		// The rate prompt appears after every sixth match (6, 12, 18 …) until the player chooses
		// to rate.
		if (SessionManager.PlayerInfo.matches_played > 1
		    && SessionManager.PlayerInfo.matches_played % 6 == 0
		    && PlayerPrefs.GetInt("hasRated", 0) == 0)
		{
			_rateUsPopUp.GetComponent<UIController>().Show();
		}
	}

	/// <summary>
	/// FBSignUp is called when the user chooses the connect Facebook option and initates a links the account with their Facebook account.
	/// Opens the FB login popup if the user cancels or opens the game for the first time.
	/// </summary>
	public void FBSignUp()
	{
		if (!FB.IsLoggedIn)
		{
			Analytics.CustomEvent("fbSignUp", new Dictionary<string, object>()
			                                  {
				                                  {"signUp", "initiated"}
			                                  });
			
			_loadingPanel.SetActive(true);
			_loadingPanel.transform.GetChild(1).gameObject.SetActive(true);
			if (!_networkManager)
			{
				_networkManager = GameObject.FindWithTag("NetworkManager");
			}

			_networkManager.GetComponent<FBManager>().FBLogin();
		}
	}

	public void SkippedFBLogin()
	{
		Analytics.CustomEvent("skippedFBLogin");
		SetRewardCountForAnimation(PlayerPrefs.GetInt("current_rewards_counter"));
	}
	
	/// <summary>
	/// Shows the inventory to select the boosters before the war, or starts the matchmaking directly
	/// when the player is not logged in with Facebook.
	/// </summary>
	/// <param name="gameInfo">The stadium selected by the user to start the war on.</param>
	public void ShowInventory(GameInfo gameInfo)
	{
		_selectedGameInfo = gameInfo;
		// Guests skip booster selection and go straight to matchmaking.
		if (!FB.IsLoggedIn)
		{
			PlaySFX(2);
			if (_selectedGameInfo.name.Equals("FourPlayerTournament"))
			{
				StartFourPlayerMatchUp();
			}
			else
			{
				StartMatchUp();
			}
		}
		else
		{
			PlaySFX(1);
			// Active boosters are cleared before the inventory loads, so no earlier pick carries
			// into this match.
			SessionManager.ActiveBooster1 = string.Empty;
			SessionManager.ActiveBooster2 = string.Empty;
			SessionManager.ActiveBooster3 = string.Empty;
			LoadBoosters(true);
			_maxSelection = _selectedGameInfo._maxSelection;
			_selectionOutOf.text = "/" + _maxSelection + " " + MonoSingleton<LocalizationService>.Instance.GetTextByKey("BOOSTER_SELECTED");
			_inventoryPanel.GetComponent<UIController>().Show();
		}
	}

	/// <summary>
	/// Calls the matchmaking class that handles the Matchmaking of the users.
	/// Initial check is that the user has enough zealcoins to start the war.
	/// </summary>
	public void StartMatchUp()
	{
		if (_selectedGameInfo.name.Equals("FourPlayerTournament"))
		{
			StartFourPlayerMatchUp();
		}
		else
		{
			SessionManager._isAIGame = false;
        
	       
			if (SessionManager.PlayerInfo != null)
			{
				// The entry fee is checked against server coins for logged-in players and against
				// saved coins for guests.
				if (_selectedGameInfo.EntryFees > SessionManager.PlayerInfo.zeal_coins)
				{
					this.PopUpMessage(
						MonoSingleton<LocalizationService>.Instance.GetTextByKey("NOT_ENOUGH_COINS"), false);
				}
				else
				{
					_stadiumPanel.GetComponent<UIController>().Hide();
					if (!_networkManager)
					{
						_networkManager = GameObject.FindWithTag("NetworkManager");
					}

					SessionManager._selectedGame = this._selectedGameInfo;
					_networkManager.GetComponent<MatchMaking>().StartMatchmaking();
				}
			}
			else
			{
				int zealCoins = PlayerPrefs.GetInt("zealCoins");
				if (_selectedGameInfo.EntryFees > zealCoins)
				{
					this.PopUpMessage(
						MonoSingleton<LocalizationService>.Instance.GetTextByKey("NOT_ENOUGH_COINS"), false);
				}
				else
				{
					_stadiumPanel.GetComponent<UIController>().Hide();
					if (!_networkManager)
					{
						_networkManager = GameObject.FindWithTag("NetworkManager");
					}

					SessionManager._selectedGame = this._selectedGameInfo;
					_networkManager.GetComponent<MatchMaking>().StartMatchmaking();
				}
			}
		}
	}

	/// <summary>
	/// Play the normal click sound
	/// </summary>
	public void PlayClickSound()
	{
		this.clickAudioSource.Play();
	}
	
	/// <summary>
	/// Used to trigger special audio data based on the events on the UI
	/// </summary>
	/// <param name="id">The id of the audio to be played</param>
	public void PlaySFX(int id)
	{
		_sfx[id].Play();
	}

	/// <summary>
	/// To prompt the connect to facebook panel if not a facebook user, for other buttons performs the necessary changes
	/// </summary>
	/// <param name="panel">Used to track to the panel this is to apply the necessary changes for the panels</param>
	public void LockedPopUp(GameObject panel)
	{
		if (!FB.IsLoggedIn)
		{
			_rewardBoxEffect.SetActive(false);
			_connectToFBPopUp.GetComponent<UIController>().Show();
		}
		else
		{
			if (panel.name.Equals("WarRoom"))
			{
				_rewardBoxEffect.SetActive(false);
				LoadBoosters(false);
				_warRoomPanel.GetComponent<UIController>().Show();
			}
			else if (panel.name.Equals("Shop"))
			{
				_rewardBoxEffect.SetActive(false);
				OpenShop();
			}
			else if (panel.name.Equals("Leaderboards"))
			{
				_rewardBoxEffect.SetActive(false);
				// Index 1 of the dropdown is the General daily leaderboard, which
				// ChangeLeaderboard maps the same way.
				_leaderboardDropdown.value = 1;
				_leaderboardDropdown.RefreshShownValue();
				PopulateLeaderboard("General", false);
			}
			else if (panel.name.Equals("PlayerInfo"))
			{
				_rewardBoxEffect.SetActive(false);
				_profilePanel.GetComponent<UIController>().Show();
				
				// The counter starts at 1 and increments on every profile visit, so an
				// interstitial shows on the 5th, 10th, 15th … visit.
				int statsInterstitial = PlayerPrefs.GetInt("statsInterstitial", 1);
				if(statsInterstitial % 5 == 0)
				{
					_adsApi.ShowInterstitial();
				}
				statsInterstitial++;
				PlayerPrefs.SetInt("statsInterstitial", statsInterstitial);
			}
			else if (panel.name.Equals("Kits"))
			{
				_rewardBoxEffect.SetActive(false);
				SetGifts();
				_kitsPanel.GetComponent<UIController>().Show();
			}
			else if (panel.name.Equals("Challenge"))
			{
				PopUpMessage(MonoSingleton<LocalizationService>.Instance.GetTextByKey("FEATURE_COMING_SOON"), true);
			}
		}
	}

	/// <summary>
	/// The edit pop up panel has two tabs, one is DP and the second one is Jersey.
	/// This method switches the panels based on the tabs.
	/// </summary>
	/// <param name="selection">The currently active tab to switch to the other panel tab.</param>
	public void EditPanelTabSwitch(GameObject selection)
	{
		if (selection.name.Equals("Jersey"))
		{
			_dpPanel.SetActive(false);
			_jerseyPanel.SetActive(true);
		}
		else
		{
			_dpPanel.SetActive(true);
			_jerseyPanel.SetActive(false);
		}
	}

	/// <summary>
	/// Switches the green highlight to the newly selected DP image.
	/// </summary>
	/// <param name="selectedImage">The newly selected DP image to be set as the new DP image.</param>
	public void SelectDP(Image selectedImage)
	{
		_currentSelectedDP.transform.parent.GetComponent<Image>().color = new Color(255, 255, 255, 0);
		_currentSelectedDP = selectedImage;
		_currentSelectedDP.transform.parent.GetComponent<Image>().color = new Color(255, 255, 255, 255);
	}

	/// <summary>
	/// Switches the green highlight to the newly selected Jersey image.
	/// </summary>
	/// <param name="selectedImage">The newly selected Jersey image to be set as the new Jersey image.</param>
	public void SelectJersey(Image selectedImage)
	{
		_currentSelectedJersey.transform.parent.GetComponent<Image>().color = new Color(255, 255, 255, 0);
		_currentSelectedJersey = selectedImage;
		_currentSelectedJersey.transform.parent.GetComponent<Image>().color = new Color(255, 255, 255, 255);
	}
	
	/// <summary>
	/// Saves the edit from the dp selection and jersey selection.
	/// Checks the change incase of no change the edit action is not performed.
	/// </summary>
	public void SaveEdit()
	{
		bool isAvatarChanged = false;
		bool isJerseyChanged = false;

		if (!_currentSelectedDP.sprite.name.Equals(SessionManager.PlayerInfo.avatar_id.ToString()))
		{
			isAvatarChanged = true;
			SessionManager.PlayerInfo.avatar_id = Convert.ToInt32(_currentSelectedDP.sprite.name);
			SessionManager.PlayerInfo.currentDP = _currentSelectedDP.sprite;
			UpdateDisplayPic();
		}

		if (!_currentSelectedJersey.sprite.name.Equals(SessionManager.PlayerInfo.jersey_id.ToString()))
		{
			isJerseyChanged = true;
			SessionManager.PlayerInfo.jersey_id = Convert.ToInt32(_currentSelectedJersey.sprite.name);
		}

		if (isAvatarChanged || isJerseyChanged)
		{
			_networkManager.GetComponent<SocketManager>().UpdateAvatarAndJerseySelection(
				_currentSelectedDP.sprite.name, _currentSelectedJersey.sprite.name);
		}
	}

	public void OpenShop()
	{
		GetComponent<ShopManager>().PopulateShopItems();
		_shopPanel.GetComponent<UIController>().Show();
	}
	
	public void ChangeLeaderboard()
	{
		// The dropdown order is fixed: 0 is the hall of fame, 1 General, 2 Chepauk, 3 the
		// four-player tournament.
		if (_leaderboardDropdown.value == 0)
		{
			PopulateLeaderboard(null, true);
		}
		else if(_leaderboardDropdown.value == 1)
		{
			PopulateLeaderboard("General", false);
		}
		else if (_leaderboardDropdown.value == 2)
		{
			PopulateLeaderboard("Chepauk", false);
		}
		else if (_leaderboardDropdown.value == 3)
		{
			PopulateLeaderboard("FourPlayerTournament", false);
		}
	}

	void PopulateLeaderboard(string stadiumName, bool isHallOfFame)
	{
		if (isHallOfFame)
		{
			_dailyLeaderboardContent.parent.parent.parent.gameObject.SetActive(false);
			_dailyLeaderboardName.transform.parent.gameObject.SetActive(false);
			_leaderboardContent.parent.parent.parent.gameObject.SetActive(true);
			_myRankDetails.transform.parent.gameObject.SetActive(true);
			// The hall of fame is built once per scene and reused afterwards. The daily list is
			// rebuilt on every switch.
			if (!_isLeaderboardPopulated)
			{
				foreach (PlayerInfo player in SessionManager.GetLeaderboard().Values)
				{
					GameObject leaderboardPlayer = Instantiate(_leaderboardPlayer);
					leaderboardPlayer.transform.SetParent(_leaderboardContent); 
					leaderboardPlayer.transform.localScale = Vector3.one;
					leaderboardPlayer.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(leaderboardPlayer.GetComponent<RectTransform>().anchoredPosition3D.x,
					                                                                                 leaderboardPlayer.GetComponent<RectTransform>().anchoredPosition3D.y, 0);
					leaderboardPlayer.transform.Find("ScoreHolder").Find("Score").GetComponent<Text>().text = player.total_war_points.ToString();
					leaderboardPlayer.transform.Find("RankHolder").Find("Rank").GetComponent<Text>().text = player.rank.ToString();
					leaderboardPlayer.transform.Find("Name").GetComponent<Text>().text = player.name;
					if (player.avatar_id != 0)
					{
						leaderboardPlayer.transform.Find("ProfilePic").GetComponent<Image>().sprite = _displayPics.Where(x => x.name.Equals(player.avatar_id.ToString())).First();
					}

					leaderboardPlayer.name = player.id;
					
					leaderboardPlayer.transform.Find("View").GetComponent<Button>().onClick.AddListener((() =>
					{
						ViewDetails(null, leaderboardPlayer.name);
					}));

					if (player.rank == 1)
					{
						leaderboardPlayer.transform.Find("RankHolder").GetComponent<Image>().sprite = _goldSprite;
					}
					else if (player.rank == 2)
					{
						leaderboardPlayer.transform.Find("RankHolder").GetComponent<Image>().sprite = _silverSprite;
					}
					else if (player.rank == 3)
					{
						leaderboardPlayer.transform.Find("RankHolder").GetComponent<Image>().sprite = _bronzeSprite;
					}

					// The player's own row is copied into the pinned rank panel and highlighted.
					// Its View button is replaced so it opens the local player data without a
					// fetch.
					if (!string.IsNullOrEmpty(player.id) 
					    && player.id.Equals(SessionManager.PlayerInfo.id))
					{
						_myRankDetails.name = player.id;
						_myRankDetails.transform.Find("View").GetComponent<Button>().onClick.AddListener((() =>
						{
							ViewDetails(SessionManager.PlayerInfo, leaderboardPlayer.name);
						}));
						_myRankDetails.transform.Find("ScoreHolder").Find("Score").GetComponent<Text>().text = player.total_war_points.ToString();
						_myRankDetails.transform.Find("RankHolder").Find("Rank").GetComponent<Text>().text = player.rank.ToString();
						_myRankDetails.transform.Find("Name").GetComponent<Text>().text = player.name;
						if (player.avatar_id != 0)
						{
							_myRankDetails.transform.Find("ProfilePic").GetComponent<Image>().sprite = _displayPics.Where(x => x.name.Equals(player.avatar_id.ToString())).First();
							leaderboardPlayer.transform.Find("ProfilePic").GetComponent<Image>().sprite = _myRankDetails.transform.Find("ProfilePic").GetComponent<Image>().sprite;
						}
						else
						{
							_myRankDetails.transform.Find("ProfilePic").GetComponent<Image>().sprite = SessionManager.PlayerInfo.currentDP;
							leaderboardPlayer.transform.Find("ProfilePic").GetComponent<Image>().sprite = SessionManager.PlayerInfo.currentDP;
						}

						leaderboardPlayer.transform.Find("ScoreHolder").Find("Score").GetComponent<Text>().color = new Color32(255, 172, 23, 255);
						leaderboardPlayer.transform.Find("RankHolder").Find("Rank").GetComponent<Text>().color = new Color32(255, 172, 23, 255);
						leaderboardPlayer.transform.Find("Name").GetComponent<Text>().color = new Color32(255, 172, 23, 255);
						
						leaderboardPlayer.transform.Find("View").GetComponent<Button>().onClick.RemoveAllListeners();
						leaderboardPlayer.transform.Find("View").GetComponent<Button>().onClick.AddListener((() =>
						{
							ViewDetails(SessionManager.PlayerInfo, leaderboardPlayer.name);
						}));
					}
				}

				_isLeaderboardPopulated = true;
			}
		}
		else
		{
			Stadium staduim = SessionManager.GetStadiumInfo(stadiumName);
			_networkManager.GetComponent<SocketManager>()
			               .FetchDailyLeaderboard(staduim.id, (PlayerInfo[] dailyLeaderboardPlayerList) =>
			                                                  {
			                                                  	_dailyLeaderboardName.text = !MonoSingleton<LocalizationService>.Instance
			                                                  	                                .GetTextByKey("WAR_" +
			                                                  		                                staduim.name.Replace(
			                                                  			                                " ", "_")
			                                                  		                                .ToUpper()).Contains(
			                                                  			                "[ERROR KEY")
			                                                  		                ? MonoSingleton<LocalizationService>
			                                                  		                  .Instance
			                                                  		                  .GetTextByKey("WAR_" +
			                                                  		                                staduim.name.Replace(
			                                                  			                                " ", "_")
			                                                  		                                .ToUpper())
			                                                  		                : staduim.alias;
			                                                  	// Old daily rows are destroyed before the new ones
			                                                  	// are added, so switching stadiums never stacks
			                                                  	// lists.
			                                                  	foreach (Transform leaderboardPlayer in
				                                                  	_dailyLeaderboardContent)
				                                                  	{
					                                                  Destroy(leaderboardPlayer.gameObject);
				                                                  	}

			                                                  	// A null list from the server means nobody has
			                                                  	// played that stadium in the period, so the empty
			                                                  	// notice shows.
			                                                  	if (dailyLeaderboardPlayerList == null)
			                                                  	{
				                                                  _noMatchPlayedToday.SetActive(true);
			                                                  	}
			                                                  	else
			                                                  	{
				                                                  _noMatchPlayedToday.SetActive(false);
				                                                  foreach (PlayerInfo player in
					                                                  	dailyLeaderboardPlayerList)
					                                                  	{
						                                                  GameObject leaderboardPlayer =
							                                                  Instantiate(_dailyLeaderboardPlayer);
						                                                  leaderboardPlayer.transform.SetParent(
							                                                  _dailyLeaderboardContent);
						                                                  leaderboardPlayer.transform.localScale =
							                                                  Vector3.one;
						                                                  leaderboardPlayer.GetComponent<RectTransform>()
						                                                                   .anchoredPosition3D =
							                                                  new Vector3(
								                                                  leaderboardPlayer.GetComponent<
											                                                  RectTransform>()
											                                                  .anchoredPosition3D.x,
								                                                  leaderboardPlayer.GetComponent<
											                                                  RectTransform>()
											                                                  .anchoredPosition3D.y, 0);
						                                                  leaderboardPlayer.transform.Find("ScoreHolder")
						                                                                   .Find("Score").GetComponent<
							                                                  Text>().text =
							                                                  player.total_runs.ToString();
						                                                  leaderboardPlayer.transform.Find("RankHolder")
						                                                                   .Find("Rank").GetComponent<
							                                                  Text>().text =
							                                                  player.rank.ToString();
						                                                  leaderboardPlayer.transform.Find("Name")
						                                                                   .GetComponent<Text>().text =
							                                                  player.name;
						                                                  if (player.avatar_id != 0)
						                                                  {
							                                                  leaderboardPlayer.transform
							                                                                   .Find("ProfilePic")
							                                                                   .GetComponent<Image>()
							                                                                   .sprite = _displayPics
							                                                                            .Where(x =>
								                                                                             x.name
								                                                                              .Equals(
									                                                                              player
										                                                                              .avatar_id
										                                                                              .ToString()))
							                                                                            .First();
						                                                  }

						                                                  leaderboardPlayer.name = player.id;

						                                                  leaderboardPlayer.transform.Find("View")
						                                                                   .GetComponent<Button>().onClick
						                                                                   .AddListener((() =>
						                                                                                 {
							                                                                                 ViewDetails(
								                                                                                 null,
								                                                                                 leaderboardPlayer
									                                                                                 .name);
						                                                                                 }));

						                                                  if (player.rank == 1)
						                                                  {
							                                                  leaderboardPlayer.transform.Find(
									                                                   "RankHolder")
							                                                                   .GetComponent<Image>()
							                                                                   .sprite = _goldSprite;
						                                                  }
						                                                  else if (player.rank == 2)
						                                                  {
							                                                  leaderboardPlayer.transform.Find(
									                                                   "RankHolder")
							                                                                   .GetComponent<Image>()
							                                                                   .sprite = _silverSprite;
						                                                  }
						                                                  else if (player.rank == 3)
						                                                  {
							                                                  leaderboardPlayer.transform.Find(
									                                                   "RankHolder")
							                                                                   .GetComponent<Image>()
							                                                                   .sprite = _bronzeSprite;
						                                                  }

						                                                  if (!string.IsNullOrEmpty(player.id) &&
						                                                      player.id.Equals(SessionManager.PlayerInfo
							                                                      .id))
						                                                  {
							                                                  leaderboardPlayer.transform
							                                                                   .Find("ScoreHolder")
							                                                                   .Find("Score")
							                                                                   .GetComponent<Text>()
							                                                                   .color = new
								                                                  Color32(255, 172, 23, 255);
							                                                  leaderboardPlayer.transform
							                                                                   .Find("RankHolder")
							                                                                   .Find("Rank")
							                                                                   .GetComponent<Text>()
							                                                                   .color = new
								                                                  Color32(255, 172, 23, 255);
							                                                  leaderboardPlayer.transform
							                                                                   .Find("Name")
							                                                                   .GetComponent<Text>()
							                                                                   .color = new
								                                                  Color32(255, 172, 23, 255);
						                                                  }
					                                                  }
				                                                  }
			                                                  });

			_leaderboardContent.parent.parent.parent.gameObject.SetActive(false);
			_myRankDetails.transform.parent.gameObject.SetActive(false);
			_dailyLeaderboardContent.parent.parent.parent.gameObject.SetActive(true);
			_dailyLeaderboardName.transform.parent.gameObject.SetActive(true);
		}

		// The main menu is hidden only when the leaderboard opens, not on every dropdown change
		// inside it.
		if (!_leaderboardPanel.activeSelf)
		{
			_mainMenuPanel.GetComponent<UIController>().Hide();
			_leaderboardPanel.GetComponent<UIController>().Show();
		}
	}

	public void ViewDetails(PlayerInfo otherPlayerInfo, string id)
	{
		// Without player data in hand, it is fetched by id behind the loading panel, and a failure
		// shows a pop-up.
		if (otherPlayerInfo == null)
		{
			_loadingPanel.SetActive(true);
			_loadingPanel.transform.GetChild(1).gameObject.SetActive(true);
			_networkManager.GetComponent<SocketManager>()
			               .FetchOtherPlayerInfo(id, (PlayerInfo playerInfo) =>
			                                         {
			                                         	_loadingPanel.SetActive(false);
			                                         	_loadingPanel.transform.GetChild(1).gameObject.SetActive(false);
			                                         	
				                                         if (playerInfo != null)
				                                         {
					                                         ShowOtherPlayerInfo(playerInfo);
				                                         }
				                                         else
				                                         {
					                                         PopUpMessage(
						                                         "Unable to retrieve player information at the moment. Please try again later.", false);
				                                         }
			                                         });
		}
		else
		{
			ShowOtherPlayerInfo(otherPlayerInfo);
		}
	}

	void ShowOtherPlayerInfo(PlayerInfo playerInfo)
	{
		_playersInfoName.text = playerInfo.name;
		string loyaltyStarType = Utility.GetPlayerStarType(playerInfo.star_level);
		_playersInfoLoyaltyLevel.text = MonoSingleton<LocalizationService>.Instance.GetTextByKey("PROFILE_" + loyaltyStarType.ToUpper());
		Sprite starSprite = _starSprites.Where(x => x.name.Equals(loyaltyStarType)).First();
		int starCount = Utility.GetPlayerStarCount(playerInfo.star_level);
		// Always sets all 5 slots, resetting unused ones to the default star so a previous
		// player's stars do not remain.
		for (int i = 0; i < 5; i++)
		{
			if (i < starCount)
			{
				_playersInfoLoyaltySlots[i].sprite = starSprite;
			}
			else
			{
				_playersInfoLoyaltySlots[i].sprite = _defaultLoyaltyStar;
			}
		}
		_playersInfoWarPoints.text = playerInfo.total_war_points.ToString();
		_playersInfoLevel.text = playerInfo.level.ToString();
		_playersInfoCareerEarnings.text = playerInfo.career_earnings <= 0 ? "0" : Utility.CurrencyStringConvertor(playerInfo.career_earnings);
		_playersInfoFours.text = playerInfo.total_fours.ToString();
		_playersInfoSixes.text = playerInfo.total_sixes.ToString();
		_playersInfoWickets.text = playerInfo.total_wickets.ToString();
		_playersInfoHighScore.text = playerInfo.highest_score.ToString();
		_playersInfoMatches.text = playerInfo.matches_played.ToString();
		_playersInfoWinStreak.text = playerInfo.win_streak.ToString();
		_playersInfoWins.text = playerInfo.wins.ToString();
		_playersInfoWinPercentage.text = (playerInfo.matches_played > 0
			                       ? (playerInfo.wins * 100 /
			                          playerInfo.matches_played).ToString()
			                       : "0") + "%";
		_playersInfoAverage.text = Math.Round((playerInfo.matches_played == 0? 
			                            0 : (decimal)playerInfo.total_runs/(decimal)playerInfo.matches_played), 2).ToString();
		if (String.IsNullOrEmpty(playerInfo.form))
		{
			_playersInfoForm.text = "- - - - -";
		}
		else
		{
			string[] form = playerInfo.form.Split(',');
			string formText = string.Empty;
			for (int index = 0; index < 5; index++)
			{
				if (form.Length - 1 < index)
				{
					formText += "- ";
				}
				else if (form[index].Equals("W"))
				{
					formText += "<color=green>W </color>";
				}
				else if (form[index].Equals("L"))
				{
					formText += "<color=red>L </color>";
				}
			}

			_playersInfoForm.text = formText;
		}
		
		_playersInfoPanel.GetComponent<UIController>().Show();
	}
	
	public void ShowAchievements()
	{
		PopUpMessage(MonoSingleton<LocalizationService>.Instance.GetTextByKey("FEATURE_COMING_SOON"), true);
	}

	/// <summary>
	/// Loads the boosters information when the user views the booster info and also for warroom pop up panel.
	/// Changes the outlining color to green and highlights the selected booster, also generates the inventory view
	/// based on the option from the inventory scene.
	/// </summary>
	/// <param name="isInventoryScreen">True if inventory scene to generate the listeners for the highlighting, false otherwise.</param>
	void LoadBoosters(bool isInventoryScreen)
	{
		Sprite[] boosterSprites = GetComponent<ShopManager>()._boosterSprites;
		foreach (int boosterId in SessionManager.PlayerInfo.boosters.Keys)
		{
			GameObject boosterObject;
			Booster booster;
			if(isInventoryScreen == false)
			{
				boosterObject = Instantiate(_boosterPrefab);
				boosterObject.transform.SetParent(_boostersContent);
				boosterObject.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(boosterObject.GetComponent<RectTransform>().anchoredPosition3D.x,
					boosterObject.GetComponent<RectTransform>().anchoredPosition3D.y,
					0);
				
				boosterObject.GetComponent<RectTransform>().localRotation = Quaternion.Euler(Vector3.zero);
				booster = boosterObject.GetComponent<Booster>();
				// Assumes every owned booster id also has an entry in boosterLevels, otherwise the
				// dictionary lookup throws.
				int boosterLevel = SessionManager.PlayerInfo.boosterLevels[boosterId];
				BoosterUpgrades[] boosterUpgradeDetails = null;
				if (SessionManager.GetBoosterUpgrades().ContainsKey(boosterId))
				{
					boosterUpgradeDetails = SessionManager.GetBoosterUpgrades()[boosterId].Where(x => x.level == boosterLevel + 1).ToArray();		
				}

				if (boosterUpgradeDetails != null && boosterUpgradeDetails.Length > 0)
				{
					booster.boosterLevelMaxCount.text = "/" + boosterUpgradeDetails[0].required_upgrade_quantity;
					if (SessionManager.PlayerInfo.boosters[boosterId] >=
					    boosterUpgradeDetails[0].required_upgrade_quantity)
					{
						booster.upgradeIcon.enabled = true;
					}
					else
					{
						booster.upgradeIcon.enabled = false;
					}
				}
				else
				{
					booster.boosterLevelMaxCount.text = string.Empty;
					booster.upgradeIcon.enabled = false;
				}

				booster.boosterLevel.text = boosterLevel.ToString();
			}
			else
			{
				// This runs once per owned booster, but it only clears selection state, so
				// repeating it leaves the same result: nothing selected and a count of zero.
				ResetMatchBoosters();
				//Grant Inventory Boosters
				boosterObject = Instantiate(_inventoryBoosterPrefab);
				boosterObject.transform.SetParent(_inventoryContent);
				boosterObject.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(boosterObject.GetComponent<RectTransform>().anchoredPosition3D.x,
				                                                      boosterObject.GetComponent<RectTransform>().anchoredPosition3D.y,
				                                                      0);
				boosterObject.GetComponent<RectTransform>().localRotation = Quaternion.Euler(Vector3.zero);
				booster = boosterObject.GetComponent<Booster>();
				// Boosters with zero remaining uses are shown but cannot be clicked, so they can
				// never be chosen for a match.
				if (SessionManager.PlayerInfo.boosters[boosterId] == 0)
				{
					boosterObject.transform.GetChild(0).GetComponent<Button>().interactable = false;
				}
				else
				{
					boosterObject.transform.GetChild(0).GetComponent<Button>().onClick.AddListener((() =>
					                                                                                      {
						                                                                                      SelectBooster(booster);
					                                                                                      }));
				}
			}
			
			//Grant Common Fields
			boosterObject.GetComponent<RectTransform>().localScale = Vector3.one;
			booster.boosterUsability.text = SessionManager.PlayerInfo.boosters[boosterId].ToString();
			// Sprites and products are matched by booster id, and First() throws if either is
			// missing.
			booster.boosterSprite.sprite = boosterSprites.Where(x => x.name.Equals(boosterId.ToString())).First();
			booster.boosterName.text = SessionManager.GetProducts().Values.Where(x => x.id == boosterId).First().name;
			boosterObject.name = boosterId.ToString();
		}
	}

	/// <summary>
	/// Makes changes to the portrait of the selection when user clicks on a booster to Add/Remove from the active pack list.
	/// Maximum booster selected scene is shown if the user performs more than allowed addition.
	/// </summary>
	/// <param name="selectedBooster">The selected booster from the inventory panel.</param>
	public void SelectBooster(Booster selectedBooster)
	{
		Booster[] boosterObject = _inventoryContent.GetComponentsInChildren<Booster>();
		for (int index = 0; index < boosterObject.Length; index++)
		{
			if (boosterObject[index].name.Equals(selectedBooster.name))
			{
				if (boosterObject[index].isSelected)
				{
					boosterObject[index].isSelected = false;
					// Deselecting shifts the later picks down so the active slots stay filled from
					// slot 1 with no gaps. For example, with A, B and C chosen, removing A leaves
					// B, C and an empty slot.
					if (boosterObject[index].name.Equals(SessionManager.ActiveBooster1))
					{
						SessionManager.ActiveBooster1 = SessionManager.ActiveBooster2;
						SessionManager.ActiveBooster2 = SessionManager.ActiveBooster3;
					}
					else if (boosterObject[index].name.Equals(SessionManager.ActiveBooster2))
					{
						SessionManager.ActiveBooster2 = SessionManager.ActiveBooster3;
					}

					SessionManager.ActiveBooster3 = string.Empty;
					selectedBoosters--;
				}
				else
				{
					// The fill order follows the count. The first pick goes to slot 1, the second
					// to slot 2 and the third to slot 3. A _maxSelection above 3 would count picks
					// beyond slot 3 but store them nowhere.
					if (selectedBoosters < _maxSelection)
					{
						boosterObject[index].isSelected = true;
						selectedBoosters++;
						if (selectedBoosters == 1)
						{
							SessionManager.ActiveBooster1 = boosterObject[index].name;
						}
						else if (selectedBoosters == 2)
						{
							SessionManager.ActiveBooster2 = boosterObject[index].name;
						}
						else if (selectedBoosters == 3)
						{
							SessionManager.ActiveBooster3 = boosterObject[index].name;
						}
					}
					else
					{
						MenuManager.Instance.PopUpMessage(
							MonoSingleton<LocalizationService>.Instance.GetTextByKey("BOOSTERS_MAX_SELECTED"), false);
					}
				}
			}
		}

		_selection.text = selectedBoosters.ToString();
	}

	/// <summary>
	///  Booster upgrade pop up panel display with the necessary upgrade information.
	/// Setting the booster image to a new image container in UI and setting all the necessary fields with the necessary booster data.
	/// </summary>
	/// <param name="boosterId">The booster id for which the upgrade panel is to be shown.</param>
	/// <param name="boosterImage">The booster image that displays on top fo the panel</param>
	public void UpgradeBoosterPopUp(int boosterId, GameObject boosterImage)
	{
		_boosterUpgradeInfo.boosterId = boosterId;
		_boosterUpgradeInfo.description.text = SessionManager.GetProducts().Values.Where(x => x.id.Equals(boosterId))
		                                                     .First().description;
		_boosterUpgradeInfo.boosterName.text = SessionManager.GetProducts().Values.Where(x => x.id == boosterId)
		                                                     .First().name;
		// The booster image is moved under the pop-up and anchored to its left middle. Its Button
		// is removed so it cannot be clicked there. CloseUpgradePopUp destroys it as child 0.
		boosterImage.transform.SetParent(_boosterUpgradeInfo.boosterImageTransform);
		boosterImage.transform.localScale = Vector3.one;
		boosterImage.GetComponent<RectTransform>().anchorMin =
			new Vector2(0, 0.5f);
		boosterImage.GetComponent<RectTransform>().anchorMax =
			new Vector2(0, 0.5f);
		boosterImage.GetComponent<RectTransform>().pivot =
			new Vector2(0, 0.5f);
		boosterImage.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
		DestroyImmediate(boosterImage.GetComponent<Button>());
		
		// Booster 4 uses the power play widgets, boosters 1 to 3 use the bat widgets, and any
		// other id only shows the no-upgrades notice.
		if (boosterId.ToString().Equals("4"))
		{
			int boosterLevel = SessionManager.PlayerInfo.boosterLevels[boosterId];
			_boosterUpgradeInfo.powerPlay.value = boosterLevel;
			_boosterUpgradeInfo.powerPlayValue.text = boosterLevel.ToString();
			// The next upgrade is the entry whose level is one above the current level. An empty
			// result means no further level, so the cost and upgrade button are hidden.
			BoosterUpgrades[] boosterUpgradeDetails = SessionManager.GetBoosterUpgrades()[boosterId]
			                                                        .Where(x => x.level == boosterLevel + 1).ToArray();
			if (boosterUpgradeDetails != null && boosterUpgradeDetails.Length > 0)
			{
				_boosterUpgradeInfo.powerPlayUpgradeCoin.text = boosterUpgradeDetails[0].upgrade_cost.ToString();

				// The upgrade is allowed only when the owned quantity of this booster reaches the
				// quantity required for the next level.
				if (SessionManager.PlayerInfo.boosters[boosterId] >=
				    boosterUpgradeDetails[0].required_upgrade_quantity)
				{
					_boosterUpgradeInfo.powerPlayUpgradeButton.interactable = true;
				}
				else
				{
					_boosterUpgradeInfo.powerPlayUpgradeButton.interactable = false;
				}

				_boosterUpgradeInfo.upgradeCost = boosterUpgradeDetails[0].upgrade_cost;
				_boosterUpgradeInfo.powerplayUpgradeCoinImage.SetActive(true);
				_boosterUpgradeInfo.powerplayUpgradeTo.SetActive(true);
				_boosterUpgradeInfo.powerPlayUpgradeCoin.gameObject.SetActive(true);
				_boosterUpgradeInfo.powerPlayUpgradeButton.gameObject.SetActive(true);
				_boosterUpgradeInfo.powerPlayInfo.SetActive(true);
			}
			else
			{
				_boosterUpgradeInfo.powerplayUpgradeCoinImage.SetActive(false);
				_boosterUpgradeInfo.powerplayUpgradeTo.SetActive(false);
				_boosterUpgradeInfo.powerPlayUpgradeCoin.gameObject.SetActive(false);
				_boosterUpgradeInfo.powerPlayUpgradeButton.gameObject.SetActive(false);
				_boosterUpgradeInfo.powerPlayInfo.SetActive(true);
			}
		}
		else if (boosterId.ToString().Equals("1") ||
		         boosterId.ToString().Equals("2") ||
		         boosterId.ToString().Equals("3"))
		{
			int boosterLevel = SessionManager.PlayerInfo.boosterLevels[boosterId];
			_boosterUpgradeInfo.power.maxValue = 100;
			_boosterUpgradeInfo.drives.maxValue = 100;
			_boosterUpgradeInfo.pullsHooks.maxValue = 100;
			_boosterUpgradeInfo.specialShots.maxValue = 100;
			// With boosterLevelCapMultiplier near 0.7, the bar value is ceil((base + level * 0.01)
			// * 100 / 0.7). For booster 1 at level 0 this is ceil(40 / 0.7) = ceil(57.14) = 58. At
			// level 10 it is ceil(50 / 0.7) = 72.
			float boosterLevelCapMultiplier = 0.70000005f;
			if (boosterId.ToString().Equals("1"))
			{
				// Each of boosters 1, 2 and 3 has its own base (0.4, 0.5 and 0.6), and each level
				// adds one point before the scaling. Booster 3 at level 10 gives ceil(70 / 0.7),
				// which is about 100, the slider maximum.
				_boosterUpgradeInfo.power.value = Mathf.Ceil((0.4f + boosterLevel * 0.01f) * 100 / boosterLevelCapMultiplier);
			}
			else if (boosterId.ToString().Equals("2"))
			{
				_boosterUpgradeInfo.power.value = Mathf.Ceil((0.5f + boosterLevel * 0.01f) * 100 / boosterLevelCapMultiplier);
			}
			else
			{
				_boosterUpgradeInfo.power.value = Mathf.Ceil((0.6f + boosterLevel * 0.01f) * 100 / boosterLevelCapMultiplier);
			}

			// Drives, pulls/hooks and special shots all copy the power value, so the four bars
			// always show the same number.
			_boosterUpgradeInfo.drives.value = _boosterUpgradeInfo.power.value;
			_boosterUpgradeInfo.pullsHooks.value = _boosterUpgradeInfo.power.value;
			_boosterUpgradeInfo.specialShots.value = _boosterUpgradeInfo.power.value;
			_boosterUpgradeInfo.powerValue.text = _boosterUpgradeInfo.power.value.ToString();
			_boosterUpgradeInfo.drivesValue.text = _boosterUpgradeInfo.power.value.ToString();
			_boosterUpgradeInfo.pullsHooksValue.text = _boosterUpgradeInfo.power.value.ToString();
			_boosterUpgradeInfo.specialShotsValue.text = _boosterUpgradeInfo.power.value.ToString();
			_boosterUpgradeInfo.balance.maxValue = 100;
			// Balance is fixed at 75 out of 100 whatever the booster or its level.
			_boosterUpgradeInfo.balance.value = 75;
			_boosterUpgradeInfo.balanceValue.text = "75";

			
			BoosterUpgrades[] boosterUpgradeDetails = SessionManager.GetBoosterUpgrades()[boosterId]
			                                                        .Where(x => x.level == boosterLevel + 1).ToArray();
			if (boosterUpgradeDetails != null && boosterUpgradeDetails.Length > 0)
			{
				_boosterUpgradeInfo.batUpgradeCoin.text = boosterUpgradeDetails[0].upgrade_cost.ToString();

				if (SessionManager.PlayerInfo.boosters[boosterId] >=
				    boosterUpgradeDetails[0].required_upgrade_quantity)
				{
					_boosterUpgradeInfo.batUpgradeButton.interactable = true;
				}
				else
				{
					_boosterUpgradeInfo.batUpgradeButton.interactable = false;
				}

				_boosterUpgradeInfo.upgradeCost = boosterUpgradeDetails[0].upgrade_cost;
				_boosterUpgradeInfo.batUpgradeCoinImage.SetActive(true);
				_boosterUpgradeInfo.batUpgradeTo.SetActive(true);
				_boosterUpgradeInfo.batUpgradeCoin.gameObject.SetActive(true);
				_boosterUpgradeInfo.batUpgradeButton.gameObject.SetActive(true);
				_boosterUpgradeInfo.batInfo.SetActive(true);
			}
			else
			{
				_boosterUpgradeInfo.batUpgradeCoinImage.SetActive(false);
				_boosterUpgradeInfo.batUpgradeTo.SetActive(false);
				_boosterUpgradeInfo.batUpgradeCoin.gameObject.SetActive(false);
				_boosterUpgradeInfo.batUpgradeButton.gameObject.SetActive(false);
				_boosterUpgradeInfo.batInfo.SetActive(true);
			}
		}
		else
		{
			_boosterUpgradeInfo.noUpgrades.SetActive(true);
		}

		_upgradePopUp.GetComponent<UIController>().Show();
	}

	/// <summary>
	/// Hide the upgrade pop up and clenaup all the resources used to prevent duplicates and memory problems
	/// </summary>
	public void CloseUpgradePopUp()
	{
        _boosterUpgradeInfo.powerPlayInfo.SetActive(false);
        _boosterUpgradeInfo.batInfo.SetActive(false);
        _boosterUpgradeInfo.noUpgrades.SetActive(false);
        // The pop-up holds exactly one moved booster image, the one placed by UpgradeBoosterPopUp,
        // so child 0 is that image.
        DestroyImmediate(_boosterUpgradeInfo.boosterImageTransform.GetChild(0).gameObject);
		_upgradePopUp.GetComponent<UIController>().Hide();
	}

	/// <summary>
	/// This method sends the request to the UpgradeBoosters() method(SocketManager class) to change data both offline and online
	/// </summary>
	public void UpgradeBooster()
	{
		// Cost is checked locally against the session coins before any request is sent. The server
		// result arrives through the callback set below.
		if (_boosterUpgradeInfo.upgradeCost > SessionManager.PlayerInfo.zeal_coins)
		{
			PopUpMessage(MonoSingleton<LocalizationService>.Instance.GetTextByKey("BOOSTER_UPGRADE_NO_ZEALCOINS"), false);
		}
		else
		{
			_loadingPanel.SetActive(true);
			_loadingPanel.transform.GetChild(1).gameObject.SetActive(true);
			// The callback is assigned before the request is sent, so the response always finds
			// the handler for this upgrade.
			_networkManager.GetComponent<SocketManager>()._boosterUpgradeCallback = delegate(bool status)
			                                                                        {
				                                                                        if (status)
				                                                                        {
					                                                                        // On success the war room list is destroyed and
					                                                                        // rebuilt, so counts, levels and upgrade icons
					                                                                        // reflect the new level.
					                                                                        DestroyBoosters(false);
					                                                                        this.LoadBoosters(false);
					                                                                        _loadingPanel.SetActive(false);
					                                                                        
					                                                                        _loadingPanel.transform.GetChild(1).gameObject.SetActive(false);
					                                                                        CloseUpgradePopUp();
					                                                                        PopUpMessage(
						                                                                        MonoSingleton<LocalizationService>.Instance
						                                                                                                 .GetTextByKey(
							                                                                                                 "BOOSTER_UPGRADE_SUCCESS"),
						                                                                        true);
				                                                                        }
				                                                                        else
				                                                                        {
					                                                                        _loadingPanel.SetActive(false);
					                                                                        CloseUpgradePopUp();
					                                                                        _loadingPanel.transform.GetChild(1).gameObject.SetActive(false);
					                                                                        PopUpMessage(
						                                                                        MonoSingleton<LocalizationService>.Instance
						                                                                                                 .GetTextByKey(
							                                                                                                 "BOOSTER_UPGRADE_FAIL"),
						                                                                        false);
				                                                                        }
			                                                                        };
			this._networkManager
			    .GetComponent<SocketManager>()
			    .UpgradeBoosters(_boosterUpgradeInfo.boosterId);
		}
	}

	/// <summary>
	/// As per FB SDK, this method opens the Invite dialog only and used temporarily until a custom invite dialog is made.
	/// </summary>
	public void InviteFBFriends()
	{
		_networkManager.GetComponent<FBManager>().InviteFriends();
	}

	/// <summary>
	/// Generates the war mates list from the dictionary with their respective values
	/// </summary>
	public void PopulateWarriorsInfo()
	{
		if (!_isWarriorsLoaded)
		{
			Dictionary<string, PlayerInfo> friends = SessionManager.GetFriends();
			if (friends != null)
			{
				_noMates.SetActive(false);
				List<PlayerInfo> sortedFriends = friends.Values.ToList().OrderByDescending(x => x.total_war_points).ToList();
				foreach (PlayerInfo friend in sortedFriends)
				{
					GameObject friendObject = Instantiate(_friend);
					friendObject.transform.parent = _friendList;
					friendObject.transform.localScale = Vector3.one;
					friendObject.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(friendObject.GetComponent<RectTransform>().anchoredPosition3D.x,
					                                                                     friendObject.GetComponent<RectTransform>().anchoredPosition3D.y, 0);
					friendObject.name = friend.id;
					friendObject.transform.Find("ScoreHolder").Find("Score").GetComponent<Text>().text = friend.total_war_points.ToString();
					friendObject.transform.Find("Name").GetComponent<Text>().text = friend.name;
					friendObject.transform.Find("Challenge").GetComponent<Button>().onClick.AddListener((() =>
					{
						LaunchChallengeMatch(friendObject.name);
					}));
					friendObject.transform.Find("View").GetComponent<Button>().onClick.AddListener((() =>
					{
						ViewDetails(friend, friend.id);
					}));
				}
			}
			else
			{
				_noMates.SetActive(true);
			}

			_isWarriorsLoaded = true;
		}
	}

	/// <summary>
	/// Destorys the warriors list
	/// </summary>
	public void DestroyMates()
	{
		int childrenCount = _friendList.childCount;
		if (childrenCount > 0)
		{
			// Children are destroyed from the end so the remaining indices stay valid.
			for (int i = childrenCount - 1; i >= 0; i--)
			{
				DestroyImmediate(_friendList.GetChild(i).gameObject);
			}
		}
	}

	/// <summary>
	/// Destroys the booster list
	/// </summary>
	/// <param name="isInventoryScreen">To decide whether to destroy the main menu or inventory page boosters</param>
	public void DestroyBoosters(bool isInventoryScreen)
	{
		int childrenCount;
		Transform boostersContent;
		if (isInventoryScreen)
		{
			childrenCount = _inventoryContent.childCount;
			boostersContent = _inventoryContent;
		}
		else
		{
			childrenCount = _boostersContent.childCount;
			boostersContent = _boostersContent;
		}

		if (childrenCount > 0)
		{
			for (int i = childrenCount - 1; i >= 0; i--)
			{
				DestroyImmediate(boostersContent.GetChild(i).gameObject);
			}
		}
	}

	/// <summary>
	/// To launch the practice session with AI, but has implementation as online it sends the necessary request
	/// and the server responds with a random user data to emulate a online play mode.
	/// </summary>
	public void LaunchPracticeSession()
	{
		_loadingPanel.SetActive(true);
		_loadingPanel.transform.GetChild(2).gameObject.SetActive(false);
		_loadingPanel.transform.GetChild(1).gameObject.SetActive(true);
		SceneManager.LoadScene("Game");
	}

	/// <summary>
	/// This method is called from the add friend or view friend scene to initiate a war with the friend.
	/// The data is passed on to the challenge method to handle the launch of the war for both users.
	/// </summary>
	/// <param name="friendId">The id of the friend that is being challenged.</param>
	public void LaunchChallengeMatch(string friendId)
	{
		_loadingPanel.SetActive(true);
		_loadingPanel.transform.GetChild(2).gameObject.SetActive(false);
		_loadingPanel.transform.GetChild(1).gameObject.SetActive(true);
		_networkManager.GetComponent<NetworkManager>()._acceptedChallengeMatchDetails = null;
		SessionManager._selectedGame = _stadiums.Find("General").GetComponent<GameInfo>();
		// The friend must exist in the friends dictionary under this id, which is the id given to
		// the row's object.
		GameObject.FindWithTag("NetworkManager").GetComponent<NetworkManager>().StartChallengeMatch(SessionManager.GetFriends()[friendId]);
	}

	/// <summary>
	/// This method is used to initiate a war challenge on accepting the challenge.
	/// </summary>
	/// <param name="challengeMatchNotificationID">The challenge match id of the war.</param>
	public void AcceptChallengeMatch(int challengeMatchNotificationID)
	{
		_loadingPanel.SetActive(true);
		_loadingPanel.transform.GetChild(2).gameObject.SetActive(false);
		_loadingPanel.transform.GetChild(1).gameObject.SetActive(true);
		string challengeMatchId = SessionManager._playerChallengeNotifications[challengeMatchNotificationID].challenge_match_id.ToString();
		SessionManager._selectedGame = _stadiums.Find("General").GetComponent<GameInfo>();
		GameObject.FindWithTag("NetworkManager").GetComponent<NetworkManager>().AcceptChallengeMatch(
			challengeMatchId, SessionManager._playerChallengeNotifications[challengeMatchNotificationID].challenger_name);		
	}

	public void DeclineChallengeMatch(int challengeMatchNotificationID)
	{
		ChallengeNotification challengeNotification =
			SessionManager._playerChallengeNotifications[challengeMatchNotificationID];
		challengeNotification._challengeNotificationStatus = ChallengeNotificationStatus.declined;
		challengeNotification.status = ChallengeNotificationStatus.declined.ToString();
		// The notification row is found by name, which SetChallengeNotifications set to the
		// notification id.
		DestroyImmediate(_challengeNotificationsParent.transform.Find(challengeMatchNotificationID.ToString()).gameObject);
	
		GameObject.FindWithTag("NetworkManager").GetComponent<SocketManager>()
		          .DeclineChallengeMatch(challengeNotification.challenge_match_id,
		                                 challengeMatchNotificationID,
		                                 challengeNotification.challenger_id,
		                                 challengeNotification.opponent_name);	
		if (SessionManager._playerChallengeNotifications != null)
		{
			_notificationCount.text = string.Empty;
			int notificationCount = SessionManager._playerChallengeNotifications.Where
				                        (x => x.Value.notification_type.Equals("invitation") &&
				                              x.Value._challengeNotificationStatus ==
				                              ChallengeNotificationStatus.open).Count() +
			                        SessionManager._playerChallengeNotifications.Where
				                        (x => x.Value.notification_type.Equals("normal")).Count();
			if (notificationCount > 0)
			{
				_notificationCount.text = notificationCount.ToString();
			}
		}
	}

	public void ErrorPurchasingInAppItem()
	{
		_loadingPanel.transform.GetChild(1).gameObject.SetActive(false);
		_loadingPanel.transform.GetChild(2).gameObject.SetActive(false);
		_loadingPanel.SetActive(false);
		PopUpMessage(MonoSingleton<LocalizationService>.Instance.GetTextByKey("SHOP_BOOSTERS_ALERT_INFO"), false);
	}

	public void ErrorOpeningGift()
	{
		_loadingPanel.transform.GetChild(1).gameObject.SetActive(false);
		_loadingPanel.transform.GetChild(2).gameObject.SetActive(false);
		_loadingPanel.SetActive(false);
		PopUpMessage(MonoSingleton<LocalizationService>.Instance.GetTextByKey("GIFT_OPEN_ERROR"), false);
	}

	public void ErrorPurchasingItem()
	{
		_loadingPanel.transform.GetChild(1).gameObject.SetActive(false);
		_loadingPanel.transform.GetChild(2).gameObject.SetActive(false);
		_loadingPanel.SetActive(false);
		PopUpMessage(MonoSingleton<LocalizationService>.Instance.GetTextByKey("PURCHASE_FAIL"), false);
	}

	public void ShowSponsorDescription()
	{
		PopUpMessage(SessionManager.GetProducts().Values.Where(x => x.type.Equals("sponsor")
		).First().description, true);
	}

	/// <summary>
	/// To update the boosters in war room and inventory scenes.
	/// Updates both the scenes with the updated booster information from session manager in global scope.
	/// </summary>
	public void ShopClose()
	{
		if (_warRoomPanel.activeSelf)
		{
			DestroyBoosters(false);
			LoadBoosters(false);
		}
		else if (_inventoryPanel.activeSelf)
		{
			DestroyBoosters(true);
			LoadBoosters(true);
		}
	}

	#region Rewards

	/// <summary>
	/// Shows up the rewards and generates the cards and claim buttons in the rewards panel.
	/// </summary>
	public void ShowRewards()
	{
		Debug.Log("Show Rewards");
		int rewardCount =PlayerPrefs.GetInt("current_rewards_counter");
		if (rewardCount > 0)
		{
			for (int i = 0; i < rewardCount; i++)
			{
				var reward = Instantiate(_rewardPrefab, _rewardList);
				reward.transform.localScale = Vector3.one;
				reward.GetComponentInChildren<Button>().onClick.AddListener((() =>
				                                                             {
					                                                             ClaimReward(
						                                                             reward.GetComponentInChildren
							                                                             <Button>());
				                                                             }));
				reward.GetComponentInChildren<Button>().interactable = true;
			}
		}
		else
		{
			_noRewardsLabel.SetActive(true);
		}

		_rewardsPanel.SetActive(true);
	}

	/// <summary>
	/// Destorys the current active cards in the rewards panel and hides the no rewards label if active.
	/// </summary>
	public void CloseRewards()
	{
		int childrenCount = _rewardList.childCount;
		for (int i = childrenCount - 1; i >= 0; i--)
		{
			DestroyImmediate(_rewardList.GetChild(i).gameObject);
		}

		_noRewardsLabel.SetActive(false);
		_rewardsPanel.GetComponent<UIController>().Hide();
	}

	/// <summary>
	/// Starts the rewarded ad, disables the claim button and closes the rewards panel.
	/// </summary>
	/// <param name="button">The claim button of the reward.</param>
	public void ClaimReward(Button button)
	{
		_adsApi.StartReward();
		// This flag is raised before the ad and cleared in HandleShowAdResult.
		_networkManager.GetComponent<NetworkManager>()._isAdvertisementBeingShown = true;
		if (button)
		{
			button.interactable = false;
		}

		CloseRewards();
	}

	/// <summary>
	/// Checks the ad SDK response and adds a flat of 100 zealcoins
	/// </summary>
	/// <param name="result">The result of the ad</param>
	public void HandleShowAdResult(string result)
	{
		try
		{
			// Both finished and skipped ads use up one pending reward. Only finished ads pay 100
			// coins, and failed ads change nothing.
			int count = PlayerPrefs.GetInt("current_rewards_counter");
			_networkManager.GetComponent<NetworkManager>()._isAdvertisementBeingShown = false;
			switch (result)
			{
				case "Finished":
					Debug.Log("The ad was successfully shown.");
					// Guests get the coins in PlayerPrefs. Logged-in players get them through the
					// server.
					if(SessionManager.PlayerInfo == null)
					{
						int zealCoins = PlayerPrefs.GetInt("zealCoins");
						zealCoins += 100;
						PlayerPrefs.SetInt("zealCoins", zealCoins);
						UpdateZealCoins(zealCoins);
					}
					else
					{
						_networkManager.GetComponent<SocketManager>().AddZealCoins(100);
					}
					count--;
					if (count == 0)
					{
						_noRewardsLabel.SetActive(true);	
					}

					PopUpMessage("100 " + MonoSingleton<LocalizationService>.Instance.GetTextByKey("ADS_ZEALCOINS_ADDED"), true);
					PlayerPrefs.SetInt("current_rewards_counter", count);
					Debug.Log("Rewards to be claimed before ad : " + PlayerPrefs.GetInt("current_rewards_counter"));
					break;
				case "Skipped":
					Debug.Log("The ad was skipped before reaching the end.");
					count--;
					if (count == 0)
					{
						_noRewardsLabel.SetActive(true);
					}

					PlayerPrefs.SetInt("current_rewards_counter", count);
					break;
				case "Failed":
					Debug.LogError("The ad failed to show.");
					break;
			}

			SetRewardCountForAnimation(PlayerPrefs.GetInt("current_rewards_counter"));
		}
		catch (Exception e)
		{
			Debug.Log("Exception : " + e.Message);
		}
	}

	/// <summary>
	/// Method to activate the animator that shows the rewards for user if any available.
	/// </summary>
	/// <param name="count">The number of rewards waiting to be claimed.</param>
	private void SetRewardCountForAnimation(int count)
	{
		// The animator reads rewardCount. At zero the box effect hides and the coin icon shows.
		_rewardBoxAnimator.SetInteger("rewardCount", count);
		_rewardCount.text = count.ToString();
		if (count > 0)
		{
			_rewardBoxEffect.SetActive(true);
			_rewardZC.SetActive(false);
		}
		else
		{
			_rewardBoxEffect.SetActive(false);
			_rewardZC.SetActive(true);
		}
	}

	/// <summary>
	/// Sets the reward count for animation each time the main menu is called, only if the inventory panel is not active.
	/// </summary>
	public void ResetRewardAnimationOnEnable()
	{
		if (!_inventoryPanel.activeSelf)
		{
			SetRewardCountForAnimation(PlayerPrefs.GetInt("current_rewards_counter"));
		}
	}
	#endregion

	#region Settings
	
	/// <summary>
	/// Initializes all the values before the settings panel is shown
	/// Can mention default values and values that are stored in PlayerPrefs for each setting.
	/// </summary>
	public void InitializeSettings()
	{
	       // Defaults apply when nothing is saved: quality level 2, language and commentary at
	       // index 0, sound on.
	       int qualityIndex = PlayerPrefs.GetInt("qualityLevel", 2);
	       int languageIndex = PlayerPrefs.GetInt("language", 0);
	       int commentryIndex = PlayerPrefs.GetInt("commentry", 0);
	       int mute = PlayerPrefs.GetInt("audioMute", 0);
	       
	       QualitySettings.SetQualityLevel(qualityIndex);
	       _quality.value = qualityIndex;
	       _language.value = languageIndex;
	       _commentry.value = commentryIndex;
	       // This converts the stored dB back to the index: 0 / -80 is 0 and -80 / -80 is 1.
	       _volume.value = mute / -80;
	       if (mute == -80)
	       {
		       _audioMixer.SetFloat("masterVolume", -80f);	       
	       }
	       else
	       {
		       _audioMixer.SetFloat("masterVolume", 0f);	       
	       }
	}

	/// <summary>
	/// Enables or Disables audio based on the user selection on the toggle.
	/// </summary>
	/// <param name="dropdown">The toggle GameObject that determines to Enable or disable sound</param>
	public void SetAudioMute(Dropdown dropdown)
	{
		// Dropdown index 0 maps to 0 dB and index 1 to -80 dB (muted). The dB value is stored, not
		// the index.
		int mute = dropdown.value * -80;
		PlayerPrefs.SetInt("audioMute", mute);
		_audioMixer.SetFloat("masterVolume", mute);
	}

	/// <summary>
	/// Sets the quality of the application based on the dropdown index selected.
	/// Also the selected index is saved in player prefs.
	/// </summary>
	/// <param name="dropdown">The dropdown GameObject that provides quality settings.</param>
	public void SetQualitySetting(Dropdown dropdown)
	{
		PlayerPrefs.SetInt("qualityLevel", dropdown.value);
		QualitySettings.SetQualityLevel(dropdown.value);
	}

	/// <summary>
	/// Sets the language of the application based on the index selected in the dropdown and is saved to player prefs.
	/// </summary>
	/// <param name="dropdown">The dropdown GameObject that provides language settings.</param>
	public void SetLanguageSetting(Dropdown dropdown)
	{
		PlayerPrefs.SetInt("language", dropdown.value);
		// The index order must match the dropdown options. Indices outside 0 to 5 are saved but
		// leave the language unchanged.
		switch (dropdown.value)
		{
			case 0:
				MonoSingleton<LocalizationService>.Instance.Localization = "English";
				break;
			case 1:
				MonoSingleton<LocalizationService>.Instance.Localization = "Hindi";
				break;
			case 2:
				MonoSingleton<LocalizationService>.Instance.Localization = "Tamil";
				break;
			case 3:
				MonoSingleton<LocalizationService>.Instance.Localization = "Telugu";
				break;
			case 4:
				MonoSingleton<LocalizationService>.Instance.Localization = "Malayalam";
				break;
			case 5:
				MonoSingleton<LocalizationService>.Instance.Localization = "Kannada";
				break;
		}
	}

	/// <summary>
	/// Sets the commentry option and saves the selected option to player prefs.
	/// </summary>
	/// <param name="dropdown">The dropdown GameObject that prvides commentry settings.</param>
	public void SetCommentrySetting(Dropdown dropdown)
	{
		PlayerPrefs.SetInt("commentry", dropdown.value);
	}

	#endregion

	#region Popup_Message
	/// <summary>
	/// Displays a popup with the message to be displayed when buying boosters or kits 
	/// and information posts like competition rules when `coming soon` features are clicked.
	/// </summary>
	/// <param name="message">The message to be displayed on the panel.</param>
	/// <param name="isInfo">Specifies the type of message to make changes to the panel based on if its a alert or information.</param>
	public void PopUpMessage(String message, bool isInfo)
	{
		if (isInfo)
		{
			_popUpHeaderText.text = MonoSingleton<LocalizationService>.Instance.GetTextByKey("POPUP_HEADER_INFO");
			_popUpHeaderPanel.color = _infoMessageColor;
			_popUpButton.color = _infoMessageColor;
		}
		else
		{
			_popUpHeaderText.text = MonoSingleton<LocalizationService>.Instance.GetTextByKey("SHOP_BOOSTERS_ALERT");
			_popUpHeaderPanel.color = _alertMessageColor;
			_popUpButton.color = _alertMessageColor;
		}

		_popUpMessage.text = message;
		
		this._popUpPanel.GetComponent<UIController>().Show();
	}

	#endregion
	
    /// <summary>
    /// Opens the game in the store when `Play Cricket Career` is clicked on the main menu screen.
    /// </summary>
    public void RedirectToCricketCareer()
    {
	    Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.cricketgame");
    }

    #region Help_Panel

    /// <summary>
    /// Shows the next help page when the right arrow is pressed.
    /// </summary>
    public void ShowNextHelpPage()
    {
	    // Help pages are children named "1" to "6". The previous arrow appears after leaving page
	    // 1 and the next arrow hides on page 6.
	    if (_currentHelpPage == 1)
	    {
		    _previousButtonObject.SetActive(true);
	    }
	    _helpPagesPanel.transform.Find(_currentHelpPage.ToString()).gameObject.SetActive(false);
	    _currentHelpPage++;
	    _helpPagesPanel.transform.Find(_currentHelpPage.ToString()).gameObject.SetActive(true);
	    if (_currentHelpPage == 6)
	    {
		    _nextButtonObject.SetActive(false);
	    }
    }

    /// <summary>
    /// Shows the previous help page when the left arrow is pressed.
    /// </summary>
    public void ShowPreviousHelpPage()
    {
	    // Leaving page 6 brings the next arrow back, and reaching page 1 hides the previous arrow.
	    if (_currentHelpPage == 6)
	    {
		    _nextButtonObject.SetActive(true);
	    }
	    _helpPagesPanel.transform.Find(_currentHelpPage.ToString()).gameObject.SetActive(false);
	    _currentHelpPage--;
	    _helpPagesPanel.transform.Find(_currentHelpPage.ToString()).gameObject.SetActive(true);
	    if (_currentHelpPage == 1)
	    {
		    _previousButtonObject.SetActive(false);
	    }
    }

    /// <summary>
    /// Reset before showing the help panel to always start from the first page always be it a preview or first display.
    /// </summary>
    public void ResetHelpPage()
    {
	    _currentHelpPage = 1;
    }

    #endregion

    /// <summary>
    /// Reset the Booster count, deselects the current booster selected and disables the hightlights.
    /// </summary>
    void ResetMatchBoosters()
    {
	    //Resets the boosters, count selected and highlight if any to ensure no packs are deducted while the match is lauched from inventory
	    Booster[] boosterObject = _inventoryContent.GetComponentsInChildren<Booster>();
	    for (int index = 0; index < boosterObject.Length; index++)
	    {
		    boosterObject[index].isSelected = false;
	    }
	    SessionManager.ActiveBooster1 = SessionManager.ActiveBooster2 = SessionManager.ActiveBooster3 = string.Empty;
	    selectedBoosters = 0;
	    _selection.text = selectedBoosters.ToString();
    }
    
    /// <summary>
	/// Starts the training when clicked on YES or just skips when clicked on NO.
	/// </summary>
    public void TutorialSelect(bool opted)
    {
	    // The tutorial counts as played whichever option is picked, so the prompt never returns.
	    PlayerPrefs.SetInt("isTutorialPlayed", 1);
	    if (opted)
	    {
		    SceneManager.LoadScene("Tutorial");
	    }
	    else
	    {
		    _tutorialCanvas.SetActive(false);
		    if (!FB.IsLoggedIn && SessionManager.PlayerInfo == null)
		    {
			    _connectToFBPopUp.GetComponent<UIController>().Show();
		    }
	    }
	    
    }

    /// <summary>
    /// Updates the game from playstore.
    /// </summary>
    public void RateUs()
    {
	    PlayerPrefs.SetInt("hasRated", 1);
	    _networkManager.GetComponent<NetworkManager>().UpdateGame();
    }

    public void StartFourPlayerMatchUp()
    {
	    Stadium stadium = SessionManager.GetStadiumInfo("FourPlayerTournament");
	    if (SessionManager.PlayerInfo != null)
	    {
		    if (stadium.entry_fees > SessionManager.PlayerInfo.zeal_coins)
		    {
			    this.PopUpMessage(
				    MonoSingleton<LocalizationService>.Instance.GetTextByKey("NOT_ENOUGH_COINS"), false);
		    }
		    else
		    {
			    _stadiumPanel.GetComponent<UIController>().Hide();
			    if (!_networkManager)
			    {
				    _networkManager = GameObject.FindWithTag("NetworkManager");
			    }

			    // Marks the session as a four-player tournament before matchmaking. The fee comes
			    // from the server stadium data, not from the selected card.
			    SessionManager._isFourPlayerTournament = true;
			    SessionManager._selectedGame = this._selectedGameInfo;
			    _networkManager.GetComponent<MatchMaking>().StartFourPlayerMatchmaking();
		    }
	    }
	    else
	    {
		    int zealCoins = PlayerPrefs.GetInt("zealCoins");
		    if (stadium.entry_fees > zealCoins)
		    {
			    this.PopUpMessage(
				    MonoSingleton<LocalizationService>.Instance.GetTextByKey("NOT_ENOUGH_COINS"), false);
		    }
		    else
		    {
			    _stadiumPanel.GetComponent<UIController>().Hide();
			    if (!_networkManager)
			    {
				    _networkManager = GameObject.FindWithTag("NetworkManager");
			    }

			    SessionManager._isFourPlayerTournament = true;
			    SessionManager._selectedGame = this._selectedGameInfo;
			    _networkManager.GetComponent<MatchMaking>().StartFourPlayerMatchmaking();
		    }
	    }
    }

    public void ShowDailyRewardPanel()
    {
	    // The daily reward is never offered before the tutorial choice has been made.
	    if (PlayerPrefs.GetInt("isTutorialPlayed", 0) != 0)
	    {
		    if (!string.IsNullOrEmpty(PlayerPrefs.GetString("lastDailyRewardTime")))
		    {
			    var lastRewardTime =
				    DateTime.Parse(PlayerPrefs.GetString("lastDailyRewardTime").Replace("T", " ").Substring(0, 19));
			    // The panel shows again only when more than a full day of server time has passed
			    // since the last claim. Exactly 24 hours does not qualify.
			    if ((SessionManager._receivedServerDateTime - lastRewardTime).TotalDays > 1)
			    {
				    _dailyRewardPanel.SetActive(true);
			    }
		    }
		    else
		    {
			    _dailyRewardPanel.SetActive(true);
		    }
	    }
    }

    public void DailyReward(GameObject selectedObject)
    {
	    // Time is saved in sortable "s" format so ShowDailyRewardPanel can parse its first 19
	    // characters back.
	    PlayerPrefs.SetString("lastDailyRewardTime", SessionManager._receivedServerDateTime.ToString("s"));
	    // The values are reshuffled on every claim, so the box chosen decides which shuffled value
	    // the player gets. The other boxes then show the rest of that same order.
	    _dailyRewardValues = ShuffleDailyReward(_dailyRewardValues);
	    selectedObject.GetComponent<Image>().sprite = _dailyRewardOpenSprite;
	    // The box index comes from matching names in _dailyRewardBoxes, so box names must be
	    // unique and the value array at least as long as the box array.
	    int selectedRewardIndex = Array.FindIndex(_dailyRewardBoxes, x => x.name.Equals(selectedObject.name));
	    selectedObject.transform.GetChild(0).GetComponent<Text>().text = _dailyRewardValues[selectedRewardIndex].ToString();
	    if (SessionManager.PlayerInfo != null)
	    {
		    _networkManager.GetComponent<SocketManager>().AddZealCoins(_dailyRewardValues[selectedRewardIndex]);
	    }
	    else
	    {
		    int zealCoins = PlayerPrefs.GetInt("zealCoins");
		    zealCoins += _dailyRewardValues[selectedRewardIndex];
		    PlayerPrefs.SetInt("zealCoins", zealCoins);
		    UpdateZealCoins(zealCoins);
	    }
	    
	    StartCoroutine(ShowOtherRewardBoxes(selectedRewardIndex));
    }

    /// <summary>
    /// Shuffles the existing copy of the reward values
    /// </summary>
    /// <param name="rewardValues">The reward value options</param>
    /// <returns>The shuffled reward value options</returns>
    public int[] ShuffleDailyReward(int[] rewardValues)
    {
	    System.Random rand = new System.Random();
	    int count = rewardValues.Length;
	    for(int n = 0; n < count; n++) {
		    // This is an in-place Fisher–Yates shuffle. Slot n swaps with a random slot from n to
		    // the end. It changes the passed array itself and returns the same array.
		    int r = n + (int)(rand.NextDouble() * (count - n));
		    int swapTemp = rewardValues[r];
		    rewardValues[r] = rewardValues[n];
		    rewardValues[n] = swapTemp;
	    }

	    return rewardValues;
    }

    IEnumerator ShowOtherRewardBoxes(int selectedRewardIndex)
    {
	    // Other boxes are revealed two seconds after the pick, and the panel closes two seconds
	    // later.
	    yield return new WaitForSeconds(2);
	    for (int index = 0; index < _dailyRewardBoxes.Length; index++)
	    {
		    if (index != selectedRewardIndex)
		    {
			    _dailyRewardBoxes[index].GetComponent<Image>().sprite = _dailyRewardOpenSprite;
			    _dailyRewardBoxes[index].transform.GetChild(0).GetComponent<Text>().text = _dailyRewardValues[index].ToString();
		    }
	    }

	    yield return new WaitForSeconds(2);
	    _dailyRewardPanel.SetActive(false);
    }

    public DateTime _resetTime = DateTime.MinValue;
    public Coroutine _serverClockCoroutine;
}
