/*
 * Stores preview settings for a Unity property attribute: a download, a cached texture, a layout
 * rectangle, an expiry, and an offset and width.
 */
using UnityEngine;

namespace Gaia
{
	public class PreviewTextureAttribute:PropertyAttribute {
		public WWW m_www = null;
		public Texture2D m_cached = null;
		public float m_offset = 0f;
		public Rect m_lastPosition = new Rect(0f,0f,0f,0f);
		public long m_expire = 6000000000;
		public float m_width = 1f;

		public PreviewTextureAttribute ()
		{

		}

		public PreviewTextureAttribute(int expire)
		{
			// The cast to long comes before multiplying so large values do not overflow int; 600
			// gives 6,000,000,000, the default.
			m_expire = (long)expire * 1000 * 10000;
		}
		public PreviewTextureAttribute(float offset, float width)
		{
			m_offset = offset;
			m_width = width;
		}
	}
}
