/*
 * Picks a random landing point for a delivery, names the swing for such a point, and swaps
 * particle effects to show or hide the marker. DetermineBowlingMarkerPosition draws a length
 * between two length fields and a line between two side fields, chosen by BatsmanType,
 * isWideAllowed and isShortAllowed. GetSwingType reads the z of such a point against the same
 * fields and flags. ChangeMarkerForSpecialShot instead moves the object itself to fixed points
 * keyed by shot name. BatsmanType should be set before either of the first two is called, since
 * both branch on it.
 */
using UnityEngine;

public class BowlingPositionMarker : MonoBehaviour
{
    /// <summary>
    /// When true, the line range widens to the extreme or wide fields, and GetSwingType always
    /// returns "random".
    /// </summary>
    public bool isWideAllowed;
    public bool isShortAllowed;
    private Animator _animator;
    [SerializeField] private GameObject _markParticleObject;
    [SerializeField] private GameObject _markDisappearParticleObject;
    [Tooltip("n value for 1 out of n probability of short balls")]
    public int shortBallFrequencyMaxInterval = 10;
    public float xval;
    public float zval;
    
    //below aerial lenghts
    public float BOWLING_SHORT_LENGTH = -10.05f;
    //above aerial lengths
    
    public float BOWLING_GOOD_LENGTH = -8f;
    public float BOWLING_FULL_LENGTH = -6f;
    public float BOWLING_YORKER_LENGTH= -2f;
    public float BOWLING_STUMP_LENGTH = -0.08f;
    
    public float BOWLING_LEFT_EXTREME = 1.08f;
    public float BOWLING_LEFT_WIDE = 0.5f;
    public float BOWLING_LEFT_STUMP = -0.15f;
    
    public float BOWLING_RIGHT_STUMP = -0.4f;
    public float BOWLING_RIGHT_WIDE = -1.05f;
    public float BOWLING_RIGHT_EXTREME = -1.58f;
    
    [HideInInspector] public BattingStyle BatsmanType { private get; set; }

    private void Start()
    {
        // Hides the marker's own mesh, so it is seen only through the particle objects that
        // Activate and Deactivate toggle.
        GetComponent<Renderer>().enabled = false;
        _animator = gameObject.GetComponent<Animator>();
    }

    // determine line and lenth wrt to batting style, w8d shots and sht ballsallowed or not
    public Vector3 DetermineBowlingMarkerPosition()
    {
        float leftLine;
        float rightLine;
        // By default the length runs from good length (-8) to the stumps (-0.08); a short ball
        // moves the range to -10.05..-8.
        float maximumLength = BOWLING_GOOD_LENGTH;
        float minimumLength = BOWLING_STUMP_LENGTH;
        if (isShortAllowed)
        {
            // Int Random.Range excludes its upper bound, so the default 10 draws from 1..10 and a
            // short ball comes one time in ten.
            int shortBow = Random.Range(1, shortBallFrequencyMaxInterval + 1);
            if (shortBow == 1)
            {
                maximumLength = BOWLING_SHORT_LENGTH;
                minimumLength = BOWLING_GOOD_LENGTH;
            }
        }

        // Example: for a right-hander with no wides, the line is drawn from -0.4 to 0.5.
        if (BatsmanType == BattingStyle.Right)
        {
            if (isWideAllowed)
            {
                rightLine = BOWLING_RIGHT_WIDE;
                leftLine = BOWLING_LEFT_EXTREME;
            }
            else
            {
                rightLine = BOWLING_RIGHT_STUMP;
                leftLine = BOWLING_LEFT_WIDE;
            }

        }
        else
        {
            if (isWideAllowed)
            {
                rightLine = BOWLING_RIGHT_EXTREME;
                leftLine = BOWLING_LEFT_WIDE;
            }
            else
            {
                rightLine = BOWLING_RIGHT_WIDE;
                leftLine = BOWLING_LEFT_STUMP;
            }
        }
        float length = Random.Range(maximumLength, minimumLength);
        // Any length deeper than -6.5 pulls the right edge to -0.25. For example, a length of -7
        // for a right-hander with no wides draws the line from -0.25 to 0.5.
        if (length < -6.5) rightLine = -0.25f;
        float line = Random.Range(rightLine, leftLine);
        // Length goes into x and line into z, and the marker keeps its current height;
        // GetSwingType reads position.z as the line.
        return new Vector3(length, transform.position.y, line);
    }

    //swing determination
    internal string GetSwingType(Vector3 position) // wide line only has swing
    {
        if (isWideAllowed) return "random";

        float mid_crease_between_stump_and_wide_line;

        if (BatsmanType == BattingStyle.Right)
        {
            // For a right-hander the midpoint is (0.5 + -0.15) / 2 = 0.175. A z of 0.0 lies
            // between -0.15 and 0.175 and gives "both", a z at or below -0.15 gives "out", and a z
            // at or above 0.175 gives "in".
            mid_crease_between_stump_and_wide_line = (BOWLING_LEFT_WIDE + BOWLING_LEFT_STUMP) / 2f;
            if (position.z < mid_crease_between_stump_and_wide_line) // between wide and stump
            {
                if (position.z > BOWLING_LEFT_STUMP)
                {
                    return "both";
                }
                else
                {
                    return "out";
                }
            }
            else
            {
                return "in";
            }
        }
        else
        {
            // Mirrored for a left-hander: the midpoint is (-1.05 + -0.4) / 2 = -0.725. A z between
            // -0.725 and -0.4 gives "both", a z at or above -0.4 gives "in", and a z at or below
            // -0.725 gives "out".
            mid_crease_between_stump_and_wide_line = (BOWLING_RIGHT_WIDE + BOWLING_RIGHT_STUMP) / 2f;
            if (position.z > mid_crease_between_stump_and_wide_line)
            {
                if (position.z < BOWLING_RIGHT_STUMP)
                {
                    return "both";
                }
                else
                {
                    return "in";
                }
            }
            else
            {
                return "out";
            }
        }
    }

    public void Activate()
    {
        // Activate and Deactivate each switch one effect off and the other on, so after either
        // call exactly one of the two particle objects is active.
        _markDisappearParticleObject.SetActive(false);
        _markParticleObject.SetActive(true);
    }

    public void Deactivate()
    {
        _markParticleObject.SetActive(false);
        _markDisappearParticleObject.SetActive(true);
    }

    public void ChangeMarkerForSpecialShot(string type)
    {
        // Any other type string leaves the position unchanged; a matching case replaces whatever
        // position the marker had before.
        switch (type)
        {
            case "hcptr":
                gameObject.transform.position = new Vector3(8.3f, transform.position.y, 0.3f);
                break;
            case "rvswp":
                gameObject.transform.position = new Vector3(6.4f, transform.position.y, 0.6f);
                break;
            case "switchit":
                gameObject.transform.position = new Vector3(5.4f, transform.position.y, -0.3f);
                break;
            case "dllscop":
                gameObject.transform.position = new Vector3(3.5f, transform.position.y, 0f);
                break;
        }
    }
}
