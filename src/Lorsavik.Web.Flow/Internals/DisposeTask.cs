/*
 * Runs the given action when disposed, letting a using block trigger cleanup; every Dispose call
 * runs it again.
 */
using System;

namespace Lorsavik.Web.Flow.Internals
{
    class DisposeTask : IDisposable
    {
        private Action onDispose;

        public DisposeTask(Action onDispose)
        {
            this.onDispose = onDispose;
        }

        public void Dispose()
        {
            onDispose();
        }
    }
}
