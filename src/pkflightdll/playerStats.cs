namespace pkflightdll
{
	public class playerStats
	{
		public int topClothSelectedIndex;
		public int bottomClothSelectedIndex;
		public int footClothSelectedIndex;
		public int coinCount;
		public heroSkillSet heroSkills = new heroSkillSet();
	}
}
