/*
 * Encrypts a string with AES-CBC under a fixed key, returning the IV followed by the cipher text,
 * and reverses that back to a string.
 */
using System.Linq;
using System.Security.Cryptography;
using System.Text;

public static class CryptoUtils
{
    /// <summary>
    /// Aes accepts this key only if its UTF-8 form is 16, 24 or 32 bytes long.
    /// </summary>
    private static readonly byte[] Key = Encoding.UTF8.GetBytes("bumper-truck-arena-user-state-01");
    /// <summary>
    /// The decoder throws on invalid UTF-8 instead of substituting characters.
    /// </summary>
    private static readonly Encoding StrictUtf8 = new UTF8Encoding(false, true);

    // The random IV is stored in front of the cipher text.
    public static byte[] EncryptStringToBytes(string plainText)
    {
        using (var aes = Aes.Create())
        {
            aes.Key = Key;
            // Aes.Create makes a random IV, and EncryptCbc uses PKCS7 padding by default.
            var cipherText = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), aes.IV);
            return aes.IV.Concat(cipherText).ToArray();
        }
    }

    public static string DecryptStringFromBytes(byte[] data)
    {
        using (var aes = Aes.Create())
        {
            aes.Key = Key;
            // The first 16 bytes are the IV and the rest is cipher text. Input shorter than 16
            // bytes fails at the slice.
            return StrictUtf8.GetString(aes.DecryptCbc(data[16..], data[..16]));
        }
    }
}
