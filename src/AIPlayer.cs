using System;
using System.Linq;
using UnityEngine;


/// <summary>
/// Plans an AI innings ahead: runs for every ball of the match, and ball indices for wickets.
/// </summary>
public class AIPlayer {
	
	private const int BALLS_PER_OVER = 6;
	private int _targetTotalRunsForAnOver;
	private int[] _offsets = { -3, -2, -1, 0, 1, 2, 3 };
	private int[] _allowedRuns = { 0, 1, 2, 3, 4, 6 };
	private int[] _wicketSequence;
	private int _totalOvers;
	private bool _sequenceGenerated;

	public PlayerInfo _aiPlayerInfo { get; private set; }
	private int[] _runSequenceForMatch;

	public AIPlayer (PlayerInfo aiPlayerInfo, int matchOvers, int totalWickets) {
		_totalOvers = matchOvers;
		_aiPlayerInfo = aiPlayerInfo;
		_runSequenceForMatch = new int[_totalOvers * BALLS_PER_OVER];
		_wicketSequence = new int[totalWickets];
	}

	private void GenerateWicketSequence () {
		for (int i = 0; i < _wicketSequence.GetLength(0); i++)
		{
			int chance = UnityEngine.Random.Range (1, 101);
			if (_aiPlayerInfo.level > 30 && chance >= 70) {
				// A slot that loses the roll keeps its current value: 0 on a first call, or the
				// value from an earlier call.
				_wicketSequence [i] = GetWicketPosition ();
			} else if (_aiPlayerInfo.level > 15 && chance >= 60){
				_wicketSequence [i] = GetWicketPosition ();
			} else if (chance >= 50){
				_wicketSequence [i] = GetWicketPosition ();
			}
		}
	}
		
	private int GetWicketPosition () {
		// Draws 0..overs*6. Unset slots already hold 0, so 0 is always rejected and each chosen
		// index is unique. The retry needs overs*6 to be at least the number of wicket slots.
		int ballIndex = UnityEngine.Random.Range (0, _totalOvers * BALLS_PER_OVER + 1);
		if (_wicketSequence.Contains (ballIndex)) {
			return GetWicketPosition ();
		} 
		return ballIndex;
	}
		
	private void GenerateAIPlayerRuns () {
		// initialize the indices of the run sequence for the match for every over
		int start = 0;
		int end = start + BALLS_PER_OVER;
		var runSequence = new int[BALLS_PER_OVER];
		// Each over targets the player's integer runs per over plus an offset of -3..3, at least 0:
		// 180 runs in 20 overs gives 9, so 6 to 12. A total_overs of 0 throws.
		for (int i = 0; i < _totalOvers; i++) {
			// get the target total runs for an over by using the player's score per over in a match
			// and adding a randomly generate offset value
			_targetTotalRunsForAnOver = Math.Max (0, _aiPlayerInfo.total_runs / _aiPlayerInfo.total_overs + 
				_offsets [UnityEngine.Random.Range (0, _offsets.GetLength (0))]);
			// clearing the previous run sequence
			Array.Clear (runSequence, 0, runSequence.Length);
			_sequenceGenerated = false;
			// The target must lie in 0..36 (six balls of at most 6) or the search never ends. The
			// array is filled in place and returned.
			runSequence = GenerateRunSequence (runSequence);
			// update the run sequence wrt start and end indices for each over
			int index = 0;
			for (int j = start; j < end; j++) {
				_runSequenceForMatch [j] = runSequence [index];
				index++;
			}
			start = end;
			end = start + BALLS_PER_OVER;
		}
	}

	private int[] GenerateRunSequence (int[] runSequence) {
		if (runSequence.Sum () == _targetTotalRunsForAnOver) {
			return runSequence;
		}
		// randomly choose an allowed run to add to the run sequence
		// do it randomly for each element in the sequence
		for (int i = 0; i < runSequence.GetLength (0); i++) {
			for (int j = 0; j < _allowedRuns.GetLength (0); j++) {
				// A ball changes only if the result is still an allowed score, so no ball ever
				// holds 5.
				if (runSequence.Sum () > _targetTotalRunsForAnOver && _allowedRuns.Contains (runSequence [i] - _allowedRuns [j])) {
					runSequence [i] -= _allowedRuns [j];
				} else if (runSequence.Sum () < _targetTotalRunsForAnOver && _allowedRuns.Contains (runSequence [i] + _allowedRuns [j])){
					runSequence [i] += _allowedRuns [j];
				}
				if (runSequence.Sum () == _targetTotalRunsForAnOver) {
					_sequenceGenerated = true;	
					break;
				}
				// Shuffling moves values between balls, so later passes work on different slots.
				runSequence = ShuffleRunSequence (runSequence);
			}
			if (_sequenceGenerated) {
				return runSequence;
			}
		}
		return GenerateRunSequence (runSequence);
	}

	public int[] ShuffleRunSequence (int[] runSequence) {
		System.Random rand = new System.Random();
		for (int length = runSequence.Length, i = 0; i < length; i++) 
		{
			int swapIndex = i + (int) (rand.NextDouble() * (length - i));
			int temp = runSequence[swapIndex];
			runSequence[swapIndex] = runSequence[i];
			runSequence[i] = temp;
		}
		return runSequence;
	}
	
	public int[] GetAIPlayerRuns () {
		// Regenerates on every call into the same array, so earlier returned references see the
		// new runs.
		GenerateAIPlayerRuns ();
		return _runSequenceForMatch;
	}

	public int[] GetAiWicketSequence() {
		GenerateWicketSequence ();
		return _wicketSequence;
	}
}
