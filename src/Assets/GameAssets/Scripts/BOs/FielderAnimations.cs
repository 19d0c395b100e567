/*
 * Defines one fixed string for each fielder state and parameter name, so every caller uses the
 * same spelling. It also gives a lookup table from catch names to integer codes. The strings are
 * compared exactly and are case-sensitive.
 */
using System.Collections.Generic;

namespace Assets.GameAssets.Scripts.BOs {
    class FielderAnimations {
        public const string IS_THROW = "isThrow";
        public const string READY = "isReady";
        public const string COLLECT = "isCollect";
        public const string TURN = "isTurn";
        public const string SLIP_FIELD = "slip_field";
        public const string WALK_IN = "walkIn";
        public const string ALERT = "alert";
        public const string CATCH_TYPE = "catchType";
        public const string CATCH = "catch";
        public const string WICKET = "iswicket";
        public const string RUN = "run";
        public const string RESET = "reset";
        public const string THROW_TYPE = "throwType";
        public const string COLLECT_TYPE = "Collecting";
        public const string SLIDE_COLLECT = "slideCollect";
        public const string THROW = "throw";
        public const string DISTANCE_FROM_PLAYER = "DistanceFromPlayer";
        public const string ALERT_END = "isalertEnd";

        
        /// <summary>
        /// Maps a catch name to an integer code. Two names share a value with others:
        /// slip_bottom_right_side gives 5, the same as slip_bottom_right, and slip_bottom_left_side
        /// gives 4, the same as slip_bottom_left. A name not listed has no entry. The table is a
        /// public static mutable field, so a change made by any caller is seen by every other
        /// caller.
        /// </summary>
        public static Dictionary<string, int> CatchAnimations = new Dictionary<string, int> {
            {"slip_bottom", 3},
            {"slip_bottom_left", 4},
            {"slip_bottom_right", 5},
            {"slip_bottom_left_far", 12},
            {"slip_bottom_right_far", 11},
            {"slip_middle", 8},
            {"slip_middle_left", 10},
            {"slip_middle_right", 9},
            {"slip_top", 13},
            {"slip_top_left", 15},
            {"slip_top_right", 14},
            {"slip_far_top", 16},
            {"slip_bottom_right_side",5},
            {"slip_bottom_left_side",4}
        };
    }
}
