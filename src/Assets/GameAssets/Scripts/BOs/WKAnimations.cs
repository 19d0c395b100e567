/*
 * Defines one fixed string for each wicketkeeper state name, plus a table from catch names to
 * integer codes. The strings are case-sensitive; for example, MOVE_KEEPER is "moveKeper" exactly.
 */
using System.Collections.Generic;

namespace Assets.GameAssets.Scripts.BOs {
    class WKAnimations {
        public const string KEEPER_RUN = "keeperrun";
        public const string KEEPER_IDLE = "keeperidle";
        public const string MOVE_TO_READY = "movetoready";
        public const string RUNOUT_THROW = "runout_throw";
        public const string RUNOUT = "runout";
        public const string MOVE_KEEPER = "moveKeper";
        public const string READY_TO_COLLECT = "Readytocollect";
        public const string KEEPER_CATCH = "keeperCatch";
        public const string KEEPER_CATCH_CELEBRATION = "Kep_cat_celb";
        public const string CATCH_BLEND = "catchblend";
        public const string STUMP_BLEND = "stump_blend";
        public const string KEEPER_MOVE_BLEND = "keeper_move_blend";
        public const string RESET = "reset";
        public const string TOP_FAR_RIGHT = "slip_top_right_far";
        public const string TOP_FAR_LEFT = "slip_top_left_far";

        
        /// <summary>
        /// Several names share a code. slip_middle_left_far and slip_top_left_far both give 13, and
        /// the two matching right-side names both give 12. The bottom "_side" entries are crossed:
        /// slip_bottom_right_side gives 6, like slip_bottom_left, and slip_bottom_left_side gives
        /// 5, like slip_bottom_right. A name not listed has no entry.
        /// </summary>
        public static Dictionary<string, int> CatchAnimations = new Dictionary<string, int> {
            {"slip_bottom", 0},
            {"slip_bottom_left_far", 10},
            {"slip_bottom_right_far", 9},
            {"slip_middle_left_far", 13},
            {"slip_middle_right_far", 12},
            {"slip_top_left_far", 13},
            {"slip_top_right_far", 12},
            {"slip_bottom_left", 6},
            {"slip_bottom_right", 5},
            {"slip_middle", 8},
            {"slip_middle_left", 3},
            {"slip_middle_right", 4},
            {"slip_top", 7},
            {"slip_top_left", 14},
            {"slip_top_right", 15},
            {"slip_bottom_right_side", 6},
            {"slip_bottom_left_side", 5},
            {"slip_top_left_side", 17},
            {"slip_top_right_side", 16},
            {"slip_middle_left_side", 11},
            {"slip_middle_right_side", 1}
        };
    }
}
