/*
 * Records a fielder layout as local positions and rotations copied from the children of the
 * "Fielders" object. Several such components can sit on one object, each holding its own layout.
 */
using UnityEngine;

public class FieldingSetup : MonoBehaviour {
    public bool _isPowerPlaySetup;
    
    public FielderPosition[] _fielderPositions;
    
    [System.Serializable]
    public struct FielderPosition {
        public bool isSlip;
        public Vector3 position;
        public Vector3 rotation;
    }

    public void GenerateFielderPositions() {
        // Exactly nine slots. Child 0 is skipped and child i goes to slot i-1, so more than ten
        // children overflows the array. isSlip is never set here.
        _fielderPositions = new FielderPosition[9];
        Transform fieldersTransform = GameObject.Find("Fielders").transform;
        for (int i = 1; i < fieldersTransform.childCount; i++) {
            Transform fielder = fieldersTransform.GetChild(i);
            _fielderPositions[i - 1].position = fielder.localPosition;
            // Rotation is taken in world space while position is local.
            _fielderPositions[i - 1].rotation = fielder.rotation.eulerAngles;
        }
    }

    public void ReplicateFieldingSetup() {
        // Only logs each stored slot and moves nothing.
        foreach (FielderPosition fielderPosition in _fielderPositions) {
            Debug.Log("Position: " + fielderPosition.position + " Rotation: " + fielderPosition.rotation);
        }
    }
}
