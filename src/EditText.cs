/*
 * Text helpers: AddString concatenates pieces through one reused static StringBuilder, and Text
 * maps a numeric string id to its translation for the current language from
 * Table.Data_Multilingual.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;

using System.Text;

public class EditText : MonoBehaviour
{
	static StringBuilder edit_string = new StringBuilder();

	public static string AddString(params string[] string_List)
	{
		// The shared builder is emptied first, so every call starts fresh; null or empty pieces
		// are skipped, so ("a", null, "b") gives "ab".
		EditText.edit_string.Remove(0, EditText.edit_string.Length);
		for (int i = 0, length = string_List.Length; i < length; i++)
		{
			if(!string.IsNullOrEmpty(string_List[i]))
				EditText.edit_string.Append(string_List[i]);
		}
		return EditText.edit_string.ToString();
	}

	public static string Text(int stringNumber)
	{
    	// Id 0 and ids missing from the table both give an empty string rather than an exception.
    	if (stringNumber == 0)
    		return string.Empty;
    		
    	if (Table.Data_Multilingual.ContainsKey(stringNumber) == true)
    	{
			// GetLang returns an int, so each case casts its LANG member for the comparison.
			switch (LanguageSetting.GetLang())
			{
				case (int)LanguageSetting.LANG.KR : return Table.Data_Multilingual[stringNumber].KR;
				case (int)LanguageSetting.LANG.JP : return Table.Data_Multilingual[stringNumber].JP;
				case (int)LanguageSetting.LANG.CN : return Table.Data_Multilingual[stringNumber].CN;
				case (int)LanguageSetting.LANG.TW : return Table.Data_Multilingual[stringNumber].TW;
				case (int)LanguageSetting.LANG.DE : return Table.Data_Multilingual[stringNumber].DE;
				case (int)LanguageSetting.LANG.RU : return Table.Data_Multilingual[stringNumber].RU;
				case (int)LanguageSetting.LANG.ES : return Table.Data_Multilingual[stringNumber].ES;
				case (int)LanguageSetting.LANG.IT : return Table.Data_Multilingual[stringNumber].IT;
				case (int)LanguageSetting.LANG.id : return Table.Data_Multilingual[stringNumber].id;
				case (int)LanguageSetting.LANG.th : return Table.Data_Multilingual[stringNumber].th;
				case (int)LanguageSetting.LANG.PT: return Table.Data_Multilingual[stringNumber].PT;
				case (int)LanguageSetting.LANG.FR: return Table.Data_Multilingual[stringNumber].FR;
				case (int)LanguageSetting.LANG.TR: return Table.Data_Multilingual[stringNumber].TR;
				case (int)LanguageSetting.LANG.VN: return Table.Data_Multilingual[stringNumber].VN;
				// Any language value not matched above falls back to the US text.
				default : return Table.Data_Multilingual[stringNumber].US;
			}	
    	}

		return string.Empty;
	}
}
