/*
 * Shows a horizontally snapping list of lands (oases), one slot per land with Service above 0, and
 * tracks which slot is centred. Awake clones the template slot once per land and sizes the scroll
 * content. SetData then orders the lands so owned and free ones come first, fills the slots and
 * can jump to a start index. The scroll's move_complete callback (ScrollEvent) is the only place
 * that updates index, so MovePre and MoveNxt rely on it to keep the index and arrow buttons in
 * step.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ScottGarland;

public class OasisSelect_Popup : WindowPanel
{
    private List<OasisSelectSlot> list_slot = new List<OasisSelectSlot>();

    private Button pre_btn = null;
    private Button nxt_btn = null;

    /// <summary>
    /// Index of the slot currently centred, written by ScrollEvent and SetData.
    /// </summary>
    private int index = 0;

    private void Awake()
    {
        pre_btn = Util.Find_N_Get<Button>(TR, "Pre");
        nxt_btn = Util.Find_N_Get<Button>(TR, "Next");
        MagneticScroll scroll = Util.Find_N_Get<MagneticScroll>(TR, "Scroll");
        if (scroll != null) { scroll.move_complete = ScrollEvent; }

        var content = TR.Find("Scroll/Viewport/Content");
        Transform model = TR.Find("Scroll/Viewport/Content/OasisItem");
        if (model != null)
        {
            OasisSelectSlot slot = model.GetComponent<OasisSelectSlot>();
            if (slot == null) { slot = model.gameObject.AddComponent<OasisSelectSlot>(); }
            // The template object is itself the first slot, so the loop below starts at 1 and adds
            // count - 1 clones.
            list_slot.Add(slot);

            int count = Table.Data_Land.Values.Where(a => { return a.Service > 0; }).Count();
            for (int i = 1; i < count; i++)
            {
                Transform copy = UnityEngine.Object.Instantiate(model.gameObject).transform;
                Util.AttachNInit(content, copy);

                slot = copy.GetComponent<OasisSelectSlot>();
                if (slot == null) { slot = copy.gameObject.AddComponent<OasisSelectSlot>(); }
                list_slot.Add(slot);
            }
        }

        // 스크롤 사이즈 조절
        float cell_x = 1200; // 초기 사이즈
        var grid = content.GetComponent<UnityEngine.UI.GridLayoutGroup>();
        if (grid != null) { cell_x = grid.cellSize.x; }
        RectTransform rt_content = content as RectTransform;
        Vector2 size = rt_content.sizeDelta;
        // Width is cell width times (slots - 1), e.g. 4 slots at 1200 gives 3600, so the last cell
        // can still be scrolled to.
        size.x = (cell_x * (list_slot.Count - 1));
        rt_content.sizeDelta = size;

        // index 초기화
        ScrollEvent(0, 0);
    }

    public void SetData(int start = -1)
    {

        List<Land> list_out = new List<Land>();                                         // 해금된 곳
        List<Land> list_view = Table.Data_Land.Values.Where(a => { return a.Service == 1; }).ToList();          // 지금 가능한 곳
        List<Land> list_later = Table.Data_Land.Values.Where(a => { return a.Service == 2; }).ToList();          // 나중에 추가될 곳

        // Owned lands found in the table go to the unlocked list and are taken out of the
        // currently available list.
        foreach (int land_num in GameScene.Instance.has_land.Values)
        {
            if (Table.Data_Land.ContainsKey(land_num))
            {
                Land land_t = Table.Data_Land[land_num];
                list_out.Add(land_t);
                list_view.Remove(land_t);
            }
        }

        // 가격이 0원인 것들은 해금된 곳으로 분리
        for (int i = list_view.Count - 1; i >= 0; i--)
        {
            if (list_view[i].Price == 0)
            {
                list_out.Add(list_view[i]);
                list_view.RemoveAt(i);
            }
        }


        list_out.Sort((Land a, Land b) =>
        {
            return a.Priority.CompareTo(b.Priority);
        });
        list_view.Sort((Land a, Land b) =>
        {
            return a.Priority.CompareTo(b.Priority);
        });
        list_later.Sort((Land a, Land b) =>
        {
            return a.Priority.CompareTo(b.Priority);
        });

        List<Land> list_land = new List<Land>();
        list_land.AddRange(list_view);
        list_land.AddRange(list_later);


        // The first list_out.Count slots show unlocked lands (true); the rest take the
        // available-then-later lands in order.
        for (int i = 0; i < list_slot.Count; i++)
        {
            if (i < list_out.Count)
            {
                list_slot[i].SetData(list_out[i], true);
            }
            else
            {
                int i_can = i - list_out.Count;
                list_slot[i].SetData(list_land[i_can], false);
            }
        }

        if (start != -1)
        {
            // A start outside 1..last slot, including 0, becomes 0.
            if (start > (list_slot.Count - 1) || start <= 0)
            {
                start = 0;
            }

            // Moves by the difference from the current index, e.g. index 2 and start 5 gives
            // ToMove(3, 0, true); -1 leaves the scroll position alone.
            ToMove(start - index, 0, true);
        }
        if (start != -1) { index = start; }
    }

    public void MovePre()
    {
        // Index is not changed here; it is updated when ScrollEvent fires after the move.
        if (index <= 0)
            return;

        ToMove(-1, 0);
    }
    public void MoveNxt()
    {
        if (index >= (list_slot.Count - 1))
            return;

        ToMove(1, 0);
    }

    private void ToMove(int x, int y, bool immediate = false)
    {
        // The scroll is looked up on each call rather than cached.
        MagneticScroll scroll = Util.Find_N_Get<MagneticScroll>(TR, "Scroll");
        if (scroll != null) { scroll.ToMove(x, y, immediate); }
    }

    public void ScrollEvent(int x, int y)
    {
        index = x;
        // Pre is hidden at the first slot and Next at the last.
        if (pre_btn != null) { pre_btn.gameObject.SetActive(x != 0); }
        if (nxt_btn != null) { nxt_btn.gameObject.SetActive(x < (list_slot.Count - 1)); }
    }
}
