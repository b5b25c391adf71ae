/*
 * Provides the color settings content of a rectangle's property tab, made of two color units,
 * lineColor and backGroundColor. Assigning MyData sets the DataContext and runs the initial
 * display. That display labels both units from resources, hooks their focus events and initializes
 * each unit with the matching color of the rectangle. When the data's variable name or number
 * changes, each color's variable number is resolved again against Manager.Variable. Focus moves
 * between the units update the description shown by the panel.
 */
using System.Windows;
using System.Windows.Controls;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Resources;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Rectangle
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// プロパティータブ内の色設定用のコンテンツです。
    /// </summary>
    public partial class SetColor : PanelContentBase
    {
        #region メンバ変数

        /// <summary>
        /// 親のパネル
        /// </summary>
        private Panel m_oParentPanel;

        #endregion

        #region Constプロパティ

        /// <summary>
        /// Resource keys passed to GetString for the two group headers; the same header text is
        /// also inserted into the description title and body.
        /// </summary>
        private class Const
        {
            /// <summary>
            /// 枠線のプロパティです。
            /// </summary>
            /// <remarks>
            /// <para>[リストID]</para>
            /// <para>/SetColor.setcolor.uc.Lingual/LineColor</para>
            /// </remarks>
            internal struct LineColor
            {
                /// <summary>
                /// 見出し
                /// </summary>
                /// <remarks>
                /// <para>[リストID]</para>
                /// <para>/SetColor.setcolor.uc.Lingual/LineColor/Header</para>
                /// </remarks>
                internal const string Header = "LineColor.Header";
            }

            /// <summary>
            /// 背景色のプロパティです。
            /// </summary>
            /// <remarks>
            /// <para>[リストID]</para>
            /// <para>/SetColor.setcolor.uc.Lingual/BackGroundColor</para>
            /// </remarks>
            internal struct BackGroundColor
            {
                /// <summary>
                /// 見出し
                /// </summary>
                /// <remarks>
                /// <para>[リストID]</para>
                /// <para>/SetColor.setcolor.uc.Lingual/BackGroundColor/Header</para>
                /// </remarks>
                internal const string Header = "BackGroundColor.Header";
            }
        }

        #endregion

        #region コンストラクタ
        public SetColor(Panel oParentPanel)
            : base(oParentPanel)
        {
            // Runs first so the lineColor and backGroundColor units exist before ShowInitial uses
            // them.
            InitializeComponent();

            m_oParentPanel = oParentPanel;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// データプロパティを取得、設定します。
        /// </summary>
        public TELRIVIA.MLV5.Common.Design.Data.Rectangle MyData
        {
            // Null when the DataContext is not a rectangle.
            get { return this.DataContext as TELRIVIA.MLV5.Common.Design.Data.Rectangle; }
            set
            {
                this.DataContext = value;
                // Every assignment re-runs the initial display, even when the same rectangle is
                // set again.
                ShowInitial();
            }
        }
        #endregion

        #region 公開メソッド

        /// <summary>
        /// データプロパティ変更時の処理
        /// </summary>
        /// <param name="sPropertyName">プロパティー名称</param>
        public override void OnDataPropertyChanged(string sPropertyName)
        {
            // 変数変更時
            if (sPropertyName == "VariableName" || sPropertyName == "VariableNumber")
            {
                // Any other property name is ignored by this content.
                UpdateColorVariable();
            }
        }
        #endregion
       
        #region 非公開メソッド
        /// <summary>
        /// 初期表示
        /// </summary>
        private void ShowInitial()
        {
            if (!this.IsInitialized)
            {
                // If MyData is set before initialization completes, no labels, handlers or color
                // data are applied until MyData is set again.
                return;
            }

            // ラベル表示
            this.lineColor.grpColorUnit.Header = GetString(Const.LineColor.Header);
            this.backGroundColor.grpColorUnit.Header = GetString(Const.BackGroundColor.Header);
            

            // イベント設定
            this.lineColor.ChangedFocus -= this.ChangedFocus;
            // Removing before adding keeps exactly one handler per unit: after three MyData
            // assignments a focus change still calls ChangedFocus once.
            this.lineColor.ChangedFocus += this.ChangedFocus;
            this.backGroundColor.ChangedFocus -= this.ChangedFocus;
            this.backGroundColor.ChangedFocus += this.ChangedFocus;
                        

            // Each unit receives the color object of the current rectangle, so the units work on
            // that data's LineColor and BackGroundColor.
            this.lineColor.Initialize(this.MyData.LineColor);
            this.backGroundColor.Initialize(this.MyData.BackGroundColor);
         }

        /// <summary>
        /// 色変数情報の更新処理
        /// </summary>
        private void UpdateColorVariable()
        {
            // 指定された変数情報が存在するなら取得する
            TELRIVIA.MLV5.Common.Variable.Data.VariableItem oItem = Manager.Variable.GetVariableItem(MyData.LineColor.VariableReference, MyData.LineColor.VariableNumber);
            // Reused for the background color below.
            VariableNumber oVarNumber;
            if (oItem == null)
            {
                // 指定された変数情報がない場合、
                // 変数情報はOFFを設定する
                oVarNumber = MyData.LineColor.VariableNumber.Clone() as VariableNumber;
                // The number is changed on a copy and the copy is assigned through the property,
                // so the existing VariableNumber object is not altered in place.
                oVarNumber.Number = 0;
                MyData.LineColor.VariableNumber = oVarNumber;
            }
            else
            {
                // A found item supplies its own Number, replacing the stored one.
                MyData.LineColor.VariableNumber = oItem.Number;
            }

            // 指定された変数情報が存在するなら取得する
            oItem = Manager.Variable.GetVariableItem(MyData.BackGroundColor.VariableReference, MyData.BackGroundColor.VariableNumber);
            // The background color is resolved independently: the line color may be switched off
            // while the background keeps a valid number, or the other way round.
            if (oItem == null)
            {
                // 指定された変数情報がない場合、
                // 変数情報はOFFを設定する
                oVarNumber = MyData.BackGroundColor.VariableNumber.Clone() as VariableNumber;
                oVarNumber.Number = 0;
                MyData.BackGroundColor.VariableNumber = oVarNumber;
            }
            else
            {
                MyData.BackGroundColor.VariableNumber = oItem.Number;
            }
        }

        #endregion

        #region イベント処理
        /// <summary>
        /// フォーカス変更前処理
        /// </summary>
        /// <param name="oSetColorBase">色設定エリア</param>
        private void ChangedFocus(SetColorBase oSetColorBase)
        {
            // A null unit means focus left the color units, and the parent's default description
            // is shown instead.
            if(oSetColorBase != null)
            {
                // タイトルと説明取得
                string sTitle = string.Empty;
                // If the unit is neither of the two, both strings stay empty and empty text is
                // displayed.
                string sDescription = string.Empty;

                // 背景色情報
                if (backGroundColor == oSetColorBase)
                {
                    // The unit's Title and Description are format strings filled with the header
                    // text as argument {0}, so one template can name either unit.
                    sTitle = string.Format(backGroundColor.Title, GetString(Const.BackGroundColor.Header));
                    sDescription = string.Format(backGroundColor.Description, GetString(Const.BackGroundColor.Header));
                }
                // 枠線色情報
                else if (lineColor == oSetColorBase)
                {
                    sTitle = string.Format(lineColor.Title, GetString(Const.LineColor.Header));
                    sDescription = string.Format(lineColor.Description, GetString(Const.LineColor.Header));
                }

                // 説明表示
                m_oPanel.ShowDescription(sTitle, sDescription);
            }
            else
            {
                m_oParentPanel.ShowDescription();
            }
        }
        #endregion
    }
}
