/*
 * Editor helper that adds, updates, applies and removes FieldingSetup components on its own
 * object. fieldingSetupId picks a component by its index in GetComponents order. An index out of
 * range throws.
 */
using UnityEngine;

public class FieldingSetupsInspectorTarget : MonoBehaviour {
    public int fieldingSetupId;

    public void AddFieldingSetup() {
        // A new component captures the current fielder layout straight away.
        FieldingSetup fieldingSetup = gameObject.AddComponent<FieldingSetup>();
        fieldingSetup.GenerateFielderPositions();
    }

    public void UpdateSetup() {
        FieldingSetup fieldingSetup = gameObject.GetComponents<FieldingSetup>()[fieldingSetupId];
        fieldingSetup.GenerateFielderPositions();
    }

    public void ReplicateFieldingSetup() {
        FieldingSetup fieldingSetup = gameObject.GetComponents<FieldingSetup>()[fieldingSetupId];
        Transform fieldersTransform = GameObject.Find("Fielders").transform;
        // Uses the same child mapping as GenerateFielderPositions: child i takes slot i-1 and
        // child 0 is left alone. The stored rotation is applied in world space.
        for (int i = 1; i < fieldersTransform.childCount; i++) {
            Transform fielder = fieldersTransform.GetChild(i);
            fielder.localPosition = fieldingSetup._fielderPositions[(i - 1)].position;
            fielder.rotation = Quaternion.Euler(fieldingSetup._fielderPositions[(i - 1)].rotation);
        }
    }

    public void DeleteSetup() {
        FieldingSetup fieldingSetup = gameObject.GetComponents<FieldingSetup>()[fieldingSetupId];
        // Removes the component at once rather than at the end of the frame. Later setups shift
        // down one index.
        DestroyImmediate(fieldingSetup);
    }
}
