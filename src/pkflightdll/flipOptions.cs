using UnityEngine;

namespace pkflightdll
{
	// A struct: the flip hero takes its own copy of the level's options.
	public struct flipOptions
	{
		public string firstTrick;
		public string twoTrick;
		public string flipSide;
		public float startAngle;
		public bool isHorizontalBar;
		public bool isHandStay;
		public bool isMoon;
		public Vector3 horizontalBarRotateDot;
		public Vector3 rotateDirection;
		public Vector3 rotateFlipDirection;
		public Vector3 rotateAroundVector;
		public Transform horizontalbarTransform;
	}
}
