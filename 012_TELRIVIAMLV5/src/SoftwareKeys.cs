/*
 * Decides which product edition may run by reading a stored software license and turning its
 * status, signature check and evaluation history into an edition and an authentication result
 * code. Authenticate and AuthenticateEvaluation are the entry points: unless forced, they may
 * return an edition without touching the license, and otherwise they call GetHaspEdition or
 * GetEvaluationEdition. Both of those go through GetLicenseAuthResultAndEdition, which reloads the
 * license into the shared m_oLicenseSettings field before each decision. The resulting single
 * edition is then passed to the base class's DecideOperateEdition. IsEvaluationMode also reloads
 * the license each time it is read.
 */
using System;
using System.Collections.Generic;
using TELRIVIA.MLV5.Authenticate;

namespace TELRIVIA.MLV5
{
    public sealed class SoftwareKeys : AuthenticateBase
    {
        /// <summary>
        /// Null until the first load, then replaced on every call to LoadLicenseSettings and never
        /// left null after one.
        /// </summary>
        private LicenseSettings m_oLicenseSettings;

        public SoftwareKeys(Common.App.EnumApplicationType eApplicationType, EnumEdition eInstallEdition, EnumOperateEdition eBeforeEdition)
            : base(eApplicationType, eInstallEdition, eBeforeEdition)
        {
        }

        /// <summary>
        /// Set on every load, either to the exception that Load reports through its out parameter
        /// (possibly null) or to the exception Load threw, so it only describes the most recent
        /// load.
        /// </summary>
        public Exception LastException { get; private set; }

        /// <summary>
        /// Returns whatever the last load left, or null if no load has run yet.
        /// </summary>
        public LicenseSettings LicenseSettings
        {
            get { return this.m_oLicenseSettings; }
        }

        /// <summary>
        /// When not forced, a compact BeforeEdition is returned unchanged, and the four listed
        /// application types get their edition from ParseOperateEdition without reading the
        /// license; on both early returns the result stays OK. Any other case reads the license and
        /// wraps the one edition in a list for DecideOperateEdition.
        /// </summary>
        public override EnumOperateEdition Authenticate(bool bForceAuth, out EnumLicenseAuthResult eLicenseAuthResult)
        {
            eLicenseAuthResult = EnumLicenseAuthResult.OK;

            if (!bForceAuth)
            {
                if (IsCompactEdition(this.BeforeEdition))
                {
                    return this.BeforeEdition;
                }

                switch (this.ApplicationType)
                {
                    case Common.App.EnumApplicationType.MLMaintenance:
                    case Common.App.EnumApplicationType.License:
                    case Common.App.EnumApplicationType.AdminSetting:
                    case Common.App.EnumApplicationType.LicenseAuthentication:
                        return this.ParseOperateEdition();
                }
            }

            EnumHaspEdition eHaspEdition = this.GetHaspEdition(out eLicenseAuthResult);
            return this.DecideOperateEdition(new List<EnumHaspEdition>() { eHaspEdition });
        }

        /// <summary>
        /// Same early exits as Authenticate, but the license is read in evaluation mode, so an
        /// unexpired trial can grant an edition.
        /// </summary>
        public EnumOperateEdition AuthenticateEvaluation(bool bForceAuth, out EnumLicenseAuthResult eLicenseAuthResult)
        {
            eLicenseAuthResult = EnumLicenseAuthResult.OK;

            if (!bForceAuth)
            {
                if (IsCompactEdition(this.BeforeEdition))
                {
                    return this.BeforeEdition;
                }

                switch (this.ApplicationType)
                {
                    case Common.App.EnumApplicationType.MLMaintenance:
                    case Common.App.EnumApplicationType.License:
                    case Common.App.EnumApplicationType.AdminSetting:
                    case Common.App.EnumApplicationType.LicenseAuthentication:
                        return this.ParseOperateEdition();
                }
            }

            EnumHaspEdition eHaspEdition = this.GetEvaluationEdition(out eLicenseAuthResult);
            return this.DecideOperateEdition(new List<EnumHaspEdition>() { eHaspEdition });
        }

        /// <summary>
        /// The flag turns true only when Load throws. A null result without an exception is not
        /// reported as a failure. The finally block swaps a null result for a new default
        /// LicenseSettings, so later code can read the field without a null check.
        /// </summary>
        private void LoadLicenseSettings(out bool bIsSoftwareLicenseFailed)
        {
            LicenseSettings oLicenseSettings = null;
            bIsSoftwareLicenseFailed = false;

            try
            {
                Exception oOut;

                oLicenseSettings = LicenseSettings.Load(out oOut);

                LastException = oOut;
            }
            catch (Exception ex)
            {
                this.LastException = ex;
                bIsSoftwareLicenseFailed = true;
            }
            finally
            {
                if (oLicenseSettings == null)
                {
                    oLicenseSettings = new LicenseSettings();
                }

                this.m_oLicenseSettings = oLicenseSettings;
            }
        }

        /// <summary>
        /// The OK assigned here is always overwritten by the callee's out parameter.
        /// </summary>
        public EnumHaspEdition GetHaspEdition(out EnumLicenseAuthResult eLicenseAuthResult)
        {
            eLicenseAuthResult = EnumLicenseAuthResult.OK;

            return GetLicenseAuthResultAndEdition(false, out eLicenseAuthResult);
        }

        /// <summary>
        /// On success, the edition returned comes from ParseOperateEdition, not from the edition
        /// stored in the license, so the license only decides whether evaluation is allowed.
        /// </summary>
        public EnumHaspEdition GetEvaluationEdition(out EnumLicenseAuthResult eLicenseAuthResult)
        {
            eLicenseAuthResult = EnumLicenseAuthResult.OK;

            EnumHaspEdition eEdition = GetLicenseAuthResultAndEdition(true, out eLicenseAuthResult);

            if (eEdition == EnumHaspEdition.Error)
            {
                return eEdition;
            }
            else
            {
                return ConvertOperationToHaspEdition(this.ParseOperateEdition());
            }
        }

        /// <summary>
        /// Each call reloads the license and checks in a fixed order, so the first matching case
        /// wins and later cases assume the earlier ones failed. The order is ActualStatus, file
        /// existence, load failure, stored Status Initialized, then the evaluation special case. If
        /// nothing matches, the outcome depends only on whether the signature key check throws.
        /// </summary>
        public EnumHaspEdition GetLicenseAuthResultAndEdition(bool bEvaluation, out EnumLicenseAuthResult eLicenseAuthResult)
        {
            eLicenseAuthResult = EnumLicenseAuthResult.OK;

            bool bLoadFailed;

            this.LoadLicenseSettings(out bLoadFailed);

            // ActualStatus is checked before the file's existence and the load result. An Activated,
            // Deactivated or Published status therefore decides the outcome even when the file is
            // missing or failed to load. Activated yields the stored edition.
            if (this.m_oLicenseSettings.ActualStatus == Status.Activated)
            {
                EnumHaspEdition eEdition = GetLicenseSettingEdition();

                if (eEdition == EnumHaspEdition.Error)
                {
                    eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyAuthFailed;
                }

                return eEdition;
            }
            else if(this.m_oLicenseSettings.ActualStatus == Status.Deactivated)
            {
                eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyDeactivated;
                return EnumHaspEdition.Error;
            }
            else if (this.m_oLicenseSettings.ActualStatus == Status.Published)
            {
                // Every path in this branch returns Error, and the result code explains why. For
                // example, with ActualStatus Published and stored Status Initialized, a
                // non-evaluation call yields SoftwareKeyExpired.
                if (bEvaluation)
                {
                    if (this.m_oLicenseSettings.EvaluationHistory != null && this.m_oLicenseSettings.EvaluationHistory.IsExpired)
                    {
                        eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyExpired;
                    }
                    else
                    {
                        eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyPublished;
                    }
                }
                else
                {
                    // Outside evaluation, a stored Status that differs from ActualStatus is what
                    // marks the key as expired.
                    if (this.m_oLicenseSettings.Status == Status.Published)
                    {
                        eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyPublished;
                    }
                    else
                    {
                        eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyExpired;
                    }
                }
                return EnumHaspEdition.Error;
            }
            else if (!LicenseSettings.Exists())
            {
                eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyNotExistsFile;
                return EnumHaspEdition.Error;
            }
            else if (bLoadFailed)
            {
                eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyNotFailLoadLicense;

                return EnumHaspEdition.Error;
            }
            else if (this.m_oLicenseSettings.Status == Status.Initialized)
            {
                // In evaluation, the signature is checked before expiry, so a falsified license
                // reports InvalidSignature even when its trial has expired.
                if (bEvaluation)
                {
                    EnumHaspEdition eEdition = EnumHaspEdition.Error;

                    if (this.m_oLicenseSettings.EvaluationHistory != null)
                    {
                        if (this.m_oLicenseSettings.IsFalsificated)
                        {
                            eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyInvalidSignature;
                        }
                        else
                        {
                            if (!this.m_oLicenseSettings.EvaluationHistory.IsExpired)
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
                    }
                    else
                    {
                        // No evaluation history under Status Initialized means the trial has not started
                        // yet.
                        eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyInitialized;
                    }

                    return eEdition;
                }
                else
                {
                    // Outside evaluation, an Initialized license never grants an edition. A set
                    // DeactivationDate (anything but DateTime.MinValue) reports Deactivated
                    // instead of Initialized.
                    if (this.m_oLicenseSettings.IsFalsificated)
                    {
                        eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyInvalidSignature;
                    }
                    else if (this.m_oLicenseSettings.DeactivationDate != DateTime.MinValue)
                    {
                        eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyDeactivated;
                    }
                    else
                    {
                        eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyInitialized;
                    }

                    return EnumHaspEdition.Error;
                }

            }
            else if (bEvaluation)
            {
                if (this.m_oLicenseSettings.Status == Status.Published && this.m_oLicenseSettings.EvaluationHistory != null)
                {
                    EnumHaspEdition eEdition = EnumHaspEdition.Error;

                    if (this.m_oLicenseSettings.IsFalsificated)
                    {
                        eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyInvalidSignature;
                    }
                    else
                    {
                        if (!this.m_oLicenseSettings.EvaluationHistory.IsExpired)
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

                    return eEdition;
                }
            }

            try
            {
                // The return value is ignored; only an exception changes the result.
                LicenseSettings.ExistsSignatureKey();
            }
            catch (Exception)
            {
                eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyNotExistsKey;

                return EnumHaspEdition.Error;
            }

            // A signature key that passes the check still ends here as InvalidSignature, because
            // none of the valid states above matched.
            eLicenseAuthResult = EnumLicenseAuthResult.SoftwareKeyInvalidSignature;
            return EnumHaspEdition.Error;
        }

        /// <summary>
        /// Maps the four known stored editions one to one. Any other value, or a license that was
        /// never loaded, gives Error.
        /// </summary>
        public EnumHaspEdition GetLicenseSettingEdition()
        {
            if (this.m_oLicenseSettings == null)
            {
                return EnumHaspEdition.Error;
            }

            switch (this.m_oLicenseSettings.Edition)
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
                    return EnumHaspEdition.Error;
            }
        }

        public bool IsEvaluationMode
        {
            get
            {
                // Stays false unless every condition below holds, for example a version 2 file
                // with unexpired history and ActualStatus Published gives true.
                bool bIsEvaluation = false;

                bool bLoadFailed;
                LoadLicenseSettings(out bLoadFailed);

                // This reloads the file on every read. Evaluation history only counts from file
                // version 2, and an Activated status never counts as evaluation mode.
                if (m_oLicenseSettings != null && m_oLicenseSettings.FileVersion >= 2 && m_oLicenseSettings.EvaluationHistory != null)
                {
                    if (m_oLicenseSettings.ActualStatus != Status.Activated)
                    {
                        bIsEvaluation = !m_oLicenseSettings.EvaluationHistory.IsExpired;
                    }
                }

                return bIsEvaluation;
            }
        }
    }
}
