using System.Collections;
using UnityEngine;

/// <summary>
/// The first-run intro under "Title/Intro": its children are the pages, shown one after another
/// for page_time seconds each. At the end doneAction is called once.
/// </summary>
public class Intro : MonoBehaviour
{
    public System.Action doneAction;
    public float page_time = 3f;

    private bool playing = false;

    public void StartIntro()
    {
        if (playing)
            return;

        playing = true;
        StartCoroutine(PlayPages());
    }

    IEnumerator PlayPages()
    {
        int count = transform.childCount;
        for (int i = 0; i < count; ++i)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }

        yield return null;

        for (int i = 0; i < count; ++i)
        {
            GameObject page = transform.GetChild(i).gameObject;
            page.SetActive(true);
            yield return new WaitForSeconds(page_time);
            page.SetActive(false);
        }

        playing = false;

        System.Action done = doneAction;
        doneAction = null;
        if (done != null)
            done();
    }
}
