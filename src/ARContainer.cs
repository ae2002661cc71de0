/*
 * Exposes an AR entry point whose availability check always returns false and whose object setter
 * does nothing.
 */
using UnityEngine;

public class ARContainer : MonoBehaviour
{
	public const string SUPPORT_IOS_VERSION = "11.3";

	private static ARContainer _get = null;

	public static ARContainer GET
	{
		get {
			return _get;
		}
	}

	public static bool IsARAble()
	{
		return false;
	}

	public void SetARObject(Transform root)
	{
	}
}
