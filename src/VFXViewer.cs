/*
 * Previews effects by instantiating every prefab once and keeping the copies hidden. Each Fire1
 * press hides the current copy and shows the next, wrapping back to the first.
 */
using UnityEngine;
using System.Collections.Generic;

public class VFXViewer: MonoBehaviour
{
	public GameObject [] vfxObjects;
	public List<GameObject> vfx;
	public int currentEffect;

	

	void Awake()
	{
		vfx = new List<GameObject>();
		for (int i = 0; i < vfxObjects.Length; i++) {
			var v = GameObject.Instantiate(vfxObjects[i]) as GameObject;
			v.SetActive(false);
			vfx.Add(v);
		}
		currentEffect = 0;
		// An empty vfxObjects makes this index fail.
		vfx[currentEffect].SetActive(true);

	}

	// Update is called once per frame
	void Update ()
	{
		if (Input.GetButtonDown("Fire1")) {
			ChangeEffect();
		}
	}

	void ChangeEffect()
	{
		vfx[currentEffect].SetActive(false);
		currentEffect++;
		if (currentEffect >= vfx.Count) {
			currentEffect = 0;
		}
		vfx[currentEffect].SetActive(true);
	}
}
