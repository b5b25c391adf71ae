/*
 * Owns the four sub-controllers (application, incident, monitoring, network): it creates them in
 * the constructor, hands each this root in Initialize, and forwards the service start, stop, pause
 * and continue calls to three of them. Initialize must run before the service calls. It sets up
 * the incident controller first, so failures in the later controllers can be reported through
 * IncidentController.OnOccured. Dispose releases the sub-controllers in the reverse of that order
 * and clears each reference.
 */
using System;
using System.Globalization;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;

namespace TELRIVIA.MLV5.MLWatchLibrary
{
    public class RootControllerBase : IDisposable
    {
        #region Attribute

        /// <summary>
        /// Makes Dispose(bool) run its body once; unlike ControllerBase there is no lock around it.
        /// </summary>
        private bool m_bIsDisposed;

        private Application.Controller m_oApplicationController;
        
        private Incident.Controller m_oIncidentController;
        
        private Monitoring.Controller m_oMonitoringController;
        
        private Network.Controller m_oNetworkController;

        #endregion

        #region IDisposable member(s) override

        #region Destructor

        ~RootControllerBase()
        {
            Dispose(false);
        }

        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// A true asServiceApplication selects EnumApplicationType.MLWatch and false selects
        /// MLWatchSettingTool; both cultures are passed only to the application controller. Nothing
        /// is initialized here, so Initialize must follow.
        /// </summary>
        public RootControllerBase(
            bool asServiceApplication, 
            CultureInfo applicationCulture, 
            CultureInfo applicationUICulture)
        {
            EnumApplicationType enApplicationType;

            if (asServiceApplication)
            {
                enApplicationType = EnumApplicationType.MLWatch;
            }
            else
            {
                // NOTE: As "Setting tool" process.
                enApplicationType = EnumApplicationType.MLWatchSettingTool;
            }

            m_bIsDisposed = false;

            m_oApplicationController = new Application.Controller(enApplicationType, applicationCulture, applicationUICulture);

            m_oIncidentController = new Incident.Controller();
            m_oMonitoringController = new Monitoring.Controller();

            m_oNetworkController = new Network.Controller();
        }

        #endregion

        #region Property

        /// <summary>
        /// The setters are private and used only by Dispose(bool) to null the references, so after
        /// Dispose() these getters return null.
        /// </summary>
        public Application.Controller ApplicationController
        {
            get
            {
                return m_oApplicationController;
            }
            private set
            {
                if (m_oApplicationController == value)
                {
                    return;
                }

                m_oApplicationController = value;
            }
        }

        public Incident.Controller IncidentController
        {
            get
            {
                return m_oIncidentController;
            }
            private set
            {
                if (m_oIncidentController == value)
                {
                    return;
                }

                m_oIncidentController = value;
            }
        }

        public Monitoring.Controller MonitoringController
        {
            get
            {
                return m_oMonitoringController;
            }
            private set
            {
                if (m_oMonitoringController == value)
                {
                    return;
                }

                m_oMonitoringController = value;
            }
        }

        public Network.Controller NetworkController
        {
            get
            {
                return m_oNetworkController;
            }
            private set
            {
                if (m_oNetworkController == value)
                {
                    return;
                }

                m_oNetworkController = value;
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

        /// <summary>
        /// Returns the first non-OK result, either from ApplicationController.Initialize or from
        /// IncidentController.OnOccured after a caught exception. When OnOccured returns OK for a
        /// failure, that failure counts as handled and the next controller is still initialized, so
        /// OK does not mean every controller initialized.
        /// </summary>
        public virtual EnumResult Initialize()
        {
            #region [Initialize IncidentController object]

            #region (try/catch)

            try
            {
                // Goes first because every catch block below reports through this controller; if
                // this call throws, the same controller's OnOccured is invoked anyway.
                IncidentController.Initialize(this);
            }
            catch (Exception oException)
            {
                EnumResult enResult = IncidentController.OnOccured(
                    Incident.EnumIncidentKeys.InitializeIncidentControllerFailed,
                    new object[] { oException });

                if (enResult != EnumResult.OK)
                {
                    return enResult;
                }
            }

            #endregion

            #endregion

            #region [Initialize ApplicationController object]

            #region (try/catch)

            try
            {
                // This controller can fail both by return value and by exception; a non-OK return
                // is passed straight back without going through IncidentController.
                EnumResult enResult = ApplicationController.Initialize(this);

                if (enResult != EnumResult.OK)
                {
                    return enResult;
                }
            }
            catch (Exception oException)
            {
                EnumResult enResult = IncidentController.OnOccured(
                    Incident.EnumIncidentKeys.InitializeApplicationControllerFailed,
                    new object[] { oException });

                if (enResult != EnumResult.OK)
                {
                    return enResult;
                }
            }

            #endregion

            #endregion

            #region [Initialize MonitoringController object]

            #region (try/catch)

            try
            {
                MonitoringController.Initialize(this);
            }
            catch (Exception oException)
            {
                EnumResult enResult = IncidentController.OnOccured(
                    Incident.EnumIncidentKeys.InitializeMonitoringControllerFailed,
                    new object[] { oException });

                if (enResult != EnumResult.OK)
                {
                    return enResult;
                }
            }

            #endregion

            #endregion

            #region [Initialize NetworkController object]

            // Not inside a try/catch, so an exception here propagates out of Initialize instead of
            // being reported through OnOccured.
            NetworkController.Initialize(this);

            #endregion

            return EnumResult.OK;
        }

        /// <summary>
        /// Starts application, then monitoring, then network; IncidentController is not started
        /// here, and an exception stops the calls after it.
        /// </summary>
        public void StartService()
        {
            ApplicationController.StartMonitoring();

            MonitoringController.StartMonitoring();

            NetworkController.StartMonitoring();
        }

        public Application.EnumFailedShutDown StopService()
        {
            // Only the application controller's shutdown result is returned; nothing from the
            // monitoring and network stops is reported.
            var enFailedShutDown = ApplicationController.StopMonitoring();

            MonitoringController.StopMonitoring();

            NetworkController.StopMonitoring();

            return enFailedShutDown;
        }

        public void PauseService()
        {
            ApplicationController.PauseMonitoring();

            MonitoringController.PauseMonitoring();

            NetworkController.PauseMonitoring();
        }

        public void ContinueService()
        {
            ApplicationController.ContinueMonitoring();

            MonitoringController.ContinueMonitoring();

            NetworkController.ContinueMonitoring();
        }

        #endregion

        #region Protected method(s)

        /// <summary>
        /// With bDisposing false (the finalizer path) only the flag is set, and the sub-controllers
        /// are disposed only by an explicit Dispose(). Network goes first and IncidentController
        /// last, the reverse of the order Initialize uses.
        /// </summary>
        protected virtual void Dispose(bool bDisposing)
        {
            if (m_bIsDisposed)
            {
                return;
            }

            if (bDisposing)
            {
                if (NetworkController != null)
                {
                    NetworkController.Dispose();
                    // Nulled through the private setter, so the public getter returns null
                    // afterwards.
                    NetworkController = null;
                }

                if (MonitoringController != null)
                {
                    MonitoringController.Dispose();
                    MonitoringController = null;
                }

                if (ApplicationController != null)
                {
                    ApplicationController.Dispose();
                    ApplicationController = null;
                }

                if (IncidentController != null)
                {
                    IncidentController.Dispose();
                    IncidentController = null;
                }
            }

            m_bIsDisposed = true;
        }

        #endregion
    }    
}
