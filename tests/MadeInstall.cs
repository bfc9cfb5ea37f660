using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// An install folder made in a temporary directory: music files, data files listed in the file
/// tables of each ROM set, and the registry values that the toolkit reads.
/// </summary>
public class MadeInstall : IDisposable
{
	public const string RegistryRoot = "SOFTWARE\\PlayOnlineUS";
	public readonly DirectoryInfo Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
	private readonly Dictionary<int, List<int>> m_tables = new Dictionary<int, List<int>>();

	public MadeInstall()
	{
		SetRegistry("InstallFolder", Folder.FullName);
		SetRegistry("Interface", "made-interface-key");
	}

	public static void SetRegistry(string key, string value)
	{
		using (RegistryKey k = Registry.LocalMachine.CreateSubKey(RegistryRoot + "\\" + key))
		{
			k.SetValue("0001", value);
		}
	}

	public string Write(string name, byte[] content)
	{
		string path = Path.Combine(Folder.FullName, name);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, content);
		return path;
	}

	public string AddMusic(int ver, int id, int length)
	{
		string folder = (ver == 1) ? "sound" : "sound" + ver;
		return Write(String.Format("{0}/win/music/data/music{1:000}.bgw", folder, id), new byte[length]);
	}

	/// <summary>
	/// Lists the number in the tables of the ROM set and writes its file, at folder/file of the
	/// set's next free table value.
	/// </summary>
	public string AddData(int rom, int number, byte[] content)
	{
		if (!m_tables.ContainsKey(rom))
		{
			m_tables[rom] = new List<int>();
		}
		List<int> numbers = m_tables[rom];
		numbers.Add(number);
		int value = numbers.Count;
		string romName = (rom == 1) ? "ROM" : "ROM" + rom;
		string path = Write(String.Format("{0}/{1}/{2}.DAT", romName, value >> 7, value & 0x7F), content);

		int count = 0;
		foreach (int n in numbers)
		{
			count = Math.Max(count, n + 1);
		}
		byte[] vtable = new byte[count];
		byte[] ftable = new byte[count * 2];
		for (int i = 0; i < numbers.Count; i++)
		{
			vtable[numbers[i]] = (byte)rom;
			ftable[numbers[i] * 2] = (byte)(i + 1);
			ftable[numbers[i] * 2 + 1] = (byte)((i + 1) >> 8);
		}
		Write((rom == 1) ? "VTABLE.DAT" : String.Format("{0}/VTABLE{1}.DAT", romName, rom), vtable);
		Write((rom == 1) ? "FTABLE.DAT" : String.Format("{0}/FTABLE{1}.DAT", romName, rom), ftable);
		return path;
	}

	public static byte[] StringTable(params string[] entries)
	{
		return Encoding.Default.GetBytes(String.Join("\0", entries) + "\0");
	}

	/// <summary>
	/// One item record (0x200 bytes of fields, then the 2560-byte icon) with its id and name, every
	/// byte stored rotated right by 3 as in the game's files.
	/// </summary>
	public static byte[] ItemRecords(int nameOffset, params object[] idsAndNames)
	{
		MemoryStream records = new MemoryStream();
		for (int i = 0; i < idsAndNames.Length; i += 2)
		{
			byte[] record = new byte[0x200 + 2560];
			int id = (int)idsAndNames[i];
			record[0] = (byte)id;
			record[1] = (byte)(id >> 8);
			byte[] name = Encoding.Default.GetBytes((string)idsAndNames[i + 1]);
			Array.Copy(name, 0, record, nameOffset, name.Length);
			for (int j = 0; j < record.Length; j++)
			{
				record[j] = (byte)((record[j] >> 3) | (record[j] << 5));
			}
			records.Write(record, 0, record.Length);
		}
		return records.ToArray();
	}

	public void Dispose()
	{
		Registry.LocalMachine.DeleteSubKeyTree(RegistryRoot, false);
		Folder.Delete(true);
	}
}
