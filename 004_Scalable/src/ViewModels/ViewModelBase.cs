/*
 * Base for view models that collects their Rx subscriptions in one CompositeDisposable and
 * disposes it when Prism calls IDestructible.Destroy on the page's view model.
 */
using System;
using System.Reactive.Disposables;
using Prism.Mvvm;
using Prism.Navigation;
using Reactive.Bindings;

namespace Scalable.ViewModels
{
    public abstract class ViewModelBase : BindableBase, IDisposable, IDestructible
    {
        private bool disposed = false;
        private CompositeDisposable compositeDisposable;
        public CompositeDisposable CompositeDisposable
        {
            // Created lazily on first read, so subclass constructors can AddTo it before anything
            // else touches it.
            get { return compositeDisposable ?? (compositeDisposable = new CompositeDisposable()); }
            set { SetProperty(ref compositeDisposable, value); }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // This guard turns repeated Dispose or Destroy calls into no-ops.
            if (disposed)
            {
                return;
            }
            if (disposing)
            {
                // The null check covers a view model that never read CompositeDisposable and so
                // never created it.
                compositeDisposable?.Dispose();
                disposed = true;
            }
        }

        public void Destroy()
        {
            Dispose();
        }
    }
}
