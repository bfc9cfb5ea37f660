/*
 * Holds the fields of one item record and provides block readers that subclasses call in the order
 * their layout needs. Each subclass's Load wraps the input in a LeftRotateStream with argument 3
 * and reads its blocks from the record start. It then seeks to offset 0x200 and calls ReadIcon.
 * ReadIcon appends all gathered fields as one row of a table shared by every instance, then skips
 * 2560 more bytes. Fields that a layout never reads keep their zero or null defaults in that row.
 */
using System.Text;
using FF11;
using System.IO;
using System.Data;

namespace FF11.Resources
{
	public class ItemDataContainer
	{
		/// <summary>
		/// Every instance returns the same static table, which holds one row for each record loaded
		/// so far across all item types.
		/// </summary>
		public DataTable Table { get { return m_table; } }
		public int ItemId { get { return m_basic_id; } }

		public static DataTable m_table = new DataTable( "item_data" );
		/// <summary>
		/// Set once the 37 columns exist, so ReadIcon adds them only on its first call.
		/// </summary>
		private static bool is_init = false;

		#region Variables

		//  タイプ
		private ItemDataType m_item_type;

		//  共通
		private int m_basic_id;
		private int m_basic_flags;
		private int m_basic_property;
		private int m_basic_stack_max;
		private int m_basic_kind;
		private int m_basic_sort_key;
		private int m_basic_target;

		//  一部共通
		private int m_equip_level;
		private int m_equip_position;
		private int m_equip_race;
		private uint m_equip_job;

		//  武器
		private int m_weapon_class;
		private int m_weapon_delay;
		private int m_weapon_class60;
		private int m_weapon_skill;

		//  防具
		private int m_armor_class;

		//  エンチャント
		private int m_enchant_0;
		private int m_enchant_1;
		private int m_enchant_cast_count_max;
		private int m_enchant_cast_time;
		private int m_enchant_equip_delay;
		private int m_enchant_recast_time;

		//  家具データ
		private int m_furniture_element;
		private int m_furniture_count;
		private int m_furniture_3;

		//  武器拡張
		private int m_weapon_ex0;
		private int m_weapon_ex1;
		private int m_weapon_ex2;
		private int m_weapon_ex3;
		private int m_weapon_ex4;
		private int m_weapon_ex5;

		//  名前・説明テキスト
		private string m_name_main;
		private string m_name_sub;
		private int m_name_article_type;
		private string m_name_article_one;
		private string m_name_article_some;
		private string m_description;

		private Stream m_icon_stream;

		#endregion

		/// <summary>
		/// Text is decoded with Encoding.Default, whose code page depends on the platform and
		/// machine running the tool.
		/// </summary>
		private System.Text.Encoding m_encoding = System.Text.Encoding.Default;

		#region プログラム

		public ItemDataContainer( ItemDataType type )
		{
			m_item_type = type;
		}

		#endregion

		#region Loadなど

		/// <summary>
		/// The base version reads nothing, and each subclass overrides it with its own block
		/// sequence.
		/// </summary>
		public virtual void Load( Stream input )
		{
		}

		#endregion

		#region ブロックごとの読み取り関数

		/// <summary>
		/// Reads seven unsigned 16-bit values, 14 bytes in all, so the id ranges from 0 to 65535.
		/// </summary>
		protected void ReadBasic( BinaryReader reader )
		{
			m_basic_id = reader.ReadUInt16();
			m_basic_flags = reader.ReadUInt16();
			m_basic_property = reader.ReadUInt16();
			m_basic_stack_max = reader.ReadUInt16();
			m_basic_kind = reader.ReadUInt16();
			m_basic_sort_key = reader.ReadUInt16();
			m_basic_target = reader.ReadUInt16();
		}

		/// <summary>
		/// Reads 8 bytes in all, with the job value held in 16 bits.
		/// </summary>
		protected void ReadEquip16( BinaryReader reader )
		{
			m_equip_level = reader.ReadUInt16();
			m_equip_position = reader.ReadUInt16();
			m_equip_race = reader.ReadUInt16();
			m_equip_job = reader.ReadUInt16();
		}

		/// <summary>
		/// Same as ReadEquip16 but with a 32-bit job value, 10 bytes in all.
		/// </summary>
		protected void ReadEquip32( BinaryReader reader )
		{
			m_equip_level = reader.ReadUInt16();
			m_equip_position = reader.ReadUInt16();
			m_equip_race = reader.ReadUInt16();
			m_equip_job = reader.ReadUInt32();
		}

		/// <summary>
		/// Uses a different field order from the other equip readers. Race is not read from the
		/// stream and is set to 0xffff.
		/// </summary>
		protected void ReadEquipNoRace( BinaryReader reader )
		{
			m_equip_position = reader.ReadUInt16();
			m_equip_job = reader.ReadUInt32();
			m_equip_level = reader.ReadUInt16();
			m_equip_race = 0xffff;
		}

		protected void ReadWeapon( BinaryReader reader )
		{
			m_weapon_class = reader.ReadUInt16();
			m_weapon_delay = reader.ReadUInt16();
			m_weapon_class60 = reader.ReadUInt16();
			m_weapon_skill = reader.ReadUInt16();
		}

		protected void ReadArmor( BinaryReader reader )
		{
			m_armor_class = reader.ReadUInt16();
		}

		/// <summary>
		/// Reads 184 bytes: the sub name comes before the main name, then the article type and two
		/// 64-byte article strings. GetString keeps any zero padding as characters.
		/// </summary>
		protected void ReadNameUS( BinaryReader reader )
		{
			byte[] sub = reader.ReadBytes( 22 );
			byte[] main = reader.ReadBytes( 32 );
			m_name_article_type = reader.ReadUInt16();
			byte[] one = reader.ReadBytes( 64 );
			byte[] some = reader.ReadBytes( 64 );

			m_name_main = m_encoding.GetString( main );
			m_name_sub = m_encoding.GetString( sub );
			m_name_article_one = m_encoding.GetString( one );
			m_name_article_some = m_encoding.GetString( some );
		}

		/// <summary>
		/// Reads 44 bytes as two 22-byte fields, main first, and any zero padding stays in the
		/// strings.
		/// </summary>
		protected void ReadNameJP( BinaryReader reader )
		{
			byte[] main = reader.ReadBytes( 22 );
			byte[] sub = reader.ReadBytes( 22 );

			m_name_main = m_encoding.GetString( main );
			m_name_sub = m_encoding.GetString( sub );
		}

		/// <summary>
		/// Reads 10 bytes: four single bytes, a 16-bit delay and a signed 32-bit recast time.
		/// </summary>
		protected void ReadEnchant( BinaryReader reader )
		{
			m_enchant_0 = reader.ReadByte();
			m_enchant_1 = reader.ReadByte();
			m_enchant_cast_count_max = reader.ReadByte();
			m_enchant_cast_time = reader.ReadByte();
			m_enchant_equip_delay = reader.ReadUInt16();
			m_enchant_recast_time = reader.ReadInt32();
		}

		/// <summary>
		/// Reads 8 bytes: two unsigned 16-bit values and one signed 32-bit value.
		/// </summary>
		protected void ReadFurniture( BinaryReader reader )
		{
			m_furniture_element = reader.ReadUInt16();
			m_furniture_count = reader.ReadUInt16();
			m_furniture_3 = reader.ReadInt32();
		}

		protected void ReadWeaponEx( BinaryReader reader )
		{
			m_weapon_ex0 = reader.ReadByte();
			m_weapon_ex1 = reader.ReadByte();
			m_weapon_ex2 = reader.ReadByte();
			m_weapon_ex3 = reader.ReadByte();
			m_weapon_ex4 = reader.ReadByte();
			m_weapon_ex5 = reader.ReadByte();
		}

		/// <summary>
		/// Cuts the text at the first pair of zero bytes and turns each single zero before it into
		/// 0x0D, a carriage return. Example: 41 00 42 00 00 gives length 3 and the text A, CR, B.
		/// With no zero pair the full length is decoded, and the last byte is never checked or
		/// replaced.
		/// </summary>
		protected void ReadDescription( BinaryReader reader, int length )
		{
			byte[] des = reader.ReadBytes( length );

			for ( int i = 0, iMax = des.Length - 1; i < iMax; i++ )
			{
				byte c = des[ i ];

				if ( c == 0 )
				{
					if ( des[ i + 1 ] == 0 )
					{
						length = i;
						break;
					}
					else
					{
						des[ i ] = 0x0D;
					}
				}
			}

			m_description = m_encoding.GetString( des, 0, length );
		}

		protected void ReadIcon( BinaryReader reader )
		{
			// Column setup runs once for the static table, so later calls only add rows.
			if ( !is_init )
			{
				m_table.Columns.Add( "basic_id", typeof( int ) );
				m_table.Columns.Add( "basic_flags", typeof( int ) );
				m_table.Columns.Add( "basic_property", typeof( int ) );
				m_table.Columns.Add( "basic_stack_max", typeof( int ) );
				m_table.Columns.Add( "basic_kind", typeof( int ) );
				m_table.Columns.Add( "basic_sort_key", typeof( int ) );
				m_table.Columns.Add( "basic_target", typeof( int ) );

				m_table.Columns.Add( "equip_level", typeof( int ) );
				m_table.Columns.Add( "equip_position", typeof( int ) );
				m_table.Columns.Add( "equip_race", typeof( int ) );
				m_table.Columns.Add( "equip_job", typeof( int ) );

				m_table.Columns.Add( "weapon_class", typeof( int ) );
				m_table.Columns.Add( "weapon_delay", typeof( int ) );
				m_table.Columns.Add( "weapon_class60", typeof( int ) );
				m_table.Columns.Add( "weapon_skill", typeof( int ) );

				m_table.Columns.Add( "armor_class", typeof( int ) );

				m_table.Columns.Add( "enchant_0", typeof( int ) );
				m_table.Columns.Add( "enchant_1", typeof( int ) );
				m_table.Columns.Add( "enchant_cast_count_max", typeof( int ) );
				m_table.Columns.Add( "enchant_cast_time", typeof( int ) );
				m_table.Columns.Add( "enchant_equip_delay", typeof( int ) );
				m_table.Columns.Add( "enchant_recast_time", typeof( int ) );

				m_table.Columns.Add( "furniture_element", typeof( int ) );
				m_table.Columns.Add( "furniture_count", typeof( int ) );
				m_table.Columns.Add( "furniture_3", typeof( int ) );

				m_table.Columns.Add( "weapon_ex0", typeof( int ) );
				m_table.Columns.Add( "weapon_ex1", typeof( int ) );
				m_table.Columns.Add( "weapon_ex2", typeof( int ) );
				m_table.Columns.Add( "weapon_ex3", typeof( int ) );
				m_table.Columns.Add( "weapon_ex4", typeof( int ) );
				m_table.Columns.Add( "weapon_ex5", typeof( int ) );

				m_table.Columns.Add( "name_main", typeof( string ) );
				m_table.Columns.Add( "name_sub", typeof( string ) );
				m_table.Columns.Add( "name_article_type", typeof( int ) );
				m_table.Columns.Add( "name_article_one", typeof( string ) );
				m_table.Columns.Add( "name_article_some", typeof( string ) );
				m_table.Columns.Add( "description", typeof( string ) );

				is_init = true;
			}

			DataRow dr = m_table.NewRow();

			// Values are placed by position, so this sequence must match the column order above
			// exactly.
			int dri = 0;

			dr[ dri++ ] = m_basic_id;
			dr[ dri++ ] = m_basic_flags;
			dr[ dri++ ] = m_basic_property;
			dr[ dri++ ] = m_basic_stack_max;
			dr[ dri++ ] = m_basic_kind;
			dr[ dri++ ] = m_basic_sort_key;
			dr[ dri++ ] = m_basic_target;

			dr[ dri++ ] = m_equip_level;
			dr[ dri++ ] = m_equip_position;
			dr[ dri++ ] = m_equip_race;
			dr[ dri++ ] = m_equip_job;

			dr[ dri++ ] = m_weapon_class;
			dr[ dri++ ] = m_weapon_delay;
			dr[ dri++ ] = m_weapon_class60;
			dr[ dri++ ] = m_weapon_skill;

			dr[ dri++ ] = m_armor_class;

			dr[ dri++ ] = m_enchant_0;
			dr[ dri++ ] = m_enchant_1;
			dr[ dri++ ] = m_enchant_cast_count_max;
			dr[ dri++ ] = m_enchant_cast_time;
			dr[ dri++ ] = m_enchant_equip_delay;
			dr[ dri++ ] = m_enchant_recast_time;

			dr[ dri++ ] = m_furniture_element;
			dr[ dri++ ] = m_furniture_count;
			dr[ dri++ ] = m_furniture_3;

			dr[ dri++ ] = m_weapon_ex0;
			dr[ dri++ ] = m_weapon_ex1;
			dr[ dri++ ] = m_weapon_ex2;
			dr[ dri++ ] = m_weapon_ex3;
			dr[ dri++ ] = m_weapon_ex4;
			dr[ dri++ ] = m_weapon_ex5;

			dr[ dri++ ] = m_name_main;
			dr[ dri++ ] = m_name_sub;
			dr[ dri++ ] = m_name_article_type;
			dr[ dri++ ] = m_name_article_one;
			dr[ dri++ ] = m_name_article_some;
			dr[ dri++ ] = m_description;

			// Rows pile up in the static table on every load and are not removed here.
			m_table.Rows.Add( dr );

			// Skips 2560 bytes past the 0x200 offset the subclass sought to, so one record spans
			// 0x200 + 2560 = 3072 bytes of the wrapped stream.
			long basepos = reader.BaseStream.Position;

			reader.BaseStream.Seek( basepos + 2560, SeekOrigin.Begin );
		}
		#endregion
	}

	public class ItemData1 : ItemDataContainer
	{
		public ItemData1()
			: base( ItemDataType.Item1 )
		{
		}

		/// <summary>
		/// Reads 14 + 44 + 188 + 8 = 254 bytes of blocks, then jumps to offset 0x200 whatever was
		/// read.
		/// </summary>
		public override void Load( Stream input )
		{
			BinaryReader reader = new BinaryReader( new LeftRotateStream( input, 3 ) );
			long basepos = reader.BaseStream.Position;

			this.ReadBasic( reader );
			this.ReadNameJP( reader );
			this.ReadDescription( reader, 0xbc );
			this.ReadFurniture( reader );

			reader.BaseStream.Seek( basepos + 0x200, SeekOrigin.Begin );

			this.ReadIcon( reader );
		}
	}

	public class ItemData2 : ItemDataContainer
	{
		public ItemData2()
			: base( ItemDataType.Item2 )
		{
		}

		/// <summary>
		/// Works like ItemData1 but with a 128-byte description and no furniture block, so it reads
		/// 186 bytes before the jump to 0x200.
		/// </summary>
		public override void Load( Stream input )
		{
			BinaryReader reader = new BinaryReader( new LeftRotateStream( input, 3 ) );
			long basepos = reader.BaseStream.Position;

			this.ReadBasic( reader );
			this.ReadNameJP( reader );
			this.ReadDescription( reader, 0x80 );

			reader.BaseStream.Seek( basepos + 0x200, SeekOrigin.Begin );

			this.ReadIcon( reader );
		}
	}

	public class WeaponData : ItemDataContainer
	{
		public WeaponData()
			: base( ItemDataType.Weapon )
		{
		}

		/// <summary>
		/// Reads 280 bytes (basic, 32-bit equip, weapon, names, a 188-byte description, weapon
		/// extension and enchant), then jumps to 0x200.
		/// </summary>
		public override void Load( Stream input )
		{
			BinaryReader reader = new BinaryReader( new LeftRotateStream( input, 3 ) );
			long basepos = reader.BaseStream.Position;

			this.ReadBasic( reader );
			this.ReadEquip32( reader );
			this.ReadWeapon( reader );
			this.ReadNameJP( reader );
			this.ReadDescription( reader, 0xbc );
			this.ReadWeaponEx( reader );
			this.ReadEnchant( reader );

			reader.BaseStream.Seek( basepos + 0x200, SeekOrigin.Begin );

			this.ReadIcon( reader );
		}
	}
}
