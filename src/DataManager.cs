/*
 * Loads the table database once from a platform-specific path and passes its bytes to Table_Load.
 * It then refreshes the scene's text and sends the player to the intro or the title screen. The
 * isLoad flag keeps later calls from loading the data again, and PlayerPrefs records whether the
 * intro has been completed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DataManager : Updater
{
    [HideInInspector]
    public bool isLoad = false;

    public override void CustomLoadTemplate(float delta)
    {
        base.CustomLoadTemplate(delta);

        // A coroutine starts on every call, but each one after the first load stops at once
        // because isLoad is already true.
        StartCoroutine(LoadTableData());
    }

    public IEnumerator LoadTableData()
    {

        if (isLoad)
        {
            yield break;
        }

        string tableDBPath;

        // Android reads from inside the APK through a jar:file URL, iOS uses the Raw folder, and
        // every other platform uses StreamingAssets.
        if (Application.platform == RuntimePlatform.Android)
        {
            //Android
            tableDBPath = "jar:file://" + Application.dataPath + "!/assets/"  + "TableDB.bytes" ;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            //iOS
            tableDBPath = "file://" + Application.dataPath + "/Raw/" + "TableDB.bytes" ;
        }
        else
        {
            //PC
            tableDBPath = "file://" + Application.dataPath + "/StreamingAssets/" + "TableDB.bytes" ;
        }

        using  (WWW www = new WWW(tableDBPath))
        {
            // Yielding the WWW object suspends the coroutine until the download has finished, so
            // the bytes are complete when read.
            yield return www;

            byte[] bytes = www.bytes;

            Singleton<Table_Load>.Instance.Load_TableDB(string.Empty, bytes);
        }

        isLoad = true;

        GameScene.Instance.SetTextEX();

        // This waits a single 0.1 s when the job is not done; it does not loop until ARG_JOB_DONE
        // becomes true.
        if (CWebManager.Instance.ARG_JOB_DONE == false)
        {
            yield return new WaitForSeconds(.1f);
        }

        CheckNGoTitle();
    }

    public static bool IsIntroView()
    {
        // The key "new" defaults to 0, which means the intro has not been seen yet;
        // CompleteIntorView sets it to 1.
        return PlayerPrefs.GetInt("new", 0) == 0;
    }

    public static void CompleteIntorView()
    {
        PlayerPrefs.SetInt("new", 1);
    }

    void CheckNGoTitle()
    {
        if (IsIntroView())
        {
            SuperManager.ins.CustomIntro(0f);
        }
        else
        {
            SuperManager.ins.CustomTitle(0f);
        }
    }
}
