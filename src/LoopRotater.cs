/*
 * Each frame sets a radial fill to the fractional second and turns a transform backward through
 * one full revolution every four seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoopRotater : MonoBehaviour
{
	public Image Rotater;
	public Transform RootRotater;

	void Update()
	{
		if(Rotater != null)
			Rotater.fillAmount = Time.time - (int)Time.time;

		if(RootRotater != null)
		{
			float rot = Time.time * 15 / 60;
			RootRotater.localEulerAngles = new Vector3(0, 0, (1 - (rot - (int)rot)) * 360);
		}
	}
}
