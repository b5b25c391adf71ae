/*
 * Loads every configured plug-in into one separate application domain and routes calls to them by
 * library and class name. Initialize creates that domain with an unrestricted permission set and
 * the current base directory. For each FunctionInfo it creates an MLFunction inside the domain,
 * resolves the library path and loads the library there. Each successful entry is added to a
 * shared static list. Run passes the call to the first entry whose two names match exactly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security;
using System.Security.Permissions;
using System.Security.Policy;

using TELRIVIA.MLV5.Common.App.Data;



namespace TELRIVIA.MLV5
{
    /// <summary>
    /// A second call to Initialize replaces the domain field but appends to the existing list,
    /// which is not cleared.
    /// </summary>
    public static class MLFunctions
    {
        /// <summary>
        /// ML機能拡張ライブラリを読み込むアプリケーションドメイン
        /// </summary>
        private static AppDomain m_oAppDomain;

        /// <summary>
        /// ML中間組織機能拡張ライブラリを初期化
        /// </summary>
        /// <returns>成功時は True、それ以外は False を返す</returns>
        public static bool Initialize(ArrayOfFunctionInfo oInfos)
        {
            // セキュリティ
            PermissionSet oPermissionSet = new PermissionSet(PermissionState.Unrestricted);

            // 設定情報
            AppDomainSetup oSetupInfo = new AppDomainSetup()
            {
                ApplicationBase = AppDomain.CurrentDomain.SetupInformation.ApplicationBase
            };

            // アプリケーション ドメインを生成します。
            m_oAppDomain = AppDomain.CreateDomain(
                        friendlyName: "MLFunctionDomain",
                        securityInfo: null,
                        info: oSetupInfo,
                        grantSet: oPermissionSet,
                        fullTrustAssemblies: Array.Empty<StrongName>()
                    );

            // ロードするまで繰り返す
            foreach (FunctionInfo oInfo in oInfos)
            {

                {
                    Type oType = typeof(MLFunction);
                    // CreateInstanceAndUnwrap builds the MLFunction inside the new domain and
                    // returns a proxy, so Load and Run execute in that domain.
                    MLFunction mlFunction = (MLFunction)m_oAppDomain.CreateInstanceAndUnwrap(Assembly.GetExecutingAssembly().FullName, oType.FullName);
                    // The configured names, not the resolved path, are stored; Run matches on
                    // these values.
                    mlFunction.LibraryName = oInfo.LibraryName;
                    mlFunction.ClassName = oInfo.ClassName;

                    // The directory comes from this assembly's code base converted to a local
                    // path. With C:\App\ and "Ext.dll" this gives C:\App\Ext.dll; an absolute
                    // LibraryName replaces the directory entirely.
                    string sLibrary = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath), oInfo.LibraryName);
                    if (mlFunction.Load(sLibrary, oInfo.ClassName) == false)
                    {
                        // Stops at the first failure. Libraries loaded before it stay in the list,
                        // and later entries are never loaded.
                        return false;
                    }
                    m_oMLFunctions.Add(mlFunction);
                }
            }

            return true;
        }

        /// <summary>
        /// G:ML機能拡張ライブラリを取得し保持
        /// </summary>
        private static List<MLFunction> m_oMLFunctions = new List<MLFunction>();

        /// <summary>
        /// ML機能拡張実行メソッド（外部呼出し用）
        /// </summary>
        /// <param name="sLibraryName">ライブラリ名</param>
        /// <param name="sClassName">クラス名</param> 
        /// <param name="oArguments">引数</param>
        /// <param name="sOutData">実行結果</param> 
        /// <returns>処理結果</returns>
        public static bool Run(string sLibraryName, string sClassName, List<string> oArguments, out string sOutData)
        {
            // Output stays empty when no entry matches.
            sOutData = String.Empty;
            foreach (MLFunction mlFunction in m_oMLFunctions)
            {
                if (mlFunction.LibraryName == sLibraryName &&
                    mlFunction.ClassName == sClassName)
                {
                    // If several entries share both names, only the first one in load order is
                    // run.
                    return mlFunction.Run(oArguments, out sOutData);
                }
            }

            return false;
        }

    }
}
