using UnityEngine;

namespace pkflightdll
{
	// One item of a cloth catalogue.
	public class clothItem
	{
		public clothType type;
		public Mesh mesh;
		public Material material;
	}
}
