/*
 * Locates an installed product through the registry and reads data from its folder. The product
 * region, taken from the default Windows code page, selects the registry subkey. Under that
 * subkey, InstallFolder and Interface hold values named by the product id. The Interface value is
 * folded into an 8-byte key that PatchVesrion uses to decrypt the patch.ver header.
 */
using System;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;
using POL.Crypt;

namespace POL{
public class PolToolKit{
	static byte[] m_contents_any_key =new byte[]{ 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
	static byte[] m_dictionary_key =new byte[]{ 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
	private RegionID m_product_region;
	private RegionID m_region;
	private ProductID m_id;
	private DirectoryInfo m_dir;
	private FileSignatureCollection m_file_signatures;

	public PolToolKit(ProductID id, DirectoryInfo dir){
		m_id = id;
		m_dir = dir;
		m_product_region = DefaultRegion;
		m_region = m_product_region;
	}
	public PolToolKit(ProductID id)
	{
		m_id = id;
		m_product_region = DefaultRegion;
		m_region = m_product_region;
		// This must come after the region assignments, because InstallFolder goes through
		// RegistryRoot, which reads ProductRegion.
		m_dir = InstallFolder;
	}

	public RegionID ProductRegion{
		get{ return m_product_region; }
	}
	public RegionID Region{
		get{ return m_region; }
		set{ m_region = value; }
	}
	public ProductID Product{
		get{ return m_id; }
		private set{ m_id = value; }
	}
	public DirectoryInfo BaseDirectory{
		get{ return m_dir; }
	}

	static RegionID DefaultRegion{
		get{
			int code_page = Encoding.Default.WindowsCodePage;
			switch(code_page){
			// Any code page other than 932 falls through to North America.
			case 932:	return RegionID.Japan;
			case 437:	return RegionID.NorthAmerica;
			default:	return RegionID.NorthAmerica;
			}
		}
	}

    RegistryKey RegistryRoot
    {
		get{
			string subkey;
			// Uses ProductRegion, so setting Region does not change which subkey is opened.
			switch(ProductRegion){
			case RegionID.Japan:		subkey="SOFTWARE\\PlayOnline\\"; break;
			case RegionID.NorthAmerica:	subkey="SOFTWARE\\PlayOnlineUS\\"; break;
			case RegionID.Europe:		subkey="SOFTWARE\\PlayOnlineEU\\"; break;
			default:					subkey="SOFTWARE\\PlayOnlineUS\\"; break;
			}
			return Registry.LocalMachine.OpenSubKey(subkey);
		}
	}
	/// <summary>
	/// Throws when the registry key is missing, and when the product value is missing too, as a
	/// DirectoryInfo refuses an empty path.
	/// </summary>
	public DirectoryInfo InstallFolder{
		get{
			string value;
			using(RegistryKey root = RegistryRoot)
			using(RegistryKey key = root.OpenSubKey("InstallFolder")){
				// Product 1, for example, is looked up under the value name "0001".
				value = (string)key.GetValue(((int)Product).ToString("d4"), String.Empty);
			}
			return new DirectoryInfo(value);
		}
	}

	public FileSignatureCollection FileSignatures{
		get{
			// Built once on first use, which reads file.txt at that point; later calls return the
			// same collection.
			if(m_file_signatures == null){
				m_file_signatures = new FileSignatureCollection(this);
			}
			return m_file_signatures;
		}
	}

	public FileInfo GetFile(string filename){
		string path = Path.Combine(BaseDirectory.ToString(), filename);
		return new FileInfo(path);
	}

	public byte[] InterfaceDecryptKey{
		get{
			string reg_val;
			using(RegistryKey root = RegistryRoot)
			using(RegistryKey interface_key = root.OpenSubKey("Interface")){
				reg_val = (string)interface_key.GetValue(((int)Product).ToString("d4"), String.Empty);
			}
			if(reg_val == null || reg_val == String.Empty){ return null;}
			byte[] bytes = Encoding.ASCII.GetBytes(reg_val);
			byte[] key = new byte[8];
			// Each character code is added into slot i mod 8, wrapping at 256, so in a
			// 10-character value the 9th and 10th characters add onto slots 0 and 1.
			for(int i = 0; i < bytes.Length; i++){
				key[i&7] += bytes[i];
			}
			// Adds the product id's four bytes, low byte first, to slots 0 to 3, so product 0x0102
			// adds 2 to slot 0 and 1 to slot 1.
			for(int i = 0; i < 4; i++){
				key[i&7] += (byte)((int)Product >> (8*i));
			}
			return key;
		}
	}
	public string PatchVesrion{
		get{
			string ver;
			FileInfo info = GetFile("patch.ver");
			if(!info.Exists){ return ""; }
			byte[] key = InterfaceDecryptKey;
			if(key == null || key.Length != 8){ return ""; }
			using(CryptoStream stream = new CryptoStream(info.OpenRead(), new PolDecryptor(key), CryptoStreamMode.Read)){
				byte[] header = new byte[288];
				stream.Read(header, 0, header.Length);
				int len = 0;
				// The version is up to 16 bytes starting at offset 24 and ends at the first NUL,
				// so a NUL at offset 30 gives six characters.
				for(int i = 0; i < 16; i++){
					if(header[24+i] == '\0'){ break; }
					len++;
				}
				ver = Encoding.ASCII.GetString(header, 24, len);
			}
			return ver;
		}
	}
}

}
