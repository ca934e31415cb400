// Stand-in for UnityEngine's LayerMask (Unity 4 API): a bit mask, with a fixed layer name table.
namespace UnityEngine
{
	public struct LayerMask
	{
		// Unity's built-in layers, plus the game's own "PopUp" layer.
		static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "PopUp" };

		int m_Mask;

		public int value { get { return m_Mask; } }

		public static implicit operator int(LayerMask mask)
		{
			return mask.m_Mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask;
			mask.m_Mask = intVal;
			return mask;
		}

		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < s_Names.Length; i++)
			{
				if (s_Names[i] != null && s_Names[i] == layerName)
				{
					return i;
				}
			}
			return -1;
		}
	}
}
