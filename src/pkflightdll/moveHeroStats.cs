namespace pkflightdll
{
	public struct moveHeroStats
	{
		public bool letJump;
		public bool letFlip;
	}
}
