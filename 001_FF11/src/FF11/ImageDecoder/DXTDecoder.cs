/*
 * Decodes block-compressed texture data into a 32-bit ARGB Bitmap. Load walks the image in 4×4
 * blocks, left to right and top to bottom, and stores each block's corner in m_x and m_y. It then
 * picks a block reader by version: 1 gives colour with 1-bit alpha, 2 and 3 give explicit 4-bit
 * alpha, and 4 and 5 give interpolated alpha. Each reader fills the shared colour table and index
 * word first, then writes sixteen pixels from them.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace FF11.ImageDecoder{
class DXTDecoder{
	/// <summary>
	/// The width and height constructor creates a new bitmap, while the other constructor decodes
	/// into the caller's bitmap in place.
	/// </summary>
	private Bitmap m_bmp;
	private Color[] m_color_table = new Color[4];
	private int[] m_alpha_table = new int[8];
	private uint m_indexes;
	private int m_x;
	private int m_y;

	public DXTDecoder(int width, int height){ m_bmp = new Bitmap(width, height, PixelFormat.Format32bppArgb); }
	public DXTDecoder(Bitmap bmp){ m_bmp = bmp; }

	/// <summary>
	/// Weights c0 twice as much as c1, and the integer division truncates, so c0 = 248 and c1 = 0
	/// give 496/3 = 165.
	/// </summary>
	protected int CombinePixel(int c0, int c1){ return (c0*2+c1)/3; }
	protected Color CombineColor(int a0, int r0, int g0, int b0, int a1, int r1, int g1, int b1){
		return Color.FromArgb(CombinePixel(a0, a1), CombinePixel(r0, r1), CombinePixel(g0, g1), CombinePixel(b0, b1));
	}

	protected void ReadColorNonAlpha(BinaryReader reader){
		int color0 = reader.ReadUInt16();
		int color1 = reader.ReadUInt16();
		uint indexes = reader.ReadUInt32();
		// Expands RGB565 by shifting each field up to 8 bits without filling the low bits, so full
		// red 0xF800 gives r = 31 << 3 = 248, not 255.
		int b0 = (color0  & 0x001F) << 3;
		int g0 = ((color0 >>  5) & 0x003F) << 2;
		int r0 = (color0 >> 11) << 3;
		int b1 = (color1  & 0x001F) << 3;
		int g1 = ((color1 >>  5) & 0x003F) << 2;
		int r1 = (color1 >> 11) << 3;
		// Alpha is left at zero here because ReadBlock2 and ReadBlock4 replace it for each pixel.
		m_color_table[0] = Color.FromArgb(0, r0, g0, b0);
		m_color_table[1] = Color.FromArgb(0, r1, g1, b1);
		m_color_table[2] = CombineColor(0, r0, g0, b0, 0, r1, g1, b1);
		m_color_table[3] = CombineColor(0, r1, g1, b1, 0, r0, g0, b0);
		m_indexes = indexes;
	}

	protected void ReadColor1BitAlpha(BinaryReader reader, int alpha){
		int color0 = reader.ReadUInt16();
		int color1 = reader.ReadUInt16();
		uint indexes = reader.ReadUInt32();
		int b0 = (color0  & 0x001F) << 3;
		int g0 = ((color0 >>  5) & 0x003F) << 2;
		int r0 = (color0 >> 11) << 3;
		int b1 = (color1  & 0x001F) << 3;
		int g1 = ((color1 >>  5) & 0x003F) << 2;
		int r1 = (color1 >> 11) << 3;
		m_color_table[0] = Color.FromArgb(0xFF, r0, g0, b0);
		m_color_table[1] = Color.FromArgb(0xFF, r1, g1, b1);
		// Comparing the raw 16-bit values chooses between two layouts for entries 2 and 3: the
		// midpoint and a black entry of the given alpha, or the two blends.
		if(color0 <= color1){
			m_color_table[2] = Color.FromArgb(0xFF, (r0+r1)/2, (g0+g1)/2, (b0+b1)/2);
			m_color_table[3] = Color.FromArgb(alpha, 0, 0, 0);
		}else{
			m_color_table[2] = CombineColor(0xFF, r0, g0, b0, 0xFF, r1, g1, b1);
			m_color_table[3] = CombineColor(0xFF, r1, g1, b1, 0xFF, r0, g0, b0);
		}
		m_indexes = indexes;
	}

	protected void ReadBlock1(BinaryReader reader, int alpha){
		ReadColor1BitAlpha(reader, alpha);
		Color c;
		for(int i = 0; i < 4; i++){
			for(int k = 0; k < 4; k++){
				// Indexes are used two bits at a time from the low end, in row order, so bits 0–1
				// colour the top-left pixel and the sixteen pixels use all 32 bits.
				c = m_color_table[m_indexes & 0x00000003];
				m_bmp.SetPixel(m_x + k, m_y + i, c);
				m_indexes >>= 2;
			}
		}
	}
	/// <summary>
	/// Each row of four pixels reads one ushort of alpha, 4 bits per pixel, shifted left by 4 into
	/// the high nibble and combined with the given alpha.
	/// </summary>
	protected void ReadBlock2(BinaryReader reader, int alpha){
		ReadColorNonAlpha(reader);

		Color c;
		for(int i = 0; i < 4; i++){
			uint alpha_dat = reader.ReadUInt16();
			for(int k = 0; k < 4; k++){
				c = m_color_table[m_indexes & 0x00000003];
				// With alpha 0, a nibble of 0xF gives 0xF0 = 240, and the low nibble can only come
				// from the alpha argument.
				int a = alpha | (((int)alpha_dat & 0x0000000F) << 4);
				c = Color.FromArgb(a, c);
				m_bmp.SetPixel(m_x + k, m_y + i, c);
				alpha_dat >>= 4;
				m_indexes >>= 2;
			}
		}
	}
	protected void ReadBlock4(BinaryReader reader, int alpha){
		ReadColorNonAlpha(reader);

		int[] alpha_table = new int[8];

		int a0 = reader.ReadByte();
		int a1 = reader.ReadByte();
		// When a0 > a1 there are six blended steps, so a0 = 255 and a1 = 0 give entry 2 =
		// (1530+3)/7 = 219. Otherwise there are four steps plus fixed entries of 0 and 255.
		if(a0 > a1){
			alpha_table[0] = a0;
			alpha_table[1] = a1;
			alpha_table[2] = (6*a0+1*a1 + 3)/7;
			alpha_table[3] = (5*a0+2*a1 + 3)/7;
			alpha_table[4] = (4*a0+3*a1 + 3)/7;
			alpha_table[5] = (3*a0+4*a1 + 3)/7;
			alpha_table[6] = (2*a0+5*a1 + 3)/7;
			alpha_table[7] = (1*a0+6*a1 + 3)/7;
		}else{
			alpha_table[0] = a0;
			alpha_table[1] = a1;
			alpha_table[2] = (4*a0+1*a1 + 2)/5;
			alpha_table[3] = (3*a0+2*a1 + 2)/5;
			alpha_table[4] = (2*a0+3*a1 + 2)/5;
			alpha_table[5] = (1*a0+4*a1 + 2)/5;
			alpha_table[6] = 0;
			alpha_table[7] = 0xFF;
		}

		int alpha_dat = 0;
		// Here k is the row. Each row uses 12 bits of 3-bit indexes. The ushorts ORed in before
		// rows 0, 1 and 2 at offsets 0, 4 and 8 land just above the bits left over, so three reads
		// supply the 48 bits that sixteen pixels need.
		for(int k = 0; k < 4; k++){
			switch(k){
			case 0: alpha_dat |= reader.ReadUInt16(); break;
			case 1: alpha_dat |= reader.ReadUInt16() <<  4; break;
			case 2: alpha_dat |= reader.ReadUInt16() <<  8; break;
			}

			Color c;
			for(int i = 0; i < 4; i++){
				c = m_color_table[m_indexes & 0x00000003];
				int a = alpha_table[alpha_dat & 0x00000007];
				c = Color.FromArgb(a, c);
				m_bmp.SetPixel(m_x + i, m_y + k, c);
				alpha_dat >>= 3;
				m_indexes >>= 2;
			}
		}
	}

	public Bitmap Load(Stream stream, int version, int alpha){
		BinaryReader reader = new BinaryReader(stream);
		// Width and height must be multiples of 4, because each block writes a full 4×4 area and
		// SetPixel throws outside the bitmap. Any other version value reads nothing.
		for(int y = 0; y < m_bmp.Height; y += 4){
			for(int x = 0; x < m_bmp.Width; x += 4){
				m_x = x;
				m_y = y;
				switch(version){
				case 1: ReadBlock1(reader, alpha); break;
				case 2: ReadBlock2(reader, alpha); break;
				case 3: ReadBlock2(reader, alpha); break;
				case 4: ReadBlock4(reader, alpha); break;
				case 5: ReadBlock4(reader, alpha); break;
				}
			}
		}

		return m_bmp;
	}
}

}
