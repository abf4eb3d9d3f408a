/*
 * Wraps an ActionCmdManager as a controller that queues commands, steps them each frame and
 * exposes the manager's output command. QueueAction and PostAction add work and start the manager,
 * and Update steps it. After a step that processed something, m_cmd refers to the manager's own
 * CtrCmd object, so later reads see that object's current contents.
 */
namespace PelroTo
{
  
    using UnityEngine;
    using System;
    using Common;

    public class ActionCmdController
    {
        public CtrCmd  m_cmd = new CtrCmd(false);

        protected ActionCmdManager m_imp = new ActionCmdManager();

        public CtrCmd GetCmd()
        {
            return m_cmd;
        }

        public int GetCmdType()
        {
            return m_cmd.id;
        }

        public virtual void Initialize()
        {

        }

        public virtual void Uninitialize()
        {

        }

        /// <summary>
        /// Appends the command and turns running on. Derived classes may override this, while
        /// FoceCallBaseQueueAction always does the plain append.
        /// </summary>
        public virtual bool QueueAction(ActionCmd act)
        {
            m_imp.PushBack(act);
            m_imp.Execute();
            return true;
        }

        public bool FoceCallBaseQueueAction(ActionCmd act)
        {
            m_imp.PushBack(act);
            m_imp.Execute();
            return true;
        }

        public virtual bool QueuePassiveAction(ActionCmd act)
        {
            return true;
        }

        /// <summary>
        /// Replaces the queue with act. If this runs during the manager's Update, Clear is refused
        /// and act is appended behind the existing items instead. With execute false, a successful
        /// Clear leaves the manager stopped until Execute is called.
        /// </summary>
        public bool PostAction(ActionCmd act, bool execute = true)
        {
            if(m_imp != null)
            {
                m_imp.Clear();
                m_imp.PushBack(act);
                if(execute)
                {
                    m_imp.Execute();
                }
                return true;
            }
            return false;
        }

        public void Clear()
        {
            m_imp.Clear();
        }

        /// <summary>
        /// A successful Clear already turns running off, so this returns true only when Clear was
        /// refused during an Update.
        /// </summary>
        public virtual bool StopAction()
        {
            this.Clear();
            if (m_imp.IsRunning())
            {
                m_imp.Stop();
                return true;
            }
            return false;
        }

        public virtual bool IsActionExecuting()
        {
            return m_imp.IsRunning() && m_imp.GetCmdNum() > 0;
        }

        public virtual int GetActionNum()
        {
            return m_imp.GetCmdNum();
        }

        public int ForEach(Func<ActionCmdInstance, bool> func)
        {
            return m_imp.ForEach(func);
        }

        public int Discard(Func<ActionCmdInstance, bool> func, int maxCount = int.MaxValue)
        {
            return m_imp.Discard(func, maxCount);
        }

        /// <summary>
        /// Exceptions from the manager, the translator or callbacks are logged and turned into
        /// false. The manager's lock is still released by its finally block.
        /// </summary>
        public virtual bool Update(float deltaTime)
        {
            try
            {
                if(m_imp.Update(deltaTime))
                {
                    m_cmd = m_imp.GetCmd();
                    return true;
                }
            }
            catch(Exception e)
            {
                Debug.LogException(e);
            }
            return false;
        }

        public void SetActionCmdTranslator(IActionCmdTranslator translator)
        {
            m_imp.SetTranslator(translator);
        }

        /// <summary>
        /// The Touch calls run each type's static constructor, so its pool hooks are registered
        /// before Preload creates 32 instances of that type.
        /// </summary>
        public static void PreloadPools()
        {
            DataReader.Touch();
            DataWriter.Touch();
            DataHolder.Touch();
            ActionCmd.Touch();
            ActionCmdInstance.Touch();
            CtrCmd.Touch();
            SimplePool<DataReader>.sharedInstance.Preload(32);
            SimplePool<DataWriter>.sharedInstance.Preload(32);
            SimplePool<DataHolder>.sharedInstance.Preload(32);
            SimplePool<ActionCmd>.sharedInstance.Preload(32);
            SimplePool<ActionCmdInstance>.sharedInstance.Preload(32);
            SimplePool<CtrCmd>.sharedInstance.Preload(32);
        }

        public ActionCmdManager imp
        {
            get { return this.m_imp; }
        }
    }
}
