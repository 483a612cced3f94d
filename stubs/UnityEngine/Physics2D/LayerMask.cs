// Stand-in for the Unity engine: LayerMask and the layer name table (see README.md).
namespace UnityEngine
{
	public struct LayerMask
	{
		int mask;
		/// <summary>
		/// Fixed names here; Unity reads them from the project's layer settings.
		/// </summary>
		static readonly string[] names = new string[32];
		static LayerMask()
		{
			names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
			names[8] = "Player"; names[9] = "Terrain"; names[10] = "Empty";
		}
		public int value { get { return mask; } set { mask = value; } }
		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }
		public static int NameToLayer(string layerName) { return System.Array.IndexOf(names, layerName); }
	}
}
