/*
 * Builds a settings panel for one input object, laid out as three expanded sections (basic, detail
 * and attribute), each created with this panel as its owner. The title comes from the object's
 * type, or a shared print-number title when IsPrintNumber is set. Whenever DataContext changes,
 * the title is recomputed and the new context is passed to each existing section. While that runs,
 * UpdatingDataContext reads true.
 */
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Controls;
using System.Windows;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Input
{
    /// <summary>
    /// Panel 類別
    /// </summary>
    public class Panel : DataPanelBase
    {
        /// <summary>
        /// Set once by the constructor; later DataContext changes do not update it, so Data keeps
        /// returning the original object.
        /// </summary>
        private TELRIVIA.MLV5.Common.Input.Data.Input m_oData;

        /// <summary>
        /// True only while Panel_DataContextChanged passes the context to the sections, so section
        /// code can tell these updates apart.
        /// </summary>
        private bool m_bUpdatingDataContext = false;

        /// <summary>
        /// 建構式
        /// </summary>
        /// <param name="oData">來源資料 <see cref="TELRIVIA.MLV5.Common.Input.Data.Input"/></param>
        public Panel(TELRIVIA.MLV5.Common.Input.Data.Input oData)
        {
            // Subscribed before DataContext is assigned so that assignment also runs the handler;
            // the sections are still null then, so the handler only sets the title.
            this.DataContextChanged += Panel_DataContextChanged;

            m_oData = oData;
            this.DataContext = m_oData;

            if (oData != null)
            {
                this.Title = GetTitleString(oData.InputObjectType, oData.IsPrintNumber);
            }

            this.IsHelpEnabled = true;

            // The Basic, Detail and Attribute properties cast these contents back, giving null if
            // content of another type is assigned later.
            this.BasicContent = new SetBasic(this);
            this.BasicVisibility = Visibility.Visible;
            this.BasicExpanded = true;

            this.DetailContent = new CommonDetail(this);
            this.DetailVisibility = Visibility.Visible;
            this.DetailExpanded = true;

            this.AttributeContent = new CommonAttribute(this);
            this.AttributeVisibility = Visibility.Visible;
            this.AttributeExpanded = true;

            // Must come after BasicContent is set, because ShowDescription reads its text through
            // Basic.
            this.ShowDescription();
        }

        /// <summary>
        /// 來源資料 <see cref="TELRIVIA.MLV5.Common.Input.Data.Input"/> 
        /// </summary>
        public TELRIVIA.MLV5.Common.Input.Data.Input Data { get { return m_oData; } }

        /// <summary>
        /// 基本設定區 <see cref="SetBasic"/>
        /// </summary>
        public SetBasic Basic { get { return BasicContent as SetBasic; } }

        /// <summary>
        /// 詳細設定區 <see cref="CommonDetail"/>
        /// </summary>
        public CommonDetail Detail { get { return DetailContent as CommonDetail; } }

        /// <summary>
        /// 屬性設定區 <see cref="CommonAttribute"/>
        /// </summary>
        public CommonAttribute Attribute { get { return AttributeContent as CommonAttribute; } }

        /// <summary>
        /// 正在更新 DataContext 
        /// </summary>
        public bool UpdatingDataContext { get { return m_bUpdatingDataContext; } }

        /// <summary>
        /// 顯示說明
        /// </summary>
        public override void ShowDescription()
        {
            // Uses the default description text from the basic section, passing the current title
            // to GetString.
            string strDescription = Basic.GetString("Default.DescriptionContent", Title);
            this.ShowDescription(this.Title, strDescription);
        }

        /// <summary>
        /// 取得Title字串
        /// </summary>
        /// <param name="eType"></param>
        /// <param name="bIsPrintNumber"></param>
        /// <returns></returns>
        private string GetTitleString(EnumInputObjectType eType, bool bIsPrintNumber)
        {
            // Print-number inputs all share one title whatever their object type; other inputs use
            // their type's display string.
            if (!bIsPrintNumber)
            {
                return DisplayStringAttributeInputSetting.GetEnumDisplayString(typeof(EnumInputObjectType), eType);
            }
            else
            {
                return Manager.InputSetting.GetBaseString("DataWindow.PrintNumber.Title");
            }
        }

        private void Panel_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            TELRIVIA.MLV5.Common.Input.Data.Input oData = this.DataContext as TELRIVIA.MLV5.Common.Input.Data.Input;
            if (oData != null)
            {
                this.Title = GetTitleString(oData.InputObjectType, oData.IsPrintNumber);
            }

            // Raised before the sections receive the new context so any handlers they run during
            // these assignments see the flag set.
            m_bUpdatingDataContext = true;

            if (this.Basic != null)
            {
                this.Basic.DataContext = this.DataContext;
            }

            if (this.Detail != null)
            {
                this.Detail.DataContext = this.DataContext;
            }

            if (this.Attribute != null)
            {
                this.Attribute.DataContext = this.DataContext;
            }

            // Skipped before loading; the constructor already shows the description for the
            // initial data.
            if (this.IsLoaded)
            {
                this.ShowDescription();
            }
            
            m_bUpdatingDataContext = false;
        }
    }
}
