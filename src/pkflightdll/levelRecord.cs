namespace pkflightdll
{
	public class levelRecord
	{
		public int bestScore;
	}
}
