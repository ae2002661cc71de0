/*
 * A local chat window: text submitted in the input field is appended as a new line in a scroll
 * view. Open clears any earlier lines and then looks up the input, the scroll view and a hidden
 * template line, only once. Each message clones the template into the scroll content, keeps at
 * most 100 lines, resizes the content to the line count and scrolls so the newest line is visible.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Popup_Chatting : WindowPanel {
    private InputField input;
    private ScrollRect scroll;
    /// <summary>
    /// Hidden template cloned for each message line.
    /// </summary>
    private Text aLine_sample;

    // Member

    private List<Text> list = new List<Text>();


    // Methods

    public override void Open()
    {
        // Clearing before base.Open makes a reopened window start empty.
        ClearChat();

        base.Open();
        SetData();
    }

    private void ClearChat()
    {
        for (int i = list.Count - 1; i >= 0; i--)
        {
            Destroy(list[i].gameObject);
        }
        list.Clear();
    }

    private void SetData()
    {
        // Lookups run only while the field is null, so the onEndEdit listener is added just once
        // across reopenings.
        if (input == null)
        {
            input = Util.Find_N_Get<InputField>(TR, "InputField");
            // Any end of editing submits, but empty text is dropped in ReceiveMessage.
            input.onEndEdit.AddListener((string s) =>
            {
                SendMessage();
            });
        }
        if (scroll == null)
        {
            scroll = Util.Find_N_Get<ScrollRect>(TR, "Scroll View");
        }
        if (aLine_sample == null)
        {
            aLine_sample = Util.Find_N_Get<Text>(TR, "ALine");
            if (aLine_sample != null)
            {
                aLine_sample.gameObject.SetActive(false);
            }
        }
    }

    private void SendMessage()
    {
        if (input == null)
        {
            return;
        }

        PlayTouchSound();

        ReceiveMessage(input.text);
        // Resets and refocuses the field so the next line can be typed without clicking.
        input.text = string.Empty;
        input.selectionFocusPosition = 0;
        input.ActivateInputField();
        input.Select();
    }

    private void ReceiveMessage(string msg)
    {
        if (scroll == null || string.IsNullOrEmpty(msg))
        {
            return;
        }

        Text newLine = Instantiate(aLine_sample);
        if (newLine == null)
        {
            return;
        }

        RectTransform newLineRC = newLine.transform as RectTransform;
        RectTransform viewSizeRC = scroll.GetComponent<RectTransform>();
        if (newLineRC == null || viewSizeRC == null)
        {
            return;
        }

        newLineRC.parent = scroll.content;
        newLineRC.localScale = Vector3.one;
        newLine.gameObject.SetActive(true);

        Util.SetText(newLine, msg);
        list.Add(newLine);
        // Trims from the front, so the oldest lines are destroyed first.
        if (list.Count > 100)
        {
            int overflow = list.Count - 100;
            for (int i = 0; i < overflow; i++)
            {
                Destroy(list[0].gameObject);
                list.RemoveAt(0);
            }
        }

        GridLayoutGroup gridLayout = scroll.content.GetComponent<GridLayoutGroup>();
        Vector2 contentSize = scroll.content.sizeDelta;
        // Content height is the line count times the grid cell height, e.g. 30 lines × 40 = 1200.
        contentSize.y = list.Count * gridLayout.cellSize.y;
        scroll.content.sizeDelta = contentSize;

        // If the content fits the viewport it is pinned at the top. Otherwise it is offset by the
        // overflow: 1200 content in a 400 view gives y = 800, the bottom.
        if (contentSize.y <= viewSizeRC.sizeDelta.y)
        {
            scroll.content.anchoredPosition = Vector2.zero;
        }
        else
        {
            scroll.content.anchoredPosition = new Vector2(0, contentSize.y - viewSizeRC.sizeDelta.y);
        }
    }
}
