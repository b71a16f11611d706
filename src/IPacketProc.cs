using System.IO;

/// <summary>
/// A processor of one received packet type. The reader stands just past the 6-byte header, and
/// nPacketSize counts the header too.
/// </summary>
public interface IPacketProc
{
	void Proc(ref ACSSocket kSocket, ref BinaryReader kReader, short nPacketSize);
}
