namespace pkflightdll
{
	public enum clothType
	{
		basic,
		big
	}
}
