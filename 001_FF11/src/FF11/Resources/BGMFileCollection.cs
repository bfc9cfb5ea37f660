/*
 * Maps numeric track ids to music file paths under a base directory, trying each version from the
 * current one down to 1. Count is fixed at 1000, and enumeration yields one serializer for each id
 * from 0 to 999.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

namespace FF11.Resources{

public class BgmFileCollection : IFileCollection, IEnumerable<FileSerializer>
{
	private DirectoryInfo	m_dir;
	private int				m_ver;
	private int				m_count;

	public BgmFileCollection(DirectoryInfo dir, int ver){
		m_ver = ver;
		m_dir = dir;
		m_count = 1000;
	}

	private string CreateName(int id, int ver){
		if(ver == 1){
			// For version 1 no number follows "sound". The id is padded to three digits, so id 7
			// gives music007.bgw.
			return String.Format("sound/win/music/data/music{1:000}.bgw", ver, id);
		}else{
			return String.Format("sound{0}/win/music/data/music{1:000}.bgw", ver, id);
		}
	}

	public int Count{
		get{ return m_count; }
	}

	public FileSerializer this[int id]{
		get{
			for(int i = m_ver; i >= 1; i--){
				string full_path = Path.Combine(m_dir.ToString(), CreateName(id, i));
				if(File.Exists(full_path)){
					return new FileSerializer(full_path);
				}
			}
			// If no candidate exists, the path for the current version is returned anyway.
			return new FileSerializer(Path.Combine(m_dir.ToString(), CreateName(id, m_ver)));
		}
	}

	public FileSerializer this[string name]{
		get{ throw new Exception("The method or operation is not implemented."); }
	}

	public int Version{
		get{ return m_ver; }
		set{ m_ver = value; }
	}

	public void Refresh(){
	}

	public IEnumerator<FileSerializer> GetEnumerator(){
		for(int i = 0; i < Count; i++){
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
