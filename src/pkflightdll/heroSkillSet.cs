namespace pkflightdll
{
	public class heroSkillSet
	{
		// basicGroup, blansh, open, pike, twist.
		public trickSkill[] trick = { new trickSkill(), new trickSkill(), new trickSkill(), new trickSkill(), new trickSkill() };
		public int flipSpeed;
		public int jumpPower;
	}
}
