/*
 * Holds a scene name in a lazily created shared instance. Setting NAME derives the prefix by
 * dropping the last two characters. MakeSceneName appends a suffix to that prefix to form the new
 * name. The selected suffix is stored separately and only read back by callers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneNameSelecter
{
    private static SceneNameSelecter _get = null;

    string prefix_name = string.Empty;
    string select_prefix = string.Empty;
    string name = string.Empty;

    public static SceneNameSelecter GET
    {
        get
        {
            if (_get == null)
                _get = new SceneNameSelecter();

            return _get;
        }
    }

    public string NAME
    {
        set
        {
            // A value shorter than two characters makes Remove throw ArgumentOutOfRangeException.
            name = value;
            // 이 씬의 종류 2자리를 제외한 나머지 문자열, ex) "05_02-1" -> "05_02"
            prefix_name = name.Remove(name.Length - 2, 2);
        }
        get
        {
            return name;
        }
    }

    // 선택한 영상의 종류를 저장, "-2" || "-S"
    public void SetSelectPrefix(string name)
    {
        this.select_prefix = name;
    }

    public string GetSelectPrefix()
    {
        return this.select_prefix;
    }

    public string GetPrefix()
    {
        return this.prefix_name;
    }

    public void SetPreFix(string name)
    {
        this.prefix_name = name;
    }
    
    // Scene 이름 만들기
    public void MakeSceneName(string idx)
    {
        // Only the name changes here, so repeated calls reuse the same prefix; for example, prefix
        // "05_02" with "-S" gives "05_02-S".
        this.name = this.prefix_name + idx;
    }
}
