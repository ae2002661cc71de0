/*
 * Builds a .txt path in the folder above Application.dataPath; the other members do nothing.
 */
using UnityEngine;
using UnityEngine.UI;


public class TempSearch
{
    public TempSearch() { }
    
    public void SetTextComp(Text obj, int number) {}

    public void CheckSearch() {}    

    // 파일 이름생성
    private string GetFileName(string filename)
    {
        string file_path = filename + ".txt";

        string fullPath = string.Empty;
        // Drops the last path segment, e.g. dataPath /a/b/Assets and name x give /a/b/x.txt.
        string[] stringpath = Application.dataPath.Split('/');
        for (int i = 0; i < stringpath.Length - 1; i++)
        {
            fullPath += stringpath[i] + '/';
        }

        fullPath = fullPath.Remove(fullPath.Length - 1, 1) + "/" + file_path;
        return fullPath;
    }
}
