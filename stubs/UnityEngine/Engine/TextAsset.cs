// Stands in for UnityEngine.TextAsset: the contents of a text or binary file from Resources.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public byte[] bytes { get; private set; }

		public TextAsset() : this(new byte[0])
		{
		}

		internal TextAsset(byte[] bytes)
		{
			this.bytes = bytes;
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}
	}
}
