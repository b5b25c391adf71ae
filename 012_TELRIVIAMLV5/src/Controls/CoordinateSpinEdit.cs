/*
 * Displays and edits a coordinate that is stored as an integer dot count, while the spin editor
 * shows it in a chosen unit. The constructor binds the editor's Value two-way to this control's
 * own DotValue through a UnitConverter, with m_oParameter (unit and density) as the converter
 * parameter. Changing the unit, density or dot limits goes through SetMinMaxProperty, which
 * converts the dot limits into MinValue/MaxValue and rewrites Value from a dot count. UpdateSource
 * and UpdateTarget override the base versions so they work on the external binding of DotValue
 * rather than Value. The dot count is written to its source only when validation passes, and an
 * AllowNull rule keeps an empty field from being stored as 0.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Converters;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// Dot座標にひもづいたSpinEditを介して座標の長さを表示、設定するコントロールを
    /// 提供します。
    /// </summary>
    /// <remarks>
    /// 本コントロールで提供するValueプロパティはDot座標を保持します。
    /// また、コントロール内部で単位変換バインディングが設定を始めとする機能を
    /// 提供します。
    /// SpinEditに付与されている諸機能は本コントロールでもそのまま使用できます。
    /// </remarks>
    public class CoordinateSpinEdit : SpinEditBase
    {
        /// <summary>
        /// 本来の座標を表現する依存関係プロパティ。
        /// </summary>
        public static readonly DependencyProperty DotValueProperty =
            DependencyProperty.Register("DotValue", typeof(int), typeof(CoordinateSpinEdit));

        /// <summary>
        /// SpinEditBaseのソースとなるバインド元のSourceValueの依存関係プロパティ。
        /// </summary>
        /// <remarks>
        /// Valueプロパティは本コントロールDot単位に固定されますので
        /// 明示的バインディングに関連するプロパティは本コントロールで実装してあります。
        /// </remarks>
        private static readonly DependencyProperty SourceValueProperty =
            DependencyProperty.Register("SourceValue", typeof(decimal), typeof(CoordinateSpinEdit),
                                        new PropertyMetadata(default(decimal)));

        /// <summary>
        /// Valueプロパティに入力値を格納する直前に入力値に対して特定の判定を行う
        /// コールバックを定義するデリゲートのシグネチャーを表します。
        /// </summary>
        /// <param name="sender">イベントの発生源。</param>
        /// <param name="e">CoordinateSpinEdit.Validateイベントのイベント データ。</param>
        /// <param name="oMinValue">Valueプロパティに格納するMinValueの値。</param>
        /// <param name="oMaxValue">Valueプロパティに格納するMaxValueの値。</param>
        public delegate void ValidateEventHandler(object sender, ValidationEventArgs e, object oMinValue, object oMaxValue);

        /// <summary>
        /// Valueプロパティに入力値を格納する直前に入力値に対して特定の判定を行う
        /// イベントを提供します。
        /// </summary>
        public event ValidateEventHandler OnValidate;

        /// <summary>
        /// Conversion settings (unit and density) that the properties and SetDotRange change. The
        /// constructor hands it to the Value binding as converter parameter, and every manual
        /// conversion through m_oConverter uses it.
        /// </summary>
        private TELRIVIA.MLV5.Common.Converters.UnitConverter.ConvertParam m_oParameter =
            new TELRIVIA.MLV5.Common.Converters.UnitConverter.ConvertParam();    // 変換パラメータ
        /// <summary>
        /// Converter for the manual conversions in SetMinMaxProperty and the Validate handler; the
        /// Value binding gets its own UnitConverter instance.
        /// </summary>
        private UnitConverter m_oConverter = new UnitConverter();                   // 変換クラス
        /// <summary>
        /// Dot-unit limits that SetMinMaxProperty converts into MinValue/MaxValue, and that the
        /// Validate handler converts into the bounds it passes to OnValidate.
        /// </summary>
        private decimal m_iDotMinValue;                                     // Validate用Dotでの最小値
        private decimal m_iDotMaxValue;                                     // Validate用Dotでの最大値
        /// <summary>
        /// Becomes false only when SetDotRange receives a null maximum, and the DotMaxValue setter
        /// sets it back to true; while it is false, SetMinMaxProperty clears MaxValue.
        /// </summary>
        private bool m_bHasDotMaxValue = true;                              // Validate用最大値の設定有無
        /// <summary>
        /// Set through IsDotMinMaxEnabled, or directly by SetDotRange so that the setter's
        /// recalculation is skipped; it selects the branch that SetMinMaxProperty runs.
        /// </summary>
        private bool m_bIsMinMaxEnabled;                                    // Validate用最小最大値判定
        /// <summary>
        /// Created from the DotValue binding on the first UpdateSource or UpdateTarget call and
        /// reused afterwards.
        /// </summary>
        private Binding m_SourceValueBinding;                               // ソースとなるバインド設定(外部コントロールの可能性があるのでProperty制約に縛らないよう自身のインスタンスを保持)
        /// <summary>
        /// Read only by UpdateSource.
        /// </summary>
        private bool m_bAllowNull;                                          // 値が未設定の場合、EditValueの0を設定を回避

        /// <summary>
        /// 初期化します。
        /// </summary>
        public CoordinateSpinEdit()
            : base()
        {
            // Value is bound to this control's own DotValue, so the editor shows the converted dot
            // count. Because the binding is two-way, a typed value is converted back into
            // DotValue.
            Binding oBinding = new Binding("DotValue");

            // 本クラスで提供でDPを明示的バインディングに使用
            oBinding.Source = this;
            oBinding.Mode = BindingMode.TwoWay;

            // 単位変換バインディングを生成
            oBinding.Converter = new UnitConverter();
            oBinding.ConverterParameter = m_oParameter;

            // 入力フォーマット設定
            SetInputFormat();

            // アップダウンの加算係数をm_oParameterに基づいて設定
            SetIncrement();

            // Dot→UnitConverter→Valueプロパティに明示座標バインド
            BindingOperations.SetBinding(this, SpinEdit.ValueProperty, oBinding);

            // 無効値の場合はエディタを離れない
            InvalidValueBehavior = InvalidValueBehavior.WaitForValidValue;
            // Repeats the base constructor's settings; the Validate subscription that follows
            // forwards each DevExpress validation to OnValidate.
            AllowRoundOutOfRangeValue = true;

            // バリデーションイベントを設定
            Validate += new DevExpress.Xpf.Editors.Validation.ValidateEventHandler(CoordinateSpinEdit_Validate);
        }

        #region プロパティ
        /// <summary>
        /// 座標変換で使用するヘッド密度を設定、取得します。
        /// </summary>
        [Description("座標変換で使用するヘッド密度を設定、取得します。")]
        [Category("dot座標変換")]
        public double Density
        {
            get { return m_oParameter.Density; }
            set
            {
                // 値を保持するのみ
                m_oParameter.Density = value;
                // Recomputes the limits and shows the current DotValue under the new density.
                // Unlike a unit change, the input format and the increment stay as they are.
                SetMinMaxProperty();
            }
        }

        /// <summary>
        /// Dotデータから表示用に変換する単位を設定、取得します。
        /// 初期値：dot(変換なし)
        /// </summary>
        [Description("Dotデータから表示用に変換する単位を設定、取得します。\n初期値：dot(変換なし)")]
        [Category("dot座標変換")]
        public EnumCoordinateUnit CoordinateUnit
        {
            get { return m_oParameter.Unit; }
            set
            {
                // Only an actual change runs the rebuild, so assigning the current unit leaves
                // Value, format and limits untouched.
                if (!m_oParameter.Unit.Equals(value))
                {
                    // Dot単位のValue生成
                    decimal nDotValue = DotValue;

                    // 変換パラメータを更新
                    m_oParameter.Unit = value;

                    // Dot単位のデータを再構築
                    SetInputFormat();
                    SetIncrement();
                    // The dot count captured before the unit, format and increment were changed is
                    // the one that gets reconverted, so Value shows that same count in the new
                    // unit. For example, switching from dot to inch makes the editor a float with
                    // 4 decimals and an increment of 0.1.
                    SetMinMaxProperty(nDotValue);
                }
            }
        }

        /// <summary>
        /// Valueプロパティに表示されたデータのDotデータ単位を設定、取得します。
        /// </summary>
        /// <remarks>
        /// Validationにて範囲外だったりした場合も情報は保持します。
        /// </remarks>
        [Description("Valueプロパティに表示されたデータのDotデータ単位を設定、取得します。")]
        [Category("dot座標変換")]
        public int DotValue
        {
            // The dependency property is registered without metadata, so DotValue is 0 until it is
            // set or bound.
            get { return ((int)GetValue(DotValueProperty)); }
            set { SetValue(DotValueProperty, value); }
        }

        /// <summary>
        /// Dot座標単位での最小・最大値設定有無を設定、取得します。
        /// </summary>
        /// <remarks>
        /// IsDotMinMaxEnabledがTrueの場合は座標変換の有無に関わらず、本プロパティのDotMinValue、DotMaxValueに
        /// 基づく最小・最大値をValidateタイミングで行います。
        /// MinValue、MaxValueプロパティは自動で更新され、Dot値が800dotでInchで表現した場合は
        /// 15.9375inchの様に設定されるため直接マスタ値を参考にプログラミングできます。
        /// </remarks>
        [Description("Dot単位での最小・最大値設定有無を設定、取得します。")]
        [Category("dot座標変換")]
        public bool IsDotMinMaxEnabled
        {
            get { return m_bIsMinMaxEnabled; }
            set
            {
                m_bIsMinMaxEnabled = value;
                // Takes effect at once. When enabled, the limits are converted and DoValidate runs
                // if validation is on; when disabled, only Value is reconverted and
                // MinValue/MaxValue keep what they last held.
                SetMinMaxProperty();
            }
        }

        /// <summary>
        /// Dot単位での最小値を設定、取得します。
        /// </summary>
        /// <remarks>
        /// MinValueプロパティも単位に応じて変換設定されます。
        /// </remarks>
        [Description("Dot単位での最小値を設定、取得します。\nMinValueプロパティも単位に応じて変換設定されます。")]
        [Category("dot座標変換")]
        public decimal DotMinValue
        {
            get { return m_iDotMinValue; }
            set
            {
                m_iDotMinValue = value;
                // Setting either dot limit calls SetMinMaxProperty even when IsDotMinMaxEnabled is
                // false, in which case only Value is reconverted and the new limit waits until the
                // check is enabled.
                SetMinMaxProperty();
            }
        }

        /// <summary>
        /// Dot単位の最大値を設定、取得します。
        /// </summary>
        /// <remarks>
        /// MaxValueプロパティも単位に応じて変換設定されます。
        /// </remarks>
        [Description("Dot単位の最大値を設定、取得します。\nMaxValueプロパティも単位に応じて変換設定されます。")]
        [Category("dot座標変換")]
        public decimal DotMaxValue
        {
            get { return m_iDotMaxValue; }
            set
            {
                m_iDotMaxValue = value;
                // Assigning any maximum, including 0, restores the maximum that a null maximum in
                // SetDotRange had switched off.
                m_bHasDotMaxValue = true;
                SetMinMaxProperty();
            }
        }

        /// <summary>
        /// 値が未設定の場合、EditValueに0を設定することを回避する指定を設定、取得します。
        /// </summary>
        /// <remark>
        /// 値が未設定の場合、EditValueに自動で0を設定します。結果的にSourceValueが
        /// ０になるため、ServiceSettingのような値が未設定である。という業務が必要な場合は
        /// Trueに設定してください。
        /// </remark>
        [Description("値が未設定の場合、EditValueに0を設定することを回避するか設定、取得します。")]
        [Category("dot座標変換")]
        public bool AllowNull
        {
            get { return m_bAllowNull; }
            set { m_bAllowNull = value; }
        }

        /// <summary>
        /// Value依存関係プロパティ。ソースとなるバインディング情報で明示的に更新することを目的
        /// </summary>
        private decimal SourceValue
        {
            // This private SourceValue hides the base class's public one. It uses this class's own
            // SourceValueProperty, which holds the source value of the DotValue binding rather
            // than that of Value.
            get { return (decimal)GetValue(SourceValueProperty); }
            set { SetValue(SourceValueProperty, value); }
        }
        #endregion

        #region パブリック関数
        /// <summary>
        /// Dot座標設定関数。
        /// コンストラクタで構築されるデフォルトのコンバータパラメータ上書後に
        /// Dot座標を再構築した値をValueをUpdateする。
        /// </summary>
        /// <param name="eCoordinateUnit">生成するDot座標の単位を指定。</param>
        /// <param name="nDensity">ヘッド密度を指定。</param>
        /// <param name="nDotMinValue">最小Dot座標値を指定。</param>
        /// <param name="nDotMaxValue">最大Dot座標値を指定。</param>
        public void SetDotRange(EnumCoordinateUnit eCoordinateUnit,
                                double nDensity,
                                decimal? nDotMinValue,
                                decimal? nDotMaxValue)
        {
            // Validateを一時的に無効化
            CausesValidation = false;

            // 共通変数
            decimal nDotValue = DotValue;

            // Value判定フラグ
            bool IsReIncrement = false;

            // 書式自動設定モードを保持して一時的に強制Off
            bool IsAutoMask = this.IsAutoMask;
            // Validation is already off and auto mask goes off here, so replacing MinValue and
            // MaxValue neither validates nor rebuilds Mask on each step. Restoring IsAutoMask at
            // the end rebuilds the mask once from the final MaxValue, and the method always ends
            // with validation on, whatever it was before.
            if (IsAutoMask)
            {
                this.IsAutoMask = false;
            }

            // パラメータ書き換え判定
            if (!eCoordinateUnit.Equals(m_oParameter.Unit))
            {
                m_oParameter.Unit = eCoordinateUnit;
                // Only a unit change needs a new input format and increment, so it is recorded and
                // applied after the limits are stored.
                IsReIncrement = true;
            }

            // ヘッド密度書き換え判定
            if (!nDensity.Equals(m_oParameter.Density))
            {
                // A density change only affects conversions, and the final SetMinMaxProperty call
                // redoes those.
                m_oParameter.Density = nDensity;
            }

            // Dot座標判定
            m_bIsMinMaxEnabled = true;

            // 最小値(クリックしたらValidateが走ってしまいMaxValueプロパティがクリアされてしまう)
            // なので、この段階で設定はしない
            if (nDotMinValue == null)
            {
                m_iDotMinValue = 0;
                // A null limit sets the dot limit to 0 and clears MinValue; SetMinMaxProperty
                // still computes a bound from the 0, so the minimum does not end up absent.
                MinValue = nDotMinValue;
            }
            else
            {
                m_iDotMinValue = nDotMinValue.Value;
            }

            // 最大値(クリックしたらValidateが走ってしまいMinValueプロパティがクリアされてしまう)
            // なので、この段階で設定はしない
            if (nDotMaxValue == null)
            {
                m_iDotMaxValue = 0;
                // Unlike the minimum, a null maximum stays cleared: SetMinMaxProperty leaves
                // MaxValue null.
                m_bHasDotMaxValue = false;
                MaxValue = nDotMaxValue;
            }
            else
            {
                m_iDotMaxValue = nDotMaxValue.Value;
                m_bHasDotMaxValue = true;
            }

            // The min/max check and the limits were written to fields, not properties, so nothing
            // has been recomputed yet. The format update here and the SetMinMaxProperty call below
            // apply everything against the dot value captured at the start. SetMinMaxProperty runs
            // with validation off, so it does not call DoValidate.
            if (IsReIncrement)
            {
                // 書式設定更新
                SetInputFormat();

                // アップダウンの加算係数をm_oParameterに基づいて設定
                SetIncrement();
            }

            // 表示更新
            SetMinMaxProperty(nDotValue);

            // 書式自動設定モードを戻す
            this.IsAutoMask = IsAutoMask;

            // Validateを有効に戻す
            CausesValidation = true;
        }

        /// <summary>
        /// 座標変換レイアウトを再編成する機能を提供します。
        /// この機能では新たにDot値を取得しません。コンバータパラメータ上書後に
        /// 既存Dot座標値を再構築した値をValueをUpdateする。
        /// </summary>
        /// <remarks>
        /// 単位変換例(0.01mm/dot、Dot単位設定時の最小・最大値変換した値を使用する機能)
        /// ① Dotを800に設定して(600DPIのプリンタで134mmの行)、ラジオボタンでmmを選択した直後に
        ///    本関数を実施すると、134.08mmと表示される。
        /// ② inchや他のラジオボタンなどに切り替え、ラジオボタンでmmを再選択した直後に
        ///    本関数を実施しても、134.08mmのまま表示される。(以前の表示結果をベースに変換する動きである)
        /// </remarks>
        public void UpdateCoordinateLayout()
        {
            // Passes no dot value, so SetMinMaxProperty reconverts the DotValue currently held
            // rather than the displayed Value.
            SetMinMaxProperty();
        }
        #endregion

        #region プライベートメンバ関数
        /// <summary>
        /// 単位変換を行いValueプロパティを更新します。
        /// 事前にMinValue、MaxValueプロパティ判定状態、表示単位、選択されているプリンタヘッド密度を元にValidate用の最小・最大座標を再編成します。
        /// </summary>
        /// <remarks>
        /// IsDotMinMaxEnabledがFalseの場合は座標変換のみでValueを再生成し、MinValue、MaxValueは
        /// 座標変換は行いません。
        /// IsDotMinMaxEnabledがTrueの場合はDotMinValue、DotMaxValueを単位変換した結果がMinValue、MaxValueに設定され、
        /// 次に既存のDotValueを座標変換しMinValue、MaxValueで文表範囲となる場合はそのまま、範囲外の場合はMinValue、MaxValue以上者はMaxValue、
        /// MinValue未満未満はMinValueでValueが上書更新されます。
        /// </remarks>
        /// <param name="nDotValue">更新するDot値を指定する場合は値を格納（指定しない場合は既存DotValueを使用するため外部値指定も可能）。</param>
        private void SetMinMaxProperty(decimal? nDotValue = null)
        {
            // The enabled branch rewrites MinValue, MaxValue and Value, then restores the caller's
            // CausesValidation and validates once if it is on. The disabled branch only reconverts
            // Value.
            if (IsDotMinMaxEnabled)
            {
                // 最小値更新
                decimal nMinValue = (decimal)m_oConverter.Convert(DotMinValue, typeof(decimal), m_oParameter, System.Globalization.CultureInfo.CurrentCulture);
                bool bCausesValidation = CausesValidation;
                // The previous setting is kept so the assignments below run with validation off
                // and the caller's setting comes back afterwards.
                CausesValidation = false;

                // Dot値が指定されていない場合は現状を引き継ぐ
                if (!nDotValue.HasValue)
                {
                    // With no argument, the DotValue currently held is reconverted.
                    nDotValue = DotValue;
                }

                if (nMinValue < 0)
                {
                    MinValue = nMinValue;
                }
                else
                {
                    MinValue = 0;
                }

                // 最大値更新
                decimal nMaxValue = (decimal)m_oConverter.Convert(DotMaxValue, typeof(decimal), m_oParameter, System.Globalization.CultureInfo.CurrentCulture);
                // A maximum marked absent clears MaxValue, even though the converted maximum was
                // still computed above.
                if (!m_bHasDotMaxValue)
                {
                    MaxValue = null;
                }
                else if (MinValue < nMaxValue)
                {
                    MaxValue = nMaxValue;
                }
                else
                {
                    // When the converted maximum is not above MinValue, the converted minimum
                    // becomes MaxValue instead.
                    MaxValue = nMinValue;
                }

                // 準備ができたら移行するので、この時点でValidateされていなくても
                // 受信タイミングで正しく確定されるため問題ない
                Value = (decimal)m_oConverter.Convert(nDotValue, typeof(decimal), m_oParameter, System.Globalization.CultureInfo.CurrentCulture);
                CausesValidation = bCausesValidation;

                // Validate有効な場合は、即Validateもしておく
                if (CausesValidation)
                {
                    // Validation runs here only if the caller had it on, so calls from SetDotRange
                    // never validate inside this method.
                    this.DoValidate();
                }
            }
            else
            {
                // Dot→UnitConverter→Valueプロパティに明示座標バインド
                Value = (decimal)(m_oConverter.Convert(DotValue, typeof(decimal), m_oParameter, System.Globalization.CultureInfo.CurrentCulture));

                // Validateはメソッド内では不要(Validate用のメンバが変わっていないので
                // 呼び出し側から感知する必要あり)
            }
        }

        /// <summary>
        /// 単位変換に応じて矢印操作で増加する値を設定する。
        /// </summary>
        private void SetIncrement()
        {
            // Step per spin button: 1 in mm, 0.1 in inch, and 10 in dot or any other unit.
            switch (m_oParameter.Unit)
            {
                case EnumCoordinateUnit.Mm:
                    Increment = 1M;
                    break;
                case EnumCoordinateUnit.Inch:
                    Increment = 0.1M;
                    break;
                case EnumCoordinateUnit.Dot:
                default:
                    Increment = 10M;
                    break;
            }
        }

        /// <summary>
        /// 表示単位に基づいて入力書式を更新する。
        /// </summary>
        private void SetInputFormat()
        {
            // IsFloatValue is set before DecimalPlaces because the DecimalPlaces setter rebuilds
            // the auto mask, and the mask only gets a fractional part when IsFloatValue is true. A
            // unit outside these three cases leaves both settings unchanged.
            switch (m_oParameter.Unit)
            {
                case EnumCoordinateUnit.Mm:
                case EnumCoordinateUnit.Inch:
                    // 浮動少数モード
                    IsFloatValue = true;
                    DecimalPlaces = 4;
                    break;
                case EnumCoordinateUnit.Dot:
                    IsFloatValue = false;

                    // 整数モード
                    DecimalPlaces = 0;
                    break;
            }
        }

        /// <summary>
        /// DotValue依存関係プロパティのバインディングを取得します。
        /// </summary>
        /// <returns></returns>
        private BindingExpression GetTargetValueBinding()
        {
            // Unlike the base class, this looks up the external binding on DotValue, because the
            // constructor binds Value internally to DotValue.
            return GetBindingExpression(DotValueProperty);
        }

        /// <summary>
        /// ソースとなるSourceValueプロパティのバインディングを取得します。
        /// SourceValueプロパティのバインディングが設定されていない場合は当関数内で自動生成します。
        /// </summary>
        /// <param name="TargetValueBinding"></param>
        /// <returns></returns>
        private BindingExpression GetSourceValueBinding(BindingExpression TargetValueBinding)
        {
            // SourceValueプロパティのバインド未設定の場合は、Valueから取得して生成
            if (m_SourceValueBinding == null)
            {
                // The SourceValue binding is derived from the DotValue binding and attached to
                // this class's private SourceValueProperty; a DotValue binding replaced later is
                // not picked up.
                m_SourceValueBinding = ExplicitBindingUpdate.CreateSourceValueBinding(TargetValueBinding);

                // SourceValueプロパティにソースとなるバインディング情報を設定する
                BindingOperations.SetBinding(this, SourceValueProperty, m_SourceValueBinding);
            }

            return GetBindingExpression(SourceValueProperty);
        }

        /// <summary>
        /// Dot依存関係プロパティ。ソースとなるバインディング情報で明示的に更新することを目的
        /// </summary>
        /// <param name="TargetValueBinding">Valueプロパティのバインディング</param>
        private void UpdateTarget(BindingExpression TargetValueBinding)
        {
            // ソースを元にターゲットに転写
            TargetValueBinding.UpdateTarget();

            // TextBoxになっている場合は確実に更新しないと移動による文字取得でValueとのズレが生じる可能性がある為
            if (EditCore is TextBox)
            {
                ((TextBox)EditCore).Text = this.Text;
            }
            else if (EditCore is TextBlock)
            {
                ((TextBlock)EditCore).Text = this.Text;
            }

            // EditValueを更新
            this.EditValue = Value;
        }
        #endregion

        #region イベントハンドラ
        /// <summary>
        /// Forwards validation to OnValidate with bounds recomputed from the dot fields in the
        /// current unit. Each bound is passed only when the matching MinValue/MaxValue is set and
        /// is null otherwise, so a maximum cleared by SetDotRange reaches the handler as null.
        /// </summary>
        private void CoordinateSpinEdit_Validate(object sender, ValidationEventArgs e)
        {
            if (OnValidate != null)
            {
                object oMinValue = null;
                object oMaxValue = null;

                if (this.MinValue != null)
                {
                    oMinValue = m_oConverter.Convert(m_iDotMinValue, typeof(decimal), m_oParameter, System.Globalization.CultureInfo.CurrentCulture);
                }

                if (this.MaxValue != null)
                {
                    oMaxValue = m_oConverter.Convert(m_iDotMaxValue, typeof(decimal), m_oParameter, System.Globalization.CultureInfo.CurrentCulture);
                }

                OnValidate(sender, e, oMinValue, oMaxValue);
            }
        }
        #endregion

        #region 仮想関数
        /// <summary>
        /// Value依存関係プロパティのソースとなるバインディング情報で明示的に更新する。
        /// </summary>
        public override void UpdateSource(bool IsShownValidationError = false, bool IsRestoreOnValidationError = false)
        {
            // Valueプロパティのバインディング内容を取得(ここまで実施してnullならバインド内容無)
            BindingExpression oTargetValueBinding = GetTargetValueBinding();
            // Nothing is written unless DotValue itself carries a binding.
            if (oTargetValueBinding == null) { return; }

            // Valueプロパティのソースなるバインド内容を取得
            BindingExpression oSourceValueBinding = GetSourceValueBinding(oTargetValueBinding);
            if (oSourceValueBinding == null) { return; }

            // ソースを互換(Validate設定されていればしていれば、SourceValueプロパティもエラー判定となる)
            oSourceValueBinding.UpdateTarget();

            // バリデーションエラー有無判定
            if (HasValidationError)
            {
                // エラー発生時のメッセージ表示オプションが設定されていれば表示
                if (IsShownValidationError)
                {
                    this.ShowMessageBox();
                }

                // エラー時にValueプロパティを戻すオプションが設定されていれば戻す
                if (IsRestoreOnValidationError)
                {
                    // Value/SourceValue更新。EditCoreも更新する。
                    UpdateTarget(oTargetValueBinding);
                }
            }
            else
            {
                // VLXモードで設定値が「なし」の場合にレートを操作しても保持できないため、無条件で
                // DotValueを初期値0に変更してもいいかも知れない（この場合、SourceValueは
                // 「なし」の状態が優先される）ので、この場合は更新を行わないとする。
                bool IsValueZero = false;
                // IsValueZero suppresses the write; IsExceptionUpdateSource forces it even when
                // CanUpdate refuses.
                bool IsExceptionUpdateSource = false;
                if (AllowNull)
                {
                    // With AllowNull, an empty editor whose Value reads 0 counts as not set.
                    // Nothing is written, so the source keeps its unset state instead of receiving
                    // 0.
                    if (EditValue == null || (EditValue != null && string.IsNullOrEmpty(EditValue.ToString())))
                    {
                        if (Value == 0)
                        {
                            IsValueZero = true;
                        }
                    }

                    if (!IsValueZero)
                    {
                        // For any other value, EditValue is aligned with Value before the write.
                        this.EditValue = Value;

                        // EditValueがnullの場合、Valueの変化が0でもSourceはnullのままの場合があるため(上の操作で直接は制御できない)
                        // 更新が必要かの判定を追加
                        if (Value == SourceValue && SourceValue == 0 && (IsKeyboardFocusWithin || this.IsLostFocusUpdateSource))
                        {
                            // Example: the source holds 0 and the user confirms 0 while focus is
                            // in the editor, or on focus loss. Value and SourceValue are both 0,
                            // so the write goes ahead even if CanUpdate rejects the pair.
                            IsExceptionUpdateSource = true;
                        }
                    }
                }
                else
                {
                    // Without AllowNull, an empty editor gets no special treatment and its Value
                    // is written.
                    this.EditValue = Value;
                }

                // 更新判定が非可なら処理無しリターン(更新判定はコントロールで判定するものではなく外部で判定される)
                if ((!ExplicitBindingUpdate.CanUpdate(this.DotValue, SourceValue) || IsValueZero) && !IsExceptionUpdateSource) { return; }

                // 明示更新
                NotifyUpdating();           // 更新前イベントを処理
                // CanUpdate received the integer DotValue and the decimal SourceValue; a case
                // marked IsValueZero has always returned before this point.
                oTargetValueBinding.UpdateSource();
                NotifyUpdated();            // 更新後イベントを処理
            }
        }

        /// <summary>
        /// Value依存関係プロパティのソースとなるバインディング情報で明示的に更新する。
        /// </summary>
        public override void UpdateTarget()
        {
            // Valueプロパティのバインディング内容を取得(ここまで実施してnullならバインド内容無)
            BindingExpression oTargetValueBinding = GetTargetValueBinding();
            // Reloads DotValue from its source, which through the internal binding redisplays
            // Value in the current unit; the editor text and EditValue are then synced.
            if (oTargetValueBinding == null) { return; }

            // Valueプロパティのソースなるバインド内容を取得
            BindingExpression oSourceValueBinding = GetSourceValueBinding(oTargetValueBinding);
            if (oSourceValueBinding == null) { return; }

            // ソースを互換(Validate設定されていればしていれば、SourceValueプロパティもエラー判定となる)
            oSourceValueBinding.UpdateTarget();

            // ターゲット更新(Value/SourceValue更新。EditCoreも更新する)
            UpdateTarget(oTargetValueBinding);
        }
        #endregion
    }
}
