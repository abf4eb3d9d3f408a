/*
 * Output command produced by an ActionCmdManager step: an id, the instance it refers to, and the
 * inherited payload. It can be built directly or taken from SimplePool. Pool-created instances
 * report true from isPooled, and freeing one to the pool resets it.
 */
namespace PelroTo
{
    using Common;

    public class CtrCmd : DataPayload
    {
        public const int CtrCmd_UnDefine = 0;

        private bool fromPool;

        protected int m_id;

        public int id
        {
            get
            {
                return this.m_id;
            }
            set
            {
                this.m_id = value;
            }
        }

        public ActionCmdInstance action { get; set; }

        public bool isPooled
        {
            get { return this.fromPool; }
        }

        /// <summary>
        /// Allocation does nothing, so a pooled object is reset when it is freed rather than when
        /// it is handed out.
        /// </summary>
        static CtrCmd()
        {
            SimplePool<CtrCmd>.CreateInstance = ()=> { return new CtrCmd(true); };
            SimplePool<CtrCmd>.CtorFunc = (d)=> { return; };
            SimplePool<CtrCmd>.DtorFunc = (d)=> { d.Reset(); };
        }

        public void Clear()
        {
            this.id = 0;
            this.Reset();
        }

        public void Reset()
        {
            this.id = 0;
            base.Reset();
            this.action = null;
        }

        public bool IsValid()
        {
            return this.id != 0;
        }

        public CtrCmd(bool _fromPool = false)
        {
            this.id = 0;
            this.action = null;
            this.fromPool = _fromPool;
        }

        internal static void Touch()
        {
            LogFile.Instance.Log("CtrCmd.Touch");
        }
    }
}
