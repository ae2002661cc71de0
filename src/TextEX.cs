/*
 * Localizes a Text by str_key through a shared static action. A component enabled before the
 * action is assigned is queued in arleadys, and DoArleadys later applies every queued entry and
 * empties the queue.
 */
using System; 
using System.Collections.Generic;  


using UnityEngine; 
using UnityEngine.UI; 

public class TextEX : MonoBehaviour
{
	[HideInInspector]
	public static Action<Text, int> action = null; 
	public int str_key; 
	[HideInInspector]
	public int language = -1; 
	[HideInInspector]
	public static List<TextEX> arleadys = new List<TextEX>(); 

	private void OnEnable()
	{
		// Skips the update when the key is 0 or the text was already set for the current language.
		if(str_key == 0 || language == LanguageSetting.GetLang()) return; 
		language = LanguageSetting.GetLang(); 
		if(!DoAction()) arleadys.Add(this); 
	}

	public bool DoAction()
	{
		if(action == null) return false; 
		action((transform as RectTransform).GetComponent<Text>(), str_key); 
		return true; 
	}

	public static void DoArleadys()
	{
		if(arleadys.Count <= 0) return; 
		for(int i = 0; i < arleadys.Count; i ++)
			arleadys[i].DoAction(); 
		arleadys.Clear(); 
	}
}
