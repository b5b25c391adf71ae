/*
 * Base control for output objects on the design surface. It shows a type label and the object's
 * name, draws a selection frame through an adorner, and colours the frame from error state, print
 * mode and a global-data reference. The constructor builds the adorner once and fills both labels.
 * IsSelected adds or removes the adorner on the adorner layer and fits it to the control. Derived
 * shapes such as the RFID shape call ShowColor whenever they re-evaluate their state. A Name
 * change on the data updates the name label.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.View.Shapes
{
    /// <summary>
    /// アウトオブジェクトの形状の基底クラスを表すクラス
    /// </summary>
    public partial class OutShapeBase : ShapeBase
    {
        /// <summary>
        /// Set once the selection frame has been added and not yet removed. It also serves as the
        /// IsSelected value.
        /// </summary>
        private bool m_bAddSelectedAdorner = false;    // 選択枠アドーナーのレイヤー登録有無

        /// <summary>
        /// Created once in the constructor and reused for every selection, so showing and hiding
        /// never builds a new adorner.
        /// </summary>
        private FrameAdorner m_oSelectedAdorner;    // 選択枠アドーナー

        /// <summary>
        /// アウトオブジェクトの形状の基底クラスの新しい インスタンスを生成します。
        /// </summary>
        /// <param name="eShapeType">図形タイプ</param>
        /// <param name="oObjectViewModel">オブジェクトビューモデル</param>
        /// <param name="oViewModel">デザインビューモデル</param>
        public OutShapeBase(EnumShapeType eShapeType, ShapesViewModelBase oObjectViewModel, DesignViewModel oViewModel) :
            base(eShapeType, oObjectViewModel, oViewModel)
        {
            // Must run first, since the named label and rectangle elements used below come from
            // the XAML.
            this.InitializeComponent();

            // 表示データのプロパティ変更イベントを追加
            this.ObjectData.PropertyChanged += ObjectData_PropertyChanged;

            // 選択枠アドーナー作成
            m_oSelectedAdorner = new FrameAdorner(this, EnumFrameAdorner.ShapeSelected);

            // オブジェクトタイプ表示設定
            switch (eShapeType)
            {
                // Type label text. Any shape type other than the two listed shows "????".
                case EnumShapeType.OutCommand:
                    this.lblObjectType.Text = "ESC";
                    break;
                case EnumShapeType.OutRfid:
                    this.lblObjectType.Text = "RFID";
                    break;
                default:
                    this.lblObjectType.Text = "????";
                    break;
            }

            // オブジェクト名表示設定
            this.txtObjectName.Text = this.ObjectData.Name;
        }

        #region プロパティ

        /// <summary>
        /// 選択状態フラグを取得または設定します。
        /// </summary>
        public bool IsSelected
        {
            get { return m_bAddSelectedAdorner; }
            set
            {
                if (value)
                {
                    // 選択枠アドーナー未追加の場合
                    if (m_bAddSelectedAdorner == false)
                    {
                        // The adorner is added only on the first true. If no layer is found, the
                        // flag is still set, and later trues only re-show the frame.
                        var oLayer = AdornerLayer.GetAdornerLayer(this);
                        if (oLayer != null)
                        {
                            oLayer.Add(m_oSelectedAdorner);
                        }

                        m_bAddSelectedAdorner = true;
                    }

                    // 選択枠表示
                    Rect oRect = new Rect(new Size(this.Width, this.Height));
                    // The frame is fitted to the control's current Width and Height on every true.
                    // For example, 120 by 40 gives a rectangle from (0,0) to (120,40).
                    m_oSelectedAdorner.Show(oRect, 1);
                }
                else if (m_bAddSelectedAdorner == true)
                {
                    // Setting false when nothing was added does nothing.
                    var oLayer = AdornerLayer.GetAdornerLayer(this);
                    if (oLayer != null)
                    {
                        oLayer.Remove(m_oSelectedAdorner);
                    }

                    m_bAddSelectedAdorner = false;
                }
            }
        }

        #endregion

        #region パブリック メソッド

        /// <summary>
        /// オブジェクトを破棄
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }
        #endregion

        #region プロテクト メソッド

        /// <summary>
        /// 枠線色を表示する。
        /// </summary>
        /// <param name="bErrored">エラー有無</param>
        /// <param name="bGlobalRefered">グローバル情報ファイル参照有無</param>
        protected void ShowColor(bool bErrored, bool bGlobalRefered)
        {
            // エラーの場合はオレンジ表示
            if (bErrored == true)
            {
                // The error colour takes priority over print mode and the global-reference tint.
                this.rctObjectType.Stroke = Brushes.Orange;
                this.lblObjectType.Foreground = Brushes.Orange;
            }
            else
            {
                // 印刷モードに応じて枠表示
                switch (this.ObjectData.PrintMode)
                {
                    case EnumPrintMode.Print:
                        {
                            // A global data reference changes only the green channel to 0x80, so
                            // the print mode still shows in the other channels. For Print, this
                            // gives black without a reference and dark green with one.
                            var oColorBrush = new SolidColorBrush(Color.FromRgb(0x00, (byte)(bGlobalRefered ? 0x80 : 0x00), 0x00));
                            this.rctObjectType.Stroke = oColorBrush;
                            this.lblObjectType.Foreground = oColorBrush;
                        }
                        break;
                    case EnumPrintMode.Condition:
                        {
                            // Condition mode: blue (0,0,0x80) alone, or teal (0,0x80,0x80) with a
                            // global reference.
                            var oColorBrush = new SolidColorBrush(Color.FromRgb(0x00, (byte)(bGlobalRefered ? 0x80 : 0x00), 0x80));
                            this.rctObjectType.Stroke = oColorBrush;
                            this.lblObjectType.Foreground = oColorBrush;
                        }
                        break;
                    case EnumPrintMode.NotPrint:
                        {
                            // NotPrint mode: grey 0x606060, or the greener 0x608060 with a global
                            // reference.
                            var oColorBrush = new SolidColorBrush(Color.FromRgb(0x60, (byte)(bGlobalRefered ? 0x80 : 0x60), 0x60));
                            this.rctObjectType.Stroke = oColorBrush;
                            this.lblObjectType.Foreground = oColorBrush;
                        }
                        break;
                    // An unknown print mode leaves the previous colours in place.
                    default:
                        break;
                }
            }
        }

        #endregion

        #region データ関連イベント

        /// <summary>
        /// 表示データのプロパティ変更イベント
        /// </summary>
        /// <param name="sender">このイベントを発生させたオブジェクト</param>
        /// <param name="e">プロパティ変更イベントの情報</param>
        private void ObjectData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Name is handled here. Other properties are left to handlers such as the one
            // OutRfidShape adds.
            if (e.PropertyName == "Name")
            {
                // 表示オブジェクト名表示設定
                this.txtObjectName.Text = this.ObjectData.Name;
            }
        }

        #endregion
    }
}
