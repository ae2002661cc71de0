/*
 * Shows a yes/no popup with localized title, message and button texts, and passes the choice to a
 * callback before closing. SetQuit saves the game first and quits the application only when the
 * player answers yes.
 */
using System; 

using UnityEngine; 
using UnityEngine.UI; 

public class QuitPopup : WindowPanel
{
	private Action<bool> action; 
    public QuitPopup() : base()
	{
	}

	public void SetQuit()
	{
		GameScene.Instance.GameSave(true); 
		SetData(100151, 100148,(b)=>{if(b) Application.Quit(); }); 
	}

	public void SetData(int title, int msg, Action<bool> act, int btn1 = 100149, int btn2 = 100150)
	{
		Transform tr = transform; 
		Util.Find_N_SetText(tr, "Title/Text", EditText.Text(title)); 
		Util.Find_N_SetText(tr, "Info/Button_Yes/Text", EditText.Text(btn1)); 
		Util.Find_N_SetText(tr, "Info/Button_No/Btn_Text", EditText.Text(btn2)); 
		Util.Find_N_SetText(tr, "Info/Info_after", EditText.Text(msg)); 
		action = act; 

		Button btn = Util.Find_N_Get<Button>(tr, "Info/Button_Yes"); 
		if(btn != null )
		{
			// Old listeners are removed, so reusing the popup does not fire earlier callbacks as
			// well.
			btn.onClick.RemoveAllListeners(); 
			btn.onClick.AddListener(() => 
			{
				if(action != null) action(true); 
				this.Close(); 
			}); 
		}

		btn = Util.Find_N_Get<Button>(tr, "Info/Button_No"); 
		if(btn != null )
		{
			btn.onClick.RemoveAllListeners(); 
			btn.onClick.AddListener(() => 
			{
				if(action != null) action(false); 
				this.Close(); 
			}); 
		}
	}
}
