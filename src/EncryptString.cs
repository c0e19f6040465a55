using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

public static class EncryptString
{
    private static byte[] key = { 1, 2, 3, 4, 5, 6, 7, 8 };
    private static byte[] iv = { 1, 2, 3, 4, 5, 6, 7, 8 };
    private const int Keysize = 256;
    private const int DerivationIterations = 1;

    public static string SimpleEncrypt(string text)
    {
        try
        {
            var symmetricKey = DES.Create();
            var transform = symmetricKey.CreateEncryptor(key, iv);
            var bytes = Encoding.Unicode.GetBytes(text);
            var encrypt = transform.TransformFinalBlock(bytes, 0, bytes.Length);
            return Convert.ToBase64String(encrypt);
           
        }
        catch
        {
            return text;
        }
    }
    public static string SimpleDecrypt(string text)
    {
        try
        {
            var symmetricKey = DES.Create();
            var transform = symmetricKey.CreateDecryptor(key, iv);
            byte[] cipherBytes = Convert.FromBase64String(text);
            byte[] encrypt = transform.TransformFinalBlock(cipherBytes, 0, cipherBytes.Length);
            return Encoding.Unicode.GetString(encrypt);
        }
        catch
        {
            return String.Empty ;
        }
    }
    public static string Encrypt(string clearText)
    {
        string passPhrase = "abc123";
        // Turn the text input into bytes
        byte[] clearBytes = Encoding.Unicode.GetBytes(clearText);
        // Any implementer of the SymmetricAlgorithm abstract class can be used as the value of Aes
        // The block size property can be set at this point for (CBC, OFB, CFB and CTS) as they are block ciphers, Mode is set by default
        using (Aes encryptor = Aes.Create())
        {
            // This class (Rfc2898DeriveBytes) can get a 256-bit (32 Byte) and a 128-bit (16 Byte) key and initialization vector
            Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(passPhrase, new byte[] { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c });
            // Create a byte array to store the key in
            encryptor.Key = pdb.GetBytes(32);
            // Create a byte array to store the initialization vector (IV) in
            encryptor.IV = pdb.GetBytes(16);
            // Create a MemoryStream to accept the encrypted bytes and return them
            using (MemoryStream ms = new MemoryStream())
            {
                // Create a CryptoStream that encrypts into the MemoryStream with the Aes methods
                using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateEncryptor(), CryptoStreamMode.Write))
                {

                    // Write the byte array into the Memory stream from index 0 to the length of the array
                    cs.Write(clearBytes, 0, clearBytes.Length);
                    // Close the CryptoStream via the close method or any alternitive
                    cs.Close();
                }
                // Turn the byte array into a string
                clearText = Convert.ToBase64String(ms.ToArray());
            }
        }
        // Send the string back from the Encrypt method
        return clearText;
    }


    /// <summary>
    /// Decrypt an encoded string into its original, plain text string
    /// </summary>
    /// <param name="cipherText">the string of encypted text</param>
    /// <returns>The plain text string</returns>
    public static string Decrypt(string cipherText)
    {
        if (cipherText.Length != 24)
        {
            return cipherText;
        }
        string passPhrase = "abc123";
        // turn spaces -> +
        cipherText = cipherText.Replace(" ", "+");

        // Turn the string back into bytes
        byte[] cipherBytes = Convert.FromBase64String(cipherText);
        // Any implementer of the SymmetricAlgorithm abstract class can be used as the value of Aes
        // The block size property can be set at this point for (CBC, OFB, CFB and CTS) as they are block ciphers, Mode is set by default
        using (Aes encryptor = Aes.Create())
        {
            // This class (Rfc2898DeriveBytes) can get a 256-bit (32 Byte) and a 128-bit (16 Byte) key and initialization vector
            Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(passPhrase, new byte[] { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c });
            // Create a byte array to store the key in
            encryptor.Key = pdb.GetBytes(32);
            // Create a byte array to store the initialization vector (IV) in
            encryptor.IV = pdb.GetBytes(16);
            // Create a MemoryStream to accept the decrypted bytes and return them
            using (MemoryStream ms = new MemoryStream())
            {
                // Create a CryptoStream that decrypts into the MemoryStream with the Aes methods
                using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateDecryptor(), CryptoStreamMode.Write))
                {

                    // Write the byte array into the Memory stream from index 0 to the length of the array
                    cs.Write(cipherBytes, 0, cipherBytes.Length);
                    // Close the CryptoStream via the close method or any alternitive
                    cs.Close();
                }
                // Turn the byte array into a string
                cipherText = Encoding.Unicode.GetString(ms.ToArray());
            }
        }
        // Send the string back from the Decrypt method
        return cipherText;
    }
    public static int parseInteger(string str)
    {
        int result;
        int.TryParse(str, out result);
        return result;
    }
    public static long parseLong(string str)
    {
        long result;
        long.TryParse(str, out result);
        return result;
    }
    public static string EncryptRandom(string plainText, string passPhrase)
    {
        // Salt and IV is randomly generated each time, but is preprended to encrypted cipher text
        // so that the same Salt and IV values can be used when decrypting.  
        var saltStringBytes = Generate256BitsOfRandomEntropy();
        var ivStringBytes = Generate256BitsOfRandomEntropy();
        var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
        var password = new Rfc2898DeriveBytes(passPhrase, saltStringBytes, DerivationIterations);
        var keyBytes = password.GetBytes(Keysize / 8);
        using (var symmetricKey = new RijndaelManaged())
        {
            symmetricKey.BlockSize = Keysize;
            symmetricKey.Mode = CipherMode.CBC;
            symmetricKey.Padding = PaddingMode.PKCS7;
            using (var encryptor = symmetricKey.CreateEncryptor(keyBytes, ivStringBytes))
            {
                using (var memoryStream = new MemoryStream())
                {
                    using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                        cryptoStream.FlushFinalBlock();
                        var cipherTextBytes = saltStringBytes;
                        cipherTextBytes = cipherTextBytes.Concat(ivStringBytes).ToArray();
                        cipherTextBytes = cipherTextBytes.Concat(memoryStream.ToArray()).ToArray();
                        memoryStream.Close();
                        cryptoStream.Close();
                        return Convert.ToBase64String(cipherTextBytes);
                    }
                }
            }
        }
    }
    public static string DecryptRandom(string cipherText, string passPhrase)
    {
        // Get the complete stream of bytes that represent:
        // [32 bytes of Salt] + [32 bytes of IV] + [n bytes of CipherText]
        var cipherTextBytesWithSaltAndIv = Convert.FromBase64String(cipherText);
        // Get the saltbytes by extracting the first 32 bytes from the supplied cipherText bytes.
        var saltStringBytes = cipherTextBytesWithSaltAndIv.Take(Keysize / 8).ToArray();
        // Get the IV bytes by extracting the next 32 bytes from the supplied cipherText bytes.
        var ivStringBytes = cipherTextBytesWithSaltAndIv.Skip(Keysize / 8).Take(Keysize / 8).ToArray();
        // Get the actual cipher text bytes by removing the first 64 bytes from the cipherText string.
        var cipherTextBytes = cipherTextBytesWithSaltAndIv.Skip((Keysize / 8) * 2).Take(cipherTextBytesWithSaltAndIv.Length - ((Keysize / 8) * 2)).ToArray();
        
        var password = new Rfc2898DeriveBytes(passPhrase, saltStringBytes, DerivationIterations);
        var keyBytes = password.GetBytes(Keysize / 8);
        using (var symmetricKey = new RijndaelManaged())
        {
            symmetricKey.BlockSize = Keysize;
            symmetricKey.Mode = CipherMode.CBC;
            symmetricKey.Padding = PaddingMode.PKCS7;
            using (var decryptor = symmetricKey.CreateDecryptor(keyBytes, ivStringBytes))
            {
                using (var memoryStream = new MemoryStream(cipherTextBytes))
                {
                    using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                    {
                        var plainTextBytes = new byte[cipherTextBytes.Length];
                        var decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
                        memoryStream.Close();
                        cryptoStream.Close();
                        return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
                    }
                }
            }
        }
    }
    private static byte[] Generate256BitsOfRandomEntropy()
    {
        var randomBytes = new byte[32]; // 32 Bytes will give us 256 bits.
        var rngCsp = new RNGCryptoServiceProvider();
        // Fill the array with cryptographically secure random bytes.
        rngCsp.GetBytes(randomBytes);
        return randomBytes;
    }
}
