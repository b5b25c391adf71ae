/*
 * Base class for the application's managers, providing localized strings, images and error
 * reporting. There are two resource holders: base resources loaded in the constructor from one or
 * more dictionary paths, and a FrameworkElement supplied later through SetRecource. The
 * GetBaseString and GetBaseResource members read the first holder, and GetString reads the second.
 * HandleException and HandleBaseException log the exception through Manager.App. When asked to,
 * they then show an error box that combines an optional resource text with the exception message.
 * The public variant also closes an active splash screen before the box is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;
using DevExpress.Xpf.Core;
using TELRIVIA.MLV5;

namespace TELRIVIA.MLV5.Common
{
    /// <summary>
    ///     <para>[ 抽象クラス ]</para>
    ///     
    ///     <para>アプリケーションで必要となる Manager クラスに実装すべき共通処理を宣言しています。</para>
    /// </summary>
    /// <remarks>
    ///     各 Manager クラス実装時には当クラスを継承する様にして下さい。
    /// </remarks>
    public abstract class CommonManagerBase
    {
        /// <summary>
        /// リソースファイルへの参照です。
        /// </summary>
        private FrameworkElement m_oBaseResource;
        /// <summary>
        /// Holds the element set through SetRecource. It stays null until then, so GetString
        /// returns null before SetRecource is called.
        /// </summary>
        private FrameworkElement m_oResource;

        /// <summary>
        /// With no resource path the base holder stays null, so GetBaseString and GetBaseResource
        /// return null instead of throwing.
        /// </summary>
        protected CommonManagerBase()
        {
            this.m_oBaseResource = null;
            this.m_oResource = null;
        }
        /// <summary>
        /// Any failure while loading the dictionary is swallowed. The manager then keeps an element
        /// with empty resources, and lookups through FindResource throw for every key.
        /// </summary>
        protected CommonManagerBase(string sResourcePath)
        {
            try
            {
                this.m_oBaseResource = new FrameworkElement();
                this.m_oBaseResource.Resources =
                    LibResource.GetDictionary(sResourcePath);
                this.m_oResource = null;
            }
            catch { }
        }
        /// <summary>
        /// Each path is merged in list order, so a key defined in several dictionaries resolves to
        /// the later one. If one path fails, the dictionaries merged before it stay in place and
        /// the rest are skipped without an error.
        /// </summary>
        protected CommonManagerBase(List<string> oResourcePaths)
        {
            try
            {
                this.m_oBaseResource = new FrameworkElement();
                foreach (string sResourcePath in oResourcePaths)
                {
                    this.m_oBaseResource.Resources.MergedDictionaries.Add(
                        LibResource.GetDictionary(sResourcePath));
                }
                this.m_oResource = null;
            }
            catch { }
        }


        #region Property

        /// <summary>
        ///   マネージャクラスの初期化が完了しているかを表す値を取得します。プロパティの取得
        /// </summary>
        /// <value>
        ///   初期化済みの場合はtrue; 未初期化の場合は false
        /// </value>
        public bool IsInitialized { get; protected set; }

        public FrameworkElement LastFocusedElement
        {
            get;
            set;
        }

        #endregion


        #region Method
        /// <summary>
        /// The base implementation reports success with an empty error and leaves IsInitialized
        /// unchanged. Derived managers override it to do real setup.
        /// </summary>
        public virtual bool Initialize(out string sError)
        {
            sError = string.Empty;
            return true;
        }

        /// <summary>
        /// Managerが管理している WECFramework に登録されているデータから 指定されたキーに対応する文字列を取得します。
        /// </summary>
        /// <exception cref="System.InvalidOperationException">WECFramework から該当データが取得出来なかった場合。</exception>
        public string GetBaseString(string sKey)
        {
            // Returns null when no base resource was loaded. A missing key does not return null:
            // FindResource throws. A non-string resource is turned into null by the as cast before
            // it reaches ConvertEscapeSequence.
            if (this.m_oBaseResource == null)
            {
                return null;
            }
            return LibString.ConvertEscapeSequence(
                this.m_oBaseResource.FindResource(sKey) as string);
        }
        /// <summary>
        /// 指定されたキーに対応する文字列を取得し、パラメータ文字列を付加した文字列を取得します。
        /// </summary>
        /// <param name="sKey">キー</param>
        /// <param name="oArgs">付加するパラメータ文字列</param>
        /// <returns>加工された文字列。加工処理に失敗した場合は、nullを返します。</returns>
        /// <exception cref="System.InvalidOperationException">WECFramework から該当データが取得出来なかった場合。</exception>
        public string GetBaseString(string sKey, params object[] oArgs)
        {
            // Returns null for a missing or empty string and also when formatting fails. For
            // example, "Row {0} of {1}" with arguments 3 and 10 gives "Row 3 of 10", while a text
            // that refers to {2} with only two arguments throws FormatException and yields null.
            string sResult = this.GetBaseString(sKey);
            if (string.IsNullOrEmpty(sResult))
            {
                return null;
            }
            try
            {
                return string.Format(sResult, oArgs);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Returns the raw resource object with no conversion to string. A missing key still throws
        /// from FindResource.
        /// </summary>
        internal object GetBaseResource(object oKey)
        {
            if (this.m_oBaseResource == null)
            {
                return null;
            }
            return this.m_oBaseResource.FindResource(oKey);
        }
        /// <summary>
        /// Uses an empty text key, so the dialog shows only the exception message.
        /// </summary>
        internal void HandleBaseException(
            Exception oException, bool bShowMessage)
        {
            HandleBaseException("", oException, bShowMessage);
        }
        internal void HandleBaseException(
            string sTextKey, Exception oException, bool bShowMessage)
        {
            // ログに出力する
            Manager.App.OutputExceptionLog(oException);
            // メッセージ表示を指定されていなければ
            // 処理を終了する
            if (!bShowMessage)
            {
                return;
            }
            // 指定されたキーに対応するメッセージを表示する
            this.ShowExceptionBaseMessage(sTextKey, oException);
        }
        /// <summary>
        /// Variant that uses the constructor-loaded resources and, unlike ShowExceptionMessage,
        /// leaves any splash screen open.
        /// </summary>
        internal void ShowExceptionBaseMessage(
            string sTextKey, Exception oException)
        {
            bool bIsException = false;
            string sMessage = string.Empty;
            // リソースファイルから該当文字列を取得する
            try
            {
                // 指定されたキーが空だった場合は
                // 処理中の例外に対するメッセージのみを表示する
                // （致命的なエラーの発生を回避するため）
                if (string.IsNullOrEmpty(sTextKey))
                {
                    sMessage = string.Empty;
                }
                else
                {
                    // If the key is missing, FindResource throws. The catch below then leaves the
                    // message empty, so only the exception text is shown and the error path does
                    // not fail a second time.
                    sMessage = this.GetBaseString(sTextKey);
                }
            }
            catch
            {
                bIsException = false;
            }
            if (!bIsException)
            {
                StringBuilder oBuilder = new StringBuilder();
                // The resource text goes on its own line, followed by the exception message. For
                // example, "Save failed." and "Disk full" become two lines. If neither is present,
                // the box is shown with empty text.
                if (!string.IsNullOrEmpty(sMessage))
                {
                    oBuilder.AppendLine(sMessage);
                }
                if (oException != null)
                {
                    oBuilder.Append(oException.Message);
                }

                // メッセージを表示する
                Controls.MessageBoxBase.ShowErrorLevelMessage(
                            oBuilder.ToString(),
                            MessageBoxButton.OK,
                            null,
                            "#AppName#");
            }
        }


        /// <summary>
        /// リソースを設定します。
        /// </summary>
        /// <param name="oResource"></param>
        public void SetRecource(FrameworkElement oResource)
        {
            // Replaces the element that GetString reads from. Passing null makes GetString return
            // null again.
            this.m_oResource = oResource;
        }
        /// <summary>
        /// 指定されたキーに対応する文字列を取得します。
        /// </summary>
        /// <param name="sKey">キー</param>
        /// <returns>加工された文字列。加工処理に失敗した場合は、nullを返します。</returns>
        public string GetString(string sKey)
        {
            // Same rules as GetBaseString, but it reads the element set through SetRecource.
            if (this.m_oResource == null)
            {
                return null;
            }
            return LibString.ConvertEscapeSequence(
                this.m_oResource.FindResource(sKey) as string);
        }
        /// <summary>
        /// 指定されたキーに対応する文字列を取得し、パラメータ文字列を付加した文字列を取得します。
        /// </summary>
        /// <param name="sKey">キー</param>
        /// <param name="oArgs">付加するパラメータ文字列</param>
        /// <returns>加工された文字列。加工処理に失敗した場合は、nullを返します。</returns>
        public string GetString(string sKey, params object[] oArgs)
        {
            // Same null-on-empty and null-on-format-failure rules as the formatted GetBaseString,
            // applied to the SetRecource element.
            string sResult = this.GetString(sKey);
            if (string.IsNullOrEmpty(sResult))
            {
                return null;
            }
            try
            {
                return string.Format(sResult, oArgs);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 指定されたパスに保存されているビットマップイメージを取得します。
        /// </summary>
        /// <param name="sImagePath">イメージファイルパス（※1）</param>
        /// <remarks>
        /// ※1： "/MLCommon;component/Image/Common/Icon_hokan_32_32.png"
        /// </remarks>
        public BitmapImage GetBitmapImage(string sImagePath)
        {
            return LibResource.GetBitmapImage(sImagePath);
        }

        /// <summary>
        /// Defaults to showing the message, using only the exception text because the key is empty.
        /// </summary>
        public void HandleException(Exception oException, bool bShowMessage = true)
        {
            HandleException("", oException, bShowMessage);
        }

        public void HandleException(
            string sTextKey, Exception oException, bool bShowMessage)
        {
            // ログに出力する
            Manager.App.OutputExceptionLog(oException);
            // メッセージ表示を指定されていなければ
            // 処理を終了する
            if (!bShowMessage)
            {
                return;
            }
            // 指定されたキーに対応するメッセージを表示する
            this.ShowExceptionMessage(sTextKey, oException);
        }

        /// <summary>
        /// Builds the text the same way as ShowExceptionBaseMessage, but resolves the key against
        /// the SetRecource element. When that element is unset, GetString returns null and only the
        /// exception message appears.
        /// </summary>
        public void ShowExceptionMessage(string sTextKey, Exception oException)
        {
            bool bIsException = false;
            string sMessage = string.Empty;
            // リソースファイルから該当文字列を取得する
            try
            {
                // 指定されたキーが空だった場合は
                // 処理中の例外に対するメッセージのみを表示する
                // （致命的なエラーの発生を回避するため）
                if (string.IsNullOrEmpty(sTextKey))
                {
                    sMessage = string.Empty;
                }
                else
                {
                    sMessage = this.GetString(sTextKey);
                }
            }
            catch
            {
                bIsException = false;
            }
            if (!bIsException)
            {
                // 表示中のスプラッシュスクリーンを閉じる
                if (DXSplashScreen.IsActive == true)
                {
                    DXSplashScreen.Close();
                }

                StringBuilder oBuilder = new StringBuilder();
                if (!string.IsNullOrEmpty(sMessage))
                {
                    oBuilder.AppendLine(sMessage);
                }
                if (oException != null)
                {
                    oBuilder.Append(oException.Message);
                }

                // メッセージを表示する
                Controls.MessageBoxBase.ShowErrorLevelMessage(
                            oBuilder.ToString(),
                            MessageBoxButton.OK,
                            null,
                            "#AppName#");
            }
        }
        #endregion
    }
}
