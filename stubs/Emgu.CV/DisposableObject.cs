// Replacement for Emgu CV 2.x's disposable base class, written from this program's calls.
using System;

namespace Emgu.Util
{
    public abstract class DisposableObject : IDisposable
    {
        public void Dispose()
        {
            DisposeObject();
        }

        protected virtual void DisposeObject()
        {
        }
    }
}
