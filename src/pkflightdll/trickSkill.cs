namespace pkflightdll
{
	public class trickSkill
	{
		public bool unlocked;
	}
}
