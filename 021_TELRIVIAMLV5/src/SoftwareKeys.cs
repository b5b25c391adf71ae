/*
 * Works out the operating edition from a software license settings file. Unless bForceAuth is set,
 * Authenticate and AuthenticateEvaluation share an early exit for compact editions and four
 * application types. Otherwise they go through GetHaspEdition or GetEvaluationEdition to
 * GetLicenseAuthResultAndEdition, and the base class's DecideOperateEdition turns that result into
 * an operating edition. GetLicenseAuthResultAndEdition and the IsEvaluationMode getter both reload
 * the settings through LoadLicenseSettings, which replaces m_oLicenseSettings and LastException
 * each time. The LicenseSettings property therefore returns null until one of them has run, and
 * afterwards reflects the latest load.
 */
using System;
using System.Collections.Generic;
using TELRIVIA.MLV5.Authenticate;
using TELRIVIA.MLV5.Common.App;

namespace TELRIVIA.MLV5
{
    /// <summary>ソフトウェアキー認証処理</summary>
    public sealed class SoftwareKeys : AuthenticateBase
    {
        // ライセンス設定
        //****************************************************************************************
        private LicenseSettings m_oLicenseSettings;

        //****************************************************************************************
        public SoftwareKeys(EnumApplicationType eApplicationType, EnumEdition eInstallEdition, EnumOperateEdition eBeforeEdition)
            : base(eApplicationType, eInstallEdition, eBeforeEdition)
        {
        }

        //****************************************************************************************
        public Exception LastException { get; private set; }

        //****************************************************************************************
        /// <summary>ライセンス設定情報</summary>
        public LicenseSettings LicenseSettings
        {
            // Null until an authentication call or a read of IsEvaluationMode has loaded the
            // settings. After that it is never null, because LoadLicenseSettings substitutes a new
            // instance when loading fails.
            get { return m_oLicenseSettings; }
        }

        //****************************************************************************************
        /// <summary>キー認証処理</summary>
        /// <param name="bForceAuth">認証を確認</param>
        /// <param name="eLicenseAuthResult">ライセンスキーの認証結果</param>
        /// <returns>操作版版</returns>
        public override EnumOperateEdition Authenticate(bool bForceAuth, out EnumLicenseAuthResult eLicenseAuthResult)
        {
            eLicenseAuthResult = EnumLicenseAuthResult.OK;
            if (!bForceAuth)
            {
                // コンパクト版の場合
                if (IsCompactEdition(BeforeEdition))
                {
                    // Without bForceAuth, a compact BeforeEdition is returned as it is and
                    // eLicenseAuthResult stays OK, so the license file is not read at all.
                    return BeforeEdition;
                }
                // These four application types skip the license check and take their edition from
                // ParseOperateEdition, again with OK. Any other type falls through to the key
                // check.
                switch (ApplicationType)
                {
                    case EnumApplicationType.MLMaintenance:
                    case EnumApplicationType.SensorSensitivity:
                    case EnumApplicationType.DeviceStatus:
                    case EnumApplicationType.LicenseAuthentication:
                        return ParseOperateEdition();
                }
            }
            // キーから認証結果を取得する。
            var eHaspEdition = GetHaspEdition(out eLicenseAuthResult);
            // The single edition is wrapped in a one-element list, the form DecideOperateEdition
            // accepts.
            return DecideOperateEdition(new List<EnumHaspEdition> { eHaspEdition });
        }

        /// <summary>体験版の認証処理</summary>
        /// <param name="bForceAuth">認証を確認</param>
        /// <param name="eLicenseAuthResult">ライセンスキーの認証結果</param>
        /// <returns>操作版版</returns>
        public EnumOperateEdition AuthenticateEvaluation(bool bForceAuth, out EnumLicenseAuthResult eLicenseAuthResult)
        {
            // Same early exits as Authenticate; only the key check differs, using the evaluation
            // path.
            eLicenseAuthResult = EnumLicenseAuthResult.OK;
            if (!bForceAuth)
            {
                // コンパクト版の場合
                if (IsCompactEdition(BeforeEdition))
                {
                    return BeforeEdition;
                }
                switch (ApplicationType)
                {
                    case EnumApplicationType.MLMaintenance:
                    case EnumApplicationType.SensorSensitivity:
                    case EnumApplicationType.DeviceStatus:
                    case EnumApplicationType.LicenseAuthentication:
                        return ParseOperateEdition();
                }
            }
            // キーから認証結果を取得する。
            var eHaspEdition = GetEvaluationEdition(out eLicenseAuthResult);
            // On success, the evaluation path yields the edition from ParseOperateEdition rather
            // than the edition stored in the license file.
            return DecideOperateEdition(new List<EnumHaspEdition> { eHaspEdition });
        }

        //****************************************************************************************
        /// <summary>ライセンス設定の読込</summary>
        /// <param name="bIsSoftwareLicenseFailed">ライセンス退避結果フラグ</param>
        private void LoadLicenseSettings(out bool bIsSoftwareLicenseFailed)
        {
            // Loads the license settings and always leaves m_oLicenseSettings non-null.
            LicenseSettings licenseSettings = null;

            bIsSoftwareLicenseFailed = false;
            try
            {
                Exception e;
                // Whatever exception Load hands back through its out parameter is stored in
                // LastException, and the failure flag stays false.
                licenseSettings = LicenseSettings.Load(out e);
                LastException = e;
            }
            catch (Exception e)
            {
                LastException = e;
                // Only an exception thrown by Load sets the flag that
                // GetLicenseAuthResultAndEdition later reports as SoftwareKeyNotFailLoadLicense.
                bIsSoftwareLicenseFailed = true;
            }
            finally
            {
                // Runs on both paths. A null result, whether from a throw or returned by Load
                // itself, is replaced by a default instance, so later status checks never meet
                // null.
                if (licenseSettings == null)
                {
                    licenseSettings = new LicenseSettings();
                }
                m_oLicenseSettings = licenseSettings;
            }
        }

        //****************************************************************************************
        /// <summary>ソフトウェアキー認証処理</summary>
        /// <returns>認証結果</returns>
        public EnumHaspEdition GetHaspEdition(out EnumLicenseAuthResult eLicenseAuthResult)
        {
            eLicenseAuthResult = EnumLicenseAuthResult.OK;

            EnumHaspEdition eEdition = EnumHaspEdition.Error;

            // Non-evaluation key check; the Error assigned above is always overwritten by this
            // call.
            eEdition = GetLicenseAuthResultAndEdition(false, out eLicenseAuthResult);

            return eEdition;
        }

        public EnumHaspEdition GetEvaluationEdition(out EnumLicenseAuthResult eLicenseAuthResult)
        {
            eLicenseAuthResult = EnumLicenseAuthResult.OK;

            // Evaluation key check. Any non-Error result is replaced by the edition from
            // ParseOperateEdition, converted to EnumHaspEdition; an Error result is returned as
            // is.
            var eEdition = GetLicenseAuthResultAndEdition(true, out eLicenseAuthResult);
            // 体験版の場合
            if (eEdition != EnumHaspEdition.Error)
            {
                return ConvertOperationToHaspEdition(ParseOperateEdition());
            }

            return eEdition;
        }

        public EnumHaspEdition GetLicenseAuthResultAndEdition(bool bEvaluation, out EnumLicenseAuthResult eLicenseAuthResult)
        {
            // The order of tests matters: ActualStatus first, then file existence, then load
            // failure, then Status. Three paths can return a real edition: ActualStatus
            // Deactivated, Status Initialized in evaluation mode, and evaluation mode with Status
            // Publish. Both evaluation paths also require an evaluation history that exists and
            // has not expired, and a file that is not falsified. Every other path returns Error
            // with a reason in eLicenseAuthResult.
            eLicenseAuthResult = EnumLicenseAuthResult.OK;
            bool bIsSoftwareLicenseFailed;
            // ライセンス設定の読込
            LoadLicenseSettings(out bIsSoftwareLicenseFailed);
            var eEdition = EnumHaspEdition.Error;
            // ステータスが解除済みならば（、ライセンスが再認証に成功すれば、ステータスを”publish”に上書きする。）解除済み版とする。
            if ((m_oLicenseSettings.ActualStatus) == Status.Deactivated)
            {
                // A deactivated license still yields the edition stored in the file. If that
                // edition is none of the four known ones, the result is SoftwareKeyAuthFailed.
                eEdition = GetLicenseSettingEdition();
                if (eEdition == EnumHaspEdition.Error)
                {
                    eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyAuthFailed;
                }
                return eEdition;
            }
            else if ((m_oLicenseSettings.ActualStatus) == Status.Updated)
            {
                // An Updated actual status is reported as SoftwareKeyDeactivated, with no edition.
                eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyDeactivated;
                return EnumHaspEdition.Error;
            }
            // ステータスがpublishならば発行済み版とする。
            else if ((m_oLicenseSettings.ActualStatus) == Status.Publish)
            {
                // When the actual status is Publish, no edition is returned. In evaluation mode
                // the reason is SoftwareKeyExpired if an evaluation history exists and has
                // expired, and SoftwareKeyPublished otherwise.
                if (bEvaluation)
                {
                    // 体験版の日付が期限切れならば期限切れ、それ以外は発行済みとする。
                    if (m_oLicenseSettings.EvaluationHistory != null && m_oLicenseSettings.EvaluationHistory.IsExpired)
                    {
                        eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyExpired;
                    }
                    else
                    {
                        eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyPublished;
                    }
                    return EnumHaspEdition.Error;
                }
                else if (m_oLicenseSettings.Status == Status.Publish)
                {
                    // Outside evaluation mode the stored Status decides: Publish gives
                    // SoftwareKeyPublished, and any other value gives SoftwareKeyExpired.
                    eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyPublished;
                }
                else
                {
                    eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyExpired;
                }
                return EnumHaspEdition.Error;
            }
            // ファイルが存在しなければ存在しない版とする。
            else if (!LicenseSettings.Exists())
            {
                // Reached only when the actual status was none of the three above; a missing file
                // is reported before a load failure.
                eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyNotExistsFile;
                return EnumHaspEdition.Error;
            }
            // ライセンスが読み込めなければ不成功版とする。
            else if (bIsSoftwareLicenseFailed)
            {
                // The settings file exists, but Load threw.
                eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyNotFailLoadLicense;
                return EnumHaspEdition.Error;
            }
            // ステータスがinitializedならば初期化済み版、公開日が設定されていなければ初回版とする。
            else if (m_oLicenseSettings.Status == Status.Initialized)
            {
                // In evaluation mode an edition is returned only when an evaluation history
                // exists, the file is not falsified and the history has not expired. A missing
                // history gives SoftwareKeyInitialized.
                if (bEvaluation)
                {
                    eEdition = EnumHaspEdition.Error;
                    if (m_oLicenseSettings.EvaluationHistory != null)
                    {
                        if (m_oLicenseSettings.IsFalsificated)
                        {
                            eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyInvalidSignature;
                        }
                        else if (!m_oLicenseSettings.EvaluationHistory.IsExpired)
                        {
                            eEdition = GetLicenseSettingEdition();
                            if (eEdition == EnumHaspEdition.Error)
                            {
                                eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyAuthFailed;
                            }
                        }
                        else
                        {
                            eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyExpired;
                        }
                    }
                    else
                    {
                        eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyInitialized;
                    }
                    return eEdition;
                }
                else
                {
                    // Outside evaluation mode, Initialized never yields an edition. The reason is,
                    // in this order: an invalid signature, a recorded deactivation date (any value
                    // other than DateTime.MinValue), or plain SoftwareKeyInitialized.
                    if (m_oLicenseSettings.IsFalsificated)
                    {
                        eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyInvalidSignature;
                    }
                    else if (m_oLicenseSettings.DeactivationDate != DateTime.MinValue)
                    {
                        eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyDeactivated;
                    }
                    else
                    {
                        eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyInitialized;
                    }
                }
                return EnumHaspEdition.Error;
            }
            else if (bEvaluation && m_oLicenseSettings.Status == Status.Publish)
            {
                // With a null evaluation history this branch does nothing, and control falls
                // through to the signature-key check below.
                if (m_oLicenseSettings.EvaluationHistory != null)
                {
                    eEdition = EnumHaspEdition.Error;
                    if (m_oLicenseSettings.IsFalsificated)
                    {
                        eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyInvalidSignature;
                    }
                    else if (!m_oLicenseSettings.EvaluationHistory.IsExpired)
                    {
                        eEdition = GetLicenseSettingEdition();
                        if (eEdition == EnumHaspEdition.Error)
                        {
                            eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyAuthFailed;
                        }
                    }
                    else
                    {
                        eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyExpired;
                    }
                    return eEdition;
                }
            }
            try
            {
                // Only whether this call throws matters here; any return value is not used.
                LicenseSettings.ExistsSignatureKey();
            }
            catch 
            {
                eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyNotExistsKey;
                return EnumHaspEdition.Error;
            }
            // 認証用の設定ファイルに対して、署名が不正ならば不成功版とする。
            eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyInvalidSignature;
            // Reached when the signature-key check did not throw and no earlier branch matched.
            return EnumHaspEdition.Error;
        }

        public EnumHaspEdition GetLicenseSettingEdition()
        {
            // Maps the four known editions stored in the file; a null settings object or any other
            // edition value gives Error.
            if (m_oLicenseSettings == null)
            {
                return EnumHaspEdition.Error;
            }
            switch (m_oLicenseSettings.Edition)
            {
                case Edition.Enterprise:
                    return EnumHaspEdition.Enterprise;
                case Edition.Plus:
                    return EnumHaspEdition.Plus;
                case Edition.Standard:
                    return EnumHaspEdition.Standard;
                case Edition.Lite:
                    return EnumHaspEdition.Lite;
                default:
                    break;
            }
            return EnumHaspEdition.Error;
        }

        public bool IsEvaluationMode
        {
            get
            {
                // Reading this property reloads the settings file, replacing m_oLicenseSettings
                // and LastException as a side effect. It is true only when the file version is 2
                // or more, an evaluation history exists, the actual status is not Deactivated and
                // the history has not expired. A load failure just leaves a default instance,
                // which is tested the same way.
                bool bEvaluation = false;
                bool bIsSoftwareLicenseFailed;
                // ライセンス設定の読込
                LoadLicenseSettings(out bIsSoftwareLicenseFailed);
                // ライセンス設定がnullでない
                // ファイルのバージョンが体験版の仕様対応バージョンかつ体験版情報は存在
                // ステータスが解除済みでない
                if (m_oLicenseSettings != null
                    && m_oLicenseSettings.FileVersion >= 2
                    && m_oLicenseSettings.EvaluationHistory != null
                    && m_oLicenseSettings.ActualStatus != Status.Deactivated)
                {
                    // 体験版の日付と現在日付と比較して評価版の場合、trueを返す。
                    bEvaluation = !m_oLicenseSettings.EvaluationHistory.IsExpired;
                }
                return bEvaluation;
            }
        }
    }
}
