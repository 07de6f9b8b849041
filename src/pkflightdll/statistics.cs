namespace pkflightdll
{
	public class statistics
	{
		public int doubleFlips;
		public int tripleFlips;
		public float maximumHeight;
		public int totalCoinsReceived;
		public int totalScore;
		public int completedMathes;
		public int jumps;
		public int falls;
	}
}
