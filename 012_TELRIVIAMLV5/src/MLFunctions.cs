/*
 * Hosts plug-in functions in a separate application domain and dispatches calls to them by library
 * and class name. MLFunctions.Initialize creates one domain and, for each listed function, creates
 * an MLFunction proxy inside it. Each proxy loads its plug-in assembly from the directory of the
 * executing assembly, and the proxies are kept in a shared static list. MLFunctions.Run finds the
 * proxy whose names match and forwards the arguments to its loaded IMLFunction instance, so
 * Initialize must succeed first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security;
using System.Security.Permissions;
using System.Security.Principal;

namespace TELRIVIA.MLV5
{
    public class MLFunction : MarshalByRefObject
    {
        /// <summary>
        /// The plug-in object created by Load, null until then. It can hold an object that is not
        /// an IMLFunction when Load returns false at the interface check, which is why Run checks
        /// the type again.
        /// </summary>
        private Object m_oInstance = null;
        public String m_sLibraryName;
        public String m_sClassName;

        #region publbic - property

        public String LibraryName
        {
            get
            {
                return m_sLibraryName;
            }
            set
            {
                if (value != m_sLibraryName)
                {
                    m_sLibraryName = value;
                }
            }
        }

        public String ClassName
        {
            get
            {
                return m_sClassName;
            }
            set
            {
                if (value != m_sClassName)
                {
                    m_sClassName = value;
                }
            }
        }

        #endregion

        #region public - function

        /// <summary>
        /// Loads the assembly at the given full path, looks up the type by its full name and
        /// creates it with its parameterless constructor; returns false when the type is not found
        /// or does not implement IMLFunction.
        /// </summary>
        public bool Load(String sLibraryName, String sClassName)
        {
            Assembly assembly = Assembly.LoadFile(sLibraryName);
            if (assembly == null) { return false; }

            Type type = assembly.GetType(sClassName);
            if (type == null) { return false; }

            m_oInstance = Activator.CreateInstance(type);
            if ( m_oInstance == null ) { return false; }
            if (!(m_oInstance is IMLFunction)) { return false; }

            return true;
        }
        /// <summary>
        /// Returns false with empty output when no IMLFunction is loaded; otherwise the result and
        /// output come from the plug-in's own Run.
        /// </summary>
        public bool Run(List<String> oArguments, out String sOutData)
        {
            sOutData = String.Empty;
            if (!(m_oInstance is IMLFunction)) { return false; }

            return (m_oInstance as IMLFunction).Run(oArguments, out sOutData);
        }

        #endregion

        public override object InitializeLifetimeService()
        {
            var lease = (System.Runtime.Remoting.Lifetime.ILease)base.InitializeLifetimeService();
            // Registers a BarSponsor with the remoting lease only while the lease is in its
            // initial state, so the sponsor is added once, before the lease becomes active.
            if (lease.CurrentState == System.Runtime.Remoting.Lifetime.LeaseState.Initial)
            {
                lease.Register(new BarSponsor());
            }
            return lease;
        }
    }

    public static class MLFunctions
    {
        private static AppDomain m_oAppDomain = null;
        private static List<MLFunction> m_oMLFunctions = new List<MLFunction>();

        #region public - function

        /// <summary>
        /// Stops at the first function that fails to load and returns false; functions loaded
        /// before it stay in the list and can still be run. An empty list returns true.
        /// </summary>
        public static bool Initialize(Common.App.Data.ArrayOfFunctionInfo oInfos)
        {
            PermissionSet permissionSet = new PermissionSet(PermissionState.Unrestricted);

            AppDomainSetup domainSetup = new AppDomainSetup();
            domainSetup.ApplicationBase = System.AppDomain.CurrentDomain.SetupInformation.ApplicationBase;

            m_oAppDomain = AppDomain.CreateDomain("MLFunctionDomain", null, domainSetup, permissionSet);
            foreach (Common.App.Data.FunctionInfo oInfo in oInfos)
            {
                Type type = typeof(MLFunction);
                // Creates the object inside the new domain and returns a proxy, so the property
                // sets and Load below execute there.
                MLFunction oFunction = (MLFunction)m_oAppDomain.CreateInstanceAndUnwrap(Assembly.GetExecutingAssembly().FullName, type.FullName);
                oFunction.LibraryName = oInfo.LibraryName;
                oFunction.ClassName = oInfo.ClassName;

                // LibraryName is combined with this assembly's directory, e.g. a.dll next to a
                // host in directory D gives D\a.dll.
                String sLibraryPath = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath), oInfo.LibraryName);
                if (!oFunction.Load(sLibraryPath, oInfo.ClassName))
                {
                    return false;
                }
                m_oMLFunctions.Add(oFunction);
            }
            return true;
        }

        /// <summary>
        /// Uses the first entry whose library and class names match exactly (case-sensitive);
        /// returns false with empty output when none matches.
        /// </summary>
        public static bool Run(String sLibraryName, String sClassName, List<String> oArguments, out String sOutData)
        {
            sOutData = String.Empty;
            
            foreach (MLFunction oFunction in m_oMLFunctions)
            {
                if(oFunction.LibraryName == sLibraryName && oFunction.ClassName == sClassName)
                {
                    return oFunction.Run(oArguments, out sOutData);
                }
            }
            return false;
        }

        #endregion
    }
}
