/*
 * When enabled, shows the string at the current language's index, switches to that language's font
 * and turns literal backslash-n sequences into line breaks.
 */
using System; 
using System.Collections.Generic;
using UnityEngine; 
using UnityEngine.UI; 

public class TextAllLang : MonoBehaviour
{
	public List<string> listLang = new List<string>(); 



	public void OnEnable()
	{
		int lang = LanguageSetting.GetLang();
		// Nothing changes when the language index is negative or the list has no entry for it.
		if (lang >= 0 && listLang.Count > lang)
		{
			Text tempText = GetComponent<Text>();
			if (tempText != null && tempText.font != LanguageSetting.GetFont())
			{
				tempText.font = LanguageSetting.GetFont();
			}
			if (tempText != null)
            {
                tempText.text = listLang[lang].Replace("\\n", "\n");
            }
		}		
		return ;
	}

}
