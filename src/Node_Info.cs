/*
 * One path node: its position, incoming and outgoing control points, the length of its outgoing
 * segment, and 25 steps of arc-length fractions.
 */
using UnityEngine;

public class Node_Info
{
	public const int STEPS = 25;
	public const double GAP = 1.0 / STEPS;

	public int index = 0;
	public ExchangePathInfo exchange_info;
	public Vector3 node_pos = Vector3.zero;
	public Vector3[] control_nodes = new Vector3[2] { Vector3.zero, Vector3.zero };
	public double distance = 0;

	public double[]  dis_s = new double[STEPS];
	public double[]  dis_e = new double[STEPS];

	public bool reserve_on = true;

	public Node_Info(Vector3 pos)
	{
		control_nodes[0] = control_nodes[1] = node_pos = pos;
	}

	public float GetRate(float rate, ref int idx)
	{
		if(idx < 0)
			return 0f;

		if(idx >= STEPS)
			return 1f;

		// Finds the step whose span holds rate and interpolates inside it: dis_s 0.1, dis_e 0.05
		// and rate 0.125 at step 3 give (3 + 0.5) * 0.04 = 0.14.
		for(int i = idx; i < STEPS; ++i)
		{
			if(dis_s[i] + dis_e[i] > rate)
			{
				idx = i;
				rate = (float)((i + (rate - dis_s[i]) / dis_e[i]) * GAP);
				break;
			}
		}

		return rate;
	}
}
