/*
 * Encrypts and decrypts strings with Triple DES in ECB mode, using the MD5 hash of a fixed string
 * as the key and Base64 as the text form. Encrypt and Decrypt derive the same key, so output of
 * one round-trips through the other. EncodeChars is a separate helper that turns characters into
 * decimal codes.
 */
using System;
using System.Security.Cryptography;
using System.Text;

sealed class StringCipher {
  /// <summary>
  /// Both methods hash its UTF-8 bytes with MD5 to get the 16-byte key, so changing it makes
  /// existing ciphertext undecryptable.
  /// </summary>
  private static string constantInput = "95f16e82e1032fcf2b2031dd7a67cbec8f008cea5e7dfc9a7f8c846d8cc24da54b11f8c5e9e500666705e9e2c8239f948c1==";

  /// <summary>
  /// Any failure, including null input, invalid Base64 or bad padding, returns an empty string
  /// instead of throwing.
  /// </summary>
  public static string Decrypt(string encryptedByte) {
    string plain = null;
    byte[] encryptedBytes = null;

    try {
      byte[] data = Convert.FromBase64String(encryptedByte);
      encryptedBytes = data;

#pragma warning disable CA5351
      byte[] md5Key = new MD5CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes(constantInput));
      TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();
#pragma warning restore CA5351
      des.Key = md5Key;
      des.Mode = CipherMode.ECB;
      TripleDESCryptoServiceProvider desCrypt = des;
      plain = Encoding.UTF8.GetString(desCrypt.CreateDecryptor().TransformFinalBlock(encryptedBytes, 0, encryptedBytes.Length));
    } catch(Exception) {
      plain = string.Empty;
    }

    return plain;
  }

  /// <summary>
  /// Unlike Decrypt, failures such as a null plainText propagate to the caller.
  /// </summary>
  public static string Encrypt(string plainText) {
    byte[] plain = null;
    string result = null;

    try {
      byte[] data = Encoding.UTF8.GetBytes(plainText);
      plain = data;

#pragma warning disable CA5351
      byte[] md5Key = new MD5CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes(constantInput));
      TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();
#pragma warning restore CA5351
      des.Key = md5Key;
      des.Mode = CipherMode.ECB;
      result = System.Convert.ToBase64String(des.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length));
    } catch(Exception) {
      throw;
    }
    return result;
  }

  /// <summary>
  /// Concatenates each character's decimal UTF-16 code with no separator, so "AB" gives "6566".
  /// Null or empty input gives an empty string.
  /// </summary>
  public static string EncodeChars(string plainText) {
    string encodedText = string.Empty;
    if(string.IsNullOrEmpty(plainText)) {
      return encodedText;
    }
    foreach(char character in plainText) {
      encodedText += ((int)character).ToString();
    }
    return encodedText;
  }
}
