/*
 * Wraps a DevExpress spin editor so that the bound data model holds an integer dot coordinate,
 * while the user edits the same quantity in dots, millimetres or inches. The data side is the
 * DotValue dependency property. The constructor binds the editor's own Value to DotValue two-way
 * through UnitConverterGDI, with m_oParameter supplying unit and density. Changes to unit, density
 * or the dot limits all end in SetMinMaxProperty, which converts the dot minimum, maximum and
 * current value into display units and reassigns MinValue, MaxValue and Value. UpdateSource and
 * UpdateTarget move data explicitly between DotValue and the model through a lazily created
 * SourceValue mirror binding, and the Validate handler passes converted limits to OnValidate
 * subscribers.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using TELRIVIA.MLV5.Common.Converters;
using TELRIVIA.MLV5.Common.Design;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// スピンエディットコントロール
    /// 座標の単位変換をサポートします
    /// </summary>
    public class CoordinateSpinEditGDI : SpinEditBase
    {
        // プロパティ
        [Description("座標変換で使用するヘッド密度を設定、取得します。")]
        [Category("dot座標変換")]
        public double Density
        {
            get
            {
                return m_oParameter.Density;
            }
            set
            {
                m_oParameter.Density = value;
                // After density is stored, SetMinMaxProperty is called with no argument, so it
                // redisplays whatever DotValue holds at this moment under the new density.
                SetMinMaxProperty();
            }
        }

        [Description("Dotデータから表示用に変換する単位を設定、取得します。\n初期値：dot(変換なし)")]
        [Category("dot座標変換")]
        public EnumCoordinateUnit CoordinateUnit
        {
            get
            {
                return m_oParameter.Unit;
            }
            set
            {
                // Assigning the unit that is already set does nothing, so format, step and
                // displayed value are not recomputed.
                if (m_oParameter.Unit != value)
                {
                    // The dot quantity is captured before the unit changes, so the redisplay below
                    // uses the value as it stood, whatever the format and step changes do to Value
                    // in between.
                    decimal nDotValue = DotValue;

                    m_oParameter.Unit = value;

                    // Decimal places and step are updated before SetMinMaxProperty assigns Value,
                    // so the converted number is shown in the new unit's format; for example,
                    // switching from Dot to Mm turns on float input with 4 decimals and a step of
                    // 1.
                    SetInputFormat();
                    SetIncrement();

                    SetMinMaxProperty(nDotValue);
                }
            }
        }

        /// <summary>
        /// Registered with no metadata, so DotValue defaults to 0; the data model binds to this
        /// property, and GetTargetValueBinding reads that binding back from it.
        /// </summary>
        public static readonly DependencyProperty DotValueProperty =
            DependencyProperty.Register("DotValue",
                                           typeof(int),
                                           typeof(CoordinateSpinEditGDI));

        [Description("Valueプロパティに表示されたデータのDotデータ単位を設定、取得します。")]
        [Category("dot座標変換")]
        public int DotValue
        {
            get
            {
                return (int)GetValue(DotValueProperty);
            }
            set
            {
                SetValue(DotValueProperty, value);
            }
        }
        // 最小値の有効性フラグ
        private bool m_bIsMinMaxEnabled = false;
        /// <summary>
        /// While false, SetMinMaxProperty leaves MinValue and MaxValue untouched and only
        /// reconverts the current value; the setter reapplies the limits at once.
        /// </summary>
        [Description("Dot単位での最小・最大値設定有無を設定、取得します。")]
        [Category("dot座標変換")]
        public bool IsDotMinMaxEnabled
        {
            get
            {
                return m_bIsMinMaxEnabled;
            }
            set
            {
                m_bIsMinMaxEnabled = value;
                SetMinMaxProperty();
            }
        }
        // 最小値
        private decimal m_iDotMinValue;
        [Description("Dot単位での最小値を設定、取得します。\nMinValueプロパティも単位に応じて変換設定されます。")]
        [Category("dot座標変換")]
        public decimal DotMinValue
        {
            get
            {
                return m_iDotMinValue;
            }
            set
            {
                m_iDotMinValue = value;
                SetMinMaxProperty();
            }
        }
        // 最大値
        private decimal m_iDotMaxValue;
        // 最大値の設定有無
        private bool m_bHasDotMaxValue = true;
        [Description("Dot単位の最大値を設定、取得します。\nMaxValueプロパティも単位に応じて変換設定されます。")]
        [Category("dot座標変換")]
        public decimal DotMaxValue
        {
            get
            {
                return m_iDotMaxValue;
            }
            set
            {
                m_iDotMaxValue = value;
                // Assigning a maximum here turns the upper limit back on, which SetDotRange
                // switches off when it is passed a null maximum.
                m_bHasDotMaxValue = true;
                SetMinMaxProperty();
            }
        }

        /// <summary>
        /// Private mirror of the model value, filled by the binding from GetSourceValueBinding;
        /// UpdateSource passes it with DotValue to ExplicitBindingUpdate.CanUpdate to decide
        /// whether a write-back is needed.
        /// </summary>
        private static readonly DependencyProperty SourceValueProperty =
                                DependencyProperty.Register("SourceValue", typeof(decimal), typeof(CoordinateSpinEditGDI), new PropertyMetadata(0M));
        private decimal SourceValue
        {
            get { return (decimal)GetValue(SourceValueProperty); }
            set { SetValue(SourceValueProperty, value); }
        }

        // 入力値バインダー
        private Binding m_SourceValueBinding;

        // 座標変換設定パラメータ
        private UnitConverterGDI.ConvertParam m_oParameter = new UnitConverterGDI.ConvertParam();
        /// <summary>
        /// Converts dot limits and values in code, apart from the converter instance held by the
        /// Value binding; both are given m_oParameter for unit and density.
        /// </summary>
        private UnitConverterGDI m_oConverter = new UnitConverterGDI();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CoordinateSpinEditGDI()
            : base()
        {
            // Binds the editor's Value to its own DotValue: display changes are converted back to
            // dots, and DotValue changes are converted for display.
            Binding objBind = new Binding("DotValue");
            objBind.Source = this;
            objBind.Mode = BindingMode.TwoWay;
            objBind.Converter = new UnitConverterGDI();
            objBind.ConverterParameter = m_oParameter;

            // パラメータより入力フォーマットを設定する
            SetInputFormat();

            // パラメータよりインクリメント量を設定する
            SetIncrement();
            // Format and increment are set before the binding is attached, so the first converted
            // value appears in the initial unit's format.
            BindingOperations.SetBinding(this, DevExpress.Xpf.Editors.SpinEdit.ValueProperty, objBind);
            // AllowLeaveEditor lets the user leave the editor while its value is invalid; errors
            // are then dealt with by validation and by UpdateSource.
            InvalidValueBehavior = InvalidValueBehavior.AllowLeaveEditor;
            AllowRoundOutOfRangeValue = true;

            // DevExpress 標準の Validate イベントにて確実に最大・最小値チェックを行う
            Validate += new DevExpress.Xpf.Editors.Validation.ValidateEventHandler(CoordinateSpinEditGDI_Validate);
        }

        /// <summary>
        /// データモデルに対してソースを更新する
        /// </summary>
        /// <param name="IsShownValidationError">エラー表示フラグ</param>
        /// <param name="IsRestoreOnValidationError">エラー時に値を戻すよう</param>
        public override void UpdateSource(bool IsShownValidationError = false, bool IsRestoreOnValidationError = false)
        {
            // The target binding is the binding the owner placed on DotValue; without one there is
            // no model to write to, so nothing happens.
            BindingExpression TargetValueBinding = GetTargetValueBinding();
            if (TargetValueBinding == null) return;

            // The mirror binding is created on first use and refreshed here, so SourceValue holds
            // the model's current value before the comparison below.
            BindingExpression SourceValueBinding = GetSourceValueBinding(TargetValueBinding);
            if (SourceValueBinding == null) return;

            // ソース値 > ターゲット値
            SourceValueBinding.UpdateTarget();

            // バリデーションエラー時
            if (HasValidationError)
            {
                // With a validation error nothing is written to the model; the two flags only
                // choose whether to show a message and whether to reload the display from the
                // model.
                if (IsShownValidationError) ShowMessageBox();
                if (IsRestoreOnValidationError) UpdateTarget(TargetValueBinding);
                return;
            }

            // Value設定直後は<Forms:SpinEdit.EditValue>が変樁ソョない
            // 理由は不明
            // <Forms:SpinEdit.Value>は値が反映される
            // 設定直後に EditValue に値設定することで対応
            EditValue = Value;

            // データモデルの値と表示値が異なるかどうか？
            //  異なる場合にのみ、データモデルに対してソースを更新する
            if (ExplicitBindingUpdate.CanUpdate<decimal>(DotValue, SourceValue) == false) return;

            // NotifyUpdating and NotifyUpdated bracket the write to the model and run only when a
            // write actually happens.
            NotifyUpdating();
            // ターゲット値 > データモデル
            // 出力先が異なった場合、OtherPropertyChanged(Window更新通知)が発行される
            TargetValueBinding.UpdateSource();

            NotifyUpdated();
        }

        /// <summary>
        /// ターゲットに対するデータモデルの値を更新する
        /// </summary>
        public override void UpdateTarget()
        {
            // Makes sure the SourceValue mirror exists and is current, then reloads DotValue and
            // the displayed text from the model.
            BindingExpression TargetValueBinding = GetTargetValueBinding();
            if (TargetValueBinding == null) return;

            BindingExpression SourceValueBinding = GetSourceValueBinding(TargetValueBinding);
            if (SourceValueBinding == null) return;

            SourceValueBinding.UpdateTarget();

            // ターゲット値 > 表示値
            UpdateTarget(TargetValueBinding);
        }

        /// <summary>
        /// Dotデータでの座標範囲を一括設定する
        /// </summary>
        /// <param name="eCoordinateUnit">単位</param>
        /// <param name="nDensity">密度</param>
        /// <param name="nDotMinValue">Dot単位での最小値</param>
        /// <param name="nDotMaxValue">Dot単位の最大値</param>
        public void SetDotRange(EnumCoordinateUnit eCoordinateUnit, double nDensity, decimal? nDotMinValue, decimal? nDotMaxValue)
        {
            // Validation is switched off while unit, density and limits change together, so
            // SetMinMaxProperty sees it as false and skips DoValidate.
            CausesValidation = false;

            // Captured before the unit changes, so the same dot value is reconverted into the new
            // unit.
            decimal nCurrentDotValue = DotValue;
            bool bReCalculateMinMax = false;

            // オートマスクを一時的に無効にする
            bool isWorkAutoMask = IsAutoMask;
            if (isWorkAutoMask) IsAutoMask = false;

            // パラメータ設定
            if (eCoordinateUnit != m_oParameter.Unit)
            {
                m_oParameter.Unit = eCoordinateUnit;
                bReCalculateMinMax = true; // MinMaxの再計算
            }
            // A density change is only stored here; the single SetMinMaxProperty call below covers
            // its redisplay.
            if (nDensity != m_oParameter.Density)
            {
                m_oParameter.Density = nDensity;
            }

            // 最大・最小値の設定
            m_bIsMinMaxEnabled = true;
            // The limits go into the fields rather than the properties, so SetMinMaxProperty runs
            // once at the end instead of after each assignment; IsDotMinMaxEnabled has just been
            // forced on.
            if (nDotMinValue != null)
            {
                m_iDotMinValue = (decimal)nDotMinValue;
            }
            else
            {
                m_iDotMinValue = 0;
                // A null minimum stores 0 dots; the MinValue cleared here is set again by
                // SetMinMaxProperty below from that stored 0.
                MinValue = null;
            }

            if (nDotMaxValue != null)
            {
                m_iDotMaxValue = (decimal)nDotMaxValue;
                m_bHasDotMaxValue = true;
            }
            else
            {
                m_iDotMaxValue = 0;
                // A null maximum clears m_bHasDotMaxValue, so SetMinMaxProperty keeps MaxValue
                // null and the editor has no upper bound until DotMaxValue is set again.
                m_bHasDotMaxValue = false;
                MaxValue = null;
            }

            // 入力フォーマットを再設定する
            if (bReCalculateMinMax)
            {
                // Format and step are refreshed only when the unit really changed.
                SetInputFormat();
                SetIncrement();
            }

            // MinMaxプロパティを単位に応じて設定する
            SetMinMaxProperty(nCurrentDotValue);

            // The saved IsAutoMask state is put back and validation re-enabled, but DoValidate is
            // not called at this point.
            IsAutoMask = isWorkAutoMask;
            CausesValidation = true;
        }

        /// <summary>
        /// 座標レイアウトを更新する(表示値更新)
        /// </summary>
        public void UpdateCoordinateLayout()
        {
            // Redisplays DotValue and the limits using the current unit, density and dot limits.
            SetMinMaxProperty();
        }

        /// <summary>
        /// MinValue、MaxValueプロパティを設定する
        /// </summary>
        /// <param name="nDotValue">Dotデータでの現在値</param>
        private void SetMinMaxProperty(decimal? nDotValue = null)
        {
            // Without dot limits only Value is recomputed from DotValue; MinValue and MaxValue
            // keep what they held.
            if (IsDotMinMaxEnabled)
            {
                // Dotデータでの最小値、最大値
                decimal nDotMinValue = (decimal)m_oConverter.Convert(DotMinValue, typeof(decimal), m_oParameter, CultureInfo.CurrentCulture);
                decimal nDotMaxValue = (decimal)m_oConverter.Convert(DotMaxValue, typeof(decimal), m_oParameter, CultureInfo.CurrentCulture);

                // Validation is held off while MinValue, MaxValue and Value change one after
                // another, and the caller's setting is restored afterwards.
                bool bCausesValidation = CausesValidation;
                CausesValidation = false;

                // 規制時はDotデータでの現在値を変換して取得する
                if (nDotValue == null)
                {
                    // Without an argument the live DotValue is used; callers that change the unit
                    // first pass the value they captured beforehand.
                    nDotValue = DotValue;
                }

                // 最小値の設定
                if (nDotMinValue < 0)
                {
                    // 負(0より小さい数値)設定可能値の場合は、Dot単位に応じた最小値を設定する
                    MinValue = nDotMinValue;
                }
                else
                {
                    // 最小値の設定
                    MinValue = 0;
                }

                // 最小値 < 最大値の場合のみ最大値を設定し、それ以外は最小値を最大値とする
                if (!m_bHasDotMaxValue)
                {
                    // No upper bound when the maximum was cleared through SetDotRange.
                    MaxValue = null;
                }
                else if (MinValue < nDotMaxValue)
                {
                    // Worked cases with converted limits: min -5 and max 100 give MinValue -5 and
                    // MaxValue 100; min 3 and max 2 give MinValue 0 and MaxValue 2, because a
                    // non-negative minimum is shown as 0; min -5 and max -10 give MinValue -5 and
                    // MaxValue -5.
                    MaxValue = nDotMaxValue;
                }
                else
                {
                    MaxValue = nDotMinValue;
                }

                // Dotデータでの現在値を単位に応じて変換し、設定する
                Value = (decimal)m_oConverter.Convert(nDotValue, typeof(decimal), m_oParameter, CultureInfo.CurrentCulture);

                // DoValidate runs only if validation was on when this method was entered, which is
                // not the case during SetDotRange.
                CausesValidation = bCausesValidation;

                if (CausesValidation)
                {
                    DoValidate();
                }
            }
            else
            {
                // Conversion still uses the current unit and density, so changing either
                // redisplays the value even without limits.
                Value = (decimal)m_oConverter.Convert(DotValue, typeof(decimal), m_oParameter, CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// インクリメント量を設定
        /// </summary>
        private void SetIncrement()
        {
            // Spin step is 1 for millimetres, 0.1 for inches, and 10 for dots and any other unit.
            switch (m_oParameter.Unit)
            {
                case EnumCoordinateUnit.Mm:
                    Increment = 1;
                    break;

                case EnumCoordinateUnit.Inch:
                    Increment = 0.1M;
                    break;

                default:
                    Increment = 10;
                    break;
            }
        }

        // 小数点桁設定
        private void SetInputFormat()
        {
            // Millimetres and inches accept decimals with 4 places and dots accept only integers;
            // any other unit leaves the current format unchanged.
            switch (m_oParameter.Unit)
            {
                case EnumCoordinateUnit.Mm:
                case EnumCoordinateUnit.Inch:
                    IsFloatValue = true;
                    DecimalPlaces = 4;
                    break;

                case EnumCoordinateUnit.Dot:
                    IsFloatValue = false;
                    DecimalPlaces = 0;
                    break;
            }
        }

        /// <summary>
        /// Returns the owner's binding on DotValue, the link to the data model, or null when there
        /// is none.
        /// </summary>
        private BindingExpression GetTargetValueBinding()
        {
            // 入力値元バインダーの取得
            return GetBindingExpression(DotValueProperty);
        }

        private BindingExpression GetSourceValueBinding(BindingExpression TargetValueBinding)
        {
            // The mirror binding is built once, from the target binding passed on the first call;
            // later calls reuse it whatever their argument.
            if (m_SourceValueBinding == null)
            {
                // バインダーの作成
                m_SourceValueBinding = ExplicitBindingUpdate.CreateSourceValueBinding(TargetValueBinding);

                // セット
                SetBinding(SourceValueProperty, m_SourceValueBinding);
            }

            // 入力値バインダーの取得
            return GetBindingExpression(SourceValueProperty);
        }


        private void UpdateTarget(BindingExpression TargetValueBinding)
        {
            // Pulls the model value into DotValue, which updates Value through the internal
            // binding; the inner TextBox or TextBlock text and EditValue are then set directly
            // from Text and Value.
            TargetValueBinding.UpdateTarget();

            // 入力コントロールの表示テキストを直接更新する
            // なぜか再描写されない
            if (EditCore is System.Windows.Controls.TextBox)
            {
                ((System.Windows.Controls.TextBox)(object)EditCore).Text = Text;
            }
            else
            if (EditCore is System.Windows.Controls.TextBlock)
            {
                ((System.Windows.Controls.TextBlock)(object)EditCore).Text = Text;
            }

            // Value設定直後は<Forms:SpinEdit.EditValue>が変樁ソョない
            // 理由は不明
            // <Forms:SpinEdit.Value>は値が反映される
            // 値変更後に EditValue に値設定することで対応
            EditValue = Value;
        }

        // 手動バリデートイベント
        public delegate void ValidateEventHandler(object sender, ValidationEventArgs e, object oMinValue, object oMaxValue);
        /// <summary>
        /// 手動バリデートイベント
        /// </summary>
        public event ValidateEventHandler OnValidate;
        /// <summary>
        /// Does no range check of its own and only hands the limits to OnValidate subscribers; with
        /// no subscriber the event arguments are left untouched.
        /// </summary>
        private void CoordinateSpinEditGDI_Validate(object sender, ValidationEventArgs e)
        {
            // 手動バリデートイベント登録時イベントにて処理を任せる
            if (OnValidate != null)
            {
                object oMinValue = null;
                object oMaxValue = null;
                // 最小値設定時は、最小値をVALUE値として返し、登録側で処理を行う
                if (MinValue != null)
                {
                    // The limit passed on is the stored dot minimum converted to display units,
                    // which can differ from MinValue, since SetMinMaxProperty shows any
                    // non-negative minimum as 0; a null MinValue means no lower bound and is
                    // passed on as null.
                    oMinValue = m_oConverter.Convert(m_iDotMinValue, typeof(decimal), m_oParameter, CultureInfo.CurrentCulture);
                }
                if (MaxValue != null)
                {
                    oMaxValue = m_oConverter.Convert(m_iDotMaxValue, typeof(decimal), m_oParameter, CultureInfo.CurrentCulture);
                }

                OnValidate(sender, e, oMinValue, oMaxValue);
            }
        }
    }
}
