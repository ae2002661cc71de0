/*
 * Drives a seven-page image guide. OnEnable fills text on child Text objects by name and caches
 * the Text_Group1 to Text_Group7 children. ShowTutorial opens page 1, and Update advances one page
 * per touch or Escape press while the guide is showing. Each page swaps Img_Back's sprite to the
 * Resources asset ui/guide0 plus the page number, copies it onto the optional RawImage, and shows
 * only that page's text group. Moving past page 7 hides the whole GameObject through
 * CloseTutorial.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
	public Image Img_Back;

	public Button Btn_Yes;

	public Button Btn_No;

	/// <summary>
	/// Optional RawImage on this same GameObject. When present, it receives the texture of every
	/// page sprite so it shows the same image as Img_Back.
	/// </summary>
	private RawImage image_scale;

	/// <summary>
	/// Set by ShowTutorial. While true, input in Update moves to the next page.
	/// </summary>
	private bool isShowTuto = false;

	/// <summary>
	/// Current page, 1 to 7 while displayed. Values above 7 make ShowNextTutorial close the guide.
	/// </summary>
	private int pageCnt = 1;

	/// <summary>
	/// Maps each page number to its Text_Group child and is filled once by SettingBase. Pages
	/// without a group have no entry.
	/// </summary>
	private Dictionary<int, Transform> dicTrans = new Dictionary<int, Transform>();

	/// <summary>
	/// Holds child Text objects by GameObject name. It exists only during BaseSetText, which sets
	/// it to null at the end.
	/// </summary>
	private Dictionary<string, Text> mapTexts;

	/// <summary>
	/// Guards SettingBase so the group cache is built only on the first enable.
	/// </summary>
	private bool bSetting;

	private void Update()
	{
		if (Input.touchCount > 0)
		{
			// Only the first touch that began this frame counts. The break stops a multi-finger
			// tap from skipping several pages, and it runs even when the guide is not showing.
			for (int i = 0; i < Input.touchCount; i++)
			{
				Touch touch = Input.GetTouch(i);
				if (touch.phase == TouchPhase.Began)
				{
					if (isShowTuto)
					{
						// Incremented before ShowNextTutorial, so a tap on page 7 sets pageCnt to
						// 8 and closes the guide.
						pageCnt++;
						ShowNextTutorial();
					}
					break;
				}
			}
		}
		if (Input.GetKeyUp(KeyCode.Escape) && isShowTuto)
		{
			pageCnt++;
			ShowNextTutorial();
		}
	}

	/// <summary>
	/// Texts are filled again on every enable, while the group lookup is built only once.
	/// </summary>
	private void OnEnable()
	{
		BaseSetText();
		SettingBase();
	}

	private void SettingBase()
	{
		// Fetched on each enable, before the bSetting check, so the RawImage reference is
		// refreshed even after the first setup.
		image_scale = GetComponent<RawImage>();
		if (base.gameObject == null || bSetting)
		{
			return;
		}
		dicTrans.Clear();
		// Looks for Text_Group1 through Text_Group7 among the immediate children, since
		// Transform.Find with a plain name does not search deeper. Any group that is missing is
		// skipped.
		for (int i = 1; i < 8; i++)
		{
			Transform textGroup = base.gameObject.transform.Find("Text_Group" + i);
			if (!(textGroup == null))
			{
				dicTrans.Add(i, textGroup);
			}
		}
		bSetting = true;
	}

	private void BaseSetText()
	{
		mapTexts = new Dictionary<string, Text>();
		// Includes inactive children so text on hidden pages is also set. Child names must be
		// unique, because Dictionary.Add throws on a repeated key.
		Text[] texts = GetComponentsInChildren<Text>(true);
		foreach (Text text in texts)
		{
			mapTexts.Add(text.gameObject.name, text);
		}
		// Each call below passes one named Text to GameScene.SetText with a text ID and, for some,
		// extra arguments. CheckNSet skips any name that has no matching child.
		CheckNSet("tutorial_text1", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100164);
		});
		CheckNSet("tutorial_text2", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100165);
		});
		CheckNSet("tutorial_text3", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100166);
		});
		CheckNSet("tutorial_text4", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100168);
		});
		CheckNSet("tutorial_text5", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100169);
		});
		CheckNSet("tutorial_text6", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100170);
		});
		CheckNSet("tutorial_text7", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100172);
		});
		CheckNSet("tutorial_text8", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100174);
		});
		CheckNSet("tutorial_text9", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100176);
		});
		CheckNSet("tutorial_text10", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100178);
		});
		CheckNSet("tutorial_text11", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100180);
		});
		CheckNSet("tutorial_text12", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100182);
		});
		CheckNSet("tutorial_text13", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100183);
		});
		CheckNSet("tutorial_text14", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100184);
		});
		CheckNSet("tutorial_text15", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100186);
		});
		CheckNSet("tutorial_text16", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100187);
		});
		CheckNSet("tutorial_text17", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100188);
		});
		CheckNSet("tutorial_text18", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100070, 1, new sConv(100));
		});
		CheckNSet("tutorial_text19", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100068, 1);
		});
		CheckNSet("tutorial_text20", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100001);
		});
		CheckNSet("tutorial_text21", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100070, 1, new sConv(102));
		});
		CheckNSet("tutorial_text22", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 10002, 14);
		});
		CheckNSet("tutorial_text23", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100072, " 100");
		});
		CheckNSet("tutorial_text24", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100033);
		});
		CheckNSet("tutorial_text25", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100034, string.Format("Lv {0}", 500));
		});
		CheckNSet("tutorial_text26", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100035);
		});
		CheckNSet("tutorial_text27", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100190);
		});
		CheckNSet("tutorial_text28", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100191);
		});
		CheckNSet("tutorial_text29", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100193);
		});
		CheckNSet("tutorial_text30", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100194);
		});
		CheckNSet("tutorial_text31", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100192);
		});
		CheckNSet("tutorial_text32", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100070, 1, new sConv(200));
		});
		CheckNSet("tutorial_text33", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100063, 60);
		});
		CheckNSet("tutorial_text34", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100088);
		});
		CheckNSet("tutorial_text35", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 200);
		});
		CheckNSet("tutorial_text36", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100090);
		});
		CheckNSet("tutorial_text37", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100090);
		});
		CheckNSet("tutorial_text38", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100197);
		});
		CheckNSet("tutorial_text39", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100199);
		});
		CheckNSet("tutorial_text40", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100200);
		});
		CheckNSet("tutorial_text41", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100201);
		});
		CheckNSet("tutorial_text42", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100070, 1, new sConv(300));
		});
		CheckNSet("tutorial_text43", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100072, " 100");
		});
		CheckNSet("tutorial_text44", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100203);
		});
		CheckNSet("tutorial_text45", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100204);
		});
		CheckNSet("tutorial_text46", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100205);
		});
		CheckNSet("tutorial_text47", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100206);
		});
		CheckNSet("tutorial_text48", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100031, 0, 15);
		});
		CheckNSet("tutorial_text49", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 100032, 0);
		});
		CheckNSet("tutorial_text50", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 40041, 1000, 1, 1000);
		});
		CheckNSet("tutorial_text51", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 40040, 100000, 471, 100000);
		});
		CheckNSet("tutorial_text52", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 40044, 500, 1, 500);
		});
		CheckNSet("tutorial_text53", delegate(Text t)
		{
			GameScene.Instance.SetText(t, 40043, 500, 3, 500);
		});
		// Dropping the map afterwards turns any later CheckNSet call into a no-op.
		mapTexts.Clear();
		mapTexts = null;
	}

	/// <summary>
	/// Runs act on the Text registered under title. Does nothing when the map is gone, the title is
	/// empty or unknown, or act is null.
	/// </summary>
	private void CheckNSet(string title, Action<Text> act)
	{
		if (mapTexts == null || string.IsNullOrEmpty(title) || act == null)
		{
			return;
		}
		if (mapTexts.ContainsKey(title))
		{
			act(mapTexts[title]);
		}
	}

	/// <summary>
	/// Resets to page 1 and sets Img_Back to opaque white so the sprite shows with its own colors.
	/// </summary>
	public void ShowTutorial()
	{
		isShowTuto = true;
		pageCnt = 1;
		Img_Back.color = new Color(1f, 1f, 1f, 1f);
		// The asset path is built by appending the page number, so page 1 loads ui/guide01 and
		// page 7 loads ui/guide07.
		Img_Back.sprite = (Sprite)Resources.Load("ui/guide0" + pageCnt, typeof(Sprite));
		if (image_scale != null)
		{
			image_scale.texture = Img_Back.sprite.texture;
		}
		VisibleTextGroup();
	}

	public void ShowNextTutorial()
	{
		// Reached from Update after pageCnt is incremented. A pageCnt of 8 or more ends the guide
		// instead of loading an image.
		if (pageCnt > 7)
		{
			CloseTutorial();
			return;
		}
		Img_Back.sprite = (Sprite)Resources.Load("ui/guide0" + pageCnt, typeof(Sprite));
		if (image_scale != null)
		{
			image_scale.texture = Img_Back.sprite.texture;
		}
		VisibleTextGroup();
	}

	/// <summary>
	/// Deactivating the GameObject stops Update from running, and the next activation runs
	/// OnEnable, which fills the texts again.
	/// </summary>
	public void CloseTutorial()
	{
		base.gameObject.SetActive(false);
		pageCnt = 1;
	}

	private void VisibleTextGroup()
	{
		// When the page has no cached group, the visibility from the previous page is left as it
		// is. Otherwise only the group whose key equals pageCnt is active, so on page 3
		// Text_Group3 shows and the rest are hidden.
		if (!dicTrans.ContainsKey(pageCnt))
		{
			return;
		}
		foreach (int key in dicTrans.Keys)
		{
			dicTrans[key].gameObject.SetActive(key == pageCnt);
		}
	}
}
