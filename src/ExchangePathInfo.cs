/// <summary>
/// Returns path_name with chance probability/10000, so the default 5000 succeeds half the time;
/// otherwise it returns an empty string.
/// </summary>
[System.Serializable]
public class ExchangePathInfo
{
	public int     path_node;
	public int probability = 5000;
	public string path_name = string.Empty;


	public string GetExchangeName()
	{
		if(probability > UnityEngine.Random.Range(0, 10000))
			return path_name;

		return string.Empty;
	}
}
