/*
 * Decrypts a byte array into a UTF-8 string with Rijndael in CBC mode, using a key derived from
 * Pass and Salt together with the stored IV; all three fields must be set before Decrypt is
 * called.
 */
namespace GameDataEditor
{
	using System.IO;
	using UnityEngine;

	[System.Serializable()]
	public class GDECrypto
	{
		/// <summary>
		/// Key size in bits; divided by 8 it gives the 32 key bytes asked of the derivation.
		/// </summary>
		public const int KEY_LENGTH = 256;
		public byte[] Salt;
		public byte[] IV;
		public string Pass;

		public GDECrypto() { }

		public string Decrypt(byte[] cipherTextBytes)
		{
			string plainText = string.Empty;
			try 
			{
				System.Security.Cryptography.Rfc2898DeriveBytes key = new System.Security.Cryptography.Rfc2898DeriveBytes( this.Pass, this.Salt );
				byte[] keyBytes = key.GetBytes( KEY_LENGTH / 8 );
				// Sized to the ciphertext, which in CBC mode is never shorter than the plaintext;
				// only the first decryptedByteCount bytes are decoded.
				byte[] plainTextBytes = new byte[cipherTextBytes.Length];
				using ( System.Security.Cryptography.RijndaelManaged symmetricKey = new System.Security.Cryptography.RijndaelManaged() )
				{
					symmetricKey.Mode = System.Security.Cryptography.CipherMode.CBC;
					using ( System.Security.Cryptography.ICryptoTransform decryptor = symmetricKey.CreateDecryptor( keyBytes, this.IV ) )
					{
						using ( MemoryStream memoryStream = new MemoryStream( cipherTextBytes ) )
						{
							using( System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream( memoryStream, decryptor, System.Security.Cryptography.CryptoStreamMode.Read ) )
							{
								int decryptedByteCount = cryptoStream.Read( plainTextBytes, 0, plainTextBytes.Length );
								plainText = System.Text.Encoding.UTF8.GetString( plainTextBytes, 0, decryptedByteCount );
							}
						}
					}
				}
			} 
			catch ( System.Exception error)
			{
				// Any failure is logged, and Decrypt then returns the empty string set above.
				Debug.LogException( error );
			}
			return plainText;
		}
	}
}
