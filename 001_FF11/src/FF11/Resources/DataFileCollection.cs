using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

namespace FF11.Resources{

/// <summary>
/// Locates numbered data files through the file tables of each ROM set. VTABLE holds one byte per
/// file number (0 = not in this set); FTABLE one little-endian ushort per number, the folder in its
/// upper bits and the file in its low 7 bits. Version 1 has no number in its names.
/// </summary>
public class DataFileCollection : IFileCollection, IEnumerable<FileSerializer>
{
	private DirectoryInfo	m_dir;
	private int				m_ver;
	private byte[][]		m_vtables;
	private byte[][]		m_ftables;

	public DataFileCollection(DirectoryInfo dir, int ver){
		m_ver = ver;
		m_dir = dir;
	}

	private string CreateRomName(int ver){
		return (ver == 1) ? "ROM" : "ROM" + ver;
	}

	private byte[] ReadTable(string name, int ver){
		string path = (ver == 1) ? name + ".DAT" : String.Format("{0}/{1}{2}.DAT", CreateRomName(ver), name, ver);
		string full_path = Path.Combine(m_dir.ToString(), path);
		return File.Exists(full_path) ? File.ReadAllBytes(full_path) : new byte[0];
	}

	public FileSerializer this[int id]{
		get{
			if(m_vtables == null){
				Refresh();
			}
			// Searches from the newest version down to version 1. A number that no table lists
			// gets a path in the newest ROM folder that does not exist.
			for(int i = m_ver; i >= 1; i--){
				byte[] vtable = m_vtables[i - 1];
				byte[] ftable = m_ftables[i - 1];
				if(id >= 0 && id < vtable.Length && vtable[id] != 0 && id * 2 + 1 < ftable.Length){
					int value = ftable[id * 2] | (ftable[id * 2 + 1] << 8);
					string name = String.Format("{0}/{1}/{2}.DAT", CreateRomName(i), value >> 7, value & 0x7F);
					return new FileSerializer(Path.Combine(m_dir.ToString(), name));
				}
			}
			return new FileSerializer(Path.Combine(m_dir.ToString(), String.Format("{0}/{1}.DAT", CreateRomName(m_ver), id)));
		}
	}

	public FileSerializer this[string name]{
		get{ throw new Exception("The method or operation is not implemented."); }
	}

	public int Version{
		get{ return m_ver; }
		set{ m_ver = value; m_vtables = null; }
	}

	/// <summary>
	/// Reads the file tables of every version again; a missing table counts as empty.
	/// </summary>
	public void Refresh(){
		byte[][] vtables = new byte[m_ver][];
		byte[][] ftables = new byte[m_ver][];
		for(int i = 1; i <= m_ver; i++){
			vtables[i - 1] = ReadTable("VTABLE", i);
			ftables[i - 1] = ReadTable("FTABLE", i);
		}
		m_ftables = ftables;
		m_vtables = vtables;
	}

	/// <summary>
	/// Yields a serializer for every number that the longest table covers.
	/// </summary>
	public IEnumerator<FileSerializer> GetEnumerator(){
		if(m_vtables == null){
			Refresh();
		}
		int count = 0;
		foreach(byte[] vtable in m_vtables){
			count = Math.Max(count, vtable.Length);
		}
		for(int i = 0; i < count; i++){
			yield return this[i];
		}
	}

	IEnumerator IEnumerable.GetEnumerator(){
		foreach(FileSerializer item in this){
			yield return item;
		}
	}
}

}
