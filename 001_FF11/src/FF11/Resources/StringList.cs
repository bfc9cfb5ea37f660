using System;
using System.IO;
using System.Collections.Generic;

namespace FF11.Resources{

/// <summary>
/// One entry of a string table file.
/// </summary>
public class StringListItem
{
	private string m_text;

	public StringListItem(string text){
		m_text = text;
	}

	public string Text{
		get{ return m_text; }
	}
}

/// <summary>
/// A string table file: NUL-terminated strings one after another, entry i being the i-th string.
/// A last string without its NUL still counts, and an empty file is an empty list.
/// </summary>
public class StringList : List<StringListItem>
{
	/// <summary>
	/// Reads the whole stream, since the caller closes it when this returns.
	/// </summary>
	public void Load(Stream input){
		MemoryStream buffer = new MemoryStream();
		input.CopyTo(buffer);
		byte[] data = buffer.ToArray();

		int start = 0;
		for(int i = 0; i < data.Length; i++){
			if(data[i] == 0){
				Add(new StringListItem(System.Text.Encoding.Default.GetString(data, start, i - start)));
				start = i + 1;
			}
		}
		if(start < data.Length){
			Add(new StringListItem(System.Text.Encoding.Default.GetString(data, start, data.Length - start)));
		}
	}

	public string[] ToStringArray(){
		return ConvertAll(item => item.Text).ToArray();
	}
}

}
