/*
 * Each frame enables this object's renderer only while the saved "isShadowOn" preference is "y";
 * otherwise, including when unset, it is hidden.
 */
using UnityEngine;

public class HideShadows : MonoBehaviour
{
    private void Update()
    {
        if (PlayerPrefs.GetString("isShadowOn") != string.Empty && PlayerPrefs.GetString("isShadowOn") == "y")
        {
            gameObject.GetComponent<Renderer>().enabled = true;
        }
        else
        {
            gameObject.GetComponent<Renderer>().enabled = false;
        }
    }
}
