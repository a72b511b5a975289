/*
 * Base class for queued work items that must lock an entity. The lock set is gathered from the
 * entity once and cached. Later requests reuse the cache, and Dispose drops it before the
 * subclass's own cleanup runs.
 */
using Contracts.Databases;
using System;

namespace Contracts
{
    public abstract class QueueableWrapper : IDisposable
    {
        public IEntityLocks _locks;
        private bool _locks_acquired;

        public void Dispose()
        {
            _locks = null;
            DoDispose();
        }
        protected abstract void DoDispose();

        public abstract ILockable GetLockableEntity();

        public void GetEntitiesToLock(IEntityLocks locks, IDatabase db)
        {
            if (locks == null)
            {
                return;
            }
            ILockable lockable = GetLockableEntity();
            if (lockable == null)
            {
                return;
            }
            // After the first successful call, the cached set is merged into the caller's set and
            // the entity is not asked again. A null set or null entity caches nothing.
            if (_locks_acquired)
            {                
                locks.Merge(_locks);
            }
            else
            {
                lockable.GetEntitiesToLock(locks, db);
                _locks = locks;
                _locks_acquired = true;
            }
        }
    }
}
