/*
 * Builds a Direct3D texture from a BM2 image stream. A fixed header gives width, height and bit
 * depth, and an optional color table is turned into 32-bit ARGB values. Pixel rows are then copied
 * into the locked top level of the texture. The overload that takes only a stream first reads a
 * version byte and passes the decoded version on.
 */
using System;
using System.Text;
using System.IO;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace FF11.Graphics
{
	internal class BM2TextureLoader
	{
		#region Surfaceの読み込み関数

		public static Texture FromBM2Stream( Device device, Stream input, BM2Version version, bool is_compress )
		{
			BinaryReader br = new BinaryReader( input );

			//  bm2ヘッダ
			byte[] dummy1 = br.ReadBytes( 16 );
			string dummy2 = Encoding.ASCII.GetString( dummy1 );
			uint dummy3 = br.ReadUInt32();

			//  bm2サーフィス基礎情報
			int width = br.ReadInt32();
			int height = br.ReadInt32();
			short dummy4 = br.ReadInt16();
			int bit_count = br.ReadInt16();
			int byte_count = bit_count / 8;
			uint dummy5 = br.ReadUInt32();

			uint dummy6 = br.ReadUInt32();
			uint dummy7 = br.ReadUInt32();
			uint dummy8 = br.ReadUInt32();
			uint dummy9 = br.ReadUInt32();

			int clut_size = br.ReadInt32();

			//  GDIカラーテーブル
			int gdi_color_count = bit_count <= 8 ? (int)Math.Pow( 2, bit_count ) : 0;
			uint[] gdi_colors = new uint[ gdi_color_count ];

			Format format = 0;
			switch ( bit_count )
			{
				case 4: format = Format.A8R8G8B8; break;
				case 8: format = Format.A8R8G8B8; break;
				case 16: format = Format.A1R5G5B5; break;
				case 24: format = Format.R8G8B8; break;
				case 32: format = Format.A8R8G8B8; break;
			}

			// Only the DirectX variant has four more bytes before the color table, and they must
			// be consumed to keep the table reads aligned.
			switch ( version )
			{
				case BM2Version.DirectXVersion:

					uint dummy10 = br.ReadUInt32();

					break;

				case BM2Version.RawVersion1:
					break;

				case BM2Version.RawVersion2:
					break;

			}

			//  カラーテーブルをGDIカラーテーブルに変換
			if ( gdi_color_count != 0 )
			{
				switch ( clut_size )
				{
					case 16:

						for ( int i = 0; i < gdi_color_count; i++ )
						{
							ushort temp = br.ReadUInt16();

							// Unpacks three 5-bit fields and widens each to 8 bits with a shift of
							// 3. Alpha is 0xFF when bit 0 is clear. Example: 0x7C00 gives r 248, g
							// 0, b 0, alpha 0xFF, stored as 0xFFF80000.
							int b = ( temp & 0x001F );
							int g = ( temp & 0x03E0 ) >> 5;
							int r = ( temp & 0x7C00 ) >> 10;
							int p = ( temp & 0x0001 ) == 0 ? 0xFF : 0x00;

							b <<= 3; g <<= 3; r <<= 3;
							gdi_colors[ i ] = (uint)( p << 24 | r << 16 | g << 8 | b );
						}

						break;

					case 24:

						for ( int i = 0; i < gdi_color_count; i++ )
						{
							int b = br.ReadByte();
							int g = br.ReadByte();
							int r = br.ReadByte();
							int p = 0xff;

							gdi_colors[ i ] = (uint)( p << 24 | r << 16 | g << 8 | b );
						}

						break;

					case 32:

						for ( int i = 0; i < gdi_color_count; i++ )
						{
							int b = br.ReadByte();
							int g = br.ReadByte();
							int r = br.ReadByte();
							int p = br.ReadByte();

							gdi_colors[ i ] = (uint)( p << 24 | r << 16 | g << 8 | b );
						}

						break;

				}
			}

			//  テクスチャを作成
			Texture texture = new Texture( device, width, height, 0, Usage.None, format, Pool.Managed );

			try
			{
				int pitch = 0;
				using ( GraphicsStream gs = texture.LockRectangle( 0, LockFlags.None, out pitch ) )
				{
					 if ( bit_count == 4 )
					{
						for ( int h = 0; h < height; h++ )
						{
							// Source rows are stored bottom-up, so h = 0 seeks to pitch * (height
							// - 1) and fills the last texture row.
							gs.Seek( pitch * ( height - h - 1 ), SeekOrigin.Begin );

							for ( int w = 0; w < width; w += 2 )
							{
								// One byte holds two pixels, low nibble first, so 0x21 writes
								// color 1 and then color 2.
								byte p = br.ReadByte();

								gs.Write( gdi_colors[ p & 0x0F ] );
								gs.Write( gdi_colors[ p >> 4 & 0x0F ] );
							}
						}
					}
					else if ( bit_count == 8 )
					{
						for ( int h = 0; h < height; h++ )
						{
							gs.Seek( pitch * ( height - h - 1 ), SeekOrigin.Begin );

							for ( int w = 0; w < width; w++ )
							{
								byte p = br.ReadByte();
								gs.Write( gdi_colors[ p ] );
							}
						}
					}
					else
					{
						// Rows are copied raw at width * bytes per pixel, for example 128 bytes
						// for 64 pixels at 16 bits. The seek skips any extra bytes in the texture
						// pitch.
						int size = width * byte_count;
						byte[] bytes = new byte[ size ];

						for ( int h = 0; h < height; h++ )
						{
							gs.Seek( pitch * ( height - h - 1 ), SeekOrigin.Begin );
							br.Read( bytes, 0, size );
							gs.Write( bytes );
						}
					}

					texture.UnlockRectangle( 0 );
				}
			}
			catch
			{
				// Disposes the texture on any failure before rethrowing, so no half-filled texture
				// reaches the caller.
				texture.Dispose();
				throw;
			}

			return texture;
		}

		public static Texture FromBM2Stream( Device device, Stream input )
		{
			BinaryReader reader = new BinaryReader( input );
			byte ver = reader.ReadByte();

			// Bits 4-6 give the version and bit 7 gives the compression flag, so 0x90 gives
			// version 1, compressed.
			int version = ( ver >> 4 ) & 0x7;
			bool is_compress = ( ver >> 7 & 0x1 ) != 0;

			return FromBM2Stream( device, input, (BM2Version)version, is_compress );
		}

		#endregion
	}
}
