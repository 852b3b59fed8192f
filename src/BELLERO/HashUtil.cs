/*
 * Checks RSA signatures over SHA-1 digests and throws when a signature does not match.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace BELLERO {
	class HashUtil {
		public static void VerifyData(RSACryptoServiceProvider key, byte[] data, byte[] sign) {
			if (!key.VerifyData(data, "SHA1", sign)) {
				throw new Exception(Properties.Resources.StringErrVerifySign);
			}
		}

		public static void VerifyData_Utf8_64(RSACryptoServiceProvider key, string data, string sign64) {
			var dataBytes = Encoding.UTF8.GetBytes(data);
			// The signature arrives as Base64 text and the data is checked as its UTF-8 bytes.
			// Invalid Base64 throws FormatException before any check.
			var signBytes = Convert.FromBase64String(sign64);
			VerifyData(key, dataBytes, signBytes);
		}
	}
}
