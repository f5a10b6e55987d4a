// Stand-in for SQL Server (service MSSQLSERVER): the wire protocol, TDS 7.4, as Mono's SqlClient speaks it
// (../shared/gaps/hosts.md, section 8): messages split into packets of an 8-byte header, and the tokens of the
// server's answers (ENVCHANGE, LOGINACK, COLMETADATA, ROW, RETURNSTATUS, ERROR, DONE and its kin).
using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace Minonex.Stubs.SqlServer
{
	/// <summary>A client's messages in and the server's answers out, over its socket.</summary>
	internal class TdsStream
	{
		public const byte BATCH = 1, RPC = 3, ANSWER = 4, ATTENTION = 6, TRANSACTION = 14, LOGIN7 = 16, PRELOGIN = 18;

		private Stream m_Stream;
		public int PacketSize = 4096;

		public TdsStream(Stream stream)
		{
			m_Stream = stream;
		}

		/// <summary>The next message (its packets joined), or null when the client has gone.</summary>
		public byte[] Read(out byte type, out byte status)
		{
			type = 0;
			status = 0;
			MemoryStream message = new MemoryStream();
			byte[] header = new byte[8];
			bool first = true;
			while (true)
			{
				if (!Fill(header, 8))
					return null;
				if (first)
				{
					type = header[0];
					status = header[1];
					first = false;
				}
				int length = (header[2] << 8) | header[3];
				byte[] body = new byte[length - 8];
				if (!Fill(body, body.Length))
					return null;
				message.Write(body, 0, body.Length);
				if ((header[1] & 1) != 0)
					return message.ToArray();
			}
		}

		private bool Fill(byte[] buffer, int count)
		{
			int read = 0;
			while (read < count)
			{
				int n;
				try
				{
					n = m_Stream.Read(buffer, read, count - read);
				}
				catch (IOException)
				{
					return false;
				}
				catch (ObjectDisposedException)
				{
					return false;
				}
				if (n <= 0)
					return false;
				read += n;
			}
			return true;
		}

		/// <summary>Sends a message, in packets of the session's size.</summary>
		public void Write(byte type, byte[] data)
		{
			int room = PacketSize - 8;
			int offset = 0;
			byte id = 1;
			do
			{
				int n = Math.Min(room, data.Length - offset);
				byte[] packet = new byte[n + 8];
				packet[0] = type;
				packet[1] = (byte) (offset + n >= data.Length ? 1 : 0);
				packet[2] = (byte) ((n + 8) >> 8);
				packet[3] = (byte) (n + 8);
				packet[6] = id++;
				Array.Copy(data, offset, packet, 8, n);
				m_Stream.Write(packet, 0, packet.Length);
				offset += n;
			}
			while (offset < data.Length);
			m_Stream.Flush();
		}
	}

	/// <summary>An answer being written: the tokens in order.</summary>
	internal class Tokens
	{
		public const ushort MORE = 1, ERROR = 2, COUNT = 0x10, ATTN = 0x20;
		public const byte DONE = 0xFD, DONEPROC = 0xFE, DONEINPROC = 0xFF;
		/// <summary>The server's collation, SQL_Latin1_General_CP1_CI_AS.</summary>
		public static readonly byte[] Collation = new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 };

		private MemoryStream m_Data = new MemoryStream();
		private BinaryWriter m_Out;

		public Tokens()
		{
			m_Out = new BinaryWriter(m_Data, Encoding.Unicode);
		}

		public byte[] ToArray()
		{
			m_Out.Flush();
			return m_Data.ToArray();
		}

		public bool Empty
		{
			get { return m_Data.Length == 0; }
		}

		public void Byte(int b)
		{
			m_Out.Write((byte) b);
		}

		public void UShort(int v)
		{
			m_Out.Write((ushort) v);
		}

		public void Int(int v)
		{
			m_Out.Write(v);
		}

		public void Long(long v)
		{
			m_Out.Write(v);
		}

		public void Bytes(byte[] b)
		{
			m_Out.Write(b);
		}

		/// <summary>A string with its length in characters in one byte.</summary>
		public void BVarchar(string s)
		{
			Byte(s.Length);
			Bytes(Encoding.Unicode.GetBytes(s));
		}

		/// <summary>A string with its length in characters in two bytes.</summary>
		public void UsVarchar(string s)
		{
			UShort(s.Length);
			Bytes(Encoding.Unicode.GetBytes(s));
		}

		/// <summary>A token with its length in two bytes before its body.</summary>
		private void Sized(int token, Tokens body)
		{
			byte[] b = body.ToArray();
			Byte(token);
			UShort(b.Length);
			Bytes(b);
		}

		/// <summary>A change of the session's environment whose values are strings (database, packet size).</summary>
		public void EnvChange(int type, string now, string was)
		{
			Tokens body = new Tokens();
			body.Byte(type);
			body.BVarchar(now);
			body.BVarchar(was);
			Sized(0xE3, body);
		}

		/// <summary>A change whose values are bytes (collation, transactions, reset).</summary>
		public void EnvChange(int type, byte[] now, byte[] was)
		{
			Tokens body = new Tokens();
			body.Byte(type);
			body.Byte(now.Length);
			body.Bytes(now);
			body.Byte(was.Length);
			body.Bytes(was);
			Sized(0xE3, body);
		}

		public void LoginAck()
		{
			Tokens body = new Tokens();
			body.Byte(1);
			body.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
			body.BVarchar("Microsoft SQL Server");
			body.Bytes(new byte[] { 11, 0, 0x0C, 0x38 });
			Sized(0xAD, body);
		}

		/// <summary>An error (class 16 and up) or a message (class 10), as the server gives them.</summary>
		public void Message(SqlError e)
		{
			Tokens body = new Tokens();
			body.Int(e.Number);
			body.Byte(1);
			body.Byte(e.Class);
			body.UsVarchar(e.Message);
			body.BVarchar(Environment.MachineName);
			body.BVarchar(e.Procedure);
			body.Int(1);
			Sized(e.Class > 10 ? 0xAA : 0xAB, body);
		}

		public void Done(byte token, ushort status, int command, long count)
		{
			Byte(token);
			UShort(status);
			UShort(command);
			Long(count);
		}

		public void ReturnStatus(int value)
		{
			Byte(0x79);
			Int(value);
		}

		/// <summary>A result set: its columns (typed from their declared types and values) and rows.</summary>
		public void Result(string[] names, string[] declared, ArrayList rows)
		{
			char[] kinds = new char[names.Length];
			Byte(0x81);
			UShort(names.Length);
			for (int i = 0; i < names.Length; i++)
			{
				kinds[i] = Kind(declared[i], rows, i);
				Int(0);
				UShort(1);
				switch (kinds[i])
				{
					case 'i': Byte(0x26); Byte(4); break;
					case 'l': Byte(0x26); Byte(8); break;
					case 'b': Byte(0x68); Byte(1); break;
					case 'f': Byte(0x6D); Byte(8); break;
					case 'd': Byte(0x6F); Byte(8); break;
					case 'x': Byte(0xA5); UShort(8000); break;
					case 'm': Byte(0xE7); UShort(0xFFFF); Bytes(Collation); break;
					default: Byte(0xE7); UShort(8000); Bytes(Collation); break;
				}
				BVarchar(names[i]);
			}
			foreach (object[] row in rows)
			{
				Byte(0xD1);
				for (int i = 0; i < row.Length; i++)
					Value(kinds[i], row[i]);
			}
		}

		/// <summary>
		/// The column's TDS type: i int, l bigint, b bit, f float, d datetime, x varbinary, s nvarchar, m nvarchar(max);
		/// by its declared type, else by its values.
		/// </summary>
		private static char Kind(string declared, ArrayList rows, int column)
		{
			string t = (declared ?? "").ToLowerInvariant();
			bool longText = false;
			object sample = null;
			foreach (object[] row in rows)
			{
				if (row[column] is string && ((string) row[column]).Length > 4000)
					longText = true;
				if (sample == null && row[column] != null && !(row[column] is DBNull))
					sample = row[column];
			}
			if (t.StartsWith("bigint"))
				return 'l';
			if (t.IndexOf("int") >= 0)
				return 'i';
			if (t.StartsWith("bit"))
				return 'b';
			if (t.StartsWith("float") || t.StartsWith("real") || t.StartsWith("decimal") || t.StartsWith("numeric") || t.IndexOf("money") >= 0)
				return 'f';
			if (t.IndexOf("date") >= 0 || t.StartsWith("time"))
				return 'd';
			if (t.IndexOf("binary") >= 0 || t.StartsWith("image"))
				return 'x';
			if (t.IndexOf("char") >= 0 || t.IndexOf("text") >= 0)
				return longText ? 'm' : 's';
			if (sample is long || sample is int)
			{
				foreach (object[] row in rows)
				{
					if (row[column] is long && ((long) row[column] > int.MaxValue || (long) row[column] < int.MinValue))
						return 'l';
				}
				return 'i';
			}
			if (sample is double)
				return 'f';
			if (sample is byte[])
				return 'x';
			return longText ? 'm' : 's';
		}

		private void Value(char kind, object v)
		{
			bool isNull = v == null || v is DBNull;
			switch (kind)
			{
				case 'i':
				case 'l':
				case 'b':
				case 'f':
					if (isNull)
					{
						Byte(0);
					}
					else if (kind == 'i')
					{
						Byte(4);
						Int(Convert.ToInt32(v));
					}
					else if (kind == 'l')
					{
						Byte(8);
						Long(Convert.ToInt64(v));
					}
					else if (kind == 'b')
					{
						Byte(1);
						Byte(Convert.ToBoolean(v is string ? (object) (((string) v) == "1" || ((string) v).ToLowerInvariant() == "true") : v) ? 1 : 0);
					}
					else
					{
						Byte(8);
						m_Out.Write(Convert.ToDouble(v));
					}
					break;
				case 'd':
					if (isNull)
					{
						Byte(0);
						break;
					}
					DateTime when = v is DateTime ? (DateTime) v : DateTime.Parse(Convert.ToString(v), System.Globalization.CultureInfo.InvariantCulture);
					Byte(8);
					Int((when.Date - new DateTime(1900, 1, 1)).Days);
					Int((int) Math.Round(when.TimeOfDay.TotalMilliseconds * 0.3));
					break;
				case 'x':
					if (isNull)
					{
						UShort(0xFFFF);
						break;
					}
					byte[] b = v as byte[] ?? Encoding.UTF8.GetBytes(Convert.ToString(v));
					UShort(b.Length);
					Bytes(b);
					break;
				case 'm':
					if (isNull)
					{
						Long(-1);
						break;
					}
					byte[] text = Encoding.Unicode.GetBytes(Text(v));
					Long(text.Length);
					if (text.Length > 0)
					{
						Int(text.Length);
						Bytes(text);
					}
					Int(0);
					break;
				default:
					if (isNull)
					{
						UShort(0xFFFF);
						break;
					}
					byte[] s = Encoding.Unicode.GetBytes(Text(v));
					UShort(s.Length);
					Bytes(s);
					break;
			}
		}

		private static string Text(object v)
		{
			if (v is DateTime)
				return ((DateTime) v).ToString("yyyy-MM-dd HH:mm:ss");
			if (v is byte[])
				return Encoding.UTF8.GetString((byte[]) v);
			return Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	/// <summary>A refusal or message with SQL Server's number and text.</summary>
	internal class SqlError : Exception
	{
		public int Number;
		public int Class;
		public string Procedure = "";
		/// <summary>The error that follows it (BACKUP's and RESTORE's "terminating abnormally").</summary>
		public SqlError Next;

		public SqlError(int number, string message) : this(number, 16, message)
		{
		}

		public SqlError(int number, string message, SqlError next) : this(number, 16, message)
		{
			Next = next;
		}

		public SqlError(int number, int severity, string message) : base(message)
		{
			Number = number;
			Class = severity;
		}
	}
}
