/*
 * Gives controllers a shared base that holds the RootControllerBase handed to Initialize and
 * disposes only once, raising OnDisposed. Dispose() and the finalizer both go through
 * Dispose(bool), where a lock and a flag let only the first call through.
 */
using System;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;

namespace TELRIVIA.MLV5.MLWatchLibrary
{
    public class ControllerBase : IDisposable
    {
        #region Attribute

        /// <summary>
        /// Stays null until Initialize is called; Dispose does not clear it.
        /// </summary>
        protected RootControllerBase m_oRootController;

        /// <summary>
        /// Private lock object guarding the disposed flag, so concurrent Dispose calls cannot both
        /// raise OnDisposed.
        /// </summary>
        private object m_oSyncObject;

        private bool m_bIsDisposed;

        #endregion

        #region Event

        /// <summary>
        /// Raised only by the first Dispose(bool) call, on the calling thread, while the lock is
        /// held.
        /// </summary>
        public event EventHandler OnDisposed;

        #endregion

        #region IDisposable member(s) override

        #region Destructor

        ~ControllerBase()
        {
            // Finalizer path; OnDisposed is still raised here if Dispose was never called
            // explicitly.
            Dispose(false);
        }

        #endregion

        #endregion

        #region Constructor

        public ControllerBase()
        {
            m_oSyncObject = new object();

            m_bIsDisposed = false;
            m_oRootController = null;

            return;
        }

        #endregion

        #region Property

        protected RootControllerBase RootController
        {
            get
            {
                return m_oRootController;
            }
            set
            {
                if (m_oRootController == value)
                {
                    return;
                }

                m_oRootController = value;
            }
        }

        #endregion

        #region Public method(s)

        public virtual void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);

            return;
        }

        public virtual void Initialize(RootControllerBase RootController)
        {
            this.RootController = RootController;

            return;
        }

        #endregion

        #region Protected method(s)

        protected virtual void Dispose(bool bDisposing)
        {
            lock (m_oSyncObject)
            {
                if (m_bIsDisposed)
                {
                    return;
                }

                // Set before notifying, so a handler that calls Dispose again re-enters the lock
                // on the same thread and returns at the check above.
                m_bIsDisposed = true;

                NotifyOnDisposed();
            }

            return;
        }

        protected void NotifyOnDisposed()
        {
            // Copied to a local so a handler unsubscribing between the null check and the call
            // cannot cause a null invocation.
            var oDelegate = OnDisposed;

            if (oDelegate != null)
            {
                oDelegate(this, new EventArgs());
            }

            return;
        }

        #endregion
    }
}
