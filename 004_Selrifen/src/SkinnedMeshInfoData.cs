/*
 * Holds a SkinnedMeshInfo on a component and writes it either into slot 0 of a DataTableEx or as
 * binary through the object's own Save method.
 */
using Common;
using Common.Graphics;
using System;
using System.IO;
using UnityEngine;

[ExecuteInEditMode]
public class SkinnedMeshInfoData : MonoBehaviourBinder
{
    public SkinnedMeshInfo m_data;

    public static Func<BaseMonoBehaviourBinder, MonoBehaviour> InitHook;

    protected override Func<BaseMonoBehaviourBinder, MonoBehaviour> GetInitHook()
    {
        return InitHook;
    }

    public override void SetSimpleInternalData(object obj)
    {
        // The as cast leaves m_data null for any other type, and SerializeToBin then writes
        // nothing and returns 0.
        m_data = obj as SkinnedMeshInfo;
    }

    public override void SerializeToTable(ref DataTableEx table)
    {
        table.Set(0, m_data);
    }

    public override int SerializeToBin(ref BinaryWriter w)
    {
        if (m_data != null)
        {
            try
            {
                var oriPos = w.BaseStream.Position;
                m_data.Save(w);
                // The byte count is the stream's advance across Save; when Save throws, the error
                // is logged and 0 is returned, and any bytes already written stay in the stream.
                return (int)(w.BaseStream.Position - oriPos);
            }
            catch (System.Exception e)
            {
                LogFile.Instance.LogException(e);
            }
        }

        return 0;
    }

    public override bool IsPrefabRootScript()
    {
        return false;
    }
}
