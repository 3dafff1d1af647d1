/*
 * Converts between byte arrays and hexadecimal text, two characters per byte with the high nibble
 * first.
 */
using System;

public class HexString
{
    public static string Hex2Str(byte[] hex)
    {
        string[] HexByte = {"0","1","2","3","4","5","6","7","8","9","A","B","C","D","E","F"};
        String HexString = String.Empty;
        for (int i = 0; i < hex.Length; i++)
        {
            // For example 0x3C gives "3" then "C"; letters are always upper case, and an empty
            // array gives an empty string.
            HexString += HexByte[(hex[i] >> 4) & 0x0F];
            HexString += HexByte[hex[i] & 0x0F];
        }
        return HexString;
    }

    public static byte[] Str2Hex(string str)
    {
        byte[] result = new byte[str.Length / 2];
        byte h, l;
        int p = 0;

        // Reads characters in pairs, so a trailing odd character is not read. For example "3c"
        // becomes 3 * 16 + 12 = 60.
        for (int i = 0; i < str.Length - 1; )
        {
            h = Hex2Int(str[i++]);
            l = Hex2Int(str[i++]);
            result[p++] = (byte)(h * (byte)16 + l);
        }

        return result;
    }

    public static byte Hex2Int(Char c)
    {
        if (c >= '0' && c <= '9')
            return (byte)(c - '0');

        if (c >= 'A' && c <= 'F')
            return (byte)(c - 'A' + 10);

        if (c >= 'a' && c <= 'f')
            return (byte)(c - 'a' + 10);

        // Any character that is not a hex digit counts as 0; both letter cases are accepted.
        return 0;
    }
}
