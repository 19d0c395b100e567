using UnityEngine;

/// <summary>
/// The stumps at one end. Their Animator plays "hit" when they are broken.
/// </summary>
public class Stumps : MonoBehaviour
{
    /// <summary>
    /// Stands the stumps up again: the Animator goes back to its default state.
    /// </summary>
    public void Reset()
    {
        GetComponent<Animator>().Rebind();
    }
}
