/*
 * Each extension method takes the lock at once and returns an object that releases it when
 * disposed. This lets a caller hold a read, write or upgradeable read lock for the length of a
 * using block.
 */
using System;
using System.Threading;

namespace Lorsavik.Web.Flow.Internals
{
    static class ReaderWriterLockSlimExtensions
    {
        public static IDisposable BeginEnterReadLock(this ReaderWriterLockSlim @lock)
        {
            @lock.EnterReadLock();
            // The read lock is released only through this returned object, so a caller that never
            // disposes it keeps the lock held.
            return new DisposeTask(() => @lock.ExitReadLock());
        }

        public static IDisposable BeginEnterWriteLock(this ReaderWriterLockSlim @lock)
        {
            @lock.EnterWriteLock();
            return new DisposeTask(() => @lock.ExitWriteLock());
        }

        public static IDisposable BeginEnterUpgradeableReadLock(this ReaderWriterLockSlim @lock)
        {
            @lock.EnterUpgradeableReadLock();
            return new DisposeTask(() => @lock.ExitUpgradeableReadLock());
        }
    }
}
