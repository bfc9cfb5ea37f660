using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using FF11;
using FF11.Resources;
using Microsoft.Win32;
using POL;
using POL.Crypt;
using Xunit;

public class LibraryTests
{
	// The table numbers that StringCollection reads for each region, slot by slot.
	static readonly int[] JapanTables = { 45, 64, 67, 68, 66, 65, 69, 29, 30, 31, 32, 33, 34, 35, 36, 0xd8f3, 0xd8f1, 0xd8f2, 40, 0xd8f0, 0xd8ee, 0xd8ef, 0xd8ef, 28, 0x1b6c, 0x1b6e, 0x1b70, 0x1b72, 0x1b74, 0x1b76, 0x1b7a };
	static readonly int[] NorthAmericaTables = { 63, 64, 67, 68, 66, 65, 69, 47, 48, 49, 50, 51, 52, 53, 54, 0xd96b, 0xd969, 0xd96a, 58, 0xd8ab, 0xd966, 0xd8a9, 0xd96d, 46, 0x1b6d, 0x1b6f, 0x1b71, 0x1b73, 0x1b75, 0x1b77, 0x1b7b };
	const int EmptyJapanTable = 0xd8f1;	// slot 16, whose secondary table is 38

	/// <summary>
	/// Every table of both regions (entry i of table n reads "n:i", the empty one has no entries)
	/// and the five item files, less the numbers named.
	/// </summary>
	static MadeInstall WithTables(params int[] missing)
	{
		MadeInstall install = new MadeInstall();
		HashSet<int> numbers = new HashSet<int>(JapanTables);
		numbers.UnionWith(NorthAmericaTables);
		// Table 38 is the secondary table of slot 16, which is read when its primary table is
		// empty.
		numbers.Add(38);
		numbers.ExceptWith(missing);
		foreach (int n in numbers)
		{
			// With 45 entries, every index the tests read exists, up to 34:27 and 38:25.
			string[] entries = new string[45];
			for (int i = 0; i < entries.Length; i++)
			{
				entries[i] = n + ":" + i;
			}
			// The empty table is a file of zero bytes.
			install.AddData(1, n, (n == EmptyJapanTable) ? new byte[0] : MadeInstall.StringTable(entries));
		}
		// Data numbers 4 to 8 become ItemData1, ItemData2, WeaponData, ArmorData and MaterialData.
		// Id 2 is in both 4 and 5, so the first list decides its type.
		install.AddData(1, 4, MadeInstall.ItemRecords(14, 1, "Potion", 2, "Ether"));
		install.AddData(1, 5, MadeInstall.ItemRecords(14, 2, "Elixir", 3, "Hi-Potion"));
		install.AddData(1, 6, MadeInstall.ItemRecords(32, 16, "Sword"));
		install.AddData(1, 7, MadeInstall.ItemRecords(26, 17, "Shield"));
		install.AddData(1, 8, MadeInstall.ItemRecords(22, 18, "Ore"));
		return install;
	}

	/// <summary>
	/// Initializes the toolkit for the region; gives what it printed and what it threw.
	/// </summary>
	static Exception Initialize(FF11ToolKit kit, RegionID region, out string output)
	{
		TextWriter console = Console.Out;
		StringWriter writer = new StringWriter();
		Console.SetOut(writer);
		try
		{
			kit.Region = region;
			kit.Initialize();
			return null;
		}
		catch (Exception e)
		{
			// The exception is returned, not thrown, so the test can look at the kit after a
			// failure.
			return e;
		}
		finally
		{
			// This runs in finally so the console is restored and the output kept even when
			// Initialize throws.
			Console.SetOut(console);
			output = writer.ToString();
		}
	}

	static byte[] Transform(ICryptoTransform transform, byte[] data)
	{
		MemoryStream output = new MemoryStream();
		using (CryptoStream stream = new CryptoStream(output, transform, CryptoStreamMode.Write))
		{
			stream.Write(data, 0, data.Length);
		}
		return output.ToArray();
	}

	static string Signature(byte[] data)
	{
		// A signature is the MD5 of the file in POL base64.
		return Encoding.ASCII.GetString(Transform(new ToPolBase64Transform(), MD5.Create().ComputeHash(data)));
	}

	[Fact]
	public void ToolKitTakesInstallFolderAndRegionFromRegistry()
	{
		using (MadeInstall install = new MadeInstall())
		{
			MadeInstall.SetRegistry("SquareEnix\\FinalFantasyXI", "config");
			FF11ToolKit kit = new FF11ToolKit();

			Assert.Equal(install.Folder.FullName, kit.BaseDirectory.FullName);
			// The ANSI code page is not 932 under Mono.
			Assert.Equal(RegionID.NorthAmerica, kit.ProductRegion);
			Assert.Equal(kit.ProductRegion, kit.Region);
			using (RegistryKey config = kit.ConfigRegistry)
			{
				Assert.Equal("config", config.GetValue("0001"));
			}
		}
	}

	[Fact]
	public void BgmGivesNewestMusicFile()
	{
		using (MadeInstall install = new MadeInstall())
		{
			// Two files for track 3; the one in folder 4 is newest.
			install.AddMusic(1, 3, 10);
			string newest = install.AddMusic(4, 3, 10);
			string only = install.AddMusic(2, 4, 10);
			FF11ToolKit kit = new FF11ToolKit(install.Folder);

			Assert.Equal(newest, kit.Files.Bgm[3].Information.FullName);
			Assert.Equal(only, kit.Files.Bgm[4].Information.FullName);
			Assert.False(kit.Files.Bgm[5].Information.Exists);
		}
	}

	[Fact]
	public void DataGivesNewestRomFileAndNoFileForUnlistedNumbers()
	{
		using (MadeInstall install = new MadeInstall())
		{
			install.AddData(1, 10, new byte[1]);
			string newer = install.AddData(2, 10, new byte[1]);
			string older = install.AddData(1, 11, new byte[1]);
			FF11ToolKit kit = new FF11ToolKit(install.Folder);

			Assert.Equal(newer, kit.Files.Data[10].Information.FullName);
			Assert.Equal(older, kit.Files.Data[11].Information.FullName);
			// Number 5 was never added and 12 is past the last one added; neither gives a file.
			Assert.False(kit.Files.Data[5].Information.Exists);
			Assert.False(kit.Files.Data[12].Information.Exists);
		}
	}

	[Fact]
	public void InitializeLoadsItemsAndStringsAndPrintsProgress()
	{
		using (MadeInstall install = WithTables())
		{
			FF11ToolKit kit = new FF11ToolKit(install.Folder);
			string output;
			Assert.Null(Initialize(kit, RegionID.Japan, out output));

			Assert.Contains("loading ItemData Material", output);
			Assert.Contains("loading GameMessage16 Secondary", output);
			Assert.Contains("FF11ToolKit initialized ok.", output);
			Assert.NotNull(kit.ItemsData[18]);
			Assert.Equal("45:0", kit.Strings.GetGameMessage(0, 0));
		}
	}

	[Fact]
	public void InitializeFailureClearsEverythingAndRethrows()
	{
		// 0x1b7a is the last Japan slot, so the failure comes after the other tables have loaded.
		using (MadeInstall install = WithTables(0x1b7a))
		{
			FF11ToolKit kit = new FF11ToolKit(install.Folder);
			string output;

			Assert.IsAssignableFrom<IOException>(Initialize(kit, RegionID.Japan, out output));
			Assert.Contains("FF11ToolKit initialized failed.", output);
			Assert.Null(kit.Strings);
			Assert.Null(kit.ItemsData);
			Assert.Null(kit.Files);
		}
	}

	[Fact]
	public void StringsComeFromTheRegionsTablesWithFallbackAndRangeChecks()
	{
		using (MadeInstall install = WithTables())
		{
			FF11ToolKit kit = new FF11ToolKit(install.Folder);
			string output;
			Assert.Null(Initialize(kit, RegionID.Japan, out output));
			StringCollection strings = kit.Strings;

			// Job names come from table 0xd8f0 (55536).
			Assert.Equal("55536:3", strings.GetJobName(3));
			Assert.Equal("55", strings.GetJobShortName(3));
			Assert.Equal("34:27", strings.GetWeaponKindName(3));
			// 0x1b6c is 7020.
			Assert.Equal("7020:1", strings.GetPCSkillName(1));
			// The empty primary table of slot 16 falls back to table 38.
			Assert.Equal("38:2", strings.GetWeatherName(2));
			Assert.Equal("38:25", strings.GetWeatherID(5));
			// An index outside the table gives an empty string, not an exception.
			Assert.Equal("", strings.GetRaseName(20));
			Assert.Equal("", strings.GetWeatherName(-1));

			Assert.Null(Initialize(kit, RegionID.NorthAmerica, out output));
			// For North America the job table is 0xd8ab (55467).
			Assert.Equal("55467:3", kit.Strings.GetJobName(3));
			Assert.Equal("67:3", kit.Strings.GetJobShortName(3));
			Assert.Equal("7027:0", kit.Strings.GetBattleMessage(0));
		}
	}

	[Fact]
	public void ItemsAreFoundByIdFirstListFirstWithOneTableRowEach()
	{
		using (MadeInstall install = WithTables())
		{
			FF11ToolKit kit = new FF11ToolKit(install.Folder);
			DataTable table = ItemDataContainer.m_table;
			int rows = table.Rows.Count;
			string output;
			Assert.Null(Initialize(kit, RegionID.Japan, out output));

			Assert.IsType<ItemData1>(kit.ItemsData[2]);
			Assert.IsType<ItemData2>(kit.ItemsData[3]);
			Assert.IsType<WeaponData>(kit.ItemsData[16]);
			Assert.IsType<ArmorData>(kit.ItemsData[17]);
			Assert.IsType<MaterialData>(kit.ItemsData[18]);
			Assert.Null(kit.ItemsData[99]);
			// The item table is static and shared by every kit, so rows are counted before loading
			// and 7 are expected to be added.
			Assert.Equal(rows + 7, table.Rows.Count);
			Assert.Same(table, kit.ItemsData[1].Table);
			string[] names = { "Potion", "Ether", "Elixir", "Hi-Potion", "Sword", "Shield", "Ore" };
			int[] ids = { 1, 2, 2, 3, 16, 17, 18 };
			for (int i = 0; i < names.Length; i++)
			{
				DataRow row = table.Rows[rows + i];
				Assert.Equal(ids[i], row["basic_id"]);
				Assert.Equal(names[i], ((string)row["name_main"]).TrimEnd('\0'));
			}
			// Other regions load no item data: the lookup finds nothing.
			Assert.Null(Initialize(kit, RegionID.NorthAmerica, out output));
			Assert.Null(kit.ItemsData[2]);
		}
	}

	[Fact]
	public void StringFilesListEveryEntry()
	{
		using (MadeInstall install = new MadeInstall())
		{
			// Entries end at NUL, so two NULs in a row give an empty entry.
			string path = install.Write("strings.dat", Encoding.Default.GetBytes("一\0\0three\0last"));

			Assert.Equal(new[] { "一", "", "three", "last" }, new FileSerializer(path).LoadStringArray());
			// An empty file gives an empty list.
			Assert.Empty(new FileSerializer(install.Write("empty.dat", new byte[0])).LoadStringList());
		}
	}

	[Fact]
	public void PatchVersionIsReadFromEncryptedPatchVer()
	{
		using (MadeInstall install = new MadeInstall())
		{
			FF11ToolKit kit = new FF11ToolKit(install.Folder);
			// Without patch.ver the version is an empty string.
			Assert.Equal("", kit.PatchVesrion);

			// The version text sits at offset 24 of a 288-byte header that is encrypted with the
			// interface key.
			byte[] header = new byte[288];
			Encoding.ASCII.GetBytes("30061023_0").CopyTo(header, 24);
			install.Write("patch.ver", Transform(new PolEncryptor(kit.InterfaceDecryptKey), header));
			Assert.Equal("30061023_0", kit.PatchVesrion);
		}
	}

	[Fact]
	public void FileSignaturesCheckSizeAndMD5OfAnyLength()
	{
		using (MadeInstall install = new MadeInstall())
		{
			byte[] small = new byte[1000], block = new byte[65536];
			new Random(1).NextBytes(small);
			new Random(2).NextBytes(block);
			install.Write("a.dat", small);
			install.Write("b.dat", block);
			string line = Signature(small) + ":1000:a.dat";
			install.Write("file.txt", Encoding.ASCII.GetBytes(line + "\n" + Signature(block) + ":65536:b.dat\n"
				+ Signature(small) + ":999:a.dat\n" + Signature(block) + ":1000:a.dat\n"));
			FF11ToolKit kit = new FF11ToolKit(install.Folder);

			List<bool> results = new List<bool>();
			foreach (FileSignature signature in kit.FileSignatures)
			{
				results.Add(signature.CheckSignature(kit.BaseDirectory));
			}
			Assert.Equal(new[] { true, true, false, false }, results);
			Assert.Equal(line, FileSignature.FromString(line).ToString());
		}
	}

	[Fact]
	public void PolCipherDecryptsWhatItEncrypts()
	{
		byte[] key = { 1, 2, 3, 4, 5, 6, 7, 8 };
		byte[] data = new byte[40];
		new Random(3).NextBytes(data);
		byte[] encrypted = Transform(new PolEncryptor(key), data);

		Assert.NotEqual(data, encrypted);
		Assert.Equal(data, Transform(new PolDecryptor(key), encrypted));
	}

	[Fact]
	public void PolBase64UsesItsOwnAlphabet()
	{
		// Every 3 bytes give 4 characters and the last single byte gives 2, so 7 bytes become 10
		// characters.
		Assert.Equal("TTIGTt7nXt", Encoding.ASCII.GetString(Transform(new ToPolBase64Transform(), new byte[] { 0, 1, 2, 3, 4, 5, 0xFF })));
		Assert.Equal(Encoding.ASCII.GetBytes("POL"), Transform(new FromPolBase64Transform(), Encoding.ASCII.GetBytes("eI6o")));
		// A last group of 0 to 3 bytes gives no padding, and decodes back to those bytes alone.
		Assert.Equal("eI6o", Encoding.ASCII.GetString(Transform(new ToPolBase64Transform(), Encoding.ASCII.GetBytes("POL"))));
		// Lengths 0 to 4 cover an empty last group and groups of 1, 2 and 3 bytes.
		foreach (string text in new[] { "", "P", "PO", "POL!" })
		{
			byte[] data = Encoding.ASCII.GetBytes(text);
			Assert.Equal(data, Transform(new FromPolBase64Transform(), Transform(new ToPolBase64Transform(), data)));
		}
	}
}
