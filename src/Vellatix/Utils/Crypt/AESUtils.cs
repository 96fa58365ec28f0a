/*
 * Encrypts and decrypts strings with AES through RijndaelManaged, turning a text key into a
 * 16-byte key and IV and carrying the ciphertext as Base64. TryEncode and TryDecode catch
 * cryptographic, format and argument errors, log them, and return false with a null result. Encode
 * and Decode just return that result, so they give null on failure. The private helpers create
 * their own RijndaelManaged instances; the instances in the public methods only hold the derived
 * key and IV.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

namespace Vellatix {
	/// <summary>
	/// Utility for AES encoding/decoding
	/// </summary>
	public static class AESUtils {
		/// <summary>
		/// 16 bytes selects AES-128. GenerateIV uses the same size and the same steps, so both
		/// arrays come out equal for a given text key.
		/// </summary>
		private const int KeySize = 16;

		private const int IVSize = 16;

		
		#region Main

		/// <summary>
		/// Encodes using the AES algorithm
		/// </summary>
		public static bool TryEncode(string text, string key, out string result) {
			try {
				using (var rijndaelManaged = new RijndaelManaged()) {
					rijndaelManaged.Key = GenerateKey(key);
					rijndaelManaged.IV = GenerateIV(key);
					var encrypted = EncryptStringToBytes(text, rijndaelManaged.Key, rijndaelManaged.IV);
					result = ToBase64(encrypted);
				}
				return true;
			} catch (Exception error) when (error is CryptographicException || error is FormatException || error is ArgumentException) {
				Debug.LogException(error);
				result = null;
				return false;
			}
		}

		/// <summary>
		/// Encodes using the AES algorithm
		/// </summary>
		public static string Encode(string text, string key) {
			string result;
			TryEncode(text, key, out result);
			return result;
		}

		/// <summary>
		/// Decodes using the AES algorithm
		/// </summary>
		public static bool TryDecode(string text, string key, out string result) {
			try {
				using (var rijndaelManaged = new RijndaelManaged()) {
					rijndaelManaged.Key = GenerateKey(key);
					rijndaelManaged.IV = GenerateIV(key);
					var encrypted = FromBase64(text);
					result = DecryptStringFromBytes(encrypted, rijndaelManaged.Key, rijndaelManaged.IV);
				}
				return true;
			} catch (Exception error) when (error is CryptographicException || error is FormatException || error is ArgumentException) {
				Debug.LogException(error);
				result = null;
				return false;
			}
		}

		/// <summary>
		/// Decodes using the AES algorithm
		/// </summary>
		public static string Decode(string text, string key) {
			string result;
			TryDecode(text, key, out result);
			return result;
		}

		#endregion

		#region Utils

		/// <summary>
		/// Null or empty text throws ArgumentNullException, which is an ArgumentException and is
		/// caught by TryEncode, so encoding an empty string yields false.
		/// </summary>
		private static byte[] EncryptStringToBytes(string plainText, byte[] key, byte[] iv) {
			if (plainText == null || plainText.Length <= 0) {
				throw new ArgumentNullException("plainText");
			}
			if (key == null || key.Length <= 0) {
				throw new ArgumentNullException("key");
			}
			if (iv == null || iv.Length <= 0) {
				throw new ArgumentNullException("iv");
			}
			byte[] encrypted;
			using (var rijAlg = new RijndaelManaged()) {
				rijAlg.Key = key;
				rijAlg.IV = iv;
				var encryptor = rijAlg.CreateEncryptor(rijAlg.Key, rijAlg.IV);
				using (var msEncrypt = new MemoryStream()) {
					using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write)) {
						using (var swEncrypt = new StreamWriter(csEncrypt)) {
							// The StreamWriter writes UTF-8 and must be disposed before the memory
							// stream is read below, because disposing it flushes the
							// CryptoStream's final padded block.
							swEncrypt.Write(plainText);
						}
					}
					encrypted = msEncrypt.ToArray();
				}
			}
			return encrypted;
		}

		private static string DecryptStringFromBytes(byte[] cipherText, byte[] key, byte[] iv) {
			if (cipherText == null || cipherText.Length <= 0) {
				throw new ArgumentNullException("cipherText");
			}
			if (key == null || key.Length <= 0) {
				throw new ArgumentNullException("key");
			}
			if (iv == null || iv.Length <= 0) {
				throw new ArgumentNullException("iv");
			}

			string plaintext = null;

			using (var rijAlg = new RijndaelManaged()) {
				rijAlg.Key = key;
				rijAlg.IV = iv;
				var decryptor = rijAlg.CreateDecryptor(rijAlg.Key, rijAlg.IV);
				using (var msDecrypt = new MemoryStream(cipherText)) {
					using (var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read)) {
						using (var srDecrypt = new StreamReader(csDecrypt)) {
							// A wrong key or damaged bytes usually fail padding removal here with
							// a CryptographicException, which TryDecode catches.
							plaintext = srDecrypt.ReadToEnd();
						}
					}
				}
			}
			return plaintext;
		}

		private static byte[] GenerateKey(string textKey) {
			if (textKey == null || textKey.Length <= 0) {
				throw new ArgumentNullException("textKey");
			}

			// Example: a 3-character key gives 6 bytes, which are repeated cyclically to fill all
			// 16.
			var content = GetBytes(textKey);
			var result = new byte[KeySize];
			if (content.Length < result.Length) {
				for (var i = 0; i < result.Length; i++) {
					result[i] = content[i % content.Length];
				}
			} else {
				// Keys of 8 or more characters give at least 16 bytes. Each byte is added into
				// slot i % 16 with byte wrap-around, so a 10-character key's bytes 16 to 19 are
				// folded onto slots 0 to 3.
				for (var i = 0; i < content.Length; i++) {
					var j = i % result.Length;
					result[j] = (byte)(result[j] + content[i]);
				}
			}
			return result;
		}

		private static byte[] GenerateIV(string textKey) {
			if (textKey == null || textKey.Length <= 0) {
				throw new ArgumentNullException("textKey");
			}

			var content = GetBytes(textKey);
			var result = new byte[IVSize];
			if (content.Length < result.Length) {
				for (var i = 0; i < result.Length; i++) {
					result[i] = content[i % content.Length];
				}
			} else {
				for (var i = 0; i < content.Length; i++) {
					var j = i % result.Length;
					result[j] = (byte)(result[j] + content[i]);
				}
			}
			return result;
		}

		private static string ToBase64(byte[] bytes) {
			return Convert.ToBase64String(bytes);
		}

		private static byte[] FromBase64(string str) {
			return Convert.FromBase64String(str);
		}

		private static byte[] GetBytes(string str) {
			// Copies raw UTF-16 code units in memory order, two bytes per char, so "ab" becomes
			// four bytes.
			var bytes = new byte[str.Length * sizeof(char)];
			System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
			return bytes;
		}

		private static string GetString(byte[] bytes) {
			// Reverses GetBytes by copying the bytes back into chars, with half as many chars as
			// bytes.
			var chars = new char[bytes.Length / sizeof(char)];
			System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
			return new string(chars);
		}

		#endregion
	}
}
