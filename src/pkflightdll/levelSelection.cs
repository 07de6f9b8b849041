namespace pkflightdll
{
	public class levelSelection
	{
		// "free" has no timer and no score.
		public string mode;
		public int index;
	}
}
