/*
 * Builds a looping path from this object's direct children and registers it in a static map keyed
 * by GameObject name. A path can be found by name or picked at random among paths of one _type.
 * Each child is a node, and its first two children supply the incoming and outgoing control
 * points. Each segment is two quadratic Bezier curves joined midway between the inner control
 * points, and BuildDistance measures it so Node_Info.GetRate can remap rates toward even speed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class CustomPathManager : MonoBehaviour
{
	public const int D_COUNT = 100;
	public int _type;

	private static Dictionary<string, CustomPathManager> map_paths = new Dictionary<string, CustomPathManager>();
	/// <summary>
	/// Shared scratch buffer of cumulative sample lengths, overwritten by every BuildDistance call.
	/// </summary>
	private static double[] distances = new double[D_COUNT];
	private List<Node_Info> nodes = new List<Node_Info>();
	public bool ping_pong = false;

	public static CustomPathManager GetPathManagerByType(int type)
	{
		if(map_paths.Count == 0)
			return null;

		var arrs = map_paths.Values.Where(path => path._type == type).ToList();
		if(arrs == null || arrs.Count == 0)
			return null;

		return arrs[UnityEngine.Random.Range(0, arrs.Count)];
	}

	public static CustomPathManager GetPathManager(string path_name)
	{
		if(string.IsNullOrEmpty(path_name) || !map_paths.ContainsKey(path_name))
			return null;

		return map_paths[path_name];
	}

	void Awake()
	{
		// Build fills nodes before BuildDistance reads them, and a later object with the same name
		// replaces the earlier map entry.
		Build();

		if(map_paths.ContainsKey(name))
			map_paths.Remove(name);

		map_paths.Add(name, this);

		BuildDistance();
	}

	void OnDestroy()
	{
		// The ownership check stops a replaced duplicate from removing the newer path registered
		// under its name.
		if(map_paths.ContainsKey(name) && map_paths[name] == this)
		{
			map_paths.Remove(name);
		}
	}

	public void Build()
	{
		nodes.Clear();
		Node_Info node = null;

		var is_play = Application.isPlaying;
		for(var i = 0; i < transform.childCount; ++i)
		{
			Transform tr = transform.GetChild(i);
			if(tr == null)
				continue;

			node = new Node_Info(tr.position);
			node.index = i;
			node.reserve_on = true;

			Transform cp = tr.childCount > 0 ? tr.GetChild(0) : null;
			if(cp != null)
				node.control_nodes[0] = cp.position;

			cp = tr.childCount > 1 ? tr.GetChild(1) : null;
			if(cp != null)
				node.control_nodes[1] = cp.position;

			var custom = tr.GetComponent<CustomPathNode>();
			if(custom != null && custom.exchange_info != null)
				node.exchange_info = custom.exchange_info;

			nodes.Add(node);

			// Node markers are hidden while playing and shown in the editor; in the editor,
			// lengths are measured here instead of in Awake.
			tr.gameObject.SetActive(!is_play);

			if(!is_play)
			{
				if(i > 0)
					BuildDistance(nodes[i - 1], nodes[i]);
			}
		}

		if(!is_play && nodes.Count > 0)
			BuildDistance(nodes[nodes.Count - 1], nodes[0]);
	}

	public void BuildDistance()
	{
		// GetNodeInfo wraps i + 1, so the last node is measured toward node 0.
		for(var i = 0; i < nodes.Count; ++i)
			BuildDistance(GetNodeInfo(i), GetNodeInfo(i+1));
	}

	public static void BuildDistance(Node_Info start, Node_Info end)
	{
		if(start == null || end == null)
			return;
		
		Vector3 prevE = start.node_pos;
		Vector3 nextE = Vector3.zero;

		float rate = 0.0f;
		float dist = 0.0f;

		// Samples rates 0, 0.01 … 0.99 and adds each chord to start.distance; sample 0 equals
		// start.node_pos, so distances[0] and dis_s[0] are 0.
		for(var i = 0; i < D_COUNT; ++i)
		{
			rate = i * 0.01f;
			nextE = CalcPosByUniform(start, end, rate);
			dist = Vector3.Distance(prevE, nextE);
			prevE = nextE;

			start.distance += dist;

			distances[i] = start.distance;
		}

		// Step i reads the length at rate i * 0.04 (sample i * 4) as a fraction of the total;
		// dis_e holds each step's width, and the last step's width is 1 minus its start.
		for(int i = 0; i < Node_Info.STEPS; ++i)
		{
			double dis = distances[i * 4];

			start.dis_s[i] = dis / start.distance;

			if(i > 0)
			{
				start.dis_e[i-1] = start.dis_s[i] - start.dis_s[i-1];
				if(i == Node_Info.STEPS - 1)
					start.dis_e[i] = 1 - start.dis_s[i];
			}
		}
	}

	int CalcIndex(int idx)
	{
		// With 4 nodes, index 6 becomes 2. Callers check for an empty list because modulo by zero
		// throws, and negative indexes pass unchanged.
		if(idx >= nodes.Count)
			return idx % nodes.Count;

		return idx;
	}

	public float GetDistance(int idx)
	{
		if(nodes.Count <= 0)
			return 0f;

		return (float)nodes[CalcIndex(idx)].distance;
	}

	public Node_Info GetNodeInfo(int idx)
	{
		if(nodes.Count <= 0)
			return null;

		return nodes[CalcIndex(idx)];
	}

	public static Node_Info MakeDummyNode(Transform tr, Node_Info end)
	{
		if(tr == null || end == null)
			return null;
		
		// Control points sit on tr.forward at 30% of the distance to end, e.g. 3 units for a
		// 10-unit gap; the swap makes the outgoing point the one nearer end.
		Vector3 normal = tr.forward.normalized * (Vector3.Distance(tr.position, end.node_pos) * 0.3f);
		Node_Info info = new Node_Info(tr.position);

		Vector3 n1 = tr.position - normal;
		Vector3 n2 = tr.position + normal;
		if(Vector3.Distance(end.node_pos, n1) > Vector3.Distance(end.node_pos, n2))
		{
			Vector3 tmp = n2;
			n2 = n1;
			n1 = tmp;
		}
		info.control_nodes[0] = n1;
		info.control_nodes[1] = n2;


		BuildDistance(info, end);
		return info;
	}

	public Vector3 CalcPos(int start, int end, float rate)
	{
		if(nodes.Count == 0)
			return Vector3.zero;

		if(start >= nodes.Count)
			start = start % nodes.Count;

		if(end >= nodes.Count)
			end = end % nodes.Count;

		if(start == end)
			return nodes[start].node_pos;

		return CalcPosByUniform(nodes[start], nodes[end], rate);
	}

	public static Vector3 CalcPos(Node_Info start, Node_Info end, float rate, ref int index)
	{
		if(start == null || end == null)
			return Vector3.zero;
		
		// Because mid is halfway between the two inner control points, both halves meet at mid
		// with equal tangents, giving a smooth join.
		Vector3 mid = (end.control_nodes[0] + start.control_nodes[1]) * 0.5f;

		// index caches the step found, so increasing rates resume the search from there.
		var new_rate = start.GetRate(rate, ref index);

		if(new_rate < 0.5f)
			return CalcBezier(start.node_pos, start.control_nodes[1], mid, new_rate*2);
		else
			return CalcBezier(mid, end.control_nodes[0], end.node_pos, (new_rate-0.5f)*2);
	}

	public static Vector3 CalcPosByUniform(Node_Info start, Node_Info end, float rate)
	{
		if(start == null || end == null)
			return Vector3.zero;
		
		Vector3 mid = (end.control_nodes[0] + start.control_nodes[1]) * 0.5f;
			
		if(rate <= 0.5f)
			return CalcBezier(start.node_pos, start.control_nodes[1], mid, rate*2);
		else
			return CalcBezier(mid, end.control_nodes[0], end.node_pos, (rate-0.5f)*2);
	}

	static Vector3 CalcBezier(Vector3 s, Vector3 m, Vector3 e, float rate)
	{
		return Vector3.Lerp(Vector3.Lerp(s, m, rate), Vector3.Lerp(m, e, rate), rate);
	}
}
