/*
 * Base class for a Stream with a BinaryReader over it. Subclasses set both fields, and the read
 * methods then pull raw bytes or little-endian primitives. Each typed read returns the bytes it
 * consumed, and Close releases both objects.
 */
using UnityEngine;
using System;
using System.IO;


public class AStream
{
	protected BinaryReader	m_kReader;
	protected Stream		m_kStream;
	
	public AStream()
	{
		m_kStream	= null;
		m_kReader	= null;
	}
	
	/// <summary>
	/// The finalizer releases the stream if Close was never called.
	/// </summary>
	~AStream()
	{
		Close();
	}
	
	public virtual bool			VOpen( string stFileName ){ return false; }
	public void					Close() 
	{
		if ( null != m_kStream )
			m_kStream.Close();
		if ( null != m_kReader )
			m_kReader.Close();
		m_kStream	= null;
		m_kReader	= null;
	}
	
	public bool	IsOpen()
	{
		if ( null == m_kStream ) 
			return false;
		
		return true;
	}
	
	/// <summary>
	/// Position, Size and Seek throw NullReferenceException if no stream is open.
	/// </summary>
	public long					Position() { return m_kStream.Position; }
	public long					Size() { return m_kStream.Length; }
	public void					Seek( long lOffset, SeekOrigin eMode ) { m_kStream.Seek( lOffset, eMode ); }
	
	// binary methods
	public int					Read( byte[] pbyBuffer, int iCount ) 
	{ 
		// A count of zero or less returns 0 without touching the stream.
		if (iCount <= 0) {
			return 0;
		}

		int iRead = m_kStream.Read( pbyBuffer, 0, iCount );
		if (iRead <= 0) {
			Debug.Log("AStream::Read() " + iRead + " / " + iCount + " bytes");
		}

		return iRead; 
	}


	/// <summary>
	/// iCount is in bytes, not elements: 8 bytes fill 4 ushorts. All iCount bytes are copied even
	/// when fewer were read.
	/// </summary>
	public int Read(ushort[] pwBuffer, int iCount)
	{
		byte[] pbyBuffer = new byte[iCount];
		int iRead = m_kStream.Read(pbyBuffer, 0, iCount);
		Buffer.BlockCopy(pbyBuffer, 0, pwBuffer, 0, iCount);
		return iRead;
	}


	public int Read(float[] pfBuffer, int iCount)
	{
		byte[] pbyBuffer = new byte[iCount];
		int iRead = m_kStream.Read(pbyBuffer, 0, iCount);
		Buffer.BlockCopy(pbyBuffer, 0, pfBuffer, 0, iCount);
		return iRead;
	}


	/// <summary>
	/// T must be a primitive type for Buffer.BlockCopy, and iCount counts bytes.
	/// </summary>
	public int ReadToArray<T>(T[] pkArray, int iCount)
	{
		byte[] pbyBuffer = new byte[iCount];
		int iRead = m_kStream.Read(pbyBuffer, 0, iCount);
		Buffer.BlockCopy(pbyBuffer, 0, pkArray, 0, iCount);
		return iRead;
	}


	public int ReadShort( out short nValue) 
	{ 
		nValue = m_kReader.ReadInt16(); 
		return sizeof(Int16);
	}
	
	public int ReadWord( out ushort wValue)
	{
		wValue = m_kReader.ReadUInt16();
		return sizeof(UInt16);
	}
	
	public int ReadInteger( out int iValue) 
	{ 
		iValue = m_kReader.ReadInt32();
		return sizeof(Int32);
	}
	
	public int	ReadDword(out uint uiValue) 
	{  
		// Reading a signed value and casting it keeps the bit pattern, so 0xFFFFFFFF becomes
		// 4294967295.
		uiValue = (uint)m_kReader.ReadInt32(); 
		return sizeof(UInt32);
	}

	public int ReadFloat( out float fValue) 
	{ 
		fValue = m_kReader.ReadSingle(); 
		return sizeof(float);
	}
	
	
	public int ReadBool( out bool bValue) 
	{ 
		byte b = m_kReader.ReadByte();
		bValue = (0 != b);
		// sizeof(bool) is 1, matching the one byte read.
		return sizeof(bool);
	}
	

	/// <summary>
	/// Reads bytes up to a zero terminator, one character per byte. Tab, form feed, carriage return
	/// and space end the string early when bIncludeSpace is false, and the rest of the string up to
	/// the zero then stays unread.
	/// </summary>
	public string ReadString(bool bIncludeSpace)
	{
		string st = string.Empty;
		byte b;
		while ( 0 != ( b = m_kReader.ReadByte() ) )
		{
			switch( b )
			{
			case 9:		// tab
			case 12:	// formfeed
			case 13:	// carriage return
			case 32:	// space
			{
				if (! bIncludeSpace) 
				     return st;
			}  
			break;
			default:
				break;
			}

			// Bytes that ACSUtil.isprint rejects are read but left out of the result.
			if (ACSUtil.isprint(b))
				st += (char)b;
		}
		return st;
	}
}
