using UnityEngine;

namespace pkflightdll
{
	public struct flipPositionOptions
	{
		public Vector3 position;
		public string direction;
		public bool isHorizontalBar;
		public Transform horizontalbarTransform;
	}
}
