/*
 * XOR-scrambles bytes with a 256-byte key table, either into a new array, in place, or across a
 * whole file rewritten block by block.
 */
using UnityEngine;
using System.IO;

public class Secure {	
	// Placeholder: supply the 256-byte key table here.
	public static byte[] table = new byte[256];
	 
	public static byte[] Encrypt(byte[] data) {
		byte[] res = new  byte[data.Length];
		for (int i = 0; i < data.Length; i++) {
			// The key index restarts at zero on every call and wraps every 256 bytes; XOR undoes
			// itself, so a second pass restores the input.
			res[i] = (byte)(data[i] ^ table[i % 256]);
		}
		return res;
	}
		
	public static void Encrypt2(byte[] data)
	{
		for (int i = 0; i < data.Length; i++) {
			data[i] = (byte)(data [i] ^ table [i % 256]);
		}
	}
	
	public static bool EncryptFile(string filename) {
		try {
			if (!File.Exists(filename)) {
				 Debug.LogError("(log) can not find " + filename) ;
				 return false;
			}
			
			 File.Copy (filename, filename + ".tmp") ;
			 File.Delete (filename) ;
			
			FileStream srcFileStream = new FileStream (filename + ".tmp", FileMode.Open, FileAccess.Read);
			BinaryReader srcBR = new BinaryReader (srcFileStream);
			srcBR.BaseStream.Position = 0;
			
			FileStream desFileStream = new FileStream (filename, FileMode.CreateNew);
			BinaryWriter desBW = new BinaryWriter (desFileStream);
			desBW.BaseStream.Position = 0;
			
			// 1 MiB is 4096 × 256, so restarting the key at each block keeps the same byte-to-key
			// alignment as a single pass.
			int BLOCK_SZ = 1024*1024;
			byte[] srcBuf = srcBR.ReadBytes (BLOCK_SZ);
			while (srcBuf.Length != 0) {
				byte[] encBuf = Encrypt (srcBuf);
				desBW.Write (encBuf);
				srcBuf = srcBR.ReadBytes (BLOCK_SZ);
			};
			
			desBW.Close ();
			desFileStream.Close ();
			srcBR.Close ();
			srcFileStream.Close ();
			File.Delete (filename + ".tmp");
		} catch (System.Exception e) {
			Debug.LogError (e.ToString ());
			return false;
		}
		
		return true;
	}

}
