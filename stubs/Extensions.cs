// Stand-in for the host's Extensions helper library: a byte list that reads and writes the
// comma text of stored commands, and a little-endian byte converter.
using System;
using System.Linq;

namespace Extensions.Collections
{
    public class ByteList
    {
        public byte[] Bytes { get; set; } = new byte[0];

        /// <summary>
        /// 2桁の16進数をカンマで区切った文字列
        /// </summary>
        public string CommaText
        {
            get
            {
                return string.Join(",", this.Bytes.Select(b => b.ToString("X2")));
            }
            set
            {
                this.Bytes = value.Split(',').Select(s => Convert.ToByte(s.Trim(), 16)).ToArray();
            }
        }

        public byte this[int index]
        {
            get
            {
                return this.Bytes[index];
            }
        }

        public byte[] this[int start, int count]
        {
            get
            {
                var bytes = new byte[count];
                Array.Copy(this.Bytes, start, bytes, 0, count);
                return bytes;
            }
        }
    }
}

namespace Extensions.Converter
{
    public static class ByteConverter
    {
        /// <summary>
        /// リトルエンディアンのバイト列を整数にする
        /// </summary>
        public static int ByteArrayToInt(byte[] bytes)
        {
            int value = 0;
            for (int i = bytes.Length - 1; i >= 0; i--)
            {
                value = (value << 8) | bytes[i];
            }
            return value;
        }
    }
}
