/*
 * Buffers a typed record of raw bytes in memory and stores it in a binary stream as the type, the
 * byte count, the bytes and a checksum. Callers either fill a record with the Write overloads and
 * call WriteToFile, or call ReadFromFile and then the Read methods. Values must be read in the
 * same order they were written. A single read position advances through the bytes, and Rewind or
 * Reset put it back at the start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace RoboRally
{
    public class FileRecord
    {
        int position = 0;
        List<byte> bytes = new List<byte>();
        /// <summary>
        /// Chunk buffer for stream I/O, also reused as scratch space by ReadChar, ReadInt,
        /// ReadFloat and ReadBool.
        /// </summary>
        byte[] buffer = new byte[4096];
        StringBuilder sb = new StringBuilder();

        #region FileRecord properties

        private int type;
        public int Type
        {
            get { return type; }
            set { type = value; }
        }
        #endregion

        #region file handling methods
        
        /// <summary>
        /// The checksum is the plain sum of the byte values, and ReadFromFile recomputes it the
        /// same way; bytes 1, 2 and 250 store 253.
        /// </summary>
        public void WriteToFile(BinaryWriter bw)
        {
            bw.Write(Type);
            bw.Write(bytes.Count);
            int checksum = 0;
            for (int i = 0; i < bytes.Count; )
            {
                int n = Math.Min(bytes.Count - i, buffer.Length);
                for (int j = 0; j < n; j++, i++)
                {
                    buffer[j] = bytes[i];
                    checksum += bytes[i];
                }
                bw.Write(buffer, 0, n);
            }
            bw.Write(checksum);
        }
        /// <summary>
        /// Returns false when the stream ends early, when any read throws, or when the checksum
        /// differs. In those cases the record may hold a partial payload.
        /// </summary>
        public bool ReadFromFile(BinaryReader br)
        {
            Reset();
            try
            {
                Type = br.ReadInt32();
                int n = br.ReadInt32();
                int checksum = 0;
                while (n > 0)
                {
                    int tr = Math.Min(buffer.Length, n);
                    int dr = br.Read(buffer, 0, tr);
                    if (dr == 0)
                    {
                        return false;
                    }
                    n -= dr;
                    for (int i = 0; i < dr; i++)
                    {
                        bytes.Add(buffer[i]);
                        checksum += buffer[i];
                    }
                }
                int newchecksum = br.ReadInt32();
                return checksum == newchecksum;
            }
            catch (Exception)
            {
                return false;
            }
        }

        //reset
        public void Reset()
        {
            position = 0;
            bytes.Clear();
            Type = 0;
        }
        public void Rewind()
        {
            position = 0;
        }
        #endregion

        #region writing methods

        public void Write(byte b)
        {
            bytes.Add(b);
        }
        /// <summary>
        /// Reading past the end yields 0 rather than throwing, so a truncated record decodes as
        /// zeros and ReadString stops at the end of the data.
        /// </summary>
        public byte ReadByte()
        {
            if (position < bytes.Count)
            {
                return bytes[position++];
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Copies at most count bytes, stopping early at the end of the array.
        /// </summary>
        public void Write(byte[] bytes, int index, int count)
        {
            for (int i = index, j = 0; i < bytes.Length && j < count; i++, j++)
            {
                Write(bytes[i]);
            }
        }
        public void Write(byte[] bytes)
        {
            Write(bytes, 0, bytes.Length);
        }
        public void Write(char c)
        {
            Write(BitConverter.GetBytes(c));
        }
        public void Write(int i)
        {
            Write(BitConverter.GetBytes(i));
        }
        public void Write(float f)
        {
            Write(BitConverter.GetBytes(f));
        }
        public void Write(bool b)
        {
            Write(BitConverter.GetBytes(b));
        }
        /// <summary>
        /// Strings are stored as 2-byte chars followed by a zero char terminator, so a string
        /// containing a zero char reads back cut at that point.
        /// </summary>
        public void Write(string s)
        {
            for (int i = 0; i < s.Length; i++)
            {
                Write(s[i]);
            }
            Write('\0');
        }
        public void Write(Position p)
        {
            Write(p.X);
            Write(p.Y);
        }
        #endregion

        #region reading methods

        public string ReadString()
        {
            sb.Clear();
            char c;
            while ((c = ReadChar()) != '\0')
            {
                sb.Append(c);
            }
            return sb.ToString();
        }
        /// <summary>
        /// Decodes with BitConverter, so the byte order is the machine's, the same order the Write
        /// overloads produce.
        /// </summary>
        public char ReadChar()
        {
            for (int i = 0; i < sizeof(char); i++)
            {
                buffer[i] = ReadByte();
            }
            return BitConverter.ToChar(buffer, 0);
        }
        public int ReadInt()
        {
            for (int i = 0; i < sizeof(int); i++)
            {
                buffer[i] = ReadByte();
            }
            return BitConverter.ToInt32(buffer, 0);
        }
        public float ReadFloat()
        {
            for (int i = 0; i < sizeof(float); i++)
            {
                buffer[i] = ReadByte();
            }
            return BitConverter.ToSingle(buffer, 0);
        }
        public bool ReadBool()
        {
            for (int i = 0; i < sizeof(bool); i++)
            {
                buffer[i] = ReadByte();
            }
            return BitConverter.ToBoolean(buffer, 0);
        }
        public Position ReadPosition()
        {
            int x = ReadInt();
            int y = ReadInt();
            return new Position(x, y);
        }
        #endregion
    }
}
