using UnityEngine;

/// <summary>
/// Moves the object along a CustomPathManager path of its type, node after node, looping.
///  - At a node with exchange info the mover may switch to the named path.
///  - StartMove(first: true) puts the object on a random node of a path of its type; otherwise it
///    walks from where it stands to the nearest node first.
///  - The move begins on the next frame. It starts by itself when nobody started it, and waits
///    while no path of its type is loaded.
/// </summary>
public class CustomPathMover : CustomPathMoverBase
{
    public enum MOVER_TYPE
    {
        LAND = 0,
        AIR = 1,
        SPLINE = 2,
    }

    public MOVER_TYPE _type = MOVER_TYPE.LAND;

    private CustomPathManager path = null;
    private Node_Info seg_start = null;
    private Node_Info seg_end = null;
    private float moved = 0f;
    private int step = 0;

    private bool need_start = true;
    private bool start_first = true;

    public override void StartMove(bool first)
    {
        if (first)
            path = null;

        need_start = true;
        start_first = first;
    }

    /// <summary>
    /// Hands the object over to a CustomPathMoverRigid (free movement, e.g. in AR).
    /// </summary>
    public void SwapToRigid()
    {
        enabled = false;

        CustomPathMoverRigid rigid = GetComponent<CustomPathMoverRigid>();
        if (rigid == null)
            rigid = gameObject.AddComponent<CustomPathMoverRigid>();

        rigid.enabled = true;
        rigid.ChangeSpeed(speed);
        rigid.StartMove(true);
    }

    void Update()
    {
        if (path == null && !need_start)
        {
            // The path was unloaded: walk onto the next one from here.
            need_start = true;
            start_first = false;
        }

        if (need_start)
            Begin();

        if (need_start || seg_start == null || seg_end == null)
            return;

        float length = (float)seg_start.distance;
        if (length <= 0f)
        {
            NextSegment();
            return;
        }

        moved += speed * Time.deltaTime;
        while (moved >= length)
        {
            moved -= length;
            NextSegment();
            length = (float)seg_start.distance;
            if (length <= 0f)
                return;
        }

        Vector3 pos = CustomPathManager.CalcPos(seg_start, seg_end, moved / length, ref step);
        Face(pos - TR.position);
        TR.position = pos;
    }

    void Begin()
    {
        if (path == null)
            path = CustomPathManager.GetPathManagerByType((int)_type);
        if (path == null)
            return;

        int count = CountNodes(path);
        if (count == 0)
            return;

        need_start = false;

        if (start_first)
        {
            Node_Info node = path.GetNodeInfo(Random.Range(0, count));
            TR.position = node.node_pos;
            SetSegment(node, path.GetNodeInfo(node.index + 1));
        }
        else
        {
            Node_Info target = FindNearest(path, count);
            SetSegment(CustomPathManager.MakeDummyNode(TR, target), target);
        }
    }

    void SetSegment(Node_Info start, Node_Info end)
    {
        seg_start = start;
        seg_end = end;
        moved = 0f;
        step = 0;
    }

    void NextSegment()
    {
        Node_Info arrived = seg_end;

        if (arrived.exchange_info != null)
        {
            CustomPathManager other = CustomPathManager.GetPathManager(arrived.exchange_info.GetExchangeName());
            if (other != null && other != path)
            {
                Node_Info target = other.GetNodeInfo(arrived.exchange_info.path_node);
                if (target != null)
                {
                    path = other;
                    SetSegment(CustomPathManager.MakeDummyNode(TR, target), target);
                    return;
                }
            }
        }

        SetSegment(arrived, path.GetNodeInfo(arrived.index + 1));
    }

    static int CountNodes(CustomPathManager manager)
    {
        // GetNodeInfo wraps around, so the first index that gives back another node is the count.
        int count = 0;
        while (true)
        {
            Node_Info node = manager.GetNodeInfo(count);
            if (node == null || node.index != count)
                return count;
            count++;
        }
    }

    Node_Info FindNearest(CustomPathManager manager, int count)
    {
        Node_Info nearest = null;
        float best = float.MaxValue;
        for (int i = 0; i < count; ++i)
        {
            Node_Info node = manager.GetNodeInfo(i);
            float dist = Vector3.Distance(TR.position, node.node_pos);
            if (dist < best)
            {
                best = dist;
                nearest = node;
            }
        }
        return nearest;
    }
}
