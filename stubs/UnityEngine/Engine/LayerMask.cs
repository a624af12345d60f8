// Stands in for UnityEngine.LayerMask: the project's named layers. Unity's built-in layers come first; the project's own layer table (its TagManager, not shipped) is filled as names are asked for, from layer 8 up.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		private static readonly string[] _names = new string[32];

		public int value;

		static LayerMask()
		{
			_names[0] = "Default";
			_names[1] = "TransparentFX";
			_names[2] = "Ignore Raycast";
			_names[4] = "Water";
			_names[5] = "UI";
		}

		public static implicit operator int(LayerMask mask)
		{
			return mask.value;
		}

		public static implicit operator LayerMask(int value)
		{
			return new LayerMask { value = value };
		}

		/// <summary>
		/// The layer of that name; a new name takes the next free user layer (8 to 31), and -1 once
		/// all are taken.
		/// </summary>
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
			{
				return -1;
			}
			lock (_names)
			{
				for (int i = 0; i < 32; i++)
				{
					if (_names[i] == layerName)
					{
						return i;
					}
				}
				for (int i = 8; i < 32; i++)
				{
					if (_names[i] == null)
					{
						_names[i] = layerName;
						return i;
					}
				}
			}
			return -1;
		}

		public static string LayerToName(int layer)
		{
			if (layer < 0 || layer > 31)
			{
				return string.Empty;
			}
			return _names[layer] ?? string.Empty;
		}
	}
}
