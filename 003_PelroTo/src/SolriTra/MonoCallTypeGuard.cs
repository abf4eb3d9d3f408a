/*
 * Sets the global call type for the lifetime of a using scope and restores the prior value on
 * Dispose; DeferredActionQueue reads this value to resolve UpdateType.Current.
 */
using System;

using Common;
using IxriNix.Base;
using UnityEngine.Profiling;

namespace SolriTra
{
    public struct MonoCallTypeGuard : IDisposable
    {
        private MonoCallType oldMonoCallType;

        public MonoCallTypeGuard(MonoCallType type)
        {
            this.oldMonoCallType = GlobalStatus.curMonoCallType;
            GlobalStatus.curMonoCallType = type;
        }
        
        public void Dispose()
        {
            GlobalStatus.curMonoCallType = this.oldMonoCallType;
        }
    }
}
