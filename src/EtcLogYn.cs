/// <summary>
/// Extra log targets of FabricLogger.Log.
/// </summary>
[System.Flags]
public enum EtcLogYn
{
    None = 0,
    RetentionReport = 1,
    Facebook = 2,
}
