using System;
using System.IO;
using System.Threading;

namespace NorleRio
{
	/// <summary>
	/// FileUtil contains several helper functions for file I/O
	/// </summary>
	public class FileUtil : FileStream
	{
        /// <summary>
        /// Growth step for the in-memory buffer used by the Add overloads.
        /// </summary>
        private const int blockSize = 10000;
        private int barrayPos = 0;
        private byte[] barray = new byte[0];

		/// <summary>
		/// FileShare.None gives this instance exclusive use of the file until it is closed.
		/// </summary>
		public FileUtil(string FileName, FileMode fm) : base( FileName, fm, FileAccess.ReadWrite, FileShare.None)
		{
            barray = new byte[blockSize];
            barrayPos = 0;
		}
		public static FileUtil NewFileUtil()
		{
			return NewFileUtil(false);
		}
        /// <summary>
        /// Retries every 10 ms until the file opens, so it spins for as long as another handle
        /// holds the file.
        /// </summary>
        public static FileUtil NewFileUtil(bool highPriority)
		{
			string path;
			if( highPriority)
				path = Global.SendFileName( "hpdata.txt");
			else
				path = Global.SendFileName( "data.txt");
			FileUtil fu = null;
			bool done = true;
			do{
				done = true;
				try{
					if( File.Exists( path ) )
					{
						fu = new FileUtil( path, FileMode.Open);
					}
					else
					{
						fu = new FileUtil( path, FileMode.Create);
					}
				}catch{
					done = false;
					Thread.Sleep( 10);
				}
			}while( !done);
			return fu;
		}

		public static string ExtractFileName(string fpath)
		{
			string result;
			
			int i = fpath.LastIndexOf("\\");
			if (i == -1)
			{
				result = fpath;
			}
			else
			{
				result = fpath.Remove(0,i+1);
			}
			 
			return result;
		}

		public static string ExtractFilePath(string fpath)
		{
			string result;
			
			int i = fpath.LastIndexOf("\\");
			if(i == -1)
			{
				result = string.Empty;
			}
			else
			{
				result = fpath.Remove(i,fpath.Length - i);
			}
			
			return result;
		}


		public static string ApplicationPath()
		{
			string result;
			
			result = System.Reflection.Assembly.GetExecutingAssembly().Location;
			int i = result.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
			if(i == -1)
			{
				result = string.Empty;
			}
			else
			{
				// Keeps the trailing separator. For "/app/x.exe" the result is "/app/".
				result = result.Remove(i+1,result.Length - i - 1);
			}
			
			return result;
		}

		//*******************************************************************
		// changeExt
		// Changes the extension portion of fn to ext and returns the new
		// string. If fn has no extension ext is just appended.
		// ext MUST be in the form ".xxx"
		//*******************************************************************
		public static string ChangeExt( string fn, string ext)
		{
			int i = fn.LastIndexOf( '.');
			if( i != -1)
				fn = fn.Remove( i, fn.Length - i);
			return( fn + ext);
		}
		private void OpenStream()
		{
		}

        public int ByteCount
        {
            get
            {
                return barrayPos;
            }
        }

		// Read a record from the current file position
		private bool ReadRec( out byte[] b, out bool delFlag, out int offset)
		{
			return( ReadRecTrunc( out b, out delFlag, out offset, true));
		}

		// Read a record from the current file position
		private bool ReadRecTrunc( out byte[] b, out bool delFlag, out int offset, bool autoTruncate)
		{
            bool result = false;
            b = new byte[0];
            delFlag = true;
			offset = 0;
			try{
				offset = (int)Seek(0, SeekOrigin.Current);
				int dlen;
				// read the data
				int o = ReadByte();
				if( o != -1)
				{
                    // With no '%', the byte read as t is already the first data byte, so only
                    // dlen-1 bytes are still left to read.
                    delFlag = (char)o == '*';
					dlen = ReadByte();
                    dlen |= ((ReadByte()) & 0xFF) << 8;
					byte cksum = (byte)ReadByte();
					// determine if this is normal or oversize
					byte t = (byte)ReadByte();
					int offs;
					if( t == '%')
					{
						dlen |= (((byte)ReadByte()) & 0xFF) << 16;
						b = new byte[dlen];
						offs = 0;
					}
					else
					{
						offs = 1;
						b = new byte[dlen--];
						b[0] = t;
					}
					// A short read or a bad checksum makes the record invalid. With autoTruncate,
					// the whole file is then emptied, including valid records that came earlier.
					result = (Read( b, offs, dlen) == dlen);
					if( result)
					{
						result = (cksum == CheckSum( b));
					}
				}
				if( result == false)
				{
					// nothing valid was read...truncate the whole file if requested
					if( autoTruncate)
					{
						offset = 0;
						delFlag = true;
						SetLength(0);
					}
				}
			}catch{}
			return( result);
		}
		// compute the check sum on the data
		private byte CheckSum( byte[] b)
		{
            byte sum = 0;
            for (int i = 0; i < b.Length; i++)
            {
                unchecked
                {
                    sum += b[i];
                }
            }

            return sum;
		}
		// Write the record structure (assumes you are in the right file position)
		private void WriteRec( byte[] b, bool delFlag)
		{
			// write the data
			// delete flag
			if( delFlag)
				WriteByte( (byte) '*');
			else
				WriteByte( (byte) ' ');
			// data length
			int len = b.Length;
			WriteByte( (byte) (len&0xFF));
            WriteByte((byte)((len >> 8) & 0xFF));
			// checksum
			WriteByte( CheckSum( b)); // checksum
			// A '%' first byte in a short record would be misread as an oversize marker by
			// ReadRecTrunc.
			if( b.Length > 65535)
			{
				// this is an overlength record
				WriteByte( (byte) '%');
				WriteByte( (byte) ((len>>16)&0xFF));
			}
            Write(b, 0, b.Length);
		}
		// Write a record at file offset
		public void WriteData( byte[] b, bool delFlag, int offset)
		{
			// The seek is relative to the current position, not the file start.
			Seek(offset, SeekOrigin.Current);
			WriteRec( b, delFlag);
		}

		// Truncate the file if all records in it are delete flagged
		public bool Truncate()
		{
			bool result = false;
			bool ok = true;
			Seek( 0, SeekOrigin.Begin);
			byte[] b;
			bool del;
			int offset;
			while( ReadRec( out b, out del, out offset))
			{
				if( !del)
				{
					ok = false;
					break;
				}
			}
			if( ok)
			{
				// this truncates the file and keeps it open
				SetLength( 0);
				result = true;
			}
			return( result);
		}

		// pack the file...delete flagged records must be deleted and new records must be overwritten into the free space
		public bool Pack()
		{
			int offset;
			byte[] b;
			bool del;
			// read all the old records into a temporary list
			System.Collections.ArrayList al = new System.Collections.ArrayList();
			Seek( 0, SeekOrigin.Begin);
			while( ReadRec( out b, out del, out offset))
			{
				if( !del)
					al.Add( b);
			}
			// write all the records to file again and truncate the file to the new size
			Seek( 0, SeekOrigin.Begin);
			for( int i=0; i < al.Count; i++)
			{
				WriteRec( (byte[]) al[i], false);
			}
			SetLength( Seek( 0, SeekOrigin.Current));
			bool result = (al.Count == 0);
			al.Clear();
			return( result);
		}
		public byte[] GetData( int offset)
		{
			Seek( offset, SeekOrigin.Begin);
			bool del;
			byte[] b;
			ReadRec( out b, out del, out offset);
			return( b);
		}
		/// <summary>
		/// Deletion only overwrites the flag byte in place, and Pack reclaims the space.
		/// </summary>
		public void Delete( int offset)
		{
			Seek( offset, SeekOrigin.Begin);
			WriteByte( (byte) '*');
		}

		public bool NextRecord( out byte[] b, out int offset)
		{
			// autotruncate on EOF error (bad data record)
			return( NextRecordTrunc( out b, out offset, true));
		}
        /// <summary>
        /// Returns the first live record with a length header in front: two bytes, or four bytes
        /// with '%' when the length is 65536 or more.
        /// </summary>
        public bool NextRecordTrunc(out byte[] b, out int offset, bool autoTruncate)
        {
            bool result = false;
            b = new byte[0];
            bool del;
            byte[] inb;
            while (this.ReadRecTrunc(out inb, out del, out offset, autoTruncate))
            {
                if (!del)
                {
                    int hLen;
                    if (inb.Length >= 65536)
                    {
                        b = new byte[inb.Length + 4];
                        hLen = 4;
                    }
                    else
                    {
                        b = new byte[inb.Length + 2];
                        hLen = 2;
                    }
                    b[0] = (byte)(inb.Length & 0xFF);
                    b[1] = (byte)(inb.Length >> 8);
                    if (inb.Length >= 65536)
                    {
                        b[2] = (byte)'%';
                        b[3] = (byte)((inb.Length >> 16) & 0xFF);
                    }
                    Array.Copy(inb, 0, b, hLen, inb.Length);
                    result = true;
                    break;
                }
            }
            return result;
        }

		public bool LookupCmd( byte cmd)
		{
			bool result = false;
            bool del;
            byte[] inb;
            int offset;
            // No auto-truncate: the live records skipped before the end of the file must stay.
            while (this.ReadRecTrunc(out inb, out del, out offset, false))
            {
                if (!del && inb[0] == cmd)
                {
                    result = true;
                    break;
                }
            }
            return result;
		}
		// replace a record
		public void Replace( byte[] data, int oldOffset)
		{
            byte[] inb;
            bool del;
            int offset;
            System.Collections.ArrayList al = new System.Collections.ArrayList();
            // read all the old records into a temporary list
            Seek(oldOffset, SeekOrigin.Begin);
            ReadRec(out inb, out del, out offset);
            while (ReadRecTrunc(out inb, out del, out offset, false))
            {
                if (!del)
                    al.Add(inb);
            }
			// write all the records to file again and truncate the file to the new size
			Seek( oldOffset, SeekOrigin.Begin);
			WriteRec( data, false);
			for( int i=0; i < al.Count; i++)
			{
				WriteRec( (byte[]) al[i], false);
			}
			SetLength( Seek( 0, SeekOrigin.Current));
			al.Clear();
		}
        public void Append(byte[] data)
        {
            // write at the end of the file
            Seek(0, SeekOrigin.End);
            WriteRec(data, false);
        }

		/// <summary>
		/// Record layout: cmd byte, version byte, the first dataLen bytes of data, then sig.
		/// </summary>
		public void Add( char cmd, byte vers, byte[] data, int dataLen, byte[] sig)
		{
			byte[] b = new byte[dataLen + sig.Length + 2];
			b[0] = (byte) cmd;
			b[1] = vers;
			Array.Copy( data, 0, b, 2, dataLen);
			Array.Copy( sig, 0, b, 2 + dataLen, sig.Length);
			Append( b);
		}

		public void Add( char cmd, byte vers, byte[] data, byte[] sig)
		{
			Add( cmd, vers, data, data.Length, sig);
		}
		public void Add( char cmd, byte vers, byte[] data)
		{
			byte[] sig = new byte[0];
			Add( cmd, vers, data, sig);
		}
        public void Add(char cmd, byte vers, byte[] data, int dataLen)
        {
            byte[] sig = new byte[0];
            Add(cmd, vers, data, dataLen, sig);
        }
        public void Add(char cmd, byte vers, string data)
        {
            byte[] sig = new byte[0];
            byte[] b = new byte[data.Length];
            FileUtil.StringToBytes(b, 0, data.Length, data);
            Add(cmd, vers, b, sig);
        }

		/// <summary>
		/// Reserves len bytes and returns their start index. It grows by len+blockSize so repeated
		/// small adds rarely reallocate.
		/// </summary>
		private int ReSize( int len)
		{
			int indx = barrayPos;
			barrayPos += len;
			if( barrayPos > barray.Length)
			{
				// resize the array
				byte[] na = (byte[]) barray.Clone();
				barray = new byte[na.Length + len + blockSize];
				Array.Copy( na, barray, na.Length);
			}
			return( indx);
		}

		public int Add( string s)
		{
			int indx = ReSize( s.Length);
			FileUtil.StringToBytes( barray, indx, s.Length, s);
			return( indx);
		}

		// add string with field delimiter, drop non-ascii characters
		public int AddDelim( string s, string delim)
		{
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach( char c in s)
			{
				if( c >= 32 && c < 127)
				{
					sb.Append( c);
				}
			}
			int indx = Add( sb.ToString());
			Add( delim);
			return( indx);
		}

		public int AddDelim( string s)
		{
			return( AddDelim( s, "\t"));
		}

		public int Add( byte b)
		{
			int indx = ReSize( 1);
			barray[indx] = b;
			return( indx);
		}

		public int Add( byte[] b)
		{
			int indx = ReSize( b.Length);
			Array.Copy( b, 0, barray, indx, b.Length);
			return( indx);
		}

		public byte[] byteArray
		{
			get
			{
				byte[] b = new byte[barrayPos];
				Array.Copy( barray, b, barrayPos);
				return( b);
			}
		}

		// Inserts the given string into the array at the specified position
		public void Insert( string s, int pos)
		{
			// Shifts the tail right by the string length. pos must not exceed the used length.
			ReSize( s.Length);
			Array.Copy( barray, pos, barray, pos + s.Length, barrayPos - s.Length - pos);
			FileUtil.StringToBytes( barray, pos, s.Length, s);
		}

		public int Add( DateTime td)
		{
			int indx = ReSize( 6);
			FileUtil.DateTimeToBytes( barray, indx, td);
			return( indx);
		}
		public int Add( Int16 ui)
		{
			int indx = ReSize( 2);
			FileUtil.Int16ToBytes( barray, indx, ui);
			return( indx);
		}
		public int Add( Int32 i)
		{
			int indx = ReSize( 4);
			FileUtil.Int32ToBytes( barray, indx, i);
			return( indx);
		}
		public int Add( float f)
		{
			int indx = ReSize( 4);
			FileUtil.FloatToBytes( barray, indx, f);
			return( indx);
		}
		/// <summary>
		/// Keeps only the low byte of each char, which suits ASCII text only.
		/// </summary>
		public static void StringToBytes( byte[] b, int pos, int len, string str)
		{
			for( int i=0; i < len; i++)
				b[pos++] = (byte) str[i];
		}
		public static void Int16ToBytes( byte[] b, int pos, Int16 i)
		{
			b[pos] = (byte) (i&0xFF);
			b[pos+1] = (byte) ((i>>8) & 0xFF);
		}
		public static void Int32ToBytes( byte[] b, int pos, Int32 i)
		{
			byte[] b2 = BitConverter.GetBytes( i);
			Array.Copy( b2, 0, b, pos, b2.Length);
		}
		public static void FloatToBytes( byte[] b, int pos, float f)
		{
			byte[] b2 = BitConverter.GetBytes( f);
			Array.Copy( b2, 0, b, pos, b2.Length);
		}
		/// <summary>
		/// Six bytes with the year stored as an offset from 2000, so only years 2000 to 2255 fit.
		/// </summary>
		public static void DateTimeToBytes( byte[] b, int pos, DateTime td)
		{
			b[pos++] = (byte) (td.Year - 2000);
			b[pos++] = (byte) td.Month;
			b[pos++] = (byte) td.Day;
			b[pos++] = (byte) td.Hour;
			b[pos++] = (byte) td.Minute;
			b[pos++] = (byte) td.Second;
		}
		public static DateTime GetDateTime( byte[] b, int pos)
		{
			return( new DateTime( b[pos] + 2000, b[pos+1], b[pos+2], b[pos+3], b[pos+4], b[pos+5]));
		}
    }
}
