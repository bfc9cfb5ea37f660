// Stand-in for Managed DirectX (Microsoft.DirectX, Microsoft.DirectX.Direct3D), a renderer that is
// not available here. It holds only the members FF11's texture code calls; a texture keeps its
// pixel bytes in memory and nothing is drawn.
using System.IO;

namespace Microsoft.DirectX
{
	public class GraphicsStream : MemoryStream
	{
		public GraphicsStream(byte[] buffer) : base(buffer, true)
		{
		}

		public void Write(uint value)
		{
			Write(System.BitConverter.GetBytes(value), 0, 4);
		}

		public void Write(byte[] value)
		{
			Write(value, 0, value.Length);
		}
	}
}

namespace Microsoft.DirectX.Direct3D
{
	public enum Format { R8G8B8 = 20, A8R8G8B8 = 21, A1R5G5B5 = 25 }
	public enum Usage { None = 0 }
	public enum Pool { Managed = 1 }
	public enum LockFlags { None = 0 }

	public class Device
	{
	}

	public class Texture : System.IDisposable
	{
		private int m_pitch;
		private byte[] m_pixels;

		public Texture(Device device, int width, int height, int levels, Usage usage, Format format, Pool pool)
		{
			m_pitch = width * (format == Format.R8G8B8 ? 3 : format == Format.A1R5G5B5 ? 2 : 4);
			m_pixels = new byte[m_pitch * height];
		}

		public GraphicsStream LockRectangle(int level, LockFlags flags, out int pitch)
		{
			pitch = m_pitch;
			return new GraphicsStream(m_pixels);
		}

		public void UnlockRectangle(int level)
		{
		}

		public void Dispose()
		{
			m_pixels = null;
		}
	}
}
