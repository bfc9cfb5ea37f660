using System;
using System.IO;

namespace FF11{
/// <summary>
/// Base for bit readers that pull bits from an underlying byte stream. The reader owns the stream
/// and disposes it.
/// </summary>
internal abstract class BitReader : IDisposable
{	private Stream		m_stream;

	public BitReader(Stream input){
		m_stream = input;
	}
	public virtual Stream BaseStream{
		get{ return m_stream; }
	}
	public void Close(){
		Dispose();
	}
	public abstract uint ReadBits(int read_length);
	/// <summary>
	/// Nulls the field before disposing, so a second Dispose or Close does nothing.
	/// </summary>
	public virtual void Dispose(){
		Stream stream = m_stream;
		m_stream = null;
		if(stream != null){
			stream.Dispose();
		}
	}
}

internal abstract class BitWriter : IDisposable
{	private Stream		m_stream;

	public BitWriter(Stream output){
		m_stream = output;
	}
	public virtual Stream BaseStream{
		get{ return m_stream; }
	}
	public virtual void Close(){
		Dispose();
	}
	public virtual void Flush(){
		m_stream.Flush();
	}
	public abstract void WriteBits(int write_length, uint write_data);
	/// <summary>
	/// Flush runs before the stream is released so any partly filled byte is written out. A second
	/// Dispose skips both steps because the field is already null.
	/// </summary>
	public virtual void Dispose(){
		Stream stream = m_stream;
		if(stream != null){
			Flush();
			m_stream = null;
			stream.Dispose();
		}
	}
}

internal class BitReaderLE : BitReader
{	private int m_buffer_data;
	private int m_buffer_length;

	public BitReaderLE(Stream input) : base(input) { }
	
	/// <summary>
	/// Reads one whole byte only when fewer than read_length bits are buffered, and appends it above
	/// the bits already buffered. Bits come out from the low end.
	/// </summary>
	private uint InternalReadBits(int read_length){
		if(m_buffer_length < read_length){
			int input = BaseStream.ReadByte();
			if(input == -1){ throw new EndOfStreamException(); }
			m_buffer_data |= (input << m_buffer_length);
			m_buffer_length += 8;
		}
		int mask = (1 << read_length) - 1;
		int output = m_buffer_data & mask;
		m_buffer_data >>= read_length;
		m_buffer_length -= read_length;
		return (uint)output;
	}

	/// <summary>
	/// Accepts 0 to 30 bits and reads in chunks of at most 8. A request for 0 bits returns 0
	/// without touching the stream.
	/// </summary>
	public override uint ReadBits(int read_length){
		if(read_length < 0 || 31 <= read_length){
			throw new ArgumentOutOfRangeException("read_length < 0 || read_length >= 31");
		}
		uint temp = 0;
		for(int shift = 0; read_length > 0; read_length -= 8, shift += 8){
			int t = Math.Min(read_length, 8);
			temp |= InternalReadBits(t) << shift;
		}
		return temp;
	}
}

internal class BitReaderBE : BitReader
{	private int m_buffer_data;
	private int m_buffer_length;

	public BitReaderBE(Stream input) : base(input) {}

	/// <summary>
	/// Reads one byte only when fewer than read_length bits are buffered, and shifts it in at the low
	/// end. The top read_length bits of the buffer are returned, and only the bits below them are kept.
	/// </summary>
	private uint InternalReadBits(int read_length){
		if(m_buffer_length < read_length){
			int input = BaseStream.ReadByte();
			if(input == -1){ throw new EndOfStreamException(); }
			m_buffer_data = (m_buffer_data << 8) | input;
			m_buffer_length += 8;
		}
		int output = m_buffer_data >> (m_buffer_length - read_length);
		m_buffer_data &= (1 << (m_buffer_length - read_length)) - 1;
		m_buffer_length -= read_length;
		return (uint)output;
	}

	public override uint ReadBits(int read_length){
		if(read_length < 0 || 31 <= read_length){
			throw new ArgumentOutOfRangeException("read_length < 0 || read_length >= 31");
		}
		uint temp = 0;
		for(; read_length > 0; read_length -= 8){
			int t = Math.Min(read_length, 8);
			temp = (temp << t) | InternalReadBits(t);
		}
		return temp;
	}
}

internal class BitWriterLE : BitWriter
{	private int m_buffer_data;
	private int m_buffer_length;

	public BitWriterLE(Stream output) : base(output) { }

	/// <summary>
	/// Pads any pending partial byte out with zero bits and writes it.
	/// </summary>
	public override void Flush(){
		if(m_buffer_length > 0){ WriteBits(8 - m_buffer_length, 0); }
		base.Flush();
	}

	/// <summary>
	/// Each call writes at most one byte, so write_length must stay at 8 or below for the buffer to
	/// hold fewer than 8 pending bits.
	/// </summary>
	private void InternalWriteBits(int write_length, uint write_data){
		m_buffer_data |= (int)write_data << m_buffer_length;
		m_buffer_length += write_length;
		if(m_buffer_length >= 8){
			byte output = (byte)m_buffer_data;
			BaseStream.WriteByte(output);
			m_buffer_data >>= 8;
			m_buffer_length -= 8;
		}
	}

	public override void WriteBits(int write_length, uint write_data){
		if(write_length < 0 || 31 <= write_length){
			throw new ArgumentOutOfRangeException("read_length < 0 || read_length >= 31");
		}
		while(write_length > 0){
			int t = Math.Min(write_length, 8);
			InternalWriteBits(t, write_data & ((1u << t) - 1));
			write_data >>= 8;
			write_length -= 8;
		}
	}
}

internal class BitWriterBE : BitWriter
{	private int m_buffer_data;
	private int m_buffer_length;

	public BitWriterBE(Stream output) : base(output) { }

	/// <summary>
	/// Pads any pending bits with zeros at the low end to a whole byte and writes it.
	/// </summary>
	public override void Flush(){
		if(m_buffer_length > 0){ WriteBits(8 - m_buffer_length, 0); }
		base.Flush();
	}

	/// <summary>
	/// New bits go in at the low end. Once 8 or more are pending, the oldest 8 are written and the
	/// rest are kept by masking.
	/// </summary>
	private void InternalWriteBits(int write_length, uint write_data){
		m_buffer_data = (m_buffer_data << write_length) | (int)write_data;
		m_buffer_length += write_length;
		if(m_buffer_length >= 8){
			byte output = (byte)(m_buffer_data >> (m_buffer_length - 8));
			BaseStream.WriteByte(output);
			m_buffer_data &= (1 << (m_buffer_length - 8)) - 1;
			m_buffer_length -= 8;
		}
	}

	public override void WriteBits(int write_length, uint write_data){
		if(write_length < 0 || 31 <= write_length){
			throw new ArgumentOutOfRangeException("read_length < 0 || read_length >= 31");
		}
		while(write_length > 0){
			int t = Math.Min(write_length, 8);
			InternalWriteBits(t, (write_data >> (write_length - t)) & ((1u << t) - 1));
			write_length -= 8;
		}
	}
}

}
