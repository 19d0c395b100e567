/*
 * Forwards animation or UI triggers from this object to the shared MenuManager, passing its own
 * transform when showing a count.
 */
using UnityEngine;

public class TriggerShowCards : MonoBehaviour
{
    public void SetTrigger()
    {
        MenuManager.Instance.TriggerShowCards();
    }

    public void ShowCount()
    {
        MenuManager.Instance.ShowCount(this.transform);
    }
}
