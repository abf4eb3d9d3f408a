/*
 * Holds a serialized byte array. SetData stores a copy of its input, or clears it on null. GetData
 * returns the stored array itself, while GetInstancedData returns a fresh copy, or null when no
 * data is stored.
 */
using System;
using UnityEngine;

public class MonoBlob : MonoBehaviour
{
    [SerializeField] [HideInInspector] private byte[] m_bin = null;

    public byte[] GetData()
    {
        return m_bin;
    }

    public byte[] GetInstancedData()
    {
        if (m_bin != null)
        {
            byte[] copy = new byte[m_bin.Length];
            Buffer.BlockCopy(m_bin, 0, copy, 0, m_bin.Length);

            return copy;
        }
        else
        {
            return null;
        }
    }

    public void SetData(byte[] bin)
    {
        this.m_bin = null;
        if (bin != null)
        {
            this.m_bin = new byte[bin.Length];
            Buffer.BlockCopy(bin, 0, this.m_bin, 0, bin.Length);
        }
    }
}
