/*
 * Opens a file for binary reading: VOpen logs a warning and returns false when the path does not
 * exist, otherwise opens it read-only and wraps it in a BinaryReader stored in the inherited
 * fields.
 */
using System.IO;
using System.Security.Cryptography;

public class AFileStream : AStream
{
    public AFileStream():base()
    {
    }

    public override bool VOpen(string stFileName)
    {
        if(!File.Exists(stFileName))
        {
            UnityEngine.Debug.LogWarning("File " + stFileName + " not found...");
            return false;
        }

        UnityEngine.Debug.Log("File " + stFileName + " was opened...");
        m_kStream = File.OpenRead(stFileName);

        if (null != m_kStream)
            m_kReader = new BinaryReader(m_kStream);

        return null != m_kReader;
    }
}
