/*
 * Holds the design-time definition of one input field on a form: where its name label, input box
 * and data-display box sit, how long its value may be, its colours and fonts, flags for the kind
 * of value it takes, and the variable it is bound to. Each notifying setter stores its value and
 * raises NotifyPropertyChanged only when the new value differs, so bound views refresh only on
 * real changes. Read-only properties derived from these flags decide the data-display kind, its
 * title and placeholder text, and whether font errors matter. The IsShown methods rank calendar
 * over graphic list over table list, so a field offers at most one popup. Clone and
 * WindowsFontRecovery copy or repair the whole definition, including the nested settings objects
 * and fonts.
 */
using System;
using System.Windows.Media;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.InputSetting;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// 入力オブジェクトの定義を表すクラスです。
    /// </summary>
    [Serializable]
    public class Input : InputObject
    {
        #region メンバ変数

        /// <summary>
        /// 表示する項目名の位置を表す列挙型
        /// </summary>
        private EnumNameDisplayPos m_eNameDisplayPos;

        /// <summary>
        /// 入力文字数を制限するかどうかを表すブール型
        /// </summary>
        private bool m_bIsInputLengthLimit;

        /// <summary>
        /// 入力フィールド長を表す整数型
        /// </summary>
        private int m_nInputLength;

        /// <summary>
        /// 入力最大文字数を表す整数型
        /// </summary>
        private int m_nInputMaxLength;

        /// <summary>
        /// 編集表示　テキスト最大文字数を表す整数型
        /// </summary>
        private int m_nVariableLength;

        /// <summary>
        /// 印字個数設定情報を使うかどうか
        /// </summary>
        private bool m_bIsUsingPrintNumberSettings;

        /// <summary>
        /// 印字個数設定情報を表すクラス
        /// </summary>
        private ExpressionSettings m_oPrintNumberSettings;

        /// <summary>
        /// 表示フラグ
        /// </summary>
        private bool m_bIsNameDisplay = true;

        /// <summary>
        /// テーブル表示オブジェクト情報を表すクラス
        /// </summary>
        private TableDisplaySettings m_oTableDisplaySettings = new TableDisplaySettings();

        /// <summary>
        /// 編集表示オブジェクト情報を表すクラス
        /// </summary>
        private EditDisplaySettings m_oEditDisplaySettings = new EditDisplaySettings();

        /// <summary>
        /// 入力チェック設定情報を表すクラス
        /// </summary>
        private InputCheckSettings m_oInputCheckSettings = new InputCheckSettings();

        /// <summary>
        /// 入力オブジェクトフォント設定情報を表すクラス
        /// </summary>
        private InputFontSettings m_oInputFontSettings = new InputFontSettings();

        /// <summary>
        /// 初期値設定情報を表すクラス
        /// </summary>
        private InitialValueSettings m_oInitialValueSettings = new InitialValueSettings();

        /// <summary>
        /// 印刷後クリアするかどうかを表すブール型
        /// </summary>
        private bool m_bIsClearAfterPrint;

        /// <summary>
        /// 入力履歴に保存するかどうかを表すブール型
        /// </summary>
        private bool m_bIsHistorySave = true;

        /// <summary>
        /// 日本語入力モードかどうかを表すブール値
        /// </summary>
        private bool m_bIsIMEStart;

        /// <summary>
        /// キー番号上限下限値が、頭尾ｎ文字
        /// </summary>
        private bool m_bIsSortingCutHeaderTailKey;

        /// <summary>
        /// 入力されたIDのオブジェクトに入力するかどうか
        /// </summary>
        private bool m_bHasInputGuid;

        /// <summary>
        /// 入力されたIDのオブジェクトに入力する際の、IDまたは変数を表す文字列
        /// </summary>
        private string m_sInputGuidContent = string.Empty;

        /// <summary>
        /// ツールチップを使用するかどうか
        /// </summary>
        private bool m_bHasToolTip;

        /// <summary>
        /// ツールチップを使用する場合の内容(IDまたは変数を表す文字列)
        /// </summary>
        private string m_sToolTipContent = string.Empty;

        /// <summary>
        /// 入力オブジェクトを表示するかどうかを表すブール型
        /// </summary>
        private bool m_bCanDisplay = true;

        /// <summary>
        /// 入力オブジェクトが入力可能かどうかを表すブール型
        /// </summary>
        private bool m_bCanInput = true;

        /// <summary>
        /// 入力順を表す整数型
        /// </summary>
        private int m_nInputOrder;

        /// <summary>
        /// タブストップを可とするかどうかを表すブール型
        /// </summary>
        private bool m_bCanTabStop = true;

        /// <summary>
        /// 行端折りをするかどうかを表すブール型
        /// </summary>
        private bool m_bIsRow;

        /// <summary>
        /// 印字個数オブジェクトを表すブール型
        /// </summary>
        private bool m_bIsPrintNumber;

        /// <summary>
        /// 変数参照列挙型
        /// </summary>
        private EnumVariableReference m_eVariableReference;

        /// <summary>
        /// 変数番号クラス
        /// </summary>
        private VariableNumber m_oVariableNumber = new VariableNumber();

        /// <summary>
        /// 入力オブジェクトを16進数モードにするかどうかを表すブール型
        /// </summary>
        private bool m_bIsHex;

        /// <summary>
        /// 画像入力フィールドかどうか
        /// </summary>
        private bool m_bIsGraphic;

        /// <summary>
        /// パス指定の画像入力フィールドかどうか
        /// </summary>
        private bool m_bIsPathGraphic;

        /// <summary>
        /// パスが変数指定で指定された入力フィールドかどうか
        /// </summary>
        private bool m_bIsGlobalGraphic;

        /// <summary>
        /// 日時入力フィールドかどうか
        /// </summary>
        private bool m_bIsInputDateTime;

        /// <summary>
        /// 日時入力フィールドの表示フォーマット
        /// </summary>
        private string m_sInputDateTimeFormat = string.Empty;

        /// <summary>
        /// 変数定義テーブルを使用しているかどうかを表すブール型
        /// </summary>
        private bool m_bHasVariableTable;

        /// <summary>
        /// 項目名X座標
        /// </summary>
        private int m_nNameX;

        /// <summary>
        /// 項目名Y座標
        /// </summary>
        private int m_nNameY;

        /// <summary>
        /// 項目名幅
        /// </summary>
        private int m_nNameWidth;

        /// <summary>
        /// 項目名高さ
        /// </summary>
        private int m_nNameHeight;

        /// <summary>
        /// 入力欄X座標
        /// </summary>
        private int m_nInputX;

        /// <summary>
        /// 入力欄Y座標
        /// </summary>
        private int m_nInputY;

        /// <summary>
        /// 入力欄幅
        /// </summary>
        private int m_nInputWidth;

        /// <summary>
        /// 入力欄高さ
        /// </summary>
        private int m_nInputHeight;

        /// <summary>
        /// データ表示のX座標
        /// </summary>
        private int m_nEditDisplayX;

        /// <summary>
        /// データ表示のY座標
        /// </summary>
        private int m_nEditDisplayY;

        /// <summary>
        /// データ表示の幅
        /// </summary>
        private int m_nEditDisplayWidth;

        /// <summary>
        /// データ表示の高さ
        /// </summary>
        private int m_nEditDisplayHeight;

        /// <summary>
        /// 文字色(Serialize用)
        /// </summary>
        private MLColor m_oForeColorSerialize = new MLColor(Colors.Black);

        /// <summary>
        /// 背景色(Serialize用)
        /// </summary>
        private MLColor m_oBackColorSerialize = new MLColor(Colors.Transparent);

        #endregion

        #region イニシャライザ

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public Input()
        {
            // 入力オブジェクトタイプをセットする
            this.m_eInputObjectType = EnumInputObjectType.Input;

            // ソートプリンタの場合
            if (Manager.App != null && Manager.App.ApplicationType == EnumApplicationType.MLSort)
            {
                // 入力文字数を制限しない設定
                this.m_bIsInputLengthLimit = false;
            }
        }

        /// <summary>
        /// パラメータ付きコンストラクタ
        /// </summary>
        /// <param name="sObjectID">オブジェクトID</param>
        /// <param name="eVariableReference">変数参照</param>
        /// <param name="oItem">変数項目情報</param>
        public Input(
            String sObjectID,
            EnumVariableReference eVariableReference,
            VariableItem oItem)
        {
            // オブジェクトIDを設定
            this.ObjectID = sObjectID;

            // 変数項目より取得した情報
            this.m_eInputObjectType = EnumInputObjectType.Input;
            // oItem must not be null, because its Name and Number are read directly. The values go
            // through the property setters, so each one that differs from the field's default
            // raises a change notification while the object is being built.
            this.Name = oItem.Name;
            this.VariableReference = eVariableReference;
            // Stores the result of Clone and not oItem.Number itself, so this input does not hold
            // the same VariableNumber instance as the variable item it was created from.
            this.VariableNumber = (VariableNumber)oItem.Number.Clone();
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 表示フラグ
        /// </summary>
        public bool IsNameDisplay
        {
            get { return this.m_bIsNameDisplay; }
            set
            {
                // The guard that every notifying setter in this class uses: the field is written
                // and NotifyPropertyChanged is raised only when the assigned value differs from
                // the stored one. Assigning the same value again has no effect at all.
                if (value != this.m_bIsNameDisplay)
                {
                    this.m_bIsNameDisplay = value;
                    this.NotifyPropertyChanged("IsNameDisplay");
                }
            }
        }

        /// <summary>
        /// 項目名の表示位置
        /// </summary>
        public EnumNameDisplayPos NameDisplayPos
        {
            get { return this.m_eNameDisplayPos; }
            set
            {
                // The name position is an enum, so != compares enum values, and re-selecting the
                // current position raises nothing.
                if (value != this.m_eNameDisplayPos)
                {
                    this.m_eNameDisplayPos = value;
                    this.NotifyPropertyChanged("NameDisplayPos");
                }
            }
        }

        /// <summary>
        /// テーブル表示オブジェクト情報を表すクラス
        /// </summary>
        public TableDisplaySettings TableDisplaySettings
        {
            get { return this.m_oTableDisplaySettings; }
            set
            {
                // Assigning the same settings instance again raises nothing. Changes made inside
                // the held TableDisplaySettings do not pass through this setter, so they raise no
                // notification for this property.
                if (value != this.m_oTableDisplaySettings)
                {
                    this.m_oTableDisplaySettings = value;
                    this.NotifyPropertyChanged("TableDisplaySettings");
                }
            }
        }

        /// <summary>
        /// データ表示オブジェクト情報を表すクラス
        /// </summary>
        public EditDisplaySettings EditDisplaySettings
        {
            get { return this.m_oEditDisplaySettings; }
            set
            {
                // The held EditDisplaySettings is also read by EditDisplayType, the field-display
                // checks and the edit-display font checks. Replacing the instance here changes all
                // of those results at once.
                if (value != this.m_oEditDisplaySettings)
                {
                    this.m_oEditDisplaySettings = value;
                    this.NotifyPropertyChanged("EditDisplaySettings");
                }
            }
        }

        /// <summary>
        /// 入力チェック設定情報を表すクラス
        /// </summary>
        public InputCheckSettings InputCheckSettings
        {
            get { return this.m_oInputCheckSettings; }
            set
            {
                if (value != this.m_oInputCheckSettings)
                {
                    this.m_oInputCheckSettings = value;
                    this.NotifyPropertyChanged("InputCheckSettings");
                }
            }
        }

        /// <summary>
        /// 入力文字数を制限するかどうかを表すブール型
        /// </summary>
        public bool IsInputLengthLimit
        {
            // The default constructor may clear this flag when the application type is MLSort.
            // Otherwise it starts as false, the default for a bool field.
            get { return this.m_bIsInputLengthLimit; }
            set
            {
                if (value != this.m_bIsInputLengthLimit)
                {
                    this.m_bIsInputLengthLimit = value;
                    this.NotifyPropertyChanged("IsInputLengthLimit");
                }
            }
        }

        /// <summary>
        /// 入力フィールド長を表す整数型
        /// </summary>
        public override int InputLength
        {
            // Overrides the base input length. DummyText reads this value to size its placeholder,
            // so the design view's placeholder follows any change here.
            get { return this.m_nInputLength; }
            set
            {
                if (value != this.m_nInputLength)
                {
                    this.m_nInputLength = value;
                    this.NotifyPropertyChanged("InputLength");
                }
            }
        }

        /// <summary>
        /// 入力最大文字数を表す整数型
        /// </summary>
        public override int InputMaxLength
        {
            get 
            {
                // Overrides the base maximum length. It is stored separately from InputLength, and
                // nothing in this class keeps the two values in step.
                return this.m_nInputMaxLength; 
            }
            set
            {
                if (value != this.m_nInputMaxLength)
                {
                    this.m_nInputMaxLength = value;
                    this.NotifyPropertyChanged("InputMaxLength");
                }
            }
        }

        /// <summary>
        /// 編集表示　テキスト最大文字数を表す整数型
        /// </summary>
        public int VariableLength
        {
            get
            {
                // Supplies the length of the DummyEdit placeholder, which is capped at 5000
                // characters.
                return this.m_nVariableLength;
            }
            set
            {
                if (value != this.m_nVariableLength)
                {
                    this.m_nVariableLength = value;
                    this.NotifyPropertyChanged("VariableLength");
                }
            }
        }

        /// <summary>
        /// 印字個数設定情報を使うかどうか
        /// </summary>
        public bool IsUsingPrintNumberSettings
        {
            // This flag is combined with IsPrintNumber in EditDisplayType. Both must be true
            // before the data display is treated as a print-number display.
            get { return this.m_bIsUsingPrintNumberSettings; }
            set
            {
                if (value != this.m_bIsUsingPrintNumberSettings)
                {
                    this.m_bIsUsingPrintNumberSettings = value;
                    this.NotifyPropertyChanged("IsUsingPrintNumberSettings");
                }
            }
        }

        /// <summary>
        /// 印字個数有効かどうか
        /// </summary>
        [XmlIgnore]
        public bool IsEnablePrintNumberSettings
        {
            // Under the MLSort application type, every input counts as a print-number field
            // regardless of its own flag; otherwise IsPrintNumber alone decides.
            // IsUsingPrintNumberSettings is not consulted here. Manager.App is dereferenced
            // directly, so it must be set before this property is read.
            get
            {
                // ソートプリンタは印字個数にで出来る。
                if (Manager.App.ApplicationType == EnumApplicationType.MLSort)
                {
                    return true;
                }

                // 通常のLabelPrintの場合、印字個数フラグがオンなら印字個数となる。
                if (this.IsPrintNumber)
                {
                    return true;
                }

                return false;
            }
        }


        /// <summary>
        /// 印字個数設定情報を表すクラス
        /// </summary>
        public ExpressionSettings PrintNumberSettings
        {
            // The backing field has no initializer, so this property is null until something
            // assigns it. Clone handles that case by copying the null.
            get { return this.m_oPrintNumberSettings; }
            set
            {
                if (value != this.m_oPrintNumberSettings)
                {
                    this.m_oPrintNumberSettings = value;
                    this.NotifyPropertyChanged("PrintNumberSettings");
                }
            }
        }

        /// <summary>
        /// 入力オブジェクトフォント設定情報を表すクラス
        /// </summary>
        public InputFontSettings InputFontSettings
        {
            // The font of the input box. IsWindowsFontErrorOnInputFontSettings and its recovery
            // method read this object without a null check, so it must be non-null when they run.
            get { return this.m_oInputFontSettings; }
            set
            {
                if (value != this.m_oInputFontSettings)
                {
                    this.m_oInputFontSettings = value;
                    this.NotifyPropertyChanged("InputFontSettings");
                }
            }
        }

        /// <summary>
        /// 文字色
        /// </summary>
        [XmlIgnore]
        public Color ForeColor
        {
            // The colour is stored as an MLColor so it can be serialized; the getter converts on
            // every read. The setter compares against the current converted colour and replaces
            // the MLColor with a new instance instead of changing the existing one, so an MLColor
            // handed out earlier through ForeColorSerialize is not altered. The default is black.
            get { return this.m_oForeColorSerialize.GetColor(); }
            set
            {
                // 比較用
                Color oOldColor = this.m_oForeColorSerialize.GetColor();

                if (value != oOldColor)
                {
                    this.m_oForeColorSerialize = new MLColor(value);
                    this.NotifyPropertyChanged("ForeColor");
                }
            }
        }

        /// <summary>
        /// 背景色
        /// </summary>
        [XmlIgnore]
        public Color BackColor
        {
            // Works like ForeColor on its own MLColor. The default is transparent.
            get { return this.m_oBackColorSerialize.GetColor(); }
            set
            {
                // 比較用
                Color oOldColor = this.m_oBackColorSerialize.GetColor();

                if (value != oOldColor)
                {
                    this.m_oBackColorSerialize = new MLColor(value);
                    this.NotifyPropertyChanged("BackColor");
                }
            }
        }

        /// <summary>
        /// 非アクティブ背景色(Aを無効色のものを返す)
        /// </summary>
        [XmlIgnore]
        public Color BackColorAlphaDisable
        {
            // Derived from the same stored MLColor as BackColor, with only a getter. A BackColor
            // change notifies only "BackColor", so views bound to this property get no
            // notification of their own.
            get { return this.m_oBackColorSerialize.GetColorAlphaDisable(); }
        }

        /// <summary>
        /// 初期値設定情報を表すクラス
        /// </summary>
        public InitialValueSettings InitialValueSettings
        {
            // The field starts with a new instance. Clone copies a null here as null and otherwise
            // copies a clone of the instance.
            get { return this.m_oInitialValueSettings; }
            set
            {
                if (value != this.m_oInitialValueSettings)
                {
                    this.m_oInitialValueSettings = value;
                    this.NotifyPropertyChanged("InitialValueSettings");
                }
            }
        }

        /// <summary>
        /// 印刷後クリアするかどうかを表すブール型
        /// </summary>
        public bool IsClearAfterPrint
        {
            // Stored with the change guard. Nothing else in this class reads it.
            get { return this.m_bIsClearAfterPrint; }
            set
            {
                if (value != this.m_bIsClearAfterPrint)
                {
                    this.m_bIsClearAfterPrint = value;
                    this.NotifyPropertyChanged("IsClearAfterPrint");
                }
            }
        }

        /// <summary>
        /// 入力履歴に保存するかどうかを表すブール型
        /// </summary>
        public bool IsHistorySave
        {
            get { return this.m_bIsHistorySave; }
            set
            {
                if (value != this.m_bIsHistorySave)
                {
                    this.m_bIsHistorySave = value;
                    this.NotifyPropertyChanged("IsHistorySave");
                }
            }
        }

        /// <summary>
        /// 日本語入力モードかどうかを表すブール値
        /// </summary>
        public bool IsIMEStart
        {
            get { return this.m_bIsIMEStart; }
            set
            {
                if (value != this.m_bIsIMEStart)
                {
                    this.m_bIsIMEStart = value;
                    this.NotifyPropertyChanged("IsIMEStart");
                }
            }
        }

        /// <summary>
        /// キー番号上限下限値が、頭尾ｎ文字
        /// </summary>
        public bool IsSortingCutHeaderTailKey
        {
            get { return this.m_bIsSortingCutHeaderTailKey; }
            set
            {
                if (value != this.m_bIsSortingCutHeaderTailKey)
                {
                    this.m_bIsSortingCutHeaderTailKey = value;
                    this.NotifyPropertyChanged("IsSortingCutHeaderTailKey");
                }
            }
        }

        /// <summary>
        /// 入力されたIDのオブジェクトに入力するかどうか
        /// </summary>
        public bool HasInputGuid
        {
            get { return this.m_bHasInputGuid; }
            set
            {
                if (value != this.m_bHasInputGuid)
                {
                    this.m_bHasInputGuid = value;
                    this.NotifyPropertyChanged("HasInputGuid");
                }
            }
        }

        /// <summary>
        /// 入力されたIDのオブジェクトに入力する際の、IDまたは変数を表す文字列
        /// </summary>
        public string InputGuidContent
        {
            // Strings compare by value, so assigning an equal string raises nothing. The field
            // starts as an empty string, but the setter accepts null.
            get { return this.m_sInputGuidContent; }
            set
            {
                if (value != this.m_sInputGuidContent)
                {
                    this.m_sInputGuidContent = value;
                    this.NotifyPropertyChanged("InputGuidContent");
                }
            }
        }

        /// <summary>
        /// ツールチップを使用するかどうか
        /// </summary>
        public bool HasToolTip
        {
            get { return this.m_bHasToolTip; }
            set
            {
                if (value != this.m_bHasToolTip)
                {
                    this.m_bHasToolTip = value;
                    this.NotifyPropertyChanged("HasToolTip");
                }
            }
        }

        /// <summary>
        /// ツールチップを使用する場合の内容(IDまたは変数を表す文字列)
        /// </summary>
        public string ToolTipContent
        {
            // Same guard as InputGuidContent. It is meant to be used together with HasToolTip, but
            // nothing in this class enforces that pairing.
            get { return this.m_sToolTipContent; }
            set
            {
                if (value != this.m_sToolTipContent)
                {
                    this.m_sToolTipContent = value;
                    this.NotifyPropertyChanged("ToolTipContent");
                }
            }
        }

        /// <summary>
        /// 入力オブジェクトを表示するかどうかを表すブール型
        /// </summary>
        public bool CanDisplay
        {
            // When false, IsShownCalendar, IsShownGraphicList and IsShownTableList report no
            // popup, unless the caller passes IgnoreCanDisplayCanInput.
            get { return this.m_bCanDisplay; }
            set
            {
                if (value != this.m_bCanDisplay)
                {
                    this.m_bCanDisplay = value;
                    this.NotifyPropertyChanged("CanDisplay");
                }
            }
        }

        /// <summary>
        /// 入力オブジェクトが入力可能かどうかを表すブール型
        /// </summary>
        public bool CanInput
        {
            // Combined with CanDisplay in the IsShown checks: either one being false hides every
            // popup for the normal call.
            get { return this.m_bCanInput; }
            set
            {
                if (value != this.m_bCanInput)
                {
                    this.m_bCanInput = value;
                    this.NotifyPropertyChanged("CanInput");
                }
            }
        }

        /// <summary>
        /// 入力順を持つかどうか
        /// </summary>
        [XmlIgnore]
        public override bool HasInputOrder
        {
            // Always true for this type, so the InputOrder value below is meaningful for every
            // Input instance.
            get { return true; }
        }

        /// <summary>
        /// 入力順を表す整数型
        /// </summary>
        public override int InputOrder
        {
            // Overrides the base order property. Its value is stored as assigned, with no range
            // check.
            get { return this.m_nInputOrder; }
            set
            {
                if (value != this.m_nInputOrder)
                {
                    this.m_nInputOrder = value;
                    this.NotifyPropertyChanged("InputOrder");
                }
            }
        }

        /// <summary>
        /// タブストップを可とするかどうかを表すブール型
        /// </summary>
        public bool CanTabStop
        {
            get { return this.m_bCanTabStop; }
            set
            {
                if (value != this.m_bCanTabStop)
                {
                    this.m_bCanTabStop = value;
                    this.NotifyPropertyChanged("CanTabStop");
                }
            }
        }

        /// <summary>
        /// 行端折り設定が入っているかどうか
        /// </summary>
        public override bool IsRow
        {
            // Overrides the base row flag and uses the same change guard as the other flags.
            get { return this.m_bIsRow; }
            set
            {
                if (value != this.m_bIsRow)
                {
                    this.m_bIsRow = value;
                    this.NotifyPropertyChanged("IsRow");
                }
            }
        }

        /// <summary>
        /// 印字個数を表すブール型
        /// </summary>
        public bool IsPrintNumber
        {
            // Read by EditDisplayType, which needs IsUsingPrintNumberSettings as well, and by
            // IsEnablePrintNumberSettings, which does not.
            get { return this.m_bIsPrintNumber; }
            set
            {
                if (value != this.m_bIsPrintNumber)
                {
                    this.m_bIsPrintNumber = value;
                    this.NotifyPropertyChanged("IsPrintNumber");
                }
            }
        }

        /// <summary>
        /// 変数参照列挙型
        /// </summary>
        public EnumVariableReference VariableReference
        {
            get { return this.m_eVariableReference; }
            set
            {
                if (value != this.m_eVariableReference)
                {
                    this.m_eVariableReference = value;
                    this.NotifyPropertyChanged("VariableReference");
                }
            }
        }

        /// <summary>
        /// 変数番号クラス
        /// </summary>
        public VariableNumber VariableNumber
        {
            // The default is a new VariableNumber. The parameterised constructor and Clone both
            // store their own instances here, not shared references.
            get { return this.m_oVariableNumber; }
            set
            {
                if (value != this.m_oVariableNumber)
                {
                    this.m_oVariableNumber = value;
                    this.NotifyPropertyChanged("VariableNumber");
                }
            }
        }

        /// <summary>
        /// 入力オブジェクトを16進数モードにするかどうかを表すブール型
        /// </summary>
        [XmlIgnore]
        public bool IsHex
        {
            // This flag, the graphic and date-time properties below and HasVariableTable all carry
            // [XmlIgnore]. XmlSerializer neither writes nor reads them, so after XML
            // deserialization they keep their defaults (false and an empty string) until other
            // code sets them.
            get { return this.m_bIsHex; }
            set
            {
                if (value != this.m_bIsHex)
                {
                    this.m_bIsHex = value;
                    this.NotifyPropertyChanged("IsHex");
                }
            }
        }

        /// <summary>
        /// 画像入力フィールドかどうか
        /// </summary>
        [XmlIgnore]
        public bool IsGraphic
        {
            // IsShownGraphicList offers the graphic list only when this is true and IsPathGraphic
            // is false.
            get { return this.m_bIsGraphic; }
            set
            {
                if (value != this.m_bIsGraphic)
                {
                    this.m_bIsGraphic = value;
                    this.NotifyPropertyChanged("IsGraphic");
                }
            }
        }

        /// <summary>
        /// パス指定の画像入力フィールドかどうか
        /// </summary>
        [XmlIgnore]
        public bool IsPathGraphic
        {
            // When true, it blocks the graphic list even if IsGraphic is set.
            get { return this.m_bIsPathGraphic; }
            set
            {
                if (value != this.m_bIsPathGraphic)
                {
                    this.m_bIsPathGraphic = value;
                    this.NotifyPropertyChanged("IsPathGraphic");
                }
            }
        }

        /// <summary>
        /// パスが変数指定で指定された入力フィールドかどうか
        /// </summary>
        [XmlIgnore]
        public bool IsGlobalGraphic
        {
            get { return this.m_bIsGlobalGraphic; }
            set
            {
                if (value != this.m_bIsGlobalGraphic)
                {
                    this.m_bIsGlobalGraphic = value;
                    this.NotifyPropertyChanged("IsGlobalGraphic");
                }
            }
        }

        /// <summary>
        /// 日時入力フィールドかどうか
        /// </summary>
        [XmlIgnore]
        public bool IsInputDateTime
        {
            get { return this.m_bIsInputDateTime; }
            set
            {
                if (value != this.m_bIsInputDateTime)
                {
                    this.m_bIsInputDateTime = value;
                    this.NotifyPropertyChanged("IsInputDateTime");
                }
            }
        }

        /// <summary>
        /// 日時入力フィールドの表示フォーマット
        /// </summary>
        [XmlIgnore]
        public string InputDateTimeFormat
        {
            // The only input to IsShownCalendar's format test. IsInputDateTime itself is not
            // consulted there.
            get { return this.m_sInputDateTimeFormat; }
            set
            {
                if (value != this.m_sInputDateTimeFormat)
                {
                    this.m_sInputDateTimeFormat = value;
                    this.NotifyPropertyChanged("InputDateTimeFormat");
                }
            }
        }

        /// <summary>
        /// 変数定義テーブルを使用しているかどうかを表すブール型
        /// </summary>
        [XmlIgnore]
        public bool HasVariableTable
        {
            // Read by EditDisplayType, IsDirectTable and IsShownTableList. Flipping it moves a
            // table-display field between the variable-table and direct-table cases.
            get { return this.m_bHasVariableTable; }
            set
            {
                if (value != this.m_bHasVariableTable)
                {
                    this.m_bHasVariableTable = value;
                    this.NotifyPropertyChanged("HasVariableTable");
                }
            }
        }

        /// <summary>
        /// ダミー表示用のテキスト
        /// </summary>
        [XmlIgnore]
        public string DummyText
        {
            get
            {
                // Builds a placeholder of 'X' characters as long as InputLength, capped at 5000.
                // For example, an InputLength of 12 gives twelve X's, 8000 gives 5000 X's, and 0
                // gives an empty string.
                int nLength = this.InputLength;
                if (this.InputLength >= 5000)
                {
                    nLength = 5000;
                }

                return new String('X', nLength);
            }
        }

        /// <summary>
        /// 編集表示の表示設定タイプ
        /// </summary>
        [XmlIgnore]
        public EnumEditDisplayType EditDisplayType
        {
            get
            {
                // The checks run in a fixed priority order: print number (both flags on), then
                // edit display, then table display (only with a variable table), then None. For
                // example, IsPrintNumber and IsEditDisplay both on with IsUsingPrintNumberSettings
                // off gives EditDisplay. IsTableDisplay on without a variable table gives None.
                if (this.IsPrintNumber && this.IsUsingPrintNumberSettings)
                {
                    return EnumEditDisplayType.PrintNumber;
                }
                else if (this.EditDisplaySettings.IsEditDisplay)
                {
                    return EnumEditDisplayType.EditDisplay;
                }
                else if (this.TableDisplaySettings.IsTableDisplay && this.HasVariableTable)
                {
                    return EnumEditDisplayType.TableDisplay;
                }
                else
                {
                    return EnumEditDisplayType.None;
                }
            }
        }

        /// <summary>
        /// ダイレクトテーブルかどうか
        /// </summary>
        [XmlIgnore]
        public bool IsDirectTable
        {
            get
            {
                // A direct table means table display is switched on but no variable-definition
                // table is in use. For example, IsTableDisplay true and HasVariableTable false
                // gives true; both true gives false.
                if (!this.TableDisplaySettings.IsTableDisplay)
                {
                    return false;
                }
                else
                {
                    return !this.HasVariableTable;
                }
            }
        }

        /// <summary>
        /// データ表示がフィールドに表示されているかどうか
        /// </summary>
        [XmlIgnore]
        public bool IsEditDisplayFiled
        {
            // Print-number displays always count as shown in their own field. The edit and table
            // kinds count only when IsFieldInsideDisplay is off. For example, EditDisplay with
            // IsFieldInsideDisplay on gives false, and the same with it off gives true.
            get
            {
                // 印字個数は入力オブジェクト枠内表示の編集表示としてフィールドに表示する
                if (this.EditDisplayType == EnumEditDisplayType.PrintNumber)
                {
                    return true;
                }

                // どちらかが表示されていてフィールド内表示がオフになっている
                if (this.EditDisplayType != EnumEditDisplayType.None && !this.EditDisplaySettings.IsFieldInsideDisplay)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// データ表示がフィールド内に表示されているかどうか
        /// </summary>
        [XmlIgnore]
        public bool IsInsideEditDisplayFiled
        {
            get
            {
                // The complement of IsEditDisplayFiled for the non-None kinds, so the two are
                // never true together. It is true only for EditDisplay or TableDisplay with
                // IsFieldInsideDisplay on. PrintNumber is always false here, because
                // IsEditDisplayFiled has already claimed it.
                if (this.IsEditDisplayFiled)
                {
                    return false;
                }

                // どちらも表示されていない
                if (this.EditDisplayType == EnumEditDisplayType.None)
                {
                    return false;
                }

                // どちらかが表示されていてフィールド内表示がオンになっている
                return this.EditDisplaySettings.IsFieldInsideDisplay;
            }
        }

        /// <summary>
        /// データ表示の表示内容
        /// </summary>
        [XmlIgnore]
        public string EditTitle
        {
            get
            {
                // Titles come from Manager.GetString resource keys. EditDisplay and TableDisplay
                // share the same key, so they show the same title, and None gives an empty string.
                if (this.EditDisplayType == EnumEditDisplayType.PrintNumber)
                {
                    return Manager.GetString("EditDisplayTitle.PrintNumber");
                }
                else if (this.EditDisplayType == EnumEditDisplayType.EditDisplay)
                {
                    return Manager.GetString("EditDisplayTitle.Normal");
                }
                else if (this.EditDisplayType == EnumEditDisplayType.TableDisplay)
                {
                    return Manager.GetString("EditDisplayTitle.Normal");
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// ダミー表示用のテキスト
        /// </summary>
        [XmlIgnore]
        public string DummyEdit
        {
            get
            {
                // Same placeholder as DummyText but sized by VariableLength. For example, a
                // VariableLength of 20 gives twenty X's, and 6000 gives 5000.
                int nLength = this.VariableLength;
                if (this.VariableLength > 5000)
                {
                    nLength = 5000;
                }

                return new String('X', nLength);
            }
        }

        /// <summary>
        /// 項目名X座標
        /// </summary>
        public virtual int NameX
        {
            // This and the other geometry properties are virtual, so a derived type can override
            // them. Clone copies them through these properties, so any override takes part in the
            // copy.
            get { return this.m_nNameX; }
            set
            {
                if (value != this.m_nNameX)
                {
                    this.m_nNameX = value;
                    this.NotifyPropertyChanged("NameX");
                }
            }
        }

        /// <summary>
        /// 項目名Y座標
        /// </summary>
        public virtual int NameY
        {
            get { return this.m_nNameY; }
            set
            {
                if (value != this.m_nNameY)
                {
                    this.m_nNameY = value;
                    this.NotifyPropertyChanged("NameY");
                }
            }
        }

        /// <summary>
        /// 項目名幅
        /// </summary>
        public virtual int NameWidth
        {
            get { return this.m_nNameWidth; }
            set
            {
                if (value != this.m_nNameWidth)
                {
                    this.m_nNameWidth = value;
                    this.NotifyPropertyChanged("NameWidth");
                }
            }
        }

        /// <summary>
        /// 項目名高さ
        /// </summary>
        public virtual int NameHeight
        {
            get { return this.m_nNameHeight; }
            set
            {
                if (value != this.m_nNameHeight)
                {
                    this.m_nNameHeight = value;
                    this.NotifyPropertyChanged("NameHeight");
                }
            }
        }

        /// <summary>
        /// 入力欄X座標
        /// </summary>
        public virtual int InputX
        {
            // The input box's own position, kept separate from the name label and the data
            // display. No relation between the three rectangles is enforced here.
            get { return this.m_nInputX; }
            set
            {
                if (value != this.m_nInputX)
                {
                    this.m_nInputX = value;
                    this.NotifyPropertyChanged("InputX");
                }
            }
        }

        /// <summary>
        /// 入力欄Y座標
        /// </summary>
        public virtual int InputY
        {
            get { return this.m_nInputY; }
            set
            {
                if (value != this.m_nInputY)
                {
                    this.m_nInputY = value;
                    this.NotifyPropertyChanged("InputY");
                }
            }
        }

        /// <summary>
        /// 入力欄幅
        /// </summary>
        public virtual int InputWidth
        {
            get { return this.m_nInputWidth; }
            set
            {
                if (value != this.m_nInputWidth)
                {
                    this.m_nInputWidth = value;
                    this.NotifyPropertyChanged("InputWidth");
                }
            }
        }

        /// <summary>
        /// 入力欄高さ
        /// </summary>
        public virtual int InputHeight
        {
            get { return this.m_nInputHeight; }
            set
            {
                if (value != this.m_nInputHeight)
                {
                    this.m_nInputHeight = value;
                    this.NotifyPropertyChanged("InputHeight");
                }
            }
        }

        /// <summary>
        /// データ表示のX座標
        /// </summary>
        public virtual int EditDisplayX
        {
            // The data-display rectangle, which goes with the EditDisplayType result. Its values
            // are stored as given, with no range check.
            get
            {
                return this.m_nEditDisplayX;
            }
            set
            {
                if (value != this.m_nEditDisplayX)
                {
                    this.m_nEditDisplayX = value;
                    this.NotifyPropertyChanged("EditDisplayX");
                }
            }
        }

        /// <summary>
        /// データ表示のY座標
        /// </summary>
        public virtual int EditDisplayY
        {
            get
            {
                return this.m_nEditDisplayY;
            }
            set
            {
                if (value != this.m_nEditDisplayY)
                {
                    this.m_nEditDisplayY = value;
                    this.NotifyPropertyChanged("EditDisplayY");
                }
            }
        }

        /// <summary>
        /// データ表示の幅
        /// </summary>
        public virtual int EditDisplayWidth
        {
            get
            {
                return this.m_nEditDisplayWidth;
            }
            set
            {
                if (value != this.m_nEditDisplayWidth)
                {
                    this.m_nEditDisplayWidth = value;
                    this.NotifyPropertyChanged("EditDisplayWidth");
                }
            }
        }

        /// <summary>
        /// データ表示の高さ
        /// </summary>
        public virtual int EditDisplayHeight
        {
            get
            {
                return this.m_nEditDisplayHeight;
            }
            set
            {
                if (value != this.m_nEditDisplayHeight)
                {
                    this.m_nEditDisplayHeight = value;
                    this.NotifyPropertyChanged("EditDisplayHeight");
                }
            }
        }

        /// <summary>
        /// 表示色(Serialize用)
        /// </summary>
        [XmlElement(ElementName = "ForeColor")]
        public MLColor ForeColorSerialize
        {
            // Under the XML element name "ForeColor", this is the value XmlSerializer writes and
            // reads; the Color property of that name is ignored by it. The setter stores the
            // instance as given, with no comparison and no notification. The ForeColor getter
            // calls GetColor on it, so it must not be null while ForeColor is read.
            get { return this.m_oForeColorSerialize; }
            set
            {
                // シリアライズ用として必要なので対応
                this.m_oForeColorSerialize = value;
            }
        }

        /// <summary>
        /// 背景色(Serialize用)
        /// </summary>
        [XmlElement(ElementName = "BackColor")]
        public MLColor BackColorSerialize
        {
            // Serialized under the element name "BackColor", and set without notification like
            // ForeColorSerialize. BackColor and BackColorAlphaDisable both read through this
            // instance.
            get { return this.m_oBackColorSerialize; }
            set
            {
                // シリアライズ用として必要なので対応
                this.m_oBackColorSerialize = value;
            }
        }

        /// <summary>
        /// フォント情報のエラーかどうか
        /// </summary>
        [XmlIgnore]
        public override bool IsWindowsFontError
        {
            // An input-font error always counts, because that font is always in use. An
            // edit-display font error counts only when the data display is shown as its own field
            // (IsEditDisplayFiled).
            get
            {
                // 入力オブジェクトのフォント
                if (this.IsWindowsFontErrorOnInputFontSettings)
                {
                    return true;
                }

                // データ表示の編集表示
                if (this.IsEditDisplayFiled && this.IsWindowsFontErrorOnEditDisplaySettings)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// 使われないフォントエラー
        /// </summary>
        [XmlIgnore]
        public override bool IsWindowsFontErrorOnNotUse
        {
            // Reports the edit-display font error only when that display is not shown as its own
            // field. Together with IsWindowsFontError, every edit-display font error is reported
            // by exactly one of the two properties.
            get
            {
                // 入力オブジェクトフォントはエラーが発生しても使われるので除外する
                // データ表示設定でフィールドに表示されていないフォントはエラーだけど使われない
                if (!this.IsEditDisplayFiled && this.IsWindowsFontErrorOnEditDisplaySettings)
                {
                    return true;
                }

                return false;
            }
        }
        /// <summary>
        /// 値通知用の情報
        /// </summary>
        [XmlIgnore]
        public System.Collections.Generic.SortedList<int, InputData.NotifyingInfo> InputValueNotifiedItems { get; set; }


        /// <summary>
        /// 入力オブジェクトのフォント情報のエラー
        /// </summary>
        public bool IsWindowsFontErrorOnInputFontSettings
        {
            // Fails on an empty or null font name before asking WindowsFontTypeFaces. Otherwise
            // the font name, weight, stretch and style must match an available font.
            get
            {
                // フォント名がない場合はエラー
                if (string.IsNullOrEmpty(this.InputFontSettings.FontName))
                {
                    return true;
                }

                // フォントが見つからない場合はエラー
                if (!WindowsFontTypeFaces.GetInstance().IsEnableFont(this.InputFontSettings.FontName, this.InputFontSettings.Weight, this.InputFontSettings.Stretch, this.InputFontSettings.Style))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// データ表示の編集表示のフォント情報のエラー
        /// </summary>
        public bool IsWindowsFontErrorOnEditDisplaySettings
        {
            // The same two checks applied to the font nested in EditDisplaySettings. That nested
            // settings object and its font settings must both be non-null.
            get
            {
                // フォント名がない場合はエラー
                if (string.IsNullOrEmpty(this.EditDisplaySettings.InputFontSettings.FontName))
                {
                    return true;
                }

                // フォントが見つからない場合はエラー
                if (!WindowsFontTypeFaces.GetInstance().IsEnableFont(this.EditDisplaySettings.InputFontSettings.FontName, this.EditDisplaySettings.InputFontSettings.Weight, this.EditDisplaySettings.InputFontSettings.Stretch, this.EditDisplaySettings.InputFontSettings.Style))
                {
                    return true;
                }

                return false;
            }

        }
        #endregion

        #region パブリックメソッド

        /// <summary>
        /// ディープコピーされたインスタンスを生成
        /// </summary>
        /// <returns>ディープコピーされたインスタンス</returns>
        public override object Clone()
        {
            // The base class's own members are copied by base.Clone. The lines below assign every
            // member of this class on that copy through the public setters.
            Input oCloneClass = (Input)base.Clone();

            oCloneClass.IsNameDisplay = this.IsNameDisplay;
            oCloneClass.NameDisplayPos = this.NameDisplayPos;
            // Each nested settings object is cloned, so edits to the copy's settings never reach
            // the original. A null stays null.
            if (this.TableDisplaySettings != null)
            {
                oCloneClass.TableDisplaySettings = this.TableDisplaySettings.Clone() as TableDisplaySettings;
            }
            else
            {
                oCloneClass.TableDisplaySettings = null;
            }

            if (this.EditDisplaySettings != null)
            {
                oCloneClass.EditDisplaySettings = this.EditDisplaySettings.Clone() as EditDisplaySettings;
            }
            else
            {
                oCloneClass.EditDisplaySettings = null;
            }

            if (this.InputCheckSettings != null)
            {
                oCloneClass.InputCheckSettings = this.InputCheckSettings.Clone() as InputCheckSettings;
            }
            else
            {
                oCloneClass.InputCheckSettings = null;
            }

            // Plain values are copied directly. These setters raise a notification on the clone
            // only where the copied value differs from what the clone already holds.
            oCloneClass.IsInputLengthLimit = this.IsInputLengthLimit;
            oCloneClass.InputLength = this.InputLength;
            oCloneClass.InputMaxLength = this.InputMaxLength;
            oCloneClass.VariableLength = this.VariableLength;
            oCloneClass.IsUsingPrintNumberSettings = this.IsUsingPrintNumberSettings;

            // PrintNumberSettings can be null, because its field has no initializer. The null
            // branch keeps that state in the copy.
            if (this.PrintNumberSettings != null)
            {
                oCloneClass.PrintNumberSettings = this.PrintNumberSettings.Clone() as ExpressionSettings;
            }
            else
            {
                oCloneClass.PrintNumberSettings = null;
            }

            if (this.InputFontSettings != null)
            {
                oCloneClass.InputFontSettings = this.InputFontSettings.Clone() as InputFontSettings;
            }
            else
            {
                oCloneClass.InputFontSettings = null;
            }

            if (this.InitialValueSettings != null)
            {
                oCloneClass.InitialValueSettings = this.InitialValueSettings.Clone() as InitialValueSettings;
            }
            else
            {
                oCloneClass.InitialValueSettings = null;
            }

            // All the [XmlIgnore] flags are copied here too, so a clone keeps state that an XML
            // round trip would lose.
            oCloneClass.IsClearAfterPrint = this.IsClearAfterPrint;
            oCloneClass.IsHistorySave = this.IsHistorySave;
            oCloneClass.IsIMEStart = this.IsIMEStart;
            oCloneClass.IsSortingCutHeaderTailKey = this.IsSortingCutHeaderTailKey;
            oCloneClass.HasInputGuid = this.HasInputGuid;
            oCloneClass.InputGuidContent = this.InputGuidContent;
            oCloneClass.HasToolTip = this.HasToolTip;
            oCloneClass.ToolTipContent = this.ToolTipContent;
            oCloneClass.CanDisplay = this.CanDisplay;
            oCloneClass.CanInput = this.CanInput;
            oCloneClass.InputOrder = this.InputOrder;
            oCloneClass.CanTabStop = this.CanTabStop;
            oCloneClass.IsRow = this.IsRow;
            oCloneClass.IsPrintNumber = this.IsPrintNumber;
            oCloneClass.VariableReference = this.VariableReference;
            // The VariableNumber is cloned as well, so renumbering the copy leaves the original's
            // variable binding untouched.
            if (this.VariableNumber != null)
            {
                oCloneClass.VariableNumber = this.VariableNumber.Clone() as VariableNumber;
            }
            else
            {
                oCloneClass.VariableNumber = null;
            }

            oCloneClass.IsHex = this.IsHex;
            oCloneClass.IsGraphic = this.IsGraphic;
            oCloneClass.IsPathGraphic = this.IsPathGraphic;
            oCloneClass.IsGlobalGraphic = this.IsGlobalGraphic;
            oCloneClass.IsInputDateTime = this.IsInputDateTime;
            oCloneClass.InputDateTimeFormat = this.InputDateTimeFormat;
            oCloneClass.HasVariableTable = this.HasVariableTable;

            // Geometry is copied through the virtual properties.
            oCloneClass.NameX = this.NameX;
            oCloneClass.NameY = this.NameY;
            oCloneClass.NameWidth = this.NameWidth;
            oCloneClass.NameHeight = this.NameHeight;
            oCloneClass.InputX = this.InputX;
            oCloneClass.InputY = this.InputY;
            oCloneClass.InputWidth = this.InputWidth;
            oCloneClass.InputHeight = this.InputHeight;
            oCloneClass.EditDisplayX = this.EditDisplayX;
            oCloneClass.EditDisplayY = this.EditDisplayY;
            oCloneClass.EditDisplayWidth = this.EditDisplayWidth;
            oCloneClass.EditDisplayHeight = this.EditDisplayHeight;
            // The colours are copied as cloned MLColor instances, through the serialization
            // properties that raise no notification.
            if (this.ForeColorSerialize != null)
            {
                oCloneClass.ForeColorSerialize = this.ForeColorSerialize.Clone() as MLColor;
            }
            else
            {
                oCloneClass.ForeColorSerialize = null;
            }

            if (this.BackColorSerialize != null)
            {
                oCloneClass.BackColorSerialize = this.BackColorSerialize.Clone() as MLColor;
            }
            else
            {
                oCloneClass.BackColorSerialize = null;
            }

            // The returned object shares no nested settings, colour or variable-number instance
            // with this one.
            return oCloneClass;
        }

        /// <summary>
        /// 見つからないフォントの情報をリカバリします。
        /// </summary>
        public override void WindowsFontRecovery()
        {
            // Repairs the input font first and then the edit-display font. Each helper returns
            // early when its font has no error, so calling this is harmless when nothing is wrong.
            // The edit-display font is repaired even when that display is not shown as its own
            // field.
            this.WindowsFontRecoveryOnInputFontSettings();
            this.WindowsFontRecoveryOnEditDisplaySettings();
        }

        /// <summary>
        /// グローバル変数かどうか
        /// </summary>
        /// <returns>グローバル設定ならtrue</returns>
        public override bool IsGlobalVariable()
        {
            // Only the Global reference counts as global; every other EnumVariableReference value
            // returns false.
            if (this.m_eVariableReference == TELRIVIA.MLV5.Common.Variable.EnumVariableReference.Global)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// カレンダーの指定
        /// <param name="IgnoreCanDisplayCanInput">表示入力可能を無視(触れない)か</param>
        /// </summary>
        public bool IsShownCalendar(bool IgnoreCanDisplayCanInput = false)
        {
            // Unless the caller asks to ignore them, a field that is hidden or not editable never
            // shows the calendar. The format test runs the same way in both cases.
            if (IgnoreCanDisplayCanInput == false)
            {
                // 表示不可の場合は出さない
                if (this.CanDisplay == false)
                {
                    return false;
                }

                // 入力不可の場合は出さない
                if (this.CanInput == false)
                {
                    return false;
                }
            }

            // 年月日のいずれかの指定がある場合のみ出す
            DateTimeFormatSettings settings = new DateTimeFormatSettings();
            // The calendar depends only on whether the date-time format contains a year, month or
            // day part, as parsed by DateTimeFormatSettings. Formats with none of those parts,
            // such as time-only ones, show no calendar.
            settings.Format = this.InputDateTimeFormat;
            if (settings.IsYear || settings.IsMonth || settings.IsDay)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// グラフィックリストの指定
        /// </summary>
        /// <param name="IgnoreCanDisplayCanInput">表示入力可能を無視(触れない)か</param>
        /// <returns></returns>
        public bool IsShownGraphicList(bool IgnoreCanDisplayCanInput = false)
        {
            // The display and input checks repeat those in IsShownCalendar, so they stop here
            // before the calendar test is reached.
            if (IgnoreCanDisplayCanInput == false)
            {
                // 表示不可の場合は出さない
                if (this.CanDisplay == false)
                {
                    return false;
                }

                // 入力不可の場合は出さない
                if (this.CanInput == false)
                {
                    return false;
                }
            }

            // カレンダー有効な場合はカレンダー優先で丸投げ
            if (this.IsShownCalendar(IgnoreCanDisplayCanInput) == true)
            {
                // The calendar takes priority. When it is shown, the graphic list is suppressed,
                // so a date field that is also flagged as graphic offers only the calendar.
                return false;
            }

            // グラフィック専用項目か
            if (this.IsGraphic == true && this.IsPathGraphic == false)
            {
                // Only graphic fields without a path get the list. For example, IsGraphic true
                // with IsPathGraphic true gives false.
                return true;
            }

            return false;
        }

        /// <summary>
        /// テーブルリスト情報はあるか
        /// </summary>
        /// <param name="IgnoreCanDisplayCanInput">表示入力可能を無視(触れない)か</param>
        /// <returns></returns>
        public bool IsShownTableList(bool IgnoreCanDisplayCanInput = false)
        {
            // Last in the priority chain: the table list appears only when neither the calendar
            // nor the graphic list applies under the same IgnoreCanDisplayCanInput flag.
            if (IgnoreCanDisplayCanInput == false)
            {
                // 表示不可の場合は出さない
                if (this.CanDisplay == false)
                {
                    return false;
                }

                // 入力不可の場合は出さない
                if (this.CanInput == false)
                {
                    return false;
                }
            }

            // カレンダー有効な場合はカレンダー優先で丸投げ
            if (this.IsShownCalendar(IgnoreCanDisplayCanInput) == true)
            {
                return false;
            }

            // グラフィック有効な場合はグラフィック優先で丸投げ
            if (this.IsShownGraphicList(IgnoreCanDisplayCanInput) == true)
            {
                return false;
            }

            // IsDirectTable is true only when table display is on and there is no variable table.
            // This condition is therefore true whenever HasVariableTable is true or IsTableDisplay
            // is on. For example, HasVariableTable false and IsTableDisplay true passes through
            // IsDirectTable.
            if (this.HasVariableTable == true || this.IsDirectTable == true)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// ポップアップボタンの指定
        /// <param name="IgnoreCanDisplayCanInput">表示入力可能を無視(触れない)か</param>
        /// </summary>
        public bool IsShownPopupButton(bool IgnoreCanDisplayCanInput = false)
        {
            // 日付時刻入力の専用ボタン
            if (this.IsShownCalendar(IgnoreCanDisplayCanInput) == true)
            {
                // The three checks are mutually exclusive by construction, so the first one that
                // returns true tells which popup the button opens. The display and input checks
                // happen inside each callee.
                return true;
            }

            // グラフィックリスト
            if (this.IsShownGraphicList(IgnoreCanDisplayCanInput) == true)
            {
                return true;
            }

            // テーブルリスト
            if (this.IsShownTableList(IgnoreCanDisplayCanInput) == true)
            {
                // Reached only when neither the calendar nor the graphic list applies. The result
                // is then simply whether the table list is shown.
                return true;
            }

            return false;
        }


        /// <summary>
        /// 自動で表示可能かどうか
        /// </summary>
        /// <param name="IgnoreCanDisplayCanInput">表示入力可能を無視(触れない)か</param>
        /// <returns></returns>
        public bool CanShownAutoTableList(bool IgnoreCanDisplayCanInput = false)
        {
            // テーブルの有効判定
            if (this.IsShownTableList(IgnoreCanDisplayCanInput) == false)
            {
                // Auto popup requires the table list to be shown under the same flag, and it also
                // requires table display to be switched on.
                return false;
            }

            // テーブル表示機能がオン
            if (this.TableDisplaySettings.IsTableDisplay == false)
            {
                // A field that reached the table list only through HasVariableTable, with
                // IsTableDisplay off, is rejected here, so it never pops up on its own.
                return false;
            }

            // 自動表示がオンかどうか
            return this.TableDisplaySettings.IsAutoPopup;
        }


        #endregion

        #region プライベートメソッド

        /// <summary>
        /// 入力オブジェクトのフォールトフォント回避
        /// </summary>
        private void WindowsFontRecoveryOnInputFontSettings()
        {
            // エラーがない場合は処理しない
            if (!this.IsWindowsFontErrorOnInputFontSettings)
            {
                // Nothing changes when the input font name is set and resolves to an available
                // font.
                return;
            }

            // Records whether the PUD branch already replaced the font, so the generic fallback
            // below is skipped.
            bool bOutSetFont = false;

            // Win32ファミリ名のないPUDフォントは既定のフォントを割り当てる
            if (!string.IsNullOrEmpty(this.InputFontSettings.FontName)
                && string.IsNullOrEmpty(this.InputFontSettings.Win32FamilyName)
                && WindowsFontTypeFaces.GetInstance().GetPUDHinbanFamilyName().Contains(this.InputFontSettings.FontName)
                )
            {
                TypeFaceItem oNewTypeface = null;
                // Applies only to a non-empty font name with no Win32 family name that appears in
                // the PUD family list. The default PUD font is chosen by the current bold and
                // italic flags, and when GetDefaultPUDHinban returns false the generic fallback
                // below runs instead.
                if (WindowsFontTypeFaces.GetInstance().GetDefaultPUDHinban(this.InputFontSettings.IsBold, this.InputFontSettings.IsItalic, out oNewTypeface))
                {
                    // 此処でセットしてしまう。
                    this.InputFontSettings.SetFont(oNewTypeface.FontFamilyName, oNewTypeface.FontFamilyNameCulture, oNewTypeface.FontStyle, oNewTypeface.FontWeight, oNewTypeface.FontStretch, oNewTypeface.Win32FamilyName, oNewTypeface.Win32FamilyNameCulture, false);
                    bOutSetFont = true;
                }
            }

            // フォントを設定済みなら処理終了
            if (bOutSetFont == true)
            {
                // Returns once the PUD default has been applied, so the generic fallback never
                // overwrites it.
                return;
            }

            WindowsFontTypeFaces oFonts = WindowsFontTypeFaces.GetInstance();
            TypeFaceItem oTempTypeface;
            TypeFaceItem oNewTypeface2;
            // The fallback uses the Win32 family of the shared InputTypeface held by
            // WindowsFontTypeFaces, and keeps only the field's bold and italic choice.
            oTempTypeface = oFonts.InputTypeface;

            // Win32FamilyNameからフォントを探す
            oNewTypeface2 = oFonts.GetTypeFaceFromWin32Family(oTempTypeface.Win32FamilyName, this.InputFontSettings.IsBold, this.InputFontSettings.IsItalic, false);
            // Replaces every font attribute with the typeface found. The final argument differs
            // from the PUD branch's call; its effect is up to SetFont.
            this.InputFontSettings.SetFont(oNewTypeface2.FontFamilyName, oNewTypeface2.FontFamilyNameCulture, oNewTypeface2.FontStyle, oNewTypeface2.FontWeight, oNewTypeface2.FontStretch, oNewTypeface2.Win32FamilyName, oNewTypeface2.Win32FamilyNameCulture, true);
        }

        /// <summary>
        /// データ表示の編集表示のフォールトフォント回避
        /// </summary>
        private void WindowsFontRecoveryOnEditDisplaySettings()
        {
            // エラーがない場合は処理しない
            if (!this.IsWindowsFontErrorOnEditDisplaySettings)
            {
                // Same procedure as the input-font recovery, applied to the font nested in
                // EditDisplaySettings. It checks its own error property, so the two recoveries are
                // independent.
                return;
            }

            bool bOutSetFont = false;

            // Win32ファミリ名のないPUDフォントは既定のフォントを割り当てる
            if (!string.IsNullOrEmpty(this.EditDisplaySettings.InputFontSettings.FontName)
                && string.IsNullOrEmpty(this.EditDisplaySettings.InputFontSettings.Win32FamilyName)
                && WindowsFontTypeFaces.GetInstance().GetPUDHinbanFamilyName().Contains(this.EditDisplaySettings.InputFontSettings.FontName)
                )
            {
                TypeFaceItem oNewTypeface = null;
                // The PUD default is picked from the edit-display font's own bold and italic
                // flags, not from the input font's.
                if (WindowsFontTypeFaces.GetInstance().GetDefaultPUDHinban(this.EditDisplaySettings.InputFontSettings.IsBold, this.EditDisplaySettings.InputFontSettings.IsItalic, out oNewTypeface))
                {
                    // 此処でセットしてしまう。
                    this.EditDisplaySettings.InputFontSettings.SetFont(oNewTypeface.FontFamilyName, oNewTypeface.FontFamilyNameCulture, oNewTypeface.FontStyle, oNewTypeface.FontWeight, oNewTypeface.FontStretch, oNewTypeface.Win32FamilyName, oNewTypeface.Win32FamilyNameCulture, false);
                    bOutSetFont = true;
                }
            }

            // フォントを設定済みなら処理終了
            if (bOutSetFont == true)
            {
                // Skips the generic fallback once the PUD default has been applied.
                return;
            }

            WindowsFontTypeFaces oFonts = WindowsFontTypeFaces.GetInstance();
            TypeFaceItem oTempTypeface;
            TypeFaceItem oNewTypeface2;
            // Even for the edit display, the fallback family comes from the shared InputTypeface,
            // so both repaired fonts end up in the same Win32 family.
            oTempTypeface = oFonts.InputTypeface;

            // Win32FamilyNameからフォントを探す
            oNewTypeface2 = oFonts.GetTypeFaceFromWin32Family(oTempTypeface.Win32FamilyName, this.EditDisplaySettings.InputFontSettings.IsBold, this.EditDisplaySettings.InputFontSettings.IsItalic, false);
            // Writes the fallback typeface into the edit-display font settings only. The input
            // font settings are left as they are.
            this.EditDisplaySettings.InputFontSettings.SetFont(oNewTypeface2.FontFamilyName, oNewTypeface2.FontFamilyNameCulture, oNewTypeface2.FontStyle, oNewTypeface2.FontWeight, oNewTypeface2.FontStretch, oNewTypeface2.Win32FamilyName, oNewTypeface2.Win32FamilyNameCulture, true);
        }
        #endregion

        #region 内部クラス

        /// <summary>
        /// 定数クラス
        /// </summary>
        public class Const
        {
            #region 構造体

            /// <summary>
            /// 項目名定数構造体
            /// </summary>
            public struct Name
            {
                #region 定数

                /// <summary>
                /// 最小文字数
                /// </summary>
                public const int MinLength = 1;

                /// <summary>
                /// 最大文字数
                /// </summary>
                public const int MaxLength = 128;

                #endregion
            }

            #endregion
        }
        #endregion
    }
}
