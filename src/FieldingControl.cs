/*
 * Coordinates every fielder. Awake splits the fielding setups into power-play and normal ones, and
 * SetFielderPositions places the fielders from one of them. While _updateFielderActiveStatus is
 * true, FixedUpdate re-picks the two non-bowling fielders nearest the ball at each interval and
 * activates only them. Fielders call back for counts and the nearest name, and they call
 * DeactivateFielders or StopUpdatingFielderStatus once a collect commits, which freezes the
 * reassignment.
 */
using System.Linq;
using UnityEngine;

public class FieldingControl : MonoBehaviour {
	/// <summary>
	/// Seconds between reassignments of the active fielders.
	/// </summary>
	public float _fielderStateUpdateInterval = 1.0f;
	public Fielder[] _fielders;
	public bool _updateFielderActiveStatus;
	[HideInInspector]
	public float _lastSavedTime = 0.0f;

	[Header ("Fielding Setup")]
	public GameObject _fieldingSetupGenerator;
	[HideInInspector]
	public FieldingSetup[] _fieldingSetups;
	FieldingSetup[] _powerPlayFieldingSetups;

	GameObject _ball;

	void Awake()
	{
		var allSetups = _fieldingSetupGenerator.GetComponents<FieldingSetup>();

		// Each setup component goes into exactly one of the two arrays, according to its
		// power-play flag.
		_powerPlayFieldingSetups = allSetups.Where(x => x._isPowerPlaySetup).ToArray();

		_fieldingSetups = allSetups.Where(x => !x._isPowerPlaySetup).ToArray();
	}

	public void AddBowlerAsFielder (Fielder bowler) {
		// Overwrites the last slot, which SetFielderPositions never positions.
		_fielders[_fielders.Length - 1] = bowler;
	}

	public void ResetFielders () {
		foreach (Fielder fielder in _fielders) {
			fielder.Reset ();
		}
		_updateFielderActiveStatus = false;
	}

	public void GetReady (GameObject batsman) {
		foreach (Fielder fielder in _fielders) {
			if (!fielder._isBowler) {
				fielder.GetReady (batsman);
			}
		}
	}

	public void SetBall (GameObject ball) {
		foreach (Fielder fielder in _fielders) {
			_ball = ball;
			fielder._ball = ball;
		}
	}

	void FixedUpdate () {
		// Updating the status of fielders(active/inactive) on 'fielderStateUpdateInterval' seconds
		if (_updateFielderActiveStatus && Time.time - _lastSavedTime >= _fielderStateUpdateInterval) {
			int closestFielder = 0;
			int closestFielder2 = 0;
			float min = Utility.GetDistance2D (_ball.transform.position, _fielders[0].transform.position);

			for (int j = 0; j < _fielders.Length; j++) {
				if (!_fielders[j]._isBowling) {
					float currentDistance = Utility.GetDistance2D (_ball.transform.position, _fielders[j].transform.position);
					if (min > currentDistance) {
						closestFielder = j;
						min = currentDistance;
					}
				}
			}

			// The second pass skips the first winner to find the runner-up.
			min = float.MaxValue;

			for (int j = 0; j < _fielders.Length; j++) {
				if (!_fielders[j]._isBowling && j != closestFielder) {
					float currentDistance = Utility.GetDistance2D (_ball.transform.position, _fielders[j].transform.position);
					if (min > currentDistance) {
						closestFielder2 = j;
						min = currentDistance;
					}
				}
			}

			for (int j = 0; j < _fielders.Length; j++) {
				if (!_fielders[j]._isBowling && j != closestFielder && j != closestFielder2) {
					_fielders[j].ActivateFielder (false);
				} else if ((j == closestFielder || j == closestFielder2) && !_fielders[j]._isActive) {
					_fielders[j].ActivateFielder (true);
				}
			}

			_lastSavedTime = Time.time;
		}
	}

	public int GetActiveFielderCount () {
		return _fielders.Where(x => x._isActive).Count ();
	}

	/// <summary>
	/// Returns the name of the non-bowling fielder nearest the ball, or an empty string if every
	/// fielder is bowling.
	/// </summary>
	public string GetNearestFielder () {
		string nearestFielder = string.Empty;
		float min = float.MaxValue;
		foreach (Fielder fielder in _fielders) {
			if (!fielder._isBowling) {
				if (min > Utility.GetDistance2D (_ball.transform.position, fielder.transform.position)) {
					nearestFielder = fielder.name;
					min = Utility.GetDistance2D (_ball.transform.position, fielder.transform.position);
				}
			}
		}
		return nearestFielder;
	}

	public void DeactivateFielders (string fielderName) {
		Debug.Log ("Deactivate fielders " + fielderName);
		// An empty name deactivates every non-bowling fielder and also stops the status updates.
		if (fielderName == string.Empty) {
			StopUpdatingFielderStatus ();
		}

		foreach (Fielder fielder in _fielders) {
			if (!fielder._isBowling && fielder.name != fielderName) {
				fielder.ActivateFielder (false);
				fielder._catchOrCollectTrigger.SetActive (false);
			}
		}
	}

	public void StopUpdatingFielderStatus () {
		Debug.Log ("Stop Updating fielder status");
		_updateFielderActiveStatus = false;
	}

	public void SetFielderPositions (int selectedSetup, bool isPowerPlay) {
		Debug.Log ("Fielding Setup " + selectedSetup);
		FieldingSetup fieldingSetup = null;

		if (isPowerPlay) {
			// Power play ignores the requested index and picks a random setup, since Random.Range
			// excludes its integer maximum. The setup must provide at least _fielders.Length − 1
			// positions, because the loop below leaves the bowler's last slot alone.
			selectedSetup = Random.Range (0, _powerPlayFieldingSetups.Length);

			fieldingSetup = _powerPlayFieldingSetups[selectedSetup];
		} else {
			fieldingSetup = _fieldingSetups[selectedSetup];
		}

		for (int i = 0; i < _fielders.Length - 1; i++) {
			_fielders[i].SetFielderPosition (fieldingSetup._fielderPositions[i].position,
				fieldingSetup._fielderPositions[i].rotation,
				fieldingSetup._fielderPositions[i].isSlip);
		}
	}
}
