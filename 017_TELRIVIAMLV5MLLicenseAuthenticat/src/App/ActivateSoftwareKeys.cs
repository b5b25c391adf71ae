using System;
using System.Windows;

using TELRIVIA.MLV5.Authenticate;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLLicenseAuthentication.App
{
    /// <summary>
    /// ソフトウェアキーの認証処理（インストールコードの発行、アクティベート、評価版の開始、使用期限ファイルの読み込み）。
    /// </summary>
    /// <remarks>
    /// 製品コード・認証キーが不正な場合は 001 の例外（ArgumentException, FormatException, OverflowException）で拒否し、
    /// ライセンス情報は変更しない。呼び出し元（ウィザードの各ページ）が例外のメッセージを表示する。
    /// </remarks>
    public static class ActivateSoftwareKeys
    {
        /// <summary>
        /// 製品コードからインストールコードを発行し、ライセンス情報を発行済みとして保存する。
        /// 同じ製品コードで発行済みのインストールコードがキャッシュにあれば、それを使い続ける。
        /// </summary>
        public static bool PublishInstallCode(string sProductCode, LicenseSettings oLicenseSettings)
        {
            // An invalid product code throws here, before any setting or cache changes.
            ProductCode oProductCode = new ProductCode(sProductCode);
            string sFormattedProductCode = oProductCode.ToString("-");

            LicenseActivationCache oCache = GeneratedSoftwareKeysCache.Retrieve();
            // The cached install code is reused only when both cached values are set and the
            // formatted product code matches exactly. This keeps one install code per product
            // code.
            string sInstallCode = (oCache != null && !oCache.IsEitherActivationPropertyEmpty() && oCache.ProductCode == sFormattedProductCode)
                ? oCache.InstallCode
                : oProductCode.InstallCode.ToString("-");

            oLicenseSettings.ProductCode = sFormattedProductCode;
            oLicenseSettings.InstallCode = sInstallCode;
            oLicenseSettings.Edition = oProductCode.Edition;
            oLicenseSettings.LicenseType = oProductCode.LicenseType;
            oLicenseSettings.Status = Status.Published;
            // Only the date is kept; the time of day is dropped.
            oLicenseSettings.PublicationDate = DateTime.Today;

            // The cache is stored before the settings are saved, so a failed save still leaves the
            // cache updated.
            GeneratedSoftwareKeysCache.Store(new LicenseActivationCache { ProductCode = sFormattedProductCode, InstallCode = sInstallCode });
            SaveLicenseSettings(oLicenseSettings);
            // This always returns true; failures throw instead.
            return true;
        }

        /// <summary>
        /// 認証キーでライセンスをアクティベートして保存する。
        /// 認証キーのインストールコードが保存済みのインストールコードと異なる場合は拒否する。
        /// </summary>
        public static bool ActivateLicense(string sActivationKey, LicenseSettings oLicenseSettings, bool bShowMessage)
        {
            ActivationKey oActivationKey = new ActivationKey(sActivationKey);
            // The codes are compared in the same "-" format the install code was saved in. Nothing
            // changes on a mismatch.
            if (oActivationKey.InstallCode.ToString("-") != oLicenseSettings.InstallCode)
            {
                throw new ArgumentException(StringResource.Message.ActivationKey.Invalid);
            }

            // This is read before Status is overwritten. A license that is already activated makes
            // this an extension.
            bool bIsExtension = oLicenseSettings.Status == Status.Activated;
            // Edition and license type come from the key's product code, not from the saved one.
            ProductCode oProductCode = oActivationKey.InstallCode.ProductCode;

            oLicenseSettings.ActivationKey = oActivationKey.ToString("-");
            oLicenseSettings.Edition = oProductCode.Edition;
            oLicenseSettings.LicenseType = oProductCode.LicenseType;
            oLicenseSettings.Status = Status.Activated;
            oLicenseSettings.ActivationDate = DateTime.Today;

            SaveLicenseSettings(oLicenseSettings);

            // The message is shown only after the save has succeeded.
            if (bShowMessage)
            {
                ShowCompleteMessage(bIsExtension);
            }
            return true;
        }

        /// <summary>
        /// 評価版（30日）を開始して保存する。正式ライセンスが有効な場合（bCanCreate が false）は開始しない。
        /// </summary>
        public static bool ActivateEvaluation(LicenseSettings oLicenseSettings, bool bCanCreate, Edition eEdition)
        {
            if (!bCanCreate)
            {
                // The settings are left untouched.
                return false;
            }

            // This replaces any earlier evaluation history.
            oLicenseSettings.EvaluationHistory = new EvaluationHistory(DateTime.Today, eEdition);
            SaveLicenseSettings(oLicenseSettings);
            return true;
        }

        /// <summary>
        /// 使用期限ファイルを選択して読み込み、その認証キーと失効日をライセンス情報に設定する（保存はアクティベート時）。
        /// 期限の延長（bIsExtension）では、現在の失効日より後の失効日でなければ拒否する。
        /// </summary>
        public static bool ShowLicenseExpirationFileDialog(bool bIsExtension, LicenseSettings oLicenseSettings, Window oOwner)
        {
            CustomOpenFileDialog oDialog = CustomOpenFileDialog.Create(EnumFileDialogType.SelectLicenseFile);
            oDialog.Title = StringResource.FileDialog.SelectActivationFile.Title;
            if (oDialog.ShowDialog(oOwner) != EnumResult.OK)
            {
                return false;
            }

            // A bad file throws instead of returning false. Settings change only in memory here.
            LoadLicenseExpirationFile(oDialog.FileName, oLicenseSettings, bIsExtension);
            return true;
        }

        /// <summary>
        /// 使用期限ファイルを読み込み、署名・期限・インストールコードを確かめてライセンス情報に設定する。
        /// </summary>
        private static void LoadLicenseExpirationFile(string sFilePath, LicenseSettings oLicenseSettings, bool bIsExtension)
        {
            LicenseExpiration oExpiration;
            try
            {
                oExpiration = LicenseExpiration.Load(sFilePath);
            }
            catch (Exception ex)
            {
                // Every load failure becomes an InvalidOperationException carrying the cause, so
                // callers catch one type.
                throw new InvalidOperationException(StringResource.Message.LicenseExpirationFile.GetLoadFailed(ex), ex);
            }

            // Each check throws before anything is assigned, so a rejected file leaves the
            // settings untouched.
            if (oExpiration.IsFalsificated)
            {
                throw new InvalidOperationException(StringResource.Message.LicenseExpirationFile.InvalidSignature);
            }
            if (oExpiration.IsLicenseExpired)
            {
                throw new InvalidOperationException(StringResource.Message.LicenseExpirationFile.LicenseExpired);
            }
            // An equal date counts as no extension and is rejected.
            if (bIsExtension && oExpiration.ExpirationDate <= oLicenseSettings.ExpirationDate)
            {
                throw new InvalidOperationException(StringResource.Message.LicenseExpirationFile.LessThanOrEqualCurrentSettings);
            }
            // The key in the file must belong to this install code. Parsing it can also throw the
            // key's format exceptions.
            if (new ActivationKey(oExpiration.ActivationKey).InstallCode.ToString("-") != oLicenseSettings.InstallCode)
            {
                throw new ArgumentException(StringResource.Message.ActivationKey.Invalid);
            }

            oLicenseSettings.ActivationKey = oExpiration.ActivationKey;
            oLicenseSettings.ExpirationDate = oExpiration.ExpirationDate;
        }

        /// <summary>
        /// ライセンス情報を保存する。
        /// </summary>
        private static void SaveLicenseSettings(LicenseSettings oLicenseSettings)
        {
            try
            {
                oLicenseSettings.Save();
            }
            catch (Exception ex)
            {
                // Save failures become InvalidOperationException with the cause inside.
                throw new InvalidOperationException(StringResource.Message.LicenseSettings.SaveFailed, ex);
            }
        }

        /// <summary>
        /// アクティベート（または期限の延長）の完了メッセージを表示する。
        /// </summary>
        private static void ShowCompleteMessage(bool bIsExtension)
        {
            MessageBoxBase.ShowInformationLevelMessage(
                bIsExtension ? StringResource.Message.Extention.Complete : StringResource.Message.Activation.Complete,
                MessageBoxButton.OK, null, "#AppName#");
        }
    }
}
