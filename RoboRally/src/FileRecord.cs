/*
 * Buffers a record as a byte list, writes it to a stream as type, length, payload and checksum,
 * and reads it back with the same check. The typed Write overloads append values through
 * BitConverter. The matching Read methods consume those values in the same order from a cursor
 * that restarts at zero after Reset or Rewind. Reading past the end yields zero bytes rather than
 * an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace RoboRally
{
	public class FileRecord
	{
		public int Type { get; set; }
		int position = 0;

		List<byte> bytes = new List<byte>();
		/// <summary>
		/// Scratch space shared by the file copying and by the typed Read methods, which overwrite
		/// its first few bytes.
		/// </summary>
		byte[] buffer = new byte[4096];

		// Writing

		public void Write(byte b) {	bytes.Add(b); }

		public void WriteToFile(BinaryWriter bw) {
			bw.Write(Type);
			bw.Write(bytes.Count);

			// Sum of all payload bytes taken as unsigned values, so a payload of 1, 2, 3 stores 6.
			int checksum = 0;

			int index = 0;

			while (index < bytes.Count) {
				int count = Math.Min(bytes.Count - index, buffer.Length);
				for (int i = 0; i < count; i++, index++) {
					buffer[i] = bytes[index];
					checksum += bytes[index];
				}
				bw.Write(buffer, 0, count);
			}

			bw.Write(checksum);
		}

		/// <summary>
		/// Returns false on a short stream, any exception or a checksum mismatch. Reset runs first,
		/// so a failed read can leave a partial payload and Type behind.
		/// </summary>
		public bool ReadFromFile(BinaryReader br) {
			Reset();

			try {

				Type = br.ReadInt32();
				int remaining = br.ReadInt32();
				int checksum = 0;

				while (remaining > 0) {
					int count = Math.Min(buffer.Length, remaining);
					// Read may return fewer bytes than asked, so the loop runs until remaining
					// reaches zero; a result of zero means the stream ended early.
					int n = br.Read(buffer, 0, count);
					if (n == 0) {
						return false;
					}

					remaining -= n;

					for (int i = 0; i < n; i++) {
						bytes.Add(buffer[i]);
						checksum += buffer[i];
					}
				}

				int storedChecksum = br.ReadInt32();

				return checksum == storedChecksum;
			} catch (Exception) {
				return false;
			}
		}

		public void Reset() {
			position = 0;
			bytes.Clear();
			Type = 0;
		}

		// Reading

		public byte ReadByte()
		{
			if (position < bytes.Count)
			{
				return bytes[position++];
			}
			else return 0;
		}

		public void Rewind() { position = 0; }

		// Writing

		public void Write(byte[] bytes, int index, int count) 
		{
			for (int i = index, j = 0; i < bytes.Length && j < count; i ++, j ++ ) {
				Write(bytes[i]);
			}
		}
		public void Write(byte[] bytes) {
			Write(bytes, 0, bytes.Length);
		}
		public void Write(char c) {
			Write(BitConverter.GetBytes(c));
		}
		public void Write(int i) {
			Write(BitConverter.GetBytes(i));
		}
		public void Write(float f) {
			Write(BitConverter.GetBytes(f));
		}
		public void Write(bool b) {
			Write(BitConverter.GetBytes(b));
		}
		public void Write(string s) {
			// Each char takes two bytes, followed by a two-byte zero terminator, so "ab" becomes
			// six bytes.
			for (int i = 0; i < s.Length; i++) {
				Write(s[i]);
			}

			Write('\0');
		}

		public void Write(Position p) {
			Write(p.X);
			Write(p.Y);
		}

		// Reading

		StringBuilder sb = new StringBuilder();

		public string ReadString() {
			sb.Clear();
			char c;

			// Stops at a zero char or at the end of the data, since ReadByte then returns zeros.
			while ((c = ReadChar()) != '\0') {
				sb.Append(c);
			}

			return sb.ToString();
		}
		public char ReadChar() {
			for (int i = 0; i < sizeof(char); i++)
			{
				buffer[i] = ReadByte();
			}
			return BitConverter.ToChar(buffer, 0);
		}
		public int ReadInt() {
			for (int i = 0; i < sizeof(int); i++)
			{
				buffer[i] = ReadByte();
			}
			return BitConverter.ToInt32(buffer, 0);
		}
		public float ReadFloat() {
			for (int i = 0; i < sizeof(float); i++)
			{
				buffer[i] = ReadByte();
			}
			return BitConverter.ToSingle(buffer, 0);
		}
			
		public bool ReadBool() {
			for (int i = 0; i < sizeof(bool); i++)
			{
				buffer[i] = ReadByte();
			}
			return BitConverter.ToBoolean(buffer, 0);
		}

		public Position ReadPosition() {
			int x = ReadInt();
			int y = ReadInt();

			return new Position(x, y);
		}
	}
}
