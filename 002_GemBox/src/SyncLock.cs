/*
 * Wraps Monitor, using this object as the lock. It offers blocking lock, try-lock with an optional
 * timeout, unlock and a check for whether the lock is held. AcquireScope locks and returns a
 * stack-only scope that has no Dispose, so its Release must be called explicitly on the thread
 * that took the lock.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal sealed class SyncLock
{
    public SyncLock()
    {
    }

    public bool IsLocked()
    {
        // True only when the calling thread holds the lock, not when another thread holds it.
        return Monitor.IsEntered(this);
    }

    public void Lock()
    {
        Monitor.Enter(this);
    }

    public bool TryLock()
    {
        return Monitor.TryEnter(this);
    }

    public bool TryLock(TimeSpan timeout)
    {
        return Monitor.TryEnter(this, timeout);
    }

    public bool TryLock(int millisecondsTimeout)
    {
        return TryLock(TimeSpan.FromMilliseconds(millisecondsTimeout));
    }

    public void Unlock()
    {
        // Monitor.Exit throws SynchronizationLockException when the calling thread does not hold
        // the lock.
        Monitor.Exit(this);
    }

    public LockScope AcquireScope()
    {
        Lock();
        return new LockScope(this);
    }

    public readonly ref struct LockScope
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly SyncLock owner;

        public LockScope(SyncLock owner)
        {
            this.owner = owner;
        }

        public void Release()
        {
            owner.Unlock();
        }
    }
}
