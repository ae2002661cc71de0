/*
 * Lists the background tracks available for the system language as cloned buttons and highlights
 * the track now playing. bgm_ids is kept in the same order as the scroll content's children, and
 * UpdateList pairs them by index. Clicking a button sets the game's music, plays it, logs the
 * change and refreshes the highlight.
 */
using UnityEngine; 
using UnityEngine.UI; 
using System.Collections.Generic; 

public class Popup_MusicList : WindowPanel
{
	public Popup_MusicList() : base()
	{
	}

	ScrollRect scroll; 
	Button sample; 
	List<int> bgm_ids = new List<int>(); 
	public override void Open ()
	{
		SetData(); 
		base.Open ();
	}


	public void SetData()
	{
		bgm_ids.Clear(); 
		if(scroll == null)
		    scroll = Util.Find_N_Get<ScrollRect>(TR, "Info/Scroll View"); 
		if(sample == null)
		{
			sample = Util.Find_N_Get<Button>(TR, "Info/ALine"); 
			// The sample row is kept hidden and only cloned.
			sample.gameObject.SetActive(false); 
		}
		if(scroll.content.childCount > 0)
		{
			Util.DestroyAllChild(scroll.content, true); 
		}
		
		string s_lang = LanguageSetting.GetSystemLang().ToString(); 
		int count = 0; 
		foreach (BGM val in Table.Data_BGM.Values)
		{
            // Tracks whose language entry does not match the system language are skipped.
            bool lang_flag = Util.CheckLanguage(ref s_lang, ref val.Lang); 
			if(lang_flag == false) continue;
			Button temp = GameObject.Instantiate<Button>(sample); 
			temp.gameObject.SetActive(true); 
			// Added in the same pass as the row, so index i in bgm_ids matches child i of the
			// content.
			bgm_ids.Add(val.Num); 
			AddListener(temp, val.Num); 
			Util.AttachNInit( scroll.content, temp.transform); 
			Text text = temp.GetComponentInChildren<Text>(); 
			if(text != null ) 
			    Util.SetText(text, EditText.Text(val.Num)); 
			count ++; 
        }

        RectTransform rt        = scroll.content; 
        Vector2       size      = scroll.content.sizeDelta; 
        // The content height is the row height times the number of rows.
        size.y                  = (float)count * (sample.transform as RectTransform).sizeDelta.y; 
        rt.sizeDelta            = size; 
        UpdateList(); 
	}


	private void AddListener(Button btn, int idx)
	{
		if(btn == null) return; 
		btn.onClick.RemoveAllListeners(); 
		btn.onClick.AddListener(delegate(){
			GameScene.Instance.BG_MUSIC = idx; 
			GameScene.Instance.PlayJukeBox(); 
			Logger.Log(Logger.EVENT_TYPE.BGM_CHANGE);
			UpdateList(); 
		}); 
    }
    public void UpdateList()
    {
    	if(scroll == null) return; 
    	for(int i = 0; i < scroll.content.childCount; i ++)
    	{
    		Transform temp = scroll.content.GetChild(i); 
    		bool check = bgm_ids[i] == GameScene.Instance.BG_MUSIC; 
			Button b = temp.GetComponent<Button>(); 
			Text t = temp.GetComponentInChildren<Text>(); 
			if(t != null ) t.color = check  ? new Color(1f, 0.866f, 0.251f) :Color.white; 
    		// The playing track's row is shown in gold and its button is disabled, so the track
    		// cannot be selected again.
    		if(b != null ) b.enabled = !check; 
    	}
    }
}
