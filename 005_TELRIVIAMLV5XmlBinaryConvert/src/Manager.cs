/*
 * Holds the process-wide singleton that owns the Localizer and the application manager. Instance
 * creates it lazily on first access. Static App exposes the application manager, which Program
 * uses from the main thread, from the initialisation task and from the unhandled-exception
 * handler.
 */
using System;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.XmlBinaryConvert.App;

namespace TELRIVIA.MLV5.XmlBinaryConvert
{
    sealed class Manager
    {		
        #region [Fields] 

        /// <summary>
        /// volatile so that a thread reading without the lock sees a fully published instance.
        /// </summary>
        private static volatile Manager m_oInstance = null;
        private static object m_oSyncRoot = new Object();
        private Localizer m_oLocalizer = null;
        private TELRIVIA.MLV5.XmlBinaryConvert.App.Manager m_oApp = null;

        #endregion

        #region [Constructor]

        private Manager()
        {
            this.m_oLocalizer = new Localizer();
            this.m_oApp = new TELRIVIA.MLV5.XmlBinaryConvert.App.Manager();
        }

        #endregion

        #region [Properties]

        /// <summary>
        /// Manager Instance
        /// </summary>
        public static Manager Instance
        {
            get
            {
                if (m_oInstance == null)
                {
                    lock (m_oSyncRoot)
                    {
                        // Checked again inside the lock so that two threads racing past the first
                        // check build only one instance.
                        if (m_oInstance == null)
                        {
                            m_oInstance = new Manager();
                        }
                    }
                }
                return m_oInstance;
            }
        }

        /// <summary>
        /// アプリケーション マネージャ
        /// </summary>
        public static TELRIVIA.MLV5.XmlBinaryConvert.App.Manager App
        {
            get
            {
                return Manager.Instance.m_oApp;
            }
        }

        #endregion
    }
}
