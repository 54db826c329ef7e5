namespace autoRouteLogin
{
	public partial class GoldShell
	{
	}
}
