/*
 * Copies a whole source, either another AStream or a file, into a MemoryStream so the inherited
 * AStream readers work on it, and keeps a byte array of the data for GetBuffer.
 */
using UnityEngine;
using System.IO;

public class AMemoryStream : AStream
{
	private byte[]	m_pbyBuffer;
	public AMemoryStream( AStream kStream ) 
	{
		Init( kStream );
	}
	
	public AMemoryStream( string stFileName )
	{
		VOpen( stFileName );
	}
	
	public bool				Init( AStream kInStream )
	{
		// Size is the source's full length cast to int, and Read fills the buffer from the
		// source's current position.
		int size = (int)kInStream.Size();
		byte[] pbyBuffer = new byte[ size ];
		kInStream.Read( pbyBuffer, size );
		m_pbyBuffer = pbyBuffer;
		
		m_kStream = new MemoryStream();
		m_kStream.Write( pbyBuffer, 0, size );
		// Rewinds so later reads start at the first byte.
		m_kStream.Seek( 0, SeekOrigin.Begin );
		m_kReader = new BinaryReader( m_kStream );
		
		return true;
	}
	
	public override bool VOpen( string stFileName )
	{
		if ( ! System.IO.File.Exists( stFileName ) )
		{
			Debug.LogWarning( "File " + stFileName + " not found..." );
			// The stream and reader stay null, so IsOpen reports false.
			return false;
		}

		Debug.Log("File " + stFileName + " was opened...");

		FileStream pFStream = System.IO.File.OpenRead( stFileName );
		if ( null == pFStream ) 
			return false;

		int size = (int)pFStream.Length;
		byte[] pbyReadBuffer = new byte[size];
		pFStream.Read( pbyReadBuffer, 0, size );
		pFStream.Close();

		MemoryStream pStream = new MemoryStream(size);
		// GetBuffer returns the MemoryStream's own backing array. Its capacity is set to size, so
		// after the write below it holds exactly the file's bytes.
		m_pbyBuffer = pStream.GetBuffer();

		m_kStream	= pStream;
		m_kReader	= new BinaryReader( m_kStream );
		m_kStream.Write( pbyReadBuffer, 0, size );
		m_kStream.Seek( 0, SeekOrigin.Begin );
		return ( null != m_kReader );
	}
	
	public byte[]	GetBuffer()
	{
		return m_pbyBuffer;
	}
}
