/*
 * Child trigger that forwards ball contacts to its fielder. The object's own name is the key into
 * the catch animation table, so renaming it changes the catch.
 */
using UnityEngine;

public class FielderTrigger : MonoBehaviour {
    public string BALL_TAG = "Ball";
    public Fielder _fielder;
    string _animationKey;

    // Use this for initialization
    void Start () {
    }

    void OnTriggerEnter (Collider other) {
        if (other.gameObject.tag == BALL_TAG) {
            _animationKey = gameObject.name;
            _fielder.TriggerCatch (_animationKey);
        }
    }
}
