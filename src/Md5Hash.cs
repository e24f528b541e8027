/*
 * Computes MD5 digests in managed code. ComputeHash resets the four shared static state words,
 * PadMessage extends the input to a multiple of 64 bytes and packs it into little-endian 32-bit
 * words, and ProcessBlocks runs 64 mixing steps on each 16-word block and adds the result back
 * into the state. Because the state is static and accumulates, Initialize must run before every
 * hash. The string helpers turn the 16-byte digest into lowercase hex, hash text or a whole file,
 * check a digest of two joined strings, and format labeled digest lines.
 */
using System;
using System.Collections;
using System.IO;

public class Md5Hash {

    //Константы для обработки
    //Коэффицинты сдвигов
    private const int S11 = 7;
    /// <summary>
    /// Each round uses four rotate amounts in turn: S1x for the FF steps, S2x for GG, S3x for HH
    /// and S4x for II.
    /// </summary>
    private const int S12 = 12;
    private const int S13 = 17;
    private const int S14 = 22;
    private const int S21 = 5;
    private const int S22 = 9;
    private const int S23 = 14;
    private const int S24 = 20;
    private const int S31 = 4;
    private const int S32 = 11;
    private const int S33 = 16;
    private const int S34 = 23;
    private const int S41 = 6;
    private const int S42 = 10;
    private const int S43 = 15;
    private const int S44 = 21;

    //буффер
    public static bool HashMismatch;
    /// <summary>
    /// Chaining state. Initialize resets it, and ProcessBlocks adds each block's result into it, so
    /// every block depends on all earlier blocks of the same message.
    /// </summary>
    private static UInt32 stateA;
    private static UInt32 stateB;
    private static UInt32 stateC;
    private static UInt32 stateD;

    //Шаг №2 --- Базовые функции

    private static UInt32 F(UInt32 a, UInt32 b, UInt32 c) { return ((a & b) | ((~a) & c)); }

    /// <summary>
    /// G takes bits of a where c is set and bits of b where it is clear. F does the same with a
    /// choosing between b and c.
    /// </summary>
    private static UInt32 G(UInt32 a, UInt32 b, UInt32 c) { return ((a & c) | (b & (~c))); }

    /// <summary>
    /// H is bitwise parity, so each output bit is 1 when an odd number of the three inputs have
    /// that bit set.
    /// </summary>
    private static UInt32 H(UInt32 a, UInt32 b, UInt32 c) { return (a ^ b ^ c); }

    private static UInt32 I(UInt32 a, UInt32 b, UInt32 c) { return (b ^ (a | (~c))); }

    /*
     * 
     * Шаг №3 --- Раунды
     * 
     * */

    private static void FF(ref UInt32 a, UInt32 b, UInt32 c, UInt32 d, UInt32 e, int shift, UInt32 constant)
    {
        // UInt32 addition wraps modulo 2^32. The sum is rotated left by shift, which is always
        // between 4 and 23, so neither shift count reaches 32, and then b is added. GG, HH and II
        // repeat this step with their own mixing function.
        a += F(b, c, d) + e + constant;
        a = ((a << shift) | (a >> (32 - shift)));
        a += b;
    }

    private static void GG(ref UInt32 a, UInt32 b, UInt32 c, UInt32 d, UInt32 e, int shift, UInt32 constant)
    {
        a += G(b, c, d) + e + constant;
        a = ((a << shift) | (a >> (32 - shift)));
        a += b;
    }

    private static void HH(ref UInt32 a, UInt32 b, UInt32 c, UInt32 d, UInt32 e, int shift, UInt32 constant)
    {
        a += H(b, c, d) + e + constant;
        a = ((a << shift) | (a >> (32 - shift)));
        a += b;
    }

    private static void II(ref UInt32 a, UInt32 b, UInt32 c, UInt32 d, UInt32 e, int shift, UInt32 constant)
    {
        a += I(b, c, d) + e + constant;
        a = ((a << shift) | (a >> (32 - shift)));
        a += b;
    }

    /*
     * Шаг №1 --- Инициализация
     * 
     * Внутренние переменные
     * 
     * */
    private static void Initialize()
    {
        // These are the standard MD5 starting words. Without this reset, a second hash would start
        // from the previous message's final state.
        stateA = 0x67452301;
        stateB = 0xefcdab89;
        stateC = 0x98badcfe;
        stateD = 0x10325476;
    }

    /*
     * Шаг 2 --- Обработка в 512 битных блоках
     * 
     * Набивка до 512 битных блоков 448 mod 512
     */

    private static UInt32[] PadMessage(byte[] message)
    {
        // The output is always a multiple of 64 bytes: the message, one 0x80 byte, zero bytes, and
        // an 8-byte bit length. For 3 bytes, pad is 3 and padCount is 52, so 3+1+52+8 gives 64
        // bytes, or 16 words.
        int padCount = 0;
        int appendMarker = 1;
        int totalLength = 0;
        int length = message.Length;
        int pad = length % 64;
        if (pad < 56)
        {
            padCount = 55 - pad;
            totalLength = (length - pad) + 64;
        }
        else
        {
            // When fewer than 9 bytes remain in the last block, the padding spills into one more
            // block. For 60 bytes, padCount is 3+56 = 59, so 60+1+59+8 gives 128 bytes.
            padCount = (63 - pad) + 56;
            totalLength = (length + 64 - pad) + 64;
        }

        // ArrayList boxes each byte. ToArray with typeof(Byte) later unboxes them into a plain
        // byte array.
        ArrayList arrayList = new ArrayList(message);
        // appendMarker is fixed at 1, so the 0x80 marker byte is always added.
        if (appendMarker == 1)
            arrayList.Add((Byte)128);
        for (int i = 0; i < padCount; i++)
        {
            arrayList.Add((Byte)0);
        }
        // The length is counted in bits and stored least significant byte first. For example, 3
        // bytes gives 24, which becomes 0x18 followed by seven zero bytes.
        Int64 bits = length * 8L;

        Byte b0 = (Byte)(bits & 0xFF);
        Byte b1 = (Byte)((bits >> 8) & 0xFF);
        Byte b2 = (Byte)((bits >> 16) & 0xFF);
        Byte b3 = (Byte)((bits >> 24) & 0xFF);
        Byte b4 = (Byte)((bits >> 32) & 0xFF);
        Byte b5 = (Byte)((bits >> 40) & 0xFF);
        Byte b6 = (Byte)((bits >> 48) & 0xFF);
        Byte b7 = (Byte)((bits >> 56) & 0xFF);
        arrayList.Add(b0);
        arrayList.Add(b1);
        arrayList.Add(b2);
        arrayList.Add(b3);
        arrayList.Add(b4);
        arrayList.Add(b5);
        arrayList.Add(b6);
        arrayList.Add(b7);
        var padded = (Byte[])arrayList.ToArray(typeof(Byte));

        var temp = new UInt32[totalLength / 4];
        for (int i = 0, x = 0; i < totalLength; i += 4, x++)
        {
            // Bytes are packed little-endian, so bytes 01 02 03 04 become the word 0x04030201.
            temp[x] = (UInt32)(padded[i] | (UInt32)padded[i + 1] << 8 | (UInt32)padded[i + 2] << 16 | (UInt32)padded[i + 3] << 24);
        }
        return temp;
    }

    private static UInt32[] ProcessBlocks(UInt32[] words)
    {
        // Each pass takes 16 words, which is 64 bytes. This relies on PadMessage always returning
        // a word count that is a multiple of 16.
        for (int pos = 0; pos < words.Length; pos += 16)
        {
            var a = stateA;
            var b = stateB;
            var c = stateC;
            var d = stateD;

            // The register passed by ref rotates a, d, c, b. Each step updates one register using
            // the other three in their current state.
            FF(ref a, b, c, d, words[pos + 0], S11, 0xd76aa478); //1
            FF(ref d, a, b, c, words[pos + 1], S12, 0xe8c7b756); //2
            FF(ref c, d, a, b, words[pos + 2], S13, 0x242070db); //3
            FF(ref b, c, d, a, words[pos + 3], S14, 0xc1bdceee); //4

            FF(ref a, b, c, d, words[pos + 4], S11, 0xf57c0faf); //5
            FF(ref d, a, b, c, words[pos + 5], S12, 0x4787c62a); //6
            FF(ref c, d, a, b, words[pos + 6], S13, 0xa8304613);//7
            FF(ref b, c, d, a, words[pos + 7], S14, 0xfd469501);//8

            FF(ref a, b, c, d, words[pos + 8], S11, 0x698098d8);  //9
            FF(ref d, a, b, c, words[pos + 9], S12, 0x8b44f7af);  //10
            FF(ref c, d, a, b, words[pos + 10], S13, 0xffff5bb1); //11
            FF(ref b, c, d, a, words[pos + 11], S14, 0x895cd7be); //12

            FF(ref a, b, c, d, words[pos + 12], S11, 0x6b901122);//13
            FF(ref d, a, b, c, words[pos + 13], S12, 0xfd987193);//14
            FF(ref c, d, a, b, words[pos + 14], S13, 0xa679438e);//15
            FF(ref b, c, d, a, words[pos + 15], S14, 0x49b40821);//16

            // Round two reads words at (1 + 5k) mod 16: 1, 6, 11, 0, 5, and so on.
            GG(ref a, b, c, d, words[pos + 1], S21, 0xf61e2562); //17
            GG(ref d, a, b, c, words[pos + 6], S22, 0xc040b340); //18
            GG(ref c, d, a, b, words[pos + 11], S23, 0x265e5a51); //19
            GG(ref b, c, d, a, words[pos + 0], S24, 0xe9b6c7aa); //20

            GG(ref a, b, c, d, words[pos + 5], S21, 0xd62f105d); //21
            GG(ref d, a, b, c, words[pos + 10], S22, 0x02441453); //22
            GG(ref c, d, a, b, words[pos + 15], S23, 0xd8a1e681); //23
            GG(ref b, c, d, a, words[pos + 4], S24, 0xe7d3fbc8);  //24

            GG(ref a, b, c, d, words[pos + 9], S21, 0x21e1cde6); //25
            GG(ref d, a, b, c, words[pos + 14], S22, 0xc33707d6);//26
            GG(ref c, d, a, b, words[pos + 3], S23, 0xf4d50d87); //27
            GG(ref b, c, d, a, words[pos + 8], S24, 0x455a14ed); //28

            GG(ref a, b, c, d, words[pos + 13], S21, 0xa9e3e905); //29
            GG(ref d, a, b, c, words[pos + 2], S22, 0xfcefa3f8); //30
            GG(ref c, d, a, b, words[pos + 7], S23, 0x676f02d9); //31
            GG(ref b, c, d, a, words[pos + 12], S24, 0x8d2a4c8a);//32

            // Round three reads words at (5 + 3k) mod 16: 5, 8, 11, 14, 1, and so on.
            HH(ref a, b, c, d, words[pos + 5], S31, 0xfffa3942); //33
            HH(ref d, a, b, c, words[pos + 8], S32, 0x8771f681); //34
            HH(ref c, d, a, b, words[pos + 11], S33, 0x6d9d6122); //35
            HH(ref b, c, d, a, words[pos + 14], S34, 0xfde5380c); //36

            HH(ref a, b, c, d, words[pos + 1], S31, 0xa4beea44);  //37
            HH(ref d, a, b, c, words[pos + 4], S32, 0x4bdecfa9); //38
            HH(ref c, d, a, b, words[pos + 7], S33, 0xf6bb4b60); //39
            HH(ref b, c, d, a, words[pos + 10], S34, 0xbebfbc70);//40

            HH(ref a, b, c, d, words[pos + 13], S31, 0x289b7ec6); //41
            HH(ref d, a, b, c, words[pos + 0], S32, 0xeaa127fa); //42
            HH(ref c, d, a, b, words[pos + 3], S33, 0xd4ef3085); //43
            HH(ref b, c, d, a, words[pos + 6], S34, 0x04881d05); //44

            HH(ref a, b, c, d, words[pos + 9], S31, 0xd9d4d039); //45
            HH(ref d, a, b, c, words[pos + 12], S32, 0xe6db99e5); //46
            HH(ref c, d, a, b, words[pos + 15], S33, 0x1fa27cf8); //47
            HH(ref b, c, d, a, words[pos + 2], S34, 0xc4ac5665); //48

            // Round four reads words at 7k mod 16: 0, 7, 14, 5, 12, and so on.
            II(ref a, b, c, d, words[pos + 0], S41, 0xf4292244); //49
            II(ref d, a, b, c, words[pos + 7], S42, 0x432aff97); //50
            II(ref c, d, a, b, words[pos + 14], S43, 0xab9423a7); //51
            II(ref b, c, d, a, words[pos + 5], S44, 0xfc93a039); //52

            II(ref a, b, c, d, words[pos + 12], S41, 0x655b59c3);//53
            II(ref d, a, b, c, words[pos + 3], S42, 0x8f0ccc92); //54
            II(ref c, d, a, b, words[pos + 10], S43, 0xffeff47d);//55
            II(ref b, c, d, a, words[pos + 1], S44, 0x85845dd1); //56

            II(ref a, b, c, d, words[pos + 8], S41, 0x6fa87e4f); //57
            II(ref d, a, b, c, words[pos + 15], S42, 0xfe2ce6e0); //58
            II(ref c, d, a, b, words[pos + 6], S43, 0xa3014314); //59
            II(ref b, c, d, a, words[pos + 13], S44, 0x4e0811a1); //60

            II(ref a, b, c, d, words[pos + 4], S41, 0xf7537e82); //61
            II(ref d, a, b, c, words[pos + 11], S42, 0xbd3af235); //62
            II(ref c, d, a, b, words[pos + 2], S43, 0x2ad7d2bb); //63
            II(ref b, c, d, a, words[pos + 9], S44, 0xeb86d391); //64
            // The block's result is added into the running state, not assigned over it.
            stateA += a;
            stateB += b;
            stateC += c;
            stateD += d;
        }
        // These four words make up the digest. ComputeHash serializes them in order a, b, c, d.
        return new UInt32[4] { stateA, stateB, stateC, stateD };
    }


    //Функции возврата хэша
    public static byte[] ComputeHash(byte[] data)
    {
        //Инициализация переменных
        Initialize();

        //расчет хэша
        var x = ProcessBlocks(PadMessage(data));

        //Конвертация в массив байтов и возврат
        var temp = new Byte[x.Length * 4];
        int i = 0;
        // Each word is written least significant byte first. Modulo 256 keeps only the low 8 bits,
        // so the result is always 16 bytes.
        for (int j = 0; i < x.Length; i++, j += 4)
        {
            temp[j] = (Byte)(x[i] % 256);
            temp[j + 1] = (Byte)((x[i] >> 8) % 256);
            temp[j + 2] = (Byte)((x[i] >> 16) % 256);
            temp[j + 3] = (Byte)((x[i] >> 24) % 256);
        }
        return temp;
    }

    public static string ToHexString(byte[] data, bool upperCase)
    {
        string text = "";
        // The x2 format pads each byte to two hex digits, so 10 becomes "0a" and 16 bytes become
        // 32 characters.
        string caseType = "x2";
        if (upperCase)
            caseType = "X2";
        foreach (Byte b in data) { text += b.ToString(caseType); }
        return text;
    }

    public static string ComputeHashString(string text)
    {
        // Each char becomes one byte holding its low 8 bits. 'a' (97) stays 97, but characters
        // above 255 lose their high bits.
        var textStr = text.ToCharArray();
        var arr = new byte[textStr.Length];
        for (int i = 0; i < textStr.Length; i++)
        {
            arr[i] = (byte)(textStr[i]);
        }

        return ToHexString(ComputeHash(arr), false);
    }

    public static string ComputeFileHash(string path)
    {
        // The whole file is read into memory in one buffer whose size is the file length cast to
        // int.
        FileStream stream = File.Open(path, FileMode.Open, FileAccess.Read);
        var bytes = new byte[stream.Length];
        stream.Read(bytes, 0, (int)stream.Length);
        var hash = ComputeHash(bytes);
        stream.Close();
        return ToHexString(hash, false);
    }

    public static string FormatDigestLine(string text)
    {
        // Every line begins with CRLF, so concatenated lines have no trailing newline.
        return "\r\nMD5 (\"" + text + "\") = " + ComputeHashString(text);
    }

    public static bool VerifyConcatenatedHash(string expectedHash, string first, string second)
    {
        // string.Equals is case-sensitive, and ComputeHashString produces lowercase hex, so an
        // uppercase expectedHash never matches.
        bool matches = string.Equals(ComputeHashString(first + second), expectedHash);
        // This method only ever sets HashMismatch and never clears it, so one failed check leaves
        // it true for later calls.
        if (matches == true) { return true; } else { HashMismatch = true; return false; }
    }

    public static string BuildTestVectors()
    {
        // Lines are appended in this order, each starting with its own CRLF.
        var result = "";
        result += FormatDigestLine("");
        result += FormatDigestLine("a");
        result += FormatDigestLine("abc");
        result += FormatDigestLine("message digest");
        result += FormatDigestLine("");
        result += FormatDigestLine("");
        result += FormatDigestLine("12345678901234567890123456789012345678901234567890123456789012345678901234567890");
        return result;
    }
}
