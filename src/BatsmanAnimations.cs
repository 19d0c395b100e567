/// <summary>
/// Holds string constants that give one fixed spelling to each shot and movement name, so callers
/// pass and compare the same text instead of retyping it. Every member is a public const string
/// with no state or methods. Values are compared exactly and are case-sensitive, so UPPER_CUT
/// ("Uppercut") and UPR_CUT ("uprcut") are different strings. RUN is "run", the same text as
/// FielderAnimations.RUN, so the two cannot be told apart by value.
/// </summary>
public class BatsmanAnimations {
    public const string BACK_FOOT_DEFENCE = "backfootdefence";
    public const string FRONT_FOOT_DEFENCE = "frontfootdefence";
    public const string BACK_FOOT_STDR_GROUND = "backfootstdrground";
    public const string FRONT_FOOT_STDR_GROUND = "frontfootstground";
    public const string FRONT_FOOT_SD_AIR = "frontfotsdair";
    public const string BACK_FOOT_SD_AIR = "backfootsdair";
    public const string BACK_FOOT_CD_GROUND = "backfootcdground";
    public const string FRONT_FOOT_CD_GROUND = "frontfootcdground";
    public const string SWEEP = "swp";
    public const string REVERSE_SWEEP = "rvswp";
    public const string UPR_CUT = "uprcut";
    public const string DLL_SCOOP = "dllscop";
    public const string LATE_CUT = "latct";
    public const string FRONT_FOOT_CD_AIR = "frontfotcdair";
    public const string BACK_FOOT_CD_AIR = "backfotcdair";
    public const string BACK_FOOT_WL_OFF = "backfotwloff";
    public const string BACK_FOOT_WL_LEG = "backfotwlleg";
    public const string FRONT_FOOT_WL_OFF = "frontfotwloff";
    public const string FRONT_FOOT_WL_LEG = "frontfotwlleg";
    public const string PADLE_SWEEP_AIR = "padleswpair";
    public const string PADLE_SWEEP_GROUND = "padleswpgrnd";
    public const string LEG_SWEEP = "slgswp";
    public const string HELICOPTER = "hcptr";
    public const string SQUARE_CUT_AIR = "sqcutair";
    public const string SQUARE_CUT_GROUND = "sqcutground";
    public const string SQUARE_DRIVE_GROUND = "sqdriveground";
    public const string SQUARE_DRIVE_AIR = "sqdriveair";
    public const string HOOK_GROUND = "hokgrnd";
    public const string HOOK_AIR = "hokair";
    public const string PULL_AIR = "pulair";
    public const string PULL = "pulgrnd";
    public const string END_POS = "endpos";
    public const string END_POS_STOP = "endposstp";
    public const string SLOG_MID_WICKET = "slogmidwick";
    public const string FRONT_FOOT_FLICK_GROUND = "frntfotflickground";
    public const string FRONT_FOOT_FLICK_AIR = "frntfotflickair";
    public const string BF_FLICK_GROUND = "bfflickground";
    public const string CONTROL_START = "cntrlstart";
    public const string BASER = "baser";
    public const string BACK = "back";
    public const string SWITCH_HIT = "switchit";
    public const string FRONT_FOOT_ON_DRIVE = "frtfotondrivegnd";
    public const string UPPER_CUT = "Uppercut";
    public const string RUN = "run";
    public const string RUN_END = "runEnd";
    public const string IDLE = "idle";
    public const string READY_RUN = "readyrun";
    public const string MOVE_FRONT = "movefront";
    public const string MOVE_BACK = "moveback";
    public const string GET_READY = "getready";
}
