/*
 * Opens the given URL, ignoring a null or empty string.
 */
using UnityEngine;
public class Btn_Link : MonoBehaviour
{
    public void Link(string url)
    {
        if (string.IsNullOrEmpty(url)) return;
        Application.OpenURL(url);
    }
}
