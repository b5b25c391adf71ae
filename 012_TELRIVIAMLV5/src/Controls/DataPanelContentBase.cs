/*
 * Base user control for panel content that passes description text to its owning panel.
 * ShowDescription looks up a title key and a text key through GetString and hands both results to
 * the panel, and ClearDescription asks the panel to clear them. SetFocus is an empty virtual hook
 * for subclasses to override.
 */
using System.Text;
using System.Windows;
using System.Windows.Controls;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Design;
using Microsoft.Win32;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// パネルコンテンツの共通動作を実装するクラスです。
    /// </summary>
    public class DataPanelContentBase : LingualUserControl
    {
        #region メンバ

        /// <summary>
        /// パネルインスタンス
        /// </summary>
        protected DataPanelBase m_oPanel;

        #endregion メンバ

        #region インスタンスメソッド

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public DataPanelContentBase()
        { }

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="oPanel">パネルインスタンス</param>
        public DataPanelContentBase(DataPanelBase oPanel)
        {
            // ShowDescription and ClearDescription both call this stored panel. An instance made
            // with the parameterless constructor leaves it null, so it needs this constructor
            // before either method is used.
            m_oPanel = oPanel;
        }

        #endregion インスタンスメソッド

        #region インスタンスメソッド

        /// <summary>
        /// フォーカスを設定します。
        /// </summary>
        public virtual void SetFocus()
        {}

        /// <summary>
        /// 説明欄を表示します。
        /// </summary>
        /// <param name="sTitleKey">タイトル キー</param>
        /// <param name="sTextKey">文字列キー</param>
        protected void ShowDescription(string sTitleKey, string sTextKey)
        {
            // Both keys are resolved to text by GetString here, so the panel receives display
            // strings rather than keys.
            this.m_oPanel.ShowDescription(this.GetString(sTitleKey), this.GetString(sTextKey));
        }

        /// <summary>
        /// 説明欄をクリアします。
        /// </summary>
        protected void ClearDescription()
        {
            // Clearing is left entirely to the panel; this control keeps no description state of
            // its own.
            this.m_oPanel.ClearDescription();
        }
        #endregion
    }
}
