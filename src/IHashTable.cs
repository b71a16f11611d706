/*
 * Stores objects in a non-generic Hashtable keyed by integer hash codes, with string names hashed
 * via GetHashCode; derived classes use it through the protected members.
 */
using System.Collections;
using System.Collections.Generic;

public class IHashTable
{
    private Hashtable m_kHashTable;

    public IHashTable()
    {
        m_kHashTable = new Hashtable();
    }

    protected object Get(int iHashCode)
    {
        return m_kHashTable[iHashCode];
    }
    protected void Add(ref string stName, object kObject)
    {
        int iHashCode = stName.GetHashCode();
        Add(iHashCode, kObject);
    }
    protected void Add(int iHashCode, object kObject)
    {
        // Hashtable.Add throws when the key is already present.
        m_kHashTable.Add(iHashCode, kObject);
    }
    protected bool IsContain(int iHashCode)
    {
        return m_kHashTable.ContainsKey(iHashCode);
    }
    protected void Delete(int iHashCode)
    {
        m_kHashTable.Remove(iHashCode);
    }
}
