using UnityEngine;

/// <summary>
/// A node of a CustomPathManager path. exchange_info names the path a mover may switch to here.
/// </summary>
public class CustomPathNode : MonoBehaviour
{
    public ExchangePathInfo exchange_info;
}
