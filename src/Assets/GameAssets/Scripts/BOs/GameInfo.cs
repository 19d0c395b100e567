/*
 * Shows a stadium's match settings on UI text fields. The counts are set in the inspector, and
 * Awake writes the derived ball total and the wicket count once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.GameAssets.Scripts.BOs {
    public class GameInfo : MonoBehaviour {
        public int Id { get; set; }
        public string StadiumName { get; set; }
        public string StadiumAlias { get; set; }
        public int EntryFees { get; set; }
        public int PrizeAmount { get; set; }
        public int _totalOvers;
        public int _maxSelection;
        public int _totalWickets;

        public Text _balls;
        public Text _wickets;
        public Text _entryFees;
        public Text _rewardAmount;
        public Text _stadiumAlias;
        public Text _warPoint;
        public Text _maxWarPoint;
        public Text _victoryPointRestriction;

        private void Awake() {

            // Overs become balls at six per over, so 20 overs shows "120". _balls and _wickets
            // must be assigned, or this step throws. The other Text fields are not filled here.
            _balls.text = (_totalOvers * 6).ToString();
            _wickets.text = _totalWickets.ToString();
        }
    }
}
