/*
 * Supplies a shared _disposed flag and empty virtual Dispose methods for subclasses to override.
 */
using System;

namespace evroBex.Util
{
    public class BaseDisposable : IDisposable
    {
        protected bool _disposed = false;

        protected virtual void Dispose(bool disposing)
        {
        }

        public virtual void Dispose()
        {
        }
    }
}
