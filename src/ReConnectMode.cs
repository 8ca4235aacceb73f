/// <summary>
/// オンライン対戦のソケット再接続の段階 (BattleMain.OnSocketClose / OnSocketOpen)
/// </summary>
public enum ReConnectMode
{
	NORMAL,
	CUTOFF,
	RECONNECT,
}
