/*
 * Decides which edition the application may run as from an online license check, and records the
 * outcome. The detailed Authenticate overload can skip the check for a compact earlier edition or
 * for certain application types. Otherwise it calls GetHaspEdition, which loads two settings
 * files, asks SasTransfer or SasClpManager to authenticate and maps the numeric edition. Outside
 * background mode it also builds error text for dialogs. A named global mutex, created once per
 * process with an explicit access list, guards saving the license settings. After a failed check,
 * the last successful authentication time decides whether the result becomes an expired license
 * (72 hours here, 48 hours in the local printer check).
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Security.AccessControl;
using System.Security.Principal;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Transfer;
using TELRIVIA.MLV5.Common.Transfer.Sas;
using TELRIVIA.MLV5.Common.CloudPrinter;
using TELRIVIA.MLV5.Common.Transfer.Data;
using TELRIVIA.MLV5.Common.Transfer.Error;
using System.Net;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// 認証動作クラス：オンラインライセンス
    /// </summary>
    public sealed class OnlineSAS : AuthenticateBase
    {
        /// <summary>
        /// 最終処理中の例外格納用
        /// </summary>
        public System.Exception LastException { get; private set; }

        /// <summary>
        /// ライセンス認証設定
        /// </summary>        
        private TELRIVIA.MLV5.Common.App.Data.LicenseAuthenticationSettings m_oLicenseAuthenticationSettings = null;

        /// <summary>
        /// OnlineAuthentication関係
        /// </summary>
        private TELRIVIA.MLV5.Common.App.Data.ServerConnectionSettings m_oServerConnectionSettings = null;

        /// <summary>
        /// 設定保存用Mutex
        /// </summary>
        private static Mutex m_oMutexObject;

	    #region
        /// <summary>
        /// ライセンス認証設定
        /// </summary>
	    public TELRIVIA.MLV5.Common.App.Data.LicenseAuthenticationSettings LicenseAuthenticationSettings
	    {
		    // Null until GetHaspEdition loads the settings; IsLicenseExpired() dereferences it, so
		    // it needs a load first.
		    get { return m_oLicenseAuthenticationSettings; }
	    }

	    /// <summary>
        /// OnlineAuthentication関係
	    /// </summary>
        public TELRIVIA.MLV5.Common.App.Data.ServerConnectionSettings ServerConnectionSettings
	    {
		    // Also null until loaded; GetConvertAuthenticationErrorData loads it on demand.
		    get { return m_oServerConnectionSettings; }
	    }

	    #endregion
	
        #region 構築
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public OnlineSAS
            (
                TELRIVIA.MLV5.Common.App.EnumApplicationType eApplicationType
                , EnumEdition eInstallEdition
                , EnumOperateEdition eBeforeEdition
            )
            : base(eApplicationType, eInstallEdition, eBeforeEdition)
        {
        }

        #endregion

        #region パブリック メンバ

        /// <summary>
        /// 動作エディション値を講習認証を用いて取得します
        /// </summary>
        /// <param name="bForceAuth">コンパクト直接含む各アプリを認証用アプリに変更して講習を再度行い取得</param>
        /// <param name="eLicenseAuthResult">ライセンス認証の結果</param>
        /// <returns>認証取得できた動作エディション</returns>
        public override EnumOperateEdition Authenticate(bool bForceAuth, out EnumLicenseAuthResult eLicenseAuthResult)
        {
            eLicenseAuthResult = EnumLicenseAuthResult.OK;
            // This overload contacts nothing: it always reports OK and returns NotAllow.
            return EnumOperateEdition.NotAllow;
        }

        /// <summary>
        /// ビューワー、メンテナンスから呼ばれる動作エディション値を講習認証を用いて取得よう処理
        /// </summary>
        /// <param name="bForceAuth">コンパクト直接含む各アプリを認証用アプリに変更して講習を再度行い取得</param>
        /// <param name="eLicenseAuthResult">ライセンス認証の結果</param>
        /// <param name="oAuthenticateResponse">認証時の詳細情報</param>
        /// <param name="oAuthenticationErrorData">エラー情報</param>
        /// <returns>認証取得できた動作エディション</returns>
        public EnumOperateEdition Authenticate(SasTransfer oSasTransfer, SasClpManager oSasClpManager,bool bForceAuth, string sThreadId, out EnumLicenseAuthResult eLicenseAuthResult, out AuthenticateResponse oAuthenticateResponse, out AuthenticationErrorData oAuthenticationErrorData)
        {
            // Defaults for the early returns below, which skip the online call.
            eLicenseAuthResult = EnumLicenseAuthResult.OK;
            oAuthenticateResponse = null;
            oAuthenticationErrorData = null;

            //ライセンスファイルをローカルかサーバーに認証してもらう
 
            if(!bForceAuth)
            {
                //強制的に講習認証を行わせるスイッチが入ってなかったら
                if (IsCompactEdition(BeforeEdition))
                {
                    //旧エディションがコンパクト エディションだったら、オンラインでの更新も避ける。
                    return BeforeEdition;
                }

                // 特定のアプリケーションではオンライン認証を行わない
                if (this.ApplicationType == EnumApplicationType.MLMaintenance
                    || this.ApplicationType == EnumApplicationType.MLPrinterService
                    || this.ApplicationType == EnumApplicationType.MLFileManagerService
                    || this.ApplicationType == EnumApplicationType.LicenseAuthentication
                    )
                {
                    // Without bForceAuth these application types take the edition from
                    // ParseOperateEdition and never contact the server.
                    return ParseOperateEdition();
                }
            }
            
            //オンライン認証を行い取得
            EnumHaspEdition eHaspEdition = GetHaspEdition(oSasTransfer, oSasClpManager, sThreadId, out eLicenseAuthResult, out oAuthenticateResponse, out oAuthenticationErrorData);

            // With bForceAuth the online edition is not returned, but the call above has still
            // filled the out parameters and may have saved settings.
            if (bForceAuth)
            {
                //オンライン講習認証を強制認証発動させた場合は、講習認証そのまま継続する
                return ParseOperateEdition();
            }

            List<EnumHaspEdition> oHaspEditionList = new List<EnumHaspEdition>();
            // DecideOperateEdition takes a list; here it holds exactly the one online result,
            // which may be Error.
            oHaspEditionList.Add(eHaspEdition);

            //HASPの結果と比較検討して動作エディションを決める

            return DecideOperateEdition(oHaspEditionList);
        }
            
        /// <summary>
        /// SASよりHASPライセンスの値をEnumHaspEditionへ変換する
        /// </summary>
        /// <param name="edition">SASの認証結果より取得されるエディション</param>
        /// <returns>変換したエディションの値</returns>
        public static EnumHaspEdition GetEdition(int edition)
        {
            if (edition < 0 && edition > 5) throw new ArgumentOutOfRangeException("edition");

            EnumHaspEdition result = EnumHaspEdition.Error;

            // 1 maps to Lite, 2 to Standard, 3 to Plus and 4 to Enterprise; every other value,
            // including 0 and 5, stays Error.
            switch (edition)
            {
                case 1:
                    result = EnumHaspEdition.Lite;
                    break;
                case 2:
                    result = EnumHaspEdition.Standard;
                    break;
                case 3:
                    result = EnumHaspEdition.Plus;
                    break;
                case 4:
                    result = EnumHaspEdition.Enterprise;
                    break;
                default:
                    break;
            }
            return result;
        }


        /// <summary>
        /// 有効期限切れか調べる
        /// </summary>
        /// <returns>有効期限切れならtrue</returns>
        public bool IsLicenseExpired()
        {
            // Needs loaded settings with LastAuthenticationTime set, since .Value is read
            // directly; uses the 72-hour limit.
            return IsLicenseExpired(m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo.LastAuthenticationTime.Value);
        }

        /// <summary>
        /// OnlinePrinter用 有効期限切れか調べる
        /// </summary>
        /// <param name="dLastAuthenticationTime">最終通信に成功した日時</param>
        /// <returns>有効期限切れならtrue</returns>
        public static bool IsLicenseExpiredLocalPrinter(DateTime dLastAuthenticationTime)
        {
            //初刷、48時間猶予を設けるという話になったので追加

            //有効期限切れ
            bool bIsLicenseExpired = false;

            //現在のシステム時間がいつならオンラインで認証に成功したか
            DateTime dLastAuthentication = dLastAuthenticationTime;

            //システム時間が昔の時間なっていればdifference < 0になるのでチェック
            if (DateTime.Now > dLastAuthentication)
            {
                //差分取得
                TimeSpan difference = DateTime.Now - dLastAuthentication;

                //認証が48時間以上されてなかったら
                if (difference.TotalHours > 48)
                {
                    // Only a last-success time in the past can expire, so a clock set back before
                    // it never does. Example: 48 hours and one minute later is 48.02 hours and
                    // expires; exactly 48 hours does not.
                    bIsLicenseExpired = true;
                }
            }

            // Static and not tied to any loaded settings; the caller supplies the time.
            return bIsLicenseExpired;
        }

        #endregion

        #region プライベート メンバ
        /// <summary>
        /// ライセンス認証の設定値を取得
        /// </summary>
        private void LoadLicenseAuthenticationSettings()
        {
            // Replaces any earlier instance, so values changed in memory but not saved are
            // dropped.
            m_oLicenseAuthenticationSettings = TELRIVIA.MLV5.Common.App.Data.LicenseAuthenticationSettings.Load();
        }
        
        /// <summary>
        /// 認証設定
        /// </summary>
        private void LoadServerConnectionSettings()
        {
            // Same replacement rule for the connection settings.
            m_oServerConnectionSettings = TELRIVIA.MLV5.Common.App.Data.ServerConnectionSettings.Load();
        }

        /// <summary>
        /// オンラインから認証を行いHaspEditionを返す処理
        /// </summary>
        /// <param name="oSasTransfer">SASからデータを取得する通信のモジュール</param>
        /// <param name="oSasClpManager">SASとクラウドプリンターから　データを取得する通信のモジュール</param>
        /// <param name="sThreadID">スレッドのID</param>
        /// <param name="eLicenseAuthResult">ライセンス認証の結果</param>
        /// <returns>オンラインで認証したエディション</returns>
        private EnumHaspEdition GetHaspEdition(
            SasTransfer oSasTransfer,
            SasClpManager oSasClpManager,
            string sThreadID,
            out EnumLicenseAuthResult eLicenseAuthResult,
            out AuthenticateResponse oAuthenticateResponse,
            out AuthenticationErrorData oAuthenticationErrorData)
        {

            //初期値
            eLicenseAuthResult = EnumLicenseAuthResult.OnlineAuthFailed;

            // Both stay null on the early returns; exception paths fill the error data only
            // outside background mode.
            oAuthenticateResponse = null;
            oAuthenticationErrorData = null;

            //バックグラウンド起動中か
            bool bBackGroundMode = false;

            try
            {
                // GetEntryAssembly can return null, for example when called from unmanaged code;
                // the empty catch then leaves bBackGroundMode false.
                string sEntryAssemblyName = Assembly.GetEntryAssembly().GetName().Name;
                //起動アプリケーションがMLFileManagerService
                if (sEntryAssemblyName == "MLFileManagerService")
                {
                    // In background mode no messages are built on exception paths, so
                    // oAuthenticationErrorData stays null there.
                    bBackGroundMode = true;
                }
            }
            catch (Exception oException)
            {
                //失敗しても何もしない。
            }

            //HASPとSASのどちらのライセンスファイルが必要か
            //ライセンスファイル取得状況
            
            if (!ServerConnectionSettings.IsFileExists())
            {
                //サーバー情報が未作成の場合は、エラー
                return EnumHaspEdition.Error;
            }

            // A missing settings file returns Error with the OnlineAuthFailed default. This
            // happens before the try below, so no save or expiry check runs.
            if (!LicenseAuthenticationSettings.IsFileExists())
            {
                //ライセンス認証設定が未作成の場合は、エラー
                return EnumHaspEdition.Error;
            }

            //ServerConnectionSettingsインスタンス化
            this.LoadServerConnectionSettings();

            //LicenseAuthenticationSettingsインスタンス化
            this.LoadLicenseAuthenticationSettings();

            AuthenticateResponse oAuthenticateResponseLocal = null;

            // The finally below runs on every exit from this try, including the returns. It may
            // save settings and may change eLicenseAuthResult.
            try
            {
                //オンラインライセンス認証
                if (oSasTransfer != null)
                {
                    // SasTransfer is used when both transfer objects are given.
                    oAuthenticateResponseLocal = oSasTransfer.Authenticate(sThreadID);
                }
                else if (oSasClpManager != null)
                {
                    // SasClpManager also reports failure through GetSasAccessException, which is
                    // checked right after the call.
                    oAuthenticateResponseLocal = oSasClpManager.Autenticate(sThreadID, true);
                    //エラー取得
                    if (oSasClpManager.GetSasAccessException != null)
                    {
                        if (oSasClpManager.GetSasAccessException is SasException)
                        {
                            SasException oSasException = (oSasClpManager.GetSasAccessException as SasException);

                            //バックグラウンドじゃなかったら
                            if(bBackGroundMode == false)
                            { 
                                //メッセージ作成
                                string sMessage = string.Empty;
                                // Combines the exception with connection and device details from
                                // GetConvertAuthenticationErrorData into the main message.
                                ConvertAuthenticationErrorData oConvertAuthenticationErrorData = this.GetConvertAuthenticationErrorData(oSasException);
                                sMessage = ConvertAuthenticationError.ConvertSASExceptionToErrorMessage(oSasException ,oConvertAuthenticationErrorData , false);

                                //ダイアログで使用する文言の作成
                                string sErrorMessage;
                                string sActionMethod;
                                // Supplies the separate error and action strings used in the
                                // dialog.
                                AuthenticationErrorData.GetDetailDialogMessage(oSasException, out sErrorMessage, out sActionMethod);
                                oAuthenticationErrorData = new AuthenticationErrorData(sMessage, sErrorMessage, sActionMethod);
                           
                            }
                        }
                        else if (oSasClpManager.GetSasAccessException is Exception)
                        {
                            Exception oException = oSasClpManager.GetSasAccessException;
                        
                            //バックグランドじゃなかったら
                            if(bBackGroundMode == false)
                            { 
                                //メッセージ作成
                                string sMessage = string.Empty;
                                ConvertAuthenticationErrorData oConvertAuthenticationErrorData = this.GetConvertAuthenticationErrorData(oException);
                                sMessage = ConvertAuthenticationError.ConvertExceptionToErrorMessage(oException, oConvertAuthenticationErrorData, false);

                                //ダイアログで使用する文言の作成
                                string sErrorMessage;
                                string sActionMethod;
                                AuthenticationErrorData.GetDetailDialogMessage(oException, out sErrorMessage, out sActionMethod);
                                oAuthenticationErrorData = new AuthenticationErrorData(sMessage, sErrorMessage, sActionMethod);
                            }
                        }
                        // Any stored exception ends the check as Error with the OnlineAuthFailed
                        // result.
                        return EnumHaspEdition.Error;
                    }
                }
                else
                {
                    // With neither transfer object nothing is contacted and the result stays
                    // OnlineAuthFailed.
                    return EnumHaspEdition.Error;
                }

                // The response is passed out even when its edition is rejected below.
                oAuthenticateResponse = oAuthenticateResponseLocal;

                //認証に失敗した場合、エラーを返却
                if (oAuthenticateResponseLocal == null)
                {
                    // 続行（ライセンス切れ判定）
                    eLicenseAuthResult = EnumLicenseAuthResult.OnlineAuthFailed;
                    // A null response leaves the result failed, so the finally block may still
                    // turn it into OnlineLicenseExpired.
                    return EnumHaspEdition.Error;
                }
  
                //認証に成功した場合は、エディション判定
                if (oAuthenticateResponseLocal.edition > 0 && oAuthenticateResponseLocal.edition < 5)
                {
                    //認証成功時
                    EnumHaspEdition enumHaspEdition = GetEdition(oAuthenticateResponseLocal.edition);

                    // Only the in-memory settings change here; they reach disk only through the
                    // save in the finally block.
                    m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo.SASEditionType = TELRIVIA.MLV5.Common.App.Data.OnlineAuthenticationInfo.convertEdition(oAuthenticateResponseLocal.edition);

                    //ローカルプリンター用時間厳守
                    m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo.LastAuthenticationTime = DateTime.Now;

                    // OK is set only on this path, and it is the only outcome that lets the
                    // finally block save.
                    eLicenseAuthResult = EnumLicenseAuthResult.OK;
                    return enumHaspEdition;
                }
                else
                {
                    //認証失敗時
                    EnumSASEditionType enmSasEditionType = TELRIVIA.MLV5.Common.App.Data.OnlineAuthenticationInfo.convertEdition(oAuthenticateResponseLocal.edition);
                    // An edition outside 1 to 4 is reported as OnlineEditionFailed, carrying the
                    // converted edition's name, whether or not in background mode.
                    oAuthenticationErrorData = new AuthenticationErrorData(string.Empty, string.Empty, string.Empty, enmSasEditionType.ToString());
                    eLicenseAuthResult = EnumLicenseAuthResult.OnlineEditionFailed;
                    return EnumHaspEdition.Error;
                }

            }
            catch (SasException oSasException)
            {
                //バックグランドじゃなかったら
                if (bBackGroundMode == false)
                {
                    //メッセージ作成
                    string sMessage = string.Empty;
                    // SasException and WebException get the same three-part message; any other
                    // exception is swallowed by the bare catch, leaving no error data.
                    ConvertAuthenticationErrorData oConvertAuthenticationErrorData = this.GetConvertAuthenticationErrorData(oSasException);
                    sMessage = ConvertAuthenticationError.ConvertSASExceptionToErrorMessage(oSasException, oConvertAuthenticationErrorData , false);

                    //ダイアログで使用する文言の作成
                    string sErrorMessage;
                    string sActionMethod;
                    AuthenticationErrorData.GetDetailDialogMessage(oSasException, out sErrorMessage, out sActionMethod);
                    oAuthenticationErrorData = new AuthenticationErrorData(sMessage, sErrorMessage, sActionMethod);
                }                    
            }
            catch (WebException oWebException)
            {
                //バックグラウンドじゃなかったら
                if(bBackGroundMode == false)
                { 
                    //メッセージ作成
                    string sMessage = string.Empty;
                    ConvertAuthenticationErrorData oConvertAuthenticationErrorData = this.GetConvertAuthenticationErrorData(oWebException);
                    sMessage = ConvertAuthenticationError.ConvertExceptionToErrorMessage(oWebException, oConvertAuthenticationErrorData, false);

                    //ダイアログで使用する文言の作成
                    string sErrorMessage;
                    string sActionMethod;
                    AuthenticationErrorData.GetDetailDialogMessage(oWebException, out sErrorMessage, out sActionMethod);
                    oAuthenticationErrorData = new AuthenticationErrorData(sMessage, sErrorMessage, sActionMethod);
                }
            }
            catch
            {
            }
            finally
            {
                // Saving requires a successful check and a saved LastAuthenticationTime more than
                // a minute old, so frequent checks do not rewrite the file each time.
                try
                {
                    //ライセンス認証設定をセーブ
                    //システム時刻を過去に戻さずに、スリープを実行されていると、
                    //LastAuthenticationTimeがシステム時刻を過去に戻した時間で保存されているため
                    //そのときのLastAuthenticationTime以降のシステム時刻でシステムを使用すると
                    //『営業時間外です。』が発生しシステムの使用不可となるのを防ぐ
                    bool bSaveExecutionPossible = false;
                    //Mutexの初期化
                    if(InitMutex())
                    {  
                        // Because the name is in the Global namespace, this serializes the load,
                        // compare and save across processes and sessions.
                        m_oMutexObject.WaitOne();

                        //認証成功チェック
                        if(eLicenseAuthResult == EnumLicenseAuthResult.OK)
                        {
                            //保存されているライセンス認証確認
                            LicenseAuthenticationSettings oLicenseAuthenticationSettings = LicenseAuthenticationSettings.Load();

                            //ライセンス認証ファイルが取得出来て
                            if(oLicenseAuthenticationSettings != null && oLicenseAuthenticationSettings.OnlineAuthenticationInfo != null)
                            {
                                //保存されている値が取得出来たら
	                            if(oLicenseAuthenticationSettings.OnlineAuthenticationInfo.LastAuthenticationTime != null)
	                            {
                                    //読込システム保存時間から1分以上の差分がついたら
                                    if((DateTime.Now - oLicenseAuthenticationSettings.OnlineAuthenticationInfo.LastAuthenticationTime.Value).TotalMinutes > 1)
                                    {
                                        // Example: saved 09:00, now 09:00:30 is 0.5 minutes, so no
                                        // save; at 09:01:30 it is 1.5 and the save runs. A saved
                                        // time later than now gives a negative difference and no
                                        // save.
                                        bSaveExecutionPossible = true;
                                    }
	                            }
                            }
                        }

                        // If InitMutex returned false this flag stays false, so nothing is saved.
                        if(bSaveExecutionPossible == true)
                        {
                            //ライセンス認証設定ファイルの保存
                            m_oLicenseAuthenticationSettings.Save();
                        }
                    }
                }
                finally
                {
                    //Mutexが解放えきないかもしれないので、ハンドリング
                    if (m_oMutexObject != null)
                    {
                        m_oMutexObject.ReleaseMutex();
                    }
                }

                //認証が成功しなかったら
                if(eLicenseAuthResult != EnumLicenseAuthResult.OK)
                {
                    //ライセンス認証設定値が取得出来ていたら、使用期限が切れているかチェック
                    if (m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo != null)
                    {
                        // After any failed check, a last success more than 72 hours ago turns the
                        // result into OnlineLicenseExpired, overwriting OnlineEditionFailed as
                        // well.
                        if (m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo.LastAuthenticationTime != null)
                        {
                            //有効期限切れなら
                            if (IsLicenseExpired(m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo.LastAuthenticationTime.Value) == true)
                            {
                                //有効期限切れ動作行う
                                eLicenseAuthResult = EnumLicenseAuthResult.OnlineLicenseExpired;
                            }
                        }
                    }
                }
        }

            // Reached only through the catch blocks; success and rejected editions return earlier
            // inside the try.
            return EnumHaspEdition.Error;
        }

        /// <summary>
        /// 例外をオンライン認証の詳細情報を格納したクラスに変換する
        /// </summary>
        /// <param name="oException">オンライン認証の詳細情報取得元の例外クラス</param>
        /// <returns>オンライン認証の詳細情報</returns>
        private ConvertAuthenticationErrorData GetConvertAuthenticationErrorData(Exception oException)
        {
            //SAS認証の場合に認証失敗したデバイス名、デバイスIDをセット
            string sDeviceName = string.Empty;
            string sDeviceId = string.Empty;

            DeviceInfo oDeviceInfo = null;

            // Fields keep their defaults unless the connection settings are SAS ones.
            ConvertAuthenticationErrorData oConvertAuthenticationErrorData = new ConvertAuthenticationErrorData();

            //エラー情報の詳細データがなかったら、ServerConnectionSettingsから取得する
            if (m_oServerConnectionSettings == null)
            {
                // Loading here lets the method work even before GetHaspEdition has loaded the
                // settings.
                this.LoadServerConnectionSettings();
            }

            //デバイス情報ファイルがあれば取得
            if (DeviceInfo.Exists())
            {
                oDeviceInfo = DeviceInfo.Load();
            }

            //サーバー設定の取得
            if (oException is SasException)
            {
                // A device name or id carried by the SasException takes priority over the local
                // values below.
                ConvertAuthenticationError.GetDeviceNameAndDeviceId((oException as SasException),  out sDeviceName, out sDeviceId);
            }

            //SASの場合のみ
            if (m_oServerConnectionSettings.ConnectionSettings is SASConnectionSettings)
            {
                //SAS用の設定値取得
                SASConnectionSettings sASConnectionSettings = m_oServerConnectionSettings.ConnectionSettings as SASConnectionSettings;
                oConvertAuthenticationErrorData.Address = sASConnectionSettings.Address;
                oConvertAuthenticationErrorData.LoginId = sASConnectionSettings.LoginId;
                oConvertAuthenticationErrorData.DeviceName = !string.IsNullOrEmpty(sDeviceName) ? sDeviceName : sASConnectionSettings.DeviceName;
                // The id falls back to the device info file's serial number, then to an empty
                // string.
                oConvertAuthenticationErrorData.DeviceId = !string.IsNullOrEmpty(sDeviceId) ? sDeviceId : (oDeviceInfo != null) ? oDeviceInfo.DeviceSerialNo : string.Empty;
                oConvertAuthenticationErrorData.ProxyAddress = m_oServerConnectionSettings.ProxyInfoSettings.ProxyAddress;
                // The proxy port is stored as text.
                oConvertAuthenticationErrorData.ProxyPort = m_oServerConnectionSettings.ProxyInfoSettings.ProxyPortNumber.ToString();
            }

            return oConvertAuthenticationErrorData;
        }

        /// <summary>
        /// 有効期限切れか調べる
        /// </summary>
        /// <param name="dLastAuthenticationTime">最終通信に成功した日時</param>
        /// <returns>有効期限切れならtrue</returns>
        private bool IsLicenseExpired(DateTime dLastAuthenticationTime)
        {
            //有効期限切れ
            bool bIsLicenseExpired = false;
            
            //現在のシステム時間がいつならオンラインで認証に成功したか
            DateTime dLastAuthentication = dLastAuthenticationTime;

            //システム時間が昔の時間なっていればdifference < 0になるのでチェック
            if (DateTime.Now > dLastAuthentication)
            {
                //差分取得
                TimeSpan difference = DateTime.Now - dLastAuthentication;

                //認証が72時間以上されてなかったら
                if (difference.TotalHours > 72)
                {
                    //認証猶予期限切れ
                    bIsLicenseExpired = true;
                }
            }

            // Same rule as the local printer check but with 72 hours: 73 hours since the last
            // success expires, and a last success in the future never does.
            return bIsLicenseExpired;
        }


        /// <summary>
        /// MutexNameグローバル
        /// </summary>
        static string m_sMutexName = @"Global\SaveLicenseAuthenticationSettings";

        /// <summary>
        /// ロック用
        /// </summary>
        static readonly object m_oMutexGate = new object();

        /// <summary>
        /// 初期化
        /// </summary>
        public static bool InitMutex()
        {
            // Fast path without the lock once the process holds a mutex object; the field is
            // static, so every instance shares it.
            if (m_oMutexObject != null)
                return true;

            lock (m_oMutexGate)
            {
                // ダブルチェック
                if (m_oMutexObject != null)
                    return true;

                // 1) すでに存在するなら開く
                try
                {
                    // Opening asks only for Synchronize and Modify, the rights needed to wait on
                    // and release the mutex.
                    m_oMutexObject = Mutex.OpenExisting(m_sMutexName,
                        MutexRights.Synchronize | MutexRights.Modify);
                    return true;
                }
                catch (WaitHandleCannotBeOpenedException)
                {
                    // まだ存在しない：作成へ
                }
                catch (UnauthorizedAccessException)
                {
                    // OpenExisting自体が拒否されたケースは Create でも拒否られるので詰む
                    return false;
                }
                catch
                {
                    // その他は失敗
                    return false;
                }

                // 2) MutexSecurity を作る（OpenExistingできない場合は既存に触らず新規作成のみ）
                MutexSecurity sec = BuildMutexSecurityForServiceAndClients();

                // 3) 作成をリトライ（ERROR_ACCESS_DENIED 対策）
                for (int i = 1; i <= 3; i++)
                {
                    // Up to three attempts. After access denied the waits are 200, 400 and 600 ms,
                    // each followed by another open attempt; other errors wait 150 ms.
                    try
                    {
                        // CreateMutex で MutexSecurity を渡す
                        m_oMutexObject = new Mutex(false, m_sMutexName, out bool createdNew, sec);
                        // initiallyOwned is false, so callers must still WaitOne before touching
                        // the settings; createdNew is not used.
                        return true;
                    }
                    catch (UnauthorizedAccessException)
                    {
                        // 先に誰か（別ユーザー or 別プロセス）が作った直後の競合や
                        // 既存が SYSTEM セッションにだけ置かれているなどで蹴られることがあるので短い待ち→再試行
                        Thread.Sleep(200 * i);

                        // 最後のOpenExistingを試す（権限があれば取得できる）
                        try
                        {
                            m_oMutexObject = Mutex.OpenExisting(m_sMutexName,
                                MutexRights.Synchronize | MutexRights.Modify);
                            return true;
                        }
                        catch { /* 次の試行へ */ }
                    }
                    catch
                    {
                        // 一時的な競合など→少し待って再試行
                        Thread.Sleep(150);
                    }
                }

                // 4) どうしても取得できなければ失敗を返す
                return false;
            }
        }
        
        // 作成時に使う SDDL（サービスに FullControl、作成者や管理者にも最低限アクセス）
        private static MutexSecurity BuildMutexSecurityForServiceAndClients()
        {
            // Gives LocalSystem and Administrators full control and authenticated users wait and
            // release rights, so processes under different accounts on the machine can share the
            // mutex.
            var sec = new MutexSecurity();

            var sidSystem = new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null);
            var sidAdmins = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
            // AuthenticatedUserSid covers any signed-in account, whether it runs the service or a
            // desktop client.
            var sidUsers = new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null);

            // フル：SYSTEM（サービス）
            sec.AddAccessRule(new MutexAccessRule(sidSystem, MutexRights.FullControl, AccessControlType.Allow));
            // 任意：管理者にもフル（なくてもOK）
            sec.AddAccessRule(new MutexAccessRule(sidAdmins, MutexRights.FullControl, AccessControlType.Allow));
            // 各 Authenticated Users：同期＋取得でOK
            sec.AddAccessRule(new MutexAccessRule(sidUsers, MutexRights.Modify | MutexRights.Synchronize, AccessControlType.Allow));

            return sec;
        }
        
        #endregion
    }
}
