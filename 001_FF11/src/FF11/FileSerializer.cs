/*
 * Wraps one file path and parses the whole file into memory. Each Load method opens its own read
 * stream through OpenRead, decodes the content and closes the stream before it returns. The item
 * loaders share one pattern and differ only in the record type they construct. They collect
 * records into an ItemDataList keyed by each record's ItemId. Nothing is cached, so every call
 * reads the file again.
 */
using System;
using System.IO;
using FF11.Resources;

namespace FF11
{
	public class FileSerializer
	{
		private FileInfo m_info;

		#region プログラム

		public FileSerializer( String filepath )
		{
			m_info = new FileInfo( filepath );
		}

		#endregion

		#region Properties

		#region Information {get}

		public FileInfo Information
		{
			get { return m_info; }
		}

		#endregion

		#endregion

		#region 内容を指定のフォーマットとして読み取る関数

		/// <summary>
		/// Parsing is left to StringList.Load, and the stream is disposed as soon as the list is
		/// returned.
		/// </summary>
		public StringList LoadStringList()
		{
			using ( FileStream fs = this.OpenRead() )
			{
				StringList list = new StringList();
				list.Load( fs );
				return list;
			}
		}

		public ItemDataList LoadItemData1()
		{
			ItemDataList list = new ItemDataList();

			using ( FileStream fs = this.OpenRead() )
			{
				// Reads records back to back until the stream reaches its end, so an empty file
				// gives an empty list. Each record's Load must move this stream forward, or the
				// loop never ends.
				while ( fs.Position != fs.Length )
				{
					ItemData1 item = new ItemData1();
					item.Load( fs );
					// SortedList.Add throws on a duplicate key, so two records with the same
					// ItemId abort the whole load and no list is returned.
					list.Add( item.ItemId, item );
				}
			}

			return list;
		}

		public ItemDataList LoadItemData2()
		{
			ItemDataList list = new ItemDataList();

			using ( FileStream fs = this.OpenRead() )
			{
				while ( fs.Position != fs.Length )
				{
					ItemData2 item = new ItemData2();
					item.Load( fs );
					list.Add( item.ItemId, item );
				}
			}

			return list;
		}

		public ItemDataList LoadWeaponData()
		{
			ItemDataList list = new ItemDataList();

			using ( FileStream fs = this.OpenRead() )
			{
				while ( fs.Position != fs.Length )
				{
					WeaponData item = new WeaponData();
					item.Load( fs );
					list.Add( item.ItemId, item );
				}
			}

			return list;
		}

		public ItemDataList LoadArmorData()
		{
			ItemDataList list = new ItemDataList();

			using ( FileStream fs = this.OpenRead() )
			{
				while ( fs.Position != fs.Length )
				{
					ArmorData item = new ArmorData();
					item.Load( fs );
					list.Add( item.ItemId, item );
				}
			}

			return list;
		}

		public ItemDataList LoadMaterialData()
		{
			ItemDataList list = new ItemDataList();

			using ( FileStream fs = this.OpenRead() )
			{
				while ( fs.Position != fs.Length )
				{
					MaterialData item = new MaterialData();
					item.Load( fs );
					list.Add( item.ItemId, item );
				}
			}

			return list;
		}

		/// <summary>
		/// Reads the file as a StringList and converts it, so it follows the same parsing rules as
		/// LoadStringList.
		/// </summary>
		public string[] LoadStringArray()
		{
			return this.LoadStringList().ToStringArray();
		}

		#endregion

		#region ファイルストリームを開く関数

		public FileStream OpenRead()
		{
			return Information.OpenRead();
		}

		public FileStream OpenWrite()
		{
			return Information.OpenWrite();
		}

		#endregion
	}
}
