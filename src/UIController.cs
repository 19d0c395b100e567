using UnityEngine;

/// <summary>
/// Shows and hides the panel this component is on.
/// </summary>
public class UIController : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
