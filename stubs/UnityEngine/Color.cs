// Stand-in for Unity's Color (UnityEngine): an RGBA colour with components from 0 to 1.
namespace UnityEngine
{
	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;
	}
}
