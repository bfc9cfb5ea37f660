/*
 * Loads the region's text tables from the tool kit's data files at construction and serves strings
 * from them by table and entry index. Each of twenty-four game message tables is loaded from a
 * primary data index for the region. When that list is empty, the table falls back to a second
 * index. Seven more single tables come from fixed indexes, and the named getters map each topic to
 * a table number and an offset in it.
 */
using System;
using POL;

namespace FF11.Resources
{
	public class StringCollection
	{
		/// <summary>
		/// Assigned only after every table is loaded, and GetJobShortName branches on it.
		/// </summary>
		private RegionID m_region = RegionID.Unknown;
		private FF11ToolKit m_app = null;
		/// <summary>
		/// Has 24 entries, one per slot of the index tables below, and slot i of every index table
		/// refers to the same game message table.
		/// </summary>
		private StringList[] m_game_messages = null;
		private StringList m_system_skill_name = null;
		private StringList m_flag_message = null;
		private StringList m_emote_message = null;
		private StringList m_battle_message = null;
		private StringList m_buff_name = null;
		private StringList m_system_message = null;
		private StringList m_npc_skill_name = null;

		#region プログラム

		public StringCollection( FF11ToolKit app )
		{
			m_app = app;

			// Each index table has 24 data indexes, and each region pairs one of them as primary
			// with another as fallback.
			int[] v0_table_list = new int[]
			{
				 45,
				 64,
				 67,
				 68,

				 66,
				 65,
				 69,
				 29,

				 30,
				 31,
				 32,
				 33,

				 34,
				 35,
				 36,
				 37,

				 38,
				 39,
				 40,
				 70,

				 41,
				 71,
				 71,
				 28,
			};

			int[] ja_table_list_jpn = new int[]
			{
				 45,
				 64,
				 67,
				 68,

				 66,
				 65,
				 69,
				 29,

				 30,
				 31,
				 32,
				 33,

				 34,
				 35,
				 36,
				 0xd8f3,

				 0xd8f1,
				 0xd8f2,
				 40,
				 0xd8f0,

				 0xd8ee,
				 0xd8ef,
				 0xd8ef,
				 28,
			};

			int[] us_table_list_jpn = new int[]
			{
				 63,
				 64,
				 67,
				 68,

				 66,
				 65,
				 69,
				 47,

				 48,
				 49,
				 50,
				 51,

				 52,
				 53,
				 54,
				 55,

				 56,
				 57,
				 58,
				 68,

				 59,
				 65,
				 72,
				 46,
			};

			int[] ja_table_list_usa = new int[]
			{
				 63,
				 64,
				 67,
				 68,

				 66,
				 65,
				 69,
				 47,

				 48,
				 49,
				 50,
				 51,

				 52,
				 53,
				 54,
				 0xd96b,

				 0xd969,
				 0xd96a,
				 58,
				 0xd8ab,

				 0xd966,
				 0xd8a9,
				 0xd96d,
				 46,
			};

			int[] eu_table_list_jpn = new int[]
			{
				 63,
				 64,
				 67,
				 68,

				 66,
				 65,
				 69,
				 0xd9d6,

				 0xd9d7,
				 0xd9d8,
				 0xd9d9,
				 0xd9da,

				 0xd9dd,
				 0xd9dc,
				 0xd9db,
				 0xd9e3,

				 0xd9e1,
				 0xd9e2,
				 0xd9e4,
				 0xd9e0,

				 59,
				 0xd9df,
				 0xd9df,
				 0xd9d5,
			};

			// Sized from v0_table_list, so every index table must keep the same length or the
			// loops below run past its end.
			m_game_messages = new StringList[ v0_table_list.Length ];

			// Unknown and any other unlisted region take the default path, which is the North
			// America one, while Europe has its own case.
			switch ( m_app.Region )
			{
				case RegionID.Japan:

					for ( int i = 0; i < m_game_messages.Length; i++ )
					{
						int v0_table_num = v0_table_list[ i ];
						int ja_table_num = ja_table_list_jpn[ i ];

						Console.WriteLine( "loading GameMessage{0} Primary", i );
						m_game_messages[ i ] = m_app.Files.Data[ ja_table_num ].LoadStringList();
						// Falls back only when the primary list has no entries at all.
						if ( m_game_messages[ i ].Count == 0 ){
							Console.WriteLine( "loading GameMessage{0} Secondary", i );
							m_game_messages[ i ] = m_app.Files.Data[ v0_table_num ].LoadStringList();
						}

					}

					Console.WriteLine( "loading SytemSkillName" );
					// Japan reads the seven single tables from indexes 0x1b6c to 0x1b7a. The other
					// regions use each of these indexes plus one.
					m_system_skill_name = m_app.Files.Data[ 0x1b6c ].LoadStringList();

					Console.WriteLine( "loading FlagsMessage" );
					m_flag_message = m_app.Files.Data[ 0x1b6e ].LoadStringList();

					Console.WriteLine( "loading EmoteMessage" );
					m_emote_message = m_app.Files.Data[ 0x1b70 ].LoadStringList();

					Console.WriteLine( "loading BattleMessage" );
					m_battle_message = m_app.Files.Data[ 0x1b72 ].LoadStringList();

					Console.WriteLine( "loading BufferName" );
					m_buff_name = m_app.Files.Data[ 0x1b74 ].LoadStringList();

					Console.WriteLine( "loading SystemMessage" );
					m_system_message = m_app.Files.Data[ 0x1b76 ].LoadStringList();

					Console.WriteLine( "loading NPCSkillName" );
					m_npc_skill_name = m_app.Files.Data[ 0x1b7a ].LoadStringList();

					break;

				case RegionID.NorthAmerica:
				default:

					// The primary index is from ja_table_list_usa and the fallback is from
					// us_table_list_jpn.
					for( int i=0; i<m_game_messages.Length; i++ )
					{
						int us_table_num = us_table_list_jpn[ i ];
						int ja_table_num = ja_table_list_usa[ i ];

						m_game_messages[ i ] = m_app.Files.Data[ ja_table_num ].LoadStringList();
						if ( m_game_messages[ i ].Count == 0 ){
							m_game_messages[ i ] = m_app.Files.Data[ us_table_num ].LoadStringList();
						}

					}

					m_system_skill_name = m_app.Files.Data[ 0x1b6d ].LoadStringList();
					m_flag_message = m_app.Files.Data[ 0x1b6f ].LoadStringList();
					m_emote_message = m_app.Files.Data[ 0x1b71 ].LoadStringList();
					m_battle_message = m_app.Files.Data[ 0x1b73 ].LoadStringList();
					m_buff_name = m_app.Files.Data[ 0x1b75 ].LoadStringList();
					m_system_message = m_app.Files.Data[ 0x1b77 ].LoadStringList();
					m_npc_skill_name = m_app.Files.Data[ 0x1b7b ].LoadStringList();

					break;

				case RegionID.Europe:

					for ( int i = 0; i < m_game_messages.Length; i++ )
					{
						int us_table_num = us_table_list_jpn[ i ];
						int eu_table_num = eu_table_list_jpn[ i ];

						// Europe tries eu_table_list_jpn first and shares the North American
						// fallback list.
						m_game_messages[ i ] = m_app.Files.Data[ eu_table_num ].LoadStringList();
						if ( m_game_messages[ i ].Count == 0 ){
							m_game_messages[ i ] = m_app.Files.Data[ us_table_num ].LoadStringList();
						}
					}

					m_system_skill_name = m_app.Files.Data[ 0x1b6d ].LoadStringList();
					m_flag_message = m_app.Files.Data[ 0x1b6f ].LoadStringList();
					m_emote_message = m_app.Files.Data[ 0x1b71 ].LoadStringList();
					m_battle_message = m_app.Files.Data[ 0x1b73 ].LoadStringList();
					m_buff_name = m_app.Files.Data[ 0x1b75 ].LoadStringList();
					m_system_message = m_app.Files.Data[ 0x1b77 ].LoadStringList();
					m_npc_skill_name = m_app.Files.Data[ 0x1b7b ].LoadStringList();

					break;
			}

			m_region = m_app.Region;
		}
		#endregion

		#region LangPackで使用するGameMessageテーブルの文字列を取得する関数群
		/// <summary>
		/// A table_num outside 0 to 23 throws IndexOutOfRangeException from the array. The entry
		/// index is handled by StringList.
		/// </summary>
		public string GetGameMessage( int table_num, int index )
		{
			return m_game_messages[ table_num ][ index ].Text;
		}
		#endregion

		#region  LangPackで使用しているGameMessageテーブルの文字列置換関数群
		public string GetTimeFormat( int num ) { return GetGameMessage( 0, num ); }
		public string GetJobShortNameAlpha( int num ) { return GetGameMessage( 2, num ); }
		public string GetJobNameAlpha( int num ) { return GetGameMessage( 3, num ); }
		public string GetZoneShortNameAlpha( int num ) { return GetGameMessage( 4, num ); }
		public string GetZoneNameAlpha( int num ) { return GetGameMessage( 5, num ); }

		public string GetRaseNameAlpha( int num ) { return GetGameMessage( 6, num ); }
		public string GetErrorMessage( int num ) { return GetGameMessage( 7, num ); }

		public string GetGUIConfigMessage( int num ) { return GetGameMessage( 11, num ); }

		/// <summary>
		/// Table 12 is shared: race names sit at entries 0 to 11, body parts start at 14 and weapon
		/// kinds sit at 24 to 41. Out-of-range numbers here give an empty string.
		/// </summary>
		public string GetRaseName( int num )
		{
			if ( num >= 0 && num < 12 ) { return GetGameMessage( 12, 0 + num ); }
			else                        { return ""; }
		}
		public string GetBodyPartsName( int num ) { return GetGameMessage( 12, 14 + num ); }
		public string GetWeaponKindName( int num )
		{
			if ( num >= 0 && num < 18 ) { return GetGameMessage( 12, 24 + num ); }
			else                        { return ""; }
		}

		public string GetGUICommandMessage( int num ) { return GetGameMessage( 13, num ); }
		public string GetGUIDescription( int num ) { return GetGameMessage( 14, num ); }

		public string GetDirectionName( int num ) { return GetGameMessage( 15, num ); }

		public string GetWeatherName( int num )
		{
			if ( num >= 0 && num < 20 ) { return GetGameMessage( 16, 0 + num ); }
			else                        { return ""; }
		}

		/// <summary>
		/// Table 16 holds 20 weather names followed by 20 ids, so GetWeatherID(3) reads entry 23.
		/// </summary>
		public string GetWeatherID( int num )
		{
			if ( num >= 0 && num < 20 ) { return GetGameMessage( 16, 20 + num ); }
			else                        { return ""; }
		}

		public string GetDayName( int num ) { return GetGameMessage( 17, num ); }
		public string GetMoonName( int num ) { return GetGameMessage( 18, num ); }
		public string GetJobName( int num ) { return GetGameMessage( 19, num ); }
		/// <summary>
		/// In Japan the short name is the first two characters of the full job name, so a shorter
		/// name makes Substring throw. Other regions read table 2.
		/// </summary>
		public string GetJobShortName( int num ) { if ( m_region == RegionID.Japan ) { return GetJobName( num ).Substring( 0, 2 ); } else { return GetJobShortNameAlpha( num ); } }
		public string GetRegionName( int num ) { return GetGameMessage( 20, num ); }
		public string GetZoneName( int num ) { return GetGameMessage( 22, num ); }
		public string GetHDDMessage( int num ) { return GetGameMessage( 23, num ); }

		#endregion

		#region LangPackで使用しているテーブルの文字列取得関数

#pragma warning disable 0414

		/// <summary>
		/// These getters read the single tables with no bounds checks of their own.
		/// </summary>
		public string GetBattleMessage( int num ) { return m_battle_message[ num ].Text; }
		public string GetBuffName( int num ) { return m_buff_name[ num ].Text; }
		public string GetEmoteMessage( int num ) { return m_emote_message[ num ].Text; }
		public string GetFlagMessage( int num ) { return m_flag_message[ num ].Text; }
		public string GetNPCSkillName( int num ) { return m_npc_skill_name[ num ].Text; }
		public string GetSystemMessage( int num ) { return m_system_message[ num ].Text; }
		public string GetPCSkillName( int num ) { return m_system_skill_name[ num ].Text; }

#pragma warning restore 0414

		#endregion
	}

}
