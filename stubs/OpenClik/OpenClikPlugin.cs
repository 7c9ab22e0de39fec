// Stand-in for the OpenClik ad banner plug-in: no ads; it records whether the banner was hidden.
public static class OpenClikPlugin
{
	public static bool hidden;
	public static void Hide() { hidden = true; }
}
