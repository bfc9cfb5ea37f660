using System;

namespace FF11.Resources{

/// <summary>
/// The file lookups of one install folder: music files by id and data files by number, both
/// searched from the newest version down.
/// </summary>
public class FileCollection
{
	private IFileCollection	m_bgm;
	private IFileCollection	m_data;

	public FileCollection(FF11ToolKit kit){
		m_bgm = new BgmFileCollection(kit.BaseDirectory, (int)ProductVersion.TreasuresOfAhturhgan);
		m_data = new DataFileCollection(kit.BaseDirectory, (int)ProductVersion.TreasuresOfAhturhgan);
	}

	public IFileCollection Bgm{
		get{ return m_bgm; }
	}

	public IFileCollection Data{
		get{ return m_data; }
	}
}

}
