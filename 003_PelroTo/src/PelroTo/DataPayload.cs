/*
 * Carries a command's payload between the main control logic and client UI or logic. The payload
 * is an optional user object plus a binary buffer that is created on first write. Readers and
 * writers are pooled views over that one buffer, and each rewinds it to the start.
 */
using SolriTra;
using UnityEngine;

namespace PelroTo {
    //! 主逻辑控制逻辑脚本及客户端ui或者逻辑的相互通讯控制指令格式
    public class DataPayload {
        //! 最大支持256byte的数据包
        public const int CtrCmd_BufferSize = 256;

        //! 最大字符串是246
        public const int CtrCmd_MaxStringLen = CtrCmd_BufferSize - 10;

        #region member data
        object m_userData = null;

        DataHolder m_dataHolder = null;
        #endregion

        public DataReader CreateReader() {
            // Nothing has been written yet, so there is no buffer to read and null is returned.
            if (m_dataHolder == null) {
                return null;
            }
            return DataReader.New(m_dataHolder);
        }

        public DataWriter CreateWriter() {
            if (m_dataHolder == null) {
                m_dataHolder = DataHolder.New();
            }
            return DataWriter.New(m_dataHolder);
        }

        public void Reset() {
            m_userData = null;

            if (m_dataHolder != null) {
                DataHolder.Delete(ref m_dataHolder);
            }
        }

        public void SetUserData(object userData) {
            m_userData = userData;
        }

        public object GetUserData() {
            return m_userData;
        }
    }
}
