/*
 * Runs a plug-in's Edit method on a string inside a short-lived application domain. Validate and
 * Run each create a fresh domain, create a SpecialEdit proxy there and have it load the named
 * assembly and class. Each then unloads the domain in finally, so the plug-in assembly is released
 * after every call. Run also calls the plug-in's Edit through the proxy. Results come back as
 * EnumSpecialEditResult values, with any exception's message returned in sException.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security;
using System.Security.Permissions;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// A MarshalByRefObject, so Load and Edit run inside the domain created by Validate or Run.
    /// </summary>
    public class SpecialEdit : MarshalByRefObject
    {
        private Object m_oInstance = null;

        /// <summary>
        /// Relative library names are resolved against this assembly's location before loading.
        /// Succeeds only when the type exists, can be created and has a public method named Edit;
        /// Edit's signature is not checked here.
        /// </summary>
        public bool Load(String sLibraryName, String sClassName)
        {
            String sLibraryPath = sLibraryName;
            if (!System.IO.Path.IsPathRooted(sLibraryPath))
            {
                sLibraryPath = LibString.GetRootedPathFromBasePath(new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath, sLibraryName);
            }

            Assembly assembly = Assembly.LoadFile(sLibraryPath);
            if (assembly == null) { return false; }

            Type type = assembly.GetType(sClassName);
            if (type == null) { return false; }

            m_oInstance = Activator.CreateInstance(type);
            if (m_oInstance == null) { return false; }

            // GetMethod throws when Edit is overloaded; Validate and Run catch that and report
            // Exception.
            MethodInfo oMethodInfo = type.GetMethod("Edit");
            if (oMethodInfo == null) { return false; }

            return true;
        }
        public bool Edit(String sTarget, String sArgument, out String sOutData)
        {
            // The output starts as the target, so a null instance returns false with the input
            // unchanged.
            sOutData = sTarget;

            // Bound at run time, so a plug-in whose Edit does not accept (string, string, out
            // string) and return a bool fails here with an exception rather than at Load.
            dynamic oInstance = m_oInstance;
            if (oInstance == null) { return false; }

            return oInstance.Edit(sTarget, sArgument, out sOutData);
        }

        /// <summary>
        /// Loads the plug-in in a throwaway domain without editing anything and reports OK,
        /// LoadFailed, or Exception with the exception's message.
        /// </summary>
        public static EnumSpecialEditResult Validate(
                String sLibraryName, String sClassName,
                out String sException)
        {
            sException = String.Empty;
            AppDomain oAppDomain = null;
            try
            {
                PermissionSet permissionSet = new PermissionSet(PermissionState.Unrestricted);

                AppDomainSetup domainSetup = new AppDomainSetup();
                domainSetup.ApplicationBase = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath);

                oAppDomain = AppDomain.CreateDomain("SpecialEditDomain", null, domainSetup, permissionSet);

                Type type = typeof(SpecialEdit);
                SpecialEdit oSpecialEdit = (SpecialEdit)oAppDomain.CreateInstanceAndUnwrap(Assembly.GetExecutingAssembly().FullName, type.FullName);

                if (!oSpecialEdit.Load(sLibraryName, sClassName))
                {
                    return EnumSpecialEditResult.LoadFailed;
                }
                return EnumSpecialEditResult.OK;
            }
            catch (Exception oException)
            {
                sException = oException.Message;
                return EnumSpecialEditResult.Exception;
            }
            finally
            {
                // Runs on every path, including the early returns, after which the proxy is no
                // longer used.
                if (oAppDomain != null)
                {
                    AppDomain.Unload(oAppDomain);
                }
            }
        }

        /// <summary>
        /// sEditValue starts as sTarget and is replaced only by what the plug-in's Edit writes, so
        /// on LoadFailed, or an exception before Edit, the caller gets the target back.
        /// </summary>
        public static EnumSpecialEditResult Run(
                String sTarget,
                String sLibraryName, String sClassName,
                String sArgument,
                out String sEditValue, out String sException)
        {
            sEditValue = sTarget;
            sException = String.Empty;
            AppDomain oAppDomain = null;
            try
            {
                PermissionSet permissionSet = new PermissionSet(PermissionState.Unrestricted);

                AppDomainSetup domainSetup = new AppDomainSetup();
                domainSetup.ApplicationBase = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath);

                oAppDomain = AppDomain.CreateDomain("SpecialEditDomain", null, domainSetup, permissionSet);

                Type type = typeof(SpecialEdit);
                SpecialEdit oSpecialEdit = (SpecialEdit)oAppDomain.CreateInstanceAndUnwrap(Assembly.GetExecutingAssembly().FullName, type.FullName);

                if (!oSpecialEdit.Load(sLibraryName, sClassName))
                {
                    return EnumSpecialEditResult.LoadFailed;
                }

                // EditFailed means the plug-in returned false; whatever it wrote to its output is
                // still passed back through sEditValue.
                if (!oSpecialEdit.Edit(sTarget, sArgument, out sEditValue))
                {
                    return EnumSpecialEditResult.EditFailed;
                }
                return EnumSpecialEditResult.OK;
            }
            catch(Exception oException)
            {
                sException = oException.Message;
                return EnumSpecialEditResult.Exception;
            }
            finally
            {
                if(oAppDomain != null)
                {
                    AppDomain.Unload(oAppDomain);
                }
            }
        }
    }
}
