using System.IO;
using System.Security.Cryptography;
using System.Text;

public static class HashUtility
{
    public static string MD5(string path)
    {
        // Step 1: Read file from disk and store it in a file stream
        using ( FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read) ) {

            // Step 2:  Calculate MD5Hash
            MD5 md5 = new MD5CryptoServiceProvider();
            
            // Hashes the stream as it is read, rather than loading the whole file first.
            byte[] hashData = md5.ComputeHash( file );
            
            // Step 3: convert byte array to hex and return
            return ToHex(hashData);
        }
    }

    public static string SHA1(string inputStr)
    {
        UTF8Encoding objUtf8 = new UTF8Encoding();
        // UTF-8 makes the same text always hash to the same bytes.
        byte[] inputBytes = objUtf8.GetBytes(inputStr);

        // Step 2:  Calculate SHA1 hash
        SHA1 objSha1 = new SHA1CryptoServiceProvider();
        byte[] hashData = objSha1.ComputeHash(inputBytes);

        //Convert the byte array to hexadecimal
        return ToHex(hashData);
    }

    public static string ToHex(this byte[] bytes)
    {
        // Two characters per byte; an empty array gives an empty string.
        var chars = new char[bytes.Length*2];
        for (var i = 0; i < bytes.Length; i++)
        {
            byte b = (byte)(bytes[i] >> 4);
            // Nibbles above 9 get 0x57, so 10 becomes 'a'; otherwise 0x30, so 5 becomes '5'. Byte
            // 0xAF gives "af".
            chars[i + i] = (char)(b > 9 ? b + 0x37 + 0x20 : b + 0x30);
            b = (byte)(bytes[i] & 0xF);
            chars[(i + i) + 1] = (char)(b > 9 ? b + 0x37 + 0x20 : b + 0x30);

        }
        return new string(chars);
    }
}
