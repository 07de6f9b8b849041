namespace pkflightdll
{
	public class gameSettings
	{
		// "on" or "off".
		public string renderFog = "on";
		public bool cameraInverted;
	}
}
