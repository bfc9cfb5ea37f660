/*
 * Gathers five item tables, each loaded from a fixed entry of the tool kit's data files, and
 * answers lookups by item id across all of them.
 */
using System;
using System.Collections.Generic;
using POL;
using FF11;
using System.Drawing;

namespace FF11.Resources
{
	public class ItemDataCollection
	{
		private FF11ToolKit m_kit = null;

		/// <summary>
		/// The lists start empty, so lookups still run and return null when the region loads
		/// nothing.
		/// </summary>
		private ItemDataList m_items1 = new ItemDataList();
		private ItemDataList m_items2 = new ItemDataList();
		private ItemDataList m_armors = new ItemDataList();
		private ItemDataList m_weapons = new ItemDataList();
		private ItemDataList m_materials = new ItemDataList();

		public ItemDataCollection( FF11ToolKit kit )
		{
			m_kit = kit;

			switch ( m_kit.Region )
			{
				// Only Japan loads item data; for other regions every list stays empty and the
				// indexer returns null.
				case RegionID.Japan:

					Console.WriteLine( "loading ItemData Item1" );
					m_items1 = m_kit.Files.Data[ 4 ].LoadItemData1();

					Console.WriteLine( "loading ItemData Item2" );
					m_items2 = m_kit.Files.Data[ 5 ].LoadItemData2();

					Console.WriteLine( "loading ItemData Weapon" );
					m_weapons = m_kit.Files.Data[ 6 ].LoadWeaponData();

					Console.WriteLine( "loading ItemData Armor" );
					m_armors = m_kit.Files.Data[ 7 ].LoadArmorData();

					Console.WriteLine( "loading ItemData Material" );
					m_materials = m_kit.Files.Data[ 8 ].LoadMaterialData();

					break;

				case RegionID.NorthAmerica:
				case RegionID.Europe:
					break;
			}
		}

		/// <summary>
		/// Searches items1, items2, armors, weapons and materials in that order and returns the
		/// first match. An id present in two lists resolves to the earlier one, and an unknown id
		/// gives null.
		/// </summary>
		public ItemDataContainer this[ int id ]
		{
			get
			{
				int n;

				if ( ( n = m_items1.IndexOfKey( id ) ) != -1 )
				{
					return m_items1.Values[ n ];
				}

				if ( ( n = m_items2.IndexOfKey( id ) ) != -1 )
				{
					return m_items2.Values[ n ];
				}

				if ( ( n = m_armors.IndexOfKey( id ) ) != -1 )
				{
					return m_armors.Values[ n ];
				}

				if ( ( n = m_weapons.IndexOfKey( id ) ) != -1 )
				{
					return m_weapons.Values[ n ];
				}

				if ( ( n = m_materials.IndexOfKey( id ) ) != -1 )
				{
					return m_materials.Values[ n ];
				}

				return null;
			}
		}
	}

	/// <summary>
	/// Kept sorted by item id, so IndexOfKey does a binary search.
	/// </summary>
	public class ItemDataList : SortedList<int, ItemDataContainer>
	{
		public ItemDataList()
        {
		}
	}
}
