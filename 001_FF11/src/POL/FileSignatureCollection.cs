/*
 * Loads file.txt from the toolkit's base directory when constructed and parses each line into a
 * FileSignature, in file order. A missing file or a malformed line throws from the constructor.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace POL{
public class FileSignatureCollection : IEnumerable
{
	private PolToolKit m_kit;
	private List<FileSignature> m_list = new List<FileSignature>();

	public FileSignatureCollection(PolToolKit kit){
		m_kit = kit;

		FileInfo info = m_kit.GetFile("file.txt");
		using(StreamReader reader = info.OpenText()){
			while(!reader.EndOfStream){
				m_list.Add(FileSignature.FromString(reader.ReadLine()));
			}
		}
	}

	public int Count{
		get{ return m_list.Count; }
	}
	IEnumerator IEnumerable.GetEnumerator() {
		return m_list.GetEnumerator();
	}
}

}
