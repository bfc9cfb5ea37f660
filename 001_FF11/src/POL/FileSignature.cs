/*
 * Holds a file's expected name, size and hash text, and checks a file in a directory against them.
 * A signature line has the form hash:size:name, which FromString parses and ToString writes back.
 * CheckSignature fails on a missing directory, a missing file or a size mismatch before any
 * hashing, and otherwise compares the encoded MD5 with the stored text.
 */
using System;
using System.Data;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using POL.Crypt;

namespace POL{
public class FileSignature
{
	private string m_filename;
	private long m_filesize;
	private string m_signature;

	public FileSignature(string filename, long filesize, string signature){
		m_filename = filename;
		m_filesize = filesize;
		m_signature = signature;
	}

	public bool CheckSignature(DirectoryInfo dir){
		byte[] md5 = ComputeMD5(dir);
		if(md5 == null){ return false; }

		string signature = MD5ToString(md5);
		if(m_signature != signature){
			return false;
		}
		return true;
	}

	protected byte[] ComputeMD5(DirectoryInfo dir){
		if(!dir.Exists){ return null; }

		FileInfo file = new FileInfo(Path.Combine(dir.ToString(), m_filename));
		if(!file.Exists){ return null; }

		// The size is compared first, so a file of the wrong length is rejected without being
		// hashed.
		if(file.Length != m_filesize){ return null; }

		using(Stream stream = file.OpenRead()){
			MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
			byte[] buf = new byte[1024*64];
			long length =  stream.Length;
			long total = 0;
			while(total < length){
				int read = stream.Read(buf, 0, buf.Length);
				if(read == buf.Length){
					md5.TransformBlock(buf, 0, buf.Length, buf, 0);
				}else{
					md5.TransformFinalBlock(buf, 0, read);
					break;
				}
				total += buf.Length;
			}
			// The returned hash comes from ComputeHash over the whole stream, after the seek back
			// to the start.
			md5.Initialize();
			stream.Seek(0, SeekOrigin.Begin);
			return md5.ComputeHash(stream);
		}
	}

	public override string ToString(){
		return String.Format("{0}:{1}:{2}", m_signature, m_filesize, m_filename);
	}
	public static FileSignature FromString(string str){
		// Only the third field is used as the name, so text after a further colon is dropped.
		// Fewer than three fields throw, and so does a size that long.Parse cannot parse.
		string[] parts = str.Split(':');
		string  filename = parts[2];
		string  hash     = parts[0];
		long    filesize = long.Parse(parts[1]);
		return new FileSignature(filename, filesize, hash);
	}

	private static byte[] StringToMD5(string str_signature){
		using(CryptoStream stream = new CryptoStream(new MemoryStream(Encoding.ASCII.GetBytes(str_signature)), new FromPolBase64Transform(), CryptoStreamMode.Read)){
			byte[] bin_signature = new byte[16];
			stream.Read(bin_signature, 0, bin_signature.Length);
			return bin_signature;
		}
	}
	private static string MD5ToString(byte[] md5_signature){
		using(CryptoStream stream = new CryptoStream(new MemoryStream(md5_signature), new ToPolBase64Transform(), CryptoStreamMode.Read)){
			// 16 hash bytes form five full groups of 3, giving 20 characters, plus one byte that
			// gives 2 more, for 22 in all.
			byte[] str_signature = new byte[22];
			stream.Read(str_signature, 0, str_signature.Length);
			return Encoding.ASCII.GetString(str_signature);
		}
	}
}

}
