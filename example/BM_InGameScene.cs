/// <summary>Placeholder until the in-game scene is built.</summary>
public static class BM_InGameScene
{
	public static void Build() { }
	public static string Describe() { return ""; }
	public static string Show() { return ""; }
	public static string Step(string cmd, int[] a) { return ""; }
}
