/*
 * Extends MemoryStream with typed reads and writes. Numbers are stored as their BitConverter
 * bytes, bools as one byte, and strings as a two-byte length followed by UTF-8 bytes. Values must
 * be read back in the same order and with the same types they were written, as the nested Record
 * does with an Id followed by a Name.
 */
using System;
using System.IO;
using System.Text;

public class MyMemoryStream : MemoryStream
{
    public MyMemoryStream()
    {
    }

    /// <summary>
    /// The stream wraps this buffer at a fixed size, and reading starts at position 0.
    /// </summary>
    public MyMemoryStream(byte[] buffer) : base(buffer)
    {
    }

    /// <summary>
    /// BitConverter uses the machine's byte order, so the writer and the reader must share it; if
    /// fewer than two bytes remain, the missing bytes read as zero.
    /// </summary>
    public short ReadInt16()
    { // 2个字节读成 short int
        byte[] temp = new byte[2];
        this.Read(temp, 0, 2);
        return BitConverter.ToInt16(temp, 0);
    }
    public void WriteInt16(short value)
    {   // short int 16个bit 写入2个字节
        byte[] temp = BitConverter.GetBytes(value);
        this.Write(temp, 0, temp.Length);
    }

    public ushort ReadUInt16()
    { // 2个字节读成 ushort
        byte[] temp = new byte[2];
        this.Read(temp, 0, 2);
        return BitConverter.ToUInt16(temp, 0);
    }
    public void WriteUInt16(ushort value)
    {   // ushort 16个bit 写入2个字节
        byte[] temp = BitConverter.GetBytes(value);
        this.Write(temp, 0, temp.Length);
    }

    public int ReadInt32()
    { // 4个
        byte[] temp = new byte[4];
        this.Read(temp, 0, 4); // 从内存读到buffer
        return BitConverter.ToInt32(temp, 0);  //byte -> int 
    }
    public void WriteInt32(int value)
    {
        byte[] buffer_Int = BitConverter.GetBytes(value); //int -> byte 
        this.Write(buffer_Int, 0, buffer_Int.Length); // 从buffer写到内存
    }

    public uint ReadUInt32()
    { // 4个
        byte[] temp = new byte[4];
        this.Read(temp, 0, 4); // 从内存读到buffer
        return BitConverter.ToUInt32(temp, 0);  //byte -> uint 
    }
    public void WriteUInt32(uint value)
    {
        byte[] buffer_Int = BitConverter.GetBytes(value); //uint -> byte 
        this.Write(buffer_Int, 0, buffer_Int.Length); // 从buffer写到内存
    }

    public long ReadInt64()
    {  // 8个
        byte[] temp = new byte[8];
        this.Read(temp, 0, 8); // 从内存读到buffer
        return BitConverter.ToInt64(temp, 0);  //byte -> long 
    }
    public void WriteInt64(long value)
    {
        byte[] buffer_Int = BitConverter.GetBytes(value); //long -> byte 
        this.Write(buffer_Int, 0, buffer_Int.Length); // 从buffer写到内存
    }

    public ulong ReadUInt64()
    {  // 8个
        byte[] temp = new byte[8];
        this.Read(temp, 0, 8); // 从内存读到buffer
        return BitConverter.ToUInt64(temp, 0);  //byte -> ulong 
    }
    public void WriteUInt64(ulong value)
    {
        byte[] buffer_Int = BitConverter.GetBytes(value); //ulong -> byte 
        this.Write(buffer_Int, 0, buffer_Int.Length); // 从buffer写到内存
    }

    public float ReadSingle()
    {   // 4
        byte[] temp = new byte[4];
        this.Read(temp, 0, 4); // 从内存读到buffer
        return BitConverter.ToSingle(temp, 0); //byte --> float
    }
    public void WriteSingle(float value)
    {
        byte[] buffer_Float = BitConverter.GetBytes(value);
        this.Write(buffer_Float, 0, buffer_Float.Length);
    }

    public double ReadDouble()
    {   // 8
        byte[] temp = new byte[8];
        this.Read(temp, 0, 8); // 从内存读到buffer
        return BitConverter.ToDouble(temp, 0); //byte --> double
    }
    public void WriteDouble(double value)
    {
        byte[] buffer_Float = BitConverter.GetBytes(value);
        this.Write(buffer_Float, 0, buffer_Float.Length);
    }

    public bool ReadBool()
    {
        // Any byte other than 1 reads as false, including the -1 that ReadByte returns at the end
        // of the stream.
        return this.ReadByte() == 1;
    }
    public void WriteBool(bool value)
    {
        this.WriteByte((byte)(value ? 1 : 0));
    }

    public string ReadString()
    {
        // The length counts bytes, not characters.
        ushort length = this.ReadUInt16();
        byte[] temp = new byte[length];
        this.Read(temp, 0, length);
        return Encoding.UTF8.GetString(temp);
    }
    public void WriteString(string value)
    {
        // On a little-endian machine, "abc" is written as 03 00 61 62 63.
        byte[] temp = Encoding.UTF8.GetBytes(value);
        // The check counts bytes after encoding, so a text with multi-byte UTF-8 characters can
        // exceed the limit with fewer than 65535 characters.
        if (temp.Length > ushort.MaxValue)
        {
            throw new InvalidCastException("字符串长度超出 65536");
        }
        this.WriteUInt16((ushort)temp.Length);
        this.Write(temp, 0, temp.Length);
    }

    private class Record
    {
        public int Id = 1;

        public string Name = "小哥1号";

        /// <summary>
        /// Produces four Id bytes, then two length bytes, then the Name bytes.
        /// </summary>
        public byte[] Serialize()
        {

            using (MyMemoryStream _stream = new MyMemoryStream())
            {
                _stream.WriteInt32(Id);
                _stream.WriteString(Name);
                // ToArray copies every byte written, whatever the current Position is.
                return _stream.ToArray();
            }
        }

        public static Record Deserialize(byte[] _bytes)
        {
            Record record = new Record();
            using (MyMemoryStream stream = new MyMemoryStream(_bytes))
            {
                // The result differs from the input: an Id of 1 comes back as 2, and a suffix is
                // appended to Name.
                record.Id = stream.ReadInt32() + 1;
                record.Name = stream.ReadString() + "-666-";
            }
            return record;
        }

        public override string ToString()
        {
            return string.Format("id - {0} ,name - {1}",Id,Name);
        }
    }

    /// <summary>
    /// Runs one Serialize and Deserialize pass; the result is neither checked nor returned.
    /// </summary>
    public static void RoundTripTest()
    {
        Record _oldValue = new Record();
        Record _newValue = Record.Deserialize(_oldValue.Serialize());
    }
   
}
