/*
 * Edits one VariableItem, held in DataContext, in a WPF dialog where the selected tab decides the
 * variable's type and the length spinner is either computed from the type's settings or typed in
 * by hand. The caller sets SetVariableType, VariableAddType, VariableNames, CreateLimit and
 * DataContext before the window loads, because the Loaded handler configures tabs only on its
 * first run. The OK handler checks the active settings panel, then the name and the length,
 * allocates a variable number when adding, and closes with DialogResult true. For undo and redo,
 * Backup clones MyData before a change, Commit registers that clone, and Undo/Redo swap in a
 * stored VariableItem as DataContext. Throughout, m_bUndoRedoRun makes tab-change handling stand
 * aside.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.UndoRedo.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign.Variable.UI.SettingPanels;
using System.Windows.Media;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using DevExpress.Xpf.Editors.Settings;
using TELRIVIA.MLV5.Common.File;
using Library = TELRIVIA.MLV5.Common.Variable.Library;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>変数設定ダイアログ</summary>
    public partial class SetVariable : ThemedWindowBase, IDialogUndoRedo
    {
        #region Constance

        /// <summary>
        /// Constants shared by the dialog: the name and length limits that the validators and the
        /// OK handler check, and resource keys that are turned into display text through GetString.
        /// </summary>
        private class Const
        {
            #region VariableName
            /// <summary>
            /// MaxLength 128 is passed as the upper bound to LibUI.ValidateString in
            /// txtName_Validate, so a name of 129 characters is rejected there.
            /// </summary>
            public struct VariableName
            {
                /// <summary>最大値</summary>
                public const int MaxLength = 128; 
            }
            #endregion VariableName

            #region VariableLength
            /// <summary>最大文字数</summary>
            public const int MaxVariableLength = 30000;
            #endregion VariableLength

            #region ResourceKeys
            /// <summary>各ダイアログで使われるリソースのキー</summary>
            public struct ResourceKeys
            {
                /// <summary>ウインドウのタイトル</summary>
                public const string WindowTitle = "Window.Title";

                #region ErrorContent
                /// <summary>エラー通知文</summary>
                public struct ErrorContent
                {
                    /// <summary>無効な、変数名です。</summary>
                    public const string InvalidName = "ErrorContent.InvalidName";
                    /// <summary>すでに存在する、変数名です。</summary>
                    public const string NonUniqueName = "ErrorContent.NonUniqueName";
                }
                #endregion ErrorContent

                #region ItemName
                /// <summary>各ダイアログ内の項目名</summary>
                public struct ItemName
                {
                    /// <summary>名称</summary>
                    public const string Name = "ItemName.Name";
                    /// <summary>文字数</summary>
                    public const string Length = "ItemName.Length";
                }
                #endregion ItemName

                #region MessageBoxText
                /// <summary>メッセージダイアログで使用されるメッセージ</summary>
                public struct MessageBoxText
                {
                    /// <summary>変数が256件を超えております。　　　　　　　　　　　　　　　　　　　　　</summary>
                    public const string W_VariableOver = "MessageBoxText.W_VariableOver";
                    /// <summary>既に別の変数で変換変数キーが設定されておりま　　　　　　　　　　　　　　す。　　　　　　　　　　　　　　　　　　　　　　　　　　　</summary>
                    public const string W_OtherConvertKey = "MessageBoxText.W_OtherConvertKey";
                    /// <summary>ユニークでない、子変数名があります。　　　　　</summary>
                    public const string W_NonUniqueNewChildName = "MessageBoxText.W_NonUniqueNewChildName";
                    /// <summary>新しい変数を作成できません。</summary>
                    public const string W_CreateVariable = "MessageBoxText.W_CreateVariable";
                    /// <summary>文字数は1以上、使用可能な文字数以下にしてく　　　　　　　　　　　　　　ださい。　　　　　　　　　　　　　　　　　　　　　　　　　</summary>
                    public const string W_InputLength = "MessageBoxText.W_InputLength";
                    /// <summary>16進数を入力する場合は、バイト数は必ず偶数　　と　　　　　　　　　　　　なるように変数の長さを指定してください。　　　　</summary>
                    public const string W_HexStringOdd = "MessageBoxText.W_HexStringOdd";
                    /// <summary>シーケンス要素ですべての項目が条件外入力の状態になっています。 　　　　　　このままでは印刷結果が空欄になりますが印刷しますか？　</summary>
                    public const string W_SequenceCharCondtionItem = "MessageBoxText.W_SequenceCharCondtionItem";
                    /// <summary>変数の長さは1以上、30000以下にしてください。</summary>
                    public const string W_VariableLength = "MessageBoxText.W_VariableLength";
                    /// <summary>文字数が「日付/時刻」の変数の長さと、　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　一致しません。　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　このままでよろしいですか？</summary>
                    public const string Q_UnmatchDateTimeLength = "MessageBoxText.Q_UnmatchDateTimeLength";
                }
                #endregion MessageBoxText
            }
            #endregion ResourceKeys
        }
        #endregion Constance

        #region プロパティ
        /// <summary>
        /// Registered with a null default and set only from the DataContextChanged handler, so it
        /// follows MyData.Number, including when Undo or Redo replaces DataContext.
        /// </summary>
        public static readonly DependencyProperty EditVariableNumberProperty =
            DependencyProperty.Register("EditVariableNumber", typeof(VariableNumber), typeof(SetVariable),
                new PropertyMetadata(null));

        /// <summary>変数の編集番号</summary>
        public VariableNumber EditVariableNumber
        {
            // The "as" cast yields null both while the property is unset and when the stored value
            // is not a VariableNumber.
            get { return GetValue(EditVariableNumberProperty) as VariableNumber; }
            private set
            { SetValue(EditVariableNumberProperty, value); }
        }

        /// <summary>
        /// Defaults to Add. btnOK_Click allocates a new variable number for Add (except symbol
        /// children) and Insert. Edit switches on the convert-key conflict check, and in the
        /// DataContextChanged handler it turns IsSymbolConfiguration off for Symbol variables.
        /// </summary>
        public static readonly DependencyProperty SetVariableTypeProperty =
            DependencyProperty.Register("SetVariableType", typeof(EnumSetVariableType), typeof(SetVariable),
                new PropertyMetadata(EnumSetVariableType.Add));
        /// <summary>変数の設定方法</summary>
        public EnumSetVariableType SetVariableType
        {
            // The unboxing cast is valid because the property is registered with an
            // EnumSetVariableType default, so GetValue never returns null here.
            get { return (EnumSetVariableType)GetValue(SetVariableTypeProperty); }
            set { SetValue(SetVariableTypeProperty, value); }
        }

        /// <summary>
        /// Defaults to All, which matches no branch in SetTabVisibility, so on its own it leads to
        /// profile 0, where every tab can show. The Loaded handler also copies it to the input,
        /// calculate and sequence panels.
        /// </summary>
        public static readonly DependencyProperty VariableAddTypeProperty =
            DependencyProperty.Register("VariableAddType", typeof(EnumVariableAddType), typeof(SetVariable),
                new PropertyMetadata(EnumVariableAddType.All));
        /// <summary>変数の種類</summary>
        public EnumVariableAddType VariableAddType
        {
            // Unboxed directly, as with SetVariableType, because the registered default guarantees
            // an EnumVariableAddType value.
            get { return (EnumVariableAddType)GetValue(VariableAddTypeProperty); }
            set { SetValue(VariableAddTypeProperty, value); }
        }

        /// <summary>
        /// The field is named EInsertVariableNumberProperty, but the property is registered as
        /// "InsertVariableNumber". Bindings and styles refer to it by that registered name, not by
        /// the field name.
        /// </summary>
        public static readonly DependencyProperty EInsertVariableNumberProperty =
            DependencyProperty.Register("InsertVariableNumber", typeof(VariableNumber), typeof(SetVariable),
                new PropertyMetadata(null));

        /// <summary>下に挿入する変数の編集番号</summary>
        public VariableNumber InsertVariableNumber
        {
            // The same "as" pattern as EditVariableNumber: null until a caller assigns a
            // VariableNumber.
            get { return GetValue(EInsertVariableNumberProperty) as VariableNumber; }
            set
            { SetValue(EInsertVariableNumberProperty, value); }
        }

        /// <summary>
        /// The names already in use. ShowNameNullText hands them to Library.GetDefaultVariableName,
        /// and txtName_Validate rejects a typed name found in the list. When the list is null, that
        /// uniqueness check is skipped.
        /// </summary>
        public static readonly DependencyProperty VariableNamesProperty =
            DependencyProperty.Register("VariableNames", typeof(List<string>), typeof(SetVariable),
                new PropertyMetadata(null));
        /// <summary>変数の名称リスト</summary>
        public List<string> VariableNames
        {
            // The getter returns the stored list itself, so callers and the validator share one
            // instance.
            get { return GetValue(VariableNamesProperty) as List<string>; }
            set
            { SetValue(VariableNamesProperty, value); }
        }

        /// <summary>
        /// Defaults to true. The DataContextChanged handler sets it to false only when an existing
        /// Symbol variable is edited, and to true in every other case.
        /// </summary>
        public static readonly DependencyProperty IsSymbolConfigurationProperty =
            DependencyProperty.Register("IsSymbolConfiguration", typeof(bool), typeof(SetVariable),
                new PropertyMetadata(true));
        /// <summary>シンボル設定の指定有無</summary>
        public bool IsSymbolConfiguration
        {
            // The setter is private, so outside code can read this flag but only the
            // DataContextChanged handler changes it.
            get { return (bool)GetValue(IsSymbolConfigurationProperty); }
            private set
            { SetValue(IsSymbolConfigurationProperty, value); }
        }

        /// <summary>
        /// False until the first Loaded event finishes, and set to true in a finally block even
        /// when Loaded returns early. While it is false, the tab selection made during setup does
        /// not back up, change MyData.Type or reset the length.
        /// </summary>
        private bool m_bInitialLoad;

        /// <summary>
        /// The limit on new child variables nested in a symbol, read directly by btnOK_Click. It
        /// defaults to 0, so unless a caller raises it, a single new child already exceeds it: a
        /// count of 1 is greater than 0 and blocks OK.
        /// </summary>
        public int m_nCreateLimit;

        /// <summary>シンボル新子変数数上限</summary>
        public int CreateLimit
        {
            // CreateLimit simply wraps m_nCreateLimit. Writing either the property or the public
            // field changes the same value.
            get { return m_nCreateLimit; }
            set { m_nCreateLimit = value; }
        }

        /// <summary>設定対象の変数アイテム</summary>
        private VariableItem MyData
        {
            // Null whenever DataContext is not a VariableItem. Most handlers check for that and
            // return early, but SetAutoLength, SetDefaultLength and SelectTabItem dereference it
            // without checking.
            get { return DataContext as VariableItem; }
        }

        #endregion Property

        #region コンストラクタ
        /// <summary>
        /// The window title is read through GetString after InitializeComponent, so the
        /// XAML-declared controls such as txtName, spnLength and tabCtrl exist before any handler
        /// can touch them.
        /// </summary>
        public SetVariable()
        {
            this.InitializeComponent();

            // The title comes from the WindowTitle resource key, not from XAML.
            this.Title = GetString(Const.ResourceKeys.WindowTitle);
        }
        #endregion コンストラクタ


        #region メソッド

        #region 外部呼び出し
        /// <summary>データの長さを変数の設定より自動設定</summary>
        public void SetAutoLength()
        {
            m_bUndoRedoRun = true;
            spnLength.UpdateSource(); //アンドゥリドゥ処理中は、ソースの更新を行うとボタンの状態を変更される場合があるため、ここで更新しておく
            m_bUndoRedoRun = false;

            // The type comes from the selected tab, not from MyData.Type. So in btnOK_Click the
            // length follows the tab the user is on, even when it differs from the type stored in
            // the item.
            switch (GetVariableType())
            {
                case EnumVariableType.Fix:
                    // For Char fixed data the length is whatever LenB returns for the fixed text
                    // under the file's code page. The hex branch below halves that value.
                    if (MyData.FixSettings.DataType == EnumFixedDataType.Char)
                    {
                        MLEncoding encode = new MLEncoding(Manager.File.CodePageName);
                        MyData.Length = encode.LenB(MyData.FixSettings.FixedData.ToString());
                    }
                    else
                    {
                        MLEncoding encode = new MLEncoding(Manager.File.CodePageName);
                        // For non-Char (hex) fixed data, the byte length from the file's code page is
                        // halved to get a character count. For example, 8 bytes gives a length of
                        // 4. Integer division drops an odd trailing byte, so 9 bytes also gives 4.
                        MyData.Length = encode.LenB(MyData.FixSettings.FixedData.ToString()) / 2; //長さにするので 2 で割る
                    }
                    break;
                case EnumVariableType.Join:
                    // Join length is the sum of the item lengths, skipping null entries. For
                    // example, items of 3 and 5 give 8, and an empty item list gives 0.
                    int length = 0;
                    foreach (EditJoinItem item in MyData.JoinSettings.Items)
                    {
                        if (item == null) continue;
                        length += item.Length;
                    }
                    MyData.Length = length;
                    break;
                // Three cases are checked in order: input-decided formats, then the single-byte
                // char type, then every other char type.
                case EnumVariableType.DateTime:
                    if (MyData.DateTimeSettings.IsInput)
                    {
                        // When the date/time value is decided by input, the single-byte MaxLength
                        // is used whatever the char type is. This is the same value as the
                        // SingleByte branch below.
                        MyData.Length = MyData.DateTimeSettings.DateTimeFormatSettings.MaxLength; //入力値判断しますと、文字が必ずある筈ですから
                    }
                    else if (MyData.DateTimeSettings.CharType == EnumCharType.SingleByte)
                    {
                        MyData.Length = MyData.DateTimeSettings.DateTimeFormatSettings.MaxLength;
                    }
                    else
                    {
                        // Multi-byte char types use the multi-byte maximum of the format
                        // instead of the single-byte maximum.
                        MyData.Length = MyData.DateTimeSettings.DateTimeFormatSettings.MaxMultiByteLength;
                    }
                    break;
                case EnumVariableType.Symbol:
                    // Only AI symbols get a computed length. Any other symbol type returns with
                    // MyData.Length left as it was.
                    if (MyData.SymbolSettings.SymbolType != EnumSymbolType.AI)
                    {
                        return;
                    }

                    //AI
                    length = 0;
                    // AI length is the sum of the AI item lengths, nulls skipped, just as for
                    // Join. Two items of 14 and 6 give 20.
                    foreach (EditAIItem item in MyData.SymbolSettings.AIParameter.Items)
                    {
                        if (item == null) continue;
                        length += item.Length;
                    }
                    MyData.Length = length;

                    break;
                case EnumVariableType.System:
                    // Only the layout-name system type is computed. Any other system type returns
                    // with its length untouched.
                    if (MyData.SystemSettings.SystemType != EnumSystemType.LayoutName)
                    {
                        return;
                    }

                    //ファイル名
                    if ((Manager.File.OpenState != EnumOpenState.CreateNew) && (Manager.File.OpenState != EnumOpenState.Closed))
                    {
                        if (Manager.File.FileType == EnumFileType.Layout)
                        {
                            MLEncoding encode = new MLEncoding(Manager.File.CodePageName);
                            MyData.Length = encode.LenB(Path.GetFileNameWithoutExtension(Manager.File.FilePath));
                            break;
                        }
                    }

                    // The fallback when there is no usable saved layout file: the length of the
                    // "Layout.DefaultName" string measured under the same code page.
                    MLEncoding undecode = new MLEncoding(Manager.File.CodePageName);
                    MyData.Length = undecode.LenB(Manager.Variable.GetString("Layout.DefaultName"));
                    break;
                case EnumVariableType.RFID:
                    // The RFID length adds up the lengths of the variables it refers to, plus each
                    // one's AI length. A reference that cannot be resolved, or whose item is not
                    // in the current list, adds nothing.
                    ArrayOfVariable lstVariables = Manager.Variable.GetVariables();
                    int nRFIDDataLength = 0;
                    // A configuration not listed below leaves the total at 0, and that 0 is still
                    // written to MyData.Length.
                    switch (MyData.RfidSettings.RFIDConfiguration)
                    {
                        case EnumRFIDConfiguration.SGTIN:
                            //ID変数のバイト数(16進バイト長) + ID変数のAIバイト数(2) 
                            VariableItem GTINVariableItem = lstVariables.GetVariable(MyData.RfidSettings.SGTINSettings.VariableNumberGTIN);
                            // Both checks must pass: the lookup found an item, and that same item
                            // is in the list just fetched.
                            if (GTINVariableItem != null && lstVariables.Contains(GTINVariableItem))
                            {
                                nRFIDDataLength += GTINVariableItem.Length;
                                // For example, a GTIN variable of 14 with AI length 2, plus a
                                // serial variable of 20 with AI length 2, totals 38.
                                nRFIDDataLength += MyData.RfidSettings.SGTINSettings.AISettingInfoGTIN.AILength;
                            }

                            //Link変数のバイト数(16進バイト長) + Link変数のAIバイト数(2) 
                            VariableItem SNVariableItem = lstVariables.GetVariable(MyData.RfidSettings.SGTINSettings.VariableNumberSN);
                            if (SNVariableItem != null && lstVariables.Contains(SNVariableItem))
                            {
                                nRFIDDataLength += SNVariableItem.Length;
                                nRFIDDataLength += MyData.RfidSettings.SGTINSettings.AISettingInfoSN.AILength;
                            }
                            break;
                        // SSCC, GRAI and GIAI each use one referenced variable, so their totals
                        // are one variable length plus one AI length.
                        case EnumRFIDConfiguration.SSCC:
                            //ID変数のバイト数(16進バイト長) + ID変数のAIバイト数(2) 
                            VariableItem SSCCVariableItem = lstVariables.GetVariable(MyData.RfidSettings.SSCCSettings.VariableNumber);
                            if (SSCCVariableItem != null && lstVariables.Contains(SSCCVariableItem))
                            {
                                nRFIDDataLength += SSCCVariableItem.Length;
                                nRFIDDataLength += MyData.RfidSettings.SSCCSettings.AISettingInfo.AILength;
                            }
                            break;
                        case EnumRFIDConfiguration.GRAI:
                            //ID変数のバイト数(16進バイト長) + ID変数のAIバイト数(2) 
                            VariableItem GRAIVariableItem = lstVariables.GetVariable(MyData.RfidSettings.GRAISettings.VariableNumber);
                            if (GRAIVariableItem != null && lstVariables.Contains(GRAIVariableItem))
                            {
                                nRFIDDataLength += GRAIVariableItem.Length;
                                nRFIDDataLength += MyData.RfidSettings.GRAISettings.AISettingInfo.AILength;
                            }
                            break;
                        case EnumRFIDConfiguration.GIAI:
                            //ID変数のバイト数(16進バイト長) + ID変数のAIバイト数(2) 
                            VariableItem AIVariableItem = lstVariables.GetVariable(MyData.RfidSettings.GIAISettings.VariableNumber);
                            if (AIVariableItem != null && lstVariables.Contains(AIVariableItem))
                            {
                                nRFIDDataLength += AIVariableItem.Length;
                                nRFIDDataLength += MyData.RfidSettings.GIAISettings.AISettingInfo.AILength;
                            }
                            break;
                    }
                    // The total is written even when it is 0, so it replaces any earlier length
                    // for this RFID variable.
                    MyData.Length = nRFIDDataLength;
                    break;
            }
        }

        /// <summary>変数の長さを取得</summary>
        /// <returns>変数の設定をもとに判断された変数の長さ</returns>
        public int GetLength()
        {
            // Returns 0 both when there is no item and when the spinner currently has a validation
            // error. A caller cannot tell those two cases from a real length of 0.
            if (MyData == null || spnLength.HasValidationError)
            {
                return 0;
            }

            //変数の設定をもとに長さをセットする。
            return MyData.Length;
        }

        /// <summary>データの長さを初期値に設定します</summary>
        public void SetDefaultLength()
        {
            // Like SetAutoLength, this first pushes the spinner value into MyData, with the
            // undo/redo flag raised around that push.
            m_bUndoRedoRun = true;
            spnLength.UpdateSource(); //アンドゥリドゥ処理中は、ソースの更新を行うとボタンの状態を変更される場合があるため、ここで更新しておく
            m_bUndoRedoRun = false;

            // Reached from tabCtrl_SelectionChanged after ShowLength, so for manual types the new
            // tab starts from a known length. Fix, Join, DateTime, Symbol and RFID fall into
            // default and keep the computed length.
            switch (GetVariableType())
            {
                case EnumVariableType.Input:
                case EnumVariableType.Copy:
                case EnumVariableType.Sequence:
                case EnumVariableType.Calculate:
                case EnumVariableType.Condition:
                    // The five manual types all restart at length 1.
                    MyData.Length = 1;
                    break;
                case EnumVariableType.System:
                    // Only two system types get defaults: AutoLabel is set to 6 and
                    // Gs1DataBarApplicationIdentifier to 8. Other system types, or null
                    // SystemSettings, leave the length unchanged.
                    if (MyData.SystemSettings != null)
                    {
                        switch (MyData.SystemSettings.SystemType)
                        {
                            case EnumSystemType.AutoLabel:
                                MyData.Length = 6;
                                break;
                            case EnumSystemType.Gs1DataBarApplicationIdentifier:
                                MyData.Length = 8;
                                break;
                        }
                    }
                    break;
                default: break;
            }
        }
        #endregion

        #region 内部処理
        /// <summary>タブの境界線を調整します。</summary>
        private void AdjustBoder()
        {
            // Sums the heights of the visible tabs and finds the widest one, then sizes the two
            // borders from those totals. For three visible tabs 30 high, the widest 80 wide, bdr1
            // becomes 110 high and bdr2's left margin becomes 86. ActualHeight and ActualWidth are
            // 0 before layout, so this is run from Loaded and from SizeChanged.
            double dbTabMaxWidth = 0;
            double dbTabHeight = 0;
    
            foreach (TabItem item in tabCtrl.Items)
            {
                // Collapsed tabs are left out of both the height sum and the width maximum. Hidden
                // (not Collapsed) tabs are still counted.
                if (item.Visibility != Visibility.Collapsed)
                {
                    dbTabHeight += item.ActualHeight;
                    if (dbTabMaxWidth < item.ActualWidth)
                    {
                        dbTabMaxWidth = item.ActualWidth;
                    }
                }
            }

            //Rectangle Margin.Topが開始位置、Heightはタブの高さ
            bdr1.Height = dbTabHeight + 20;
            // Only the left margin changes. The other three sides are copied from the current
            // margin.
            bdr2.Margin = new Thickness(dbTabMaxWidth + 6, bdr2.Margin.Top, bdr2.Margin.Right, bdr2.Margin.Bottom);
        }

        /// <summary>選択されている変数のタブを選択状態にする</summary>
        private void SelectTabItem()
        {
            // Maps the stored type to its tab. Setting SelectedValue raises
            // tabCtrl_SelectionChanged, which either ignores the change while undo/redo runs or
            // treats it as a fresh selection. A type with no case leaves the current selection
            // alone.
            switch (MyData.Type)
            {
                case EnumVariableType.Input:
                    tabCtrl.SelectedValue = tabItemInput;
                    break;
                case EnumVariableType.Fix:
                    tabCtrl.SelectedValue = tabItemFix;
                    break;
                case EnumVariableType.Copy:
                    tabCtrl.SelectedValue = tabItemCopy;
                    break;
                case EnumVariableType.Join:
                    tabCtrl.SelectedValue = tabItemJoin;
                    break;
                case EnumVariableType.Sequence:
                    tabCtrl.SelectedValue = tabItemSequence;
                    break;
                case EnumVariableType.DateTime:
                    tabCtrl.SelectedValue = tabItemDateTime;
                    break;
                case EnumVariableType.Calculate:
                    tabCtrl.SelectedValue = tabItemCalculate;
                    break;
                case EnumVariableType.Condition:
                    tabCtrl.SelectedValue = tabItemCondition;
                    break;
                case EnumVariableType.Symbol:
                    tabCtrl.SelectedValue = tabItemSymbol;
                    break;
                case EnumVariableType.RFID:
                    tabCtrl.SelectedValue = tabItemRfid;
                    break;
                case EnumVariableType.System:
                    tabCtrl.SelectedValue = tabItemSystem;
                    break;
            }
        }

        /// <summary>選択されたタブから変数の型を取得</summary>
        /// <returns></returns>
        private EnumVariableType GetVariableType()
        {
            // The reverse of SelectTabItem. Each branch compares a tab with SelectedValue, and
            // when nothing matches, as with no selection, the result falls back to Input.
            if (tabItemInput.Equals(tabCtrl.SelectedValue))
            {
                return EnumVariableType.Input;
            }
            else if (tabItemFix.Equals(tabCtrl.SelectedValue))
            {
                return EnumVariableType.Fix;
            }
            else if (tabItemCopy.Equals(tabCtrl.SelectedValue))
            {
                return EnumVariableType.Copy;
            }
            else if (tabItemJoin.Equals(tabCtrl.SelectedValue))
            {
                return EnumVariableType.Join;
            }
            else if (tabItemSequence.Equals(tabCtrl.SelectedValue))
            {
                return EnumVariableType.Sequence;
            }
            else if (tabItemDateTime.Equals(tabCtrl.SelectedValue))
            {
                return EnumVariableType.DateTime;
            }
            else if (tabItemCalculate.Equals(tabCtrl.SelectedValue))
            {
                return EnumVariableType.Calculate;
            }
            else if (tabItemCondition.Equals(tabCtrl.SelectedValue))
            {
                return EnumVariableType.Condition;
            }
            else if (tabItemSymbol.Equals(tabCtrl.SelectedValue))
            {
                return EnumVariableType.Symbol;
            }
            else if (tabItemSystem.Equals(tabCtrl.SelectedValue))
            {
                return EnumVariableType.System;
            }
            else if (tabItemRfid.Equals(tabCtrl.SelectedValue))
            {
                return EnumVariableType.RFID;
            }
            // Input is returned for any unmatched selection, so a missing selection behaves like
            // the Input tab.
            return EnumVariableType.Input;
        }

        /// <summary>タブの表示・非表示を設定</summary>
        private void SetTabVisibility()
        {
            // Picks one display profile number. The first rule that matches wins: a
            // markup-language file beats everything, then the compact edition, then the add type.
            // Basic mode applies only when the add type matched none of the listed values.
            int nDispSetNo = 0; //表示設定
            if (Manager.File.FileType == EnumFileType.MarkupLanguage) //XML?ならば
            {
                nDispSetNo = 2;
            }
            else if (Manager.App.IsCompactEdition == true)
            {
                nDispSetNo = 1; //短縮版
            }
            else if (VariableAddType == EnumVariableAddType.SymbolChild)
            {
                nDispSetNo = 4; //シンボル子変数指定
            }
            else if (VariableAddType == EnumVariableAddType.Text_Input
                || VariableAddType == EnumVariableAddType.Barcode_Input
                || VariableAddType == EnumVariableAddType.Barcode_Code128
                || VariableAddType == EnumVariableAddType.TwoDimensionCode_Input
                || VariableAddType == EnumVariableAddType.CompositeSymbol_Input
                || VariableAddType == EnumVariableAddType.Graphic_Input)
            {
                // The listed "_Input" add types and Code128 share profile 1, which shows only the
                // Input tab.
                nDispSetNo = 1; //固定文字
            }
            else if (VariableAddType == EnumVariableAddType.Text_Sequence)
            {
                nDispSetNo = 5; //シーケンス
            }
            else if (VariableAddType == EnumVariableAddType.Text_DateTime)
            {
                nDispSetNo = 6; //日付/時刻
            }
            else if (VariableAddType == EnumVariableAddType.Barcode_Gs1Databar
                || VariableAddType == EnumVariableAddType.Barcode_Gs1128)
            {
                nDispSetNo = 7; //GS1 Databar AI
            }
            else if (VariableAddType == EnumVariableAddType.Color)
            {
                nDispSetNo = 8; //色シンボル(複合シンボルの白黒と色のシンボル同一のシンボル変数)
            }
            else if (Manager.App.IsBasicMode == true)
            {
                nDispSetNo = 3; //簡易モード
            }

            // RFID visibility is worked out separately and used only by profiles 0, 3, 4 and 8.
            // The other profiles always collapse the RFID tab.
            Visibility visibilityRfid = Visibility.Visible;
            //UHFが使用できないファイルバージョンではタブを非表示
            if (Manager.File.MLFile.IsFileVersionAtLeast(1, TELRIVIA.MLV5.Common.App.EnumMLFileFormat.MLV6, false) == false)
            {
                visibilityRfid = Visibility.Collapsed;
            }
            else
            {
                //デバイスセットアップ反映前
                if (Manager.Design.PrinterInfo == null)
                {
                    visibilityRfid = Visibility.Visible;
                }
                else
                {
                    if (Manager.Design.PrinterInfo.RfidCommand.Exist == true
                        && Manager.Design.PrinterInfo.RfidCommand.UHFSupport == true
                        && Manager.Design.Settings.SheetSettings.IsVariableLabel == false)
                    {
                        visibilityRfid = Visibility.Visible;
                    }
                    else
                    {
                        visibilityRfid = Visibility.Collapsed;
                    }
                }
            }

            //表示設定
            switch (nDispSetNo)
            {
                // Any profile number without its own case is handled the same as 0.
                default:
                case 0: //全て表示
                    tabItemInput.Visibility = Visibility.Visible;
                    tabItemFix.Visibility = Visibility.Visible;
                    tabItemCopy.Visibility = Visibility.Visible;
                    tabItemJoin.Visibility = Visibility.Visible;
                    tabItemSequence.Visibility = Visibility.Visible;
                    tabItemDateTime.Visibility = Visibility.Visible;
                    tabItemCalculate.Visibility = Visibility.Visible;
                    tabItemCondition.Visibility = Visibility.Visible;
                    tabItemSymbol.Visibility = Visibility.Visible;
                    tabItemSystem.Visibility = Visibility.Visible;
                    tabItemRfid.Visibility = visibilityRfid;
                    break;
                // Profile 1 shows only the Input tab.
                case 1:
                    tabItemInput.Visibility = Visibility.Visible;
                    tabItemFix.Visibility = Visibility.Collapsed;
                    tabItemCopy.Visibility = Visibility.Collapsed;
                    tabItemJoin.Visibility = Visibility.Collapsed;
                    tabItemSequence.Visibility = Visibility.Collapsed;
                    tabItemDateTime.Visibility = Visibility.Collapsed;
                    tabItemCalculate.Visibility = Visibility.Collapsed;
                    tabItemCondition.Visibility = Visibility.Collapsed;
                    tabItemSymbol.Visibility = Visibility.Collapsed;
                    tabItemSystem.Visibility = Visibility.Collapsed;
                    tabItemRfid.Visibility = Visibility.Collapsed;
                    break;
                // Profile 2, used for markup-language files, shows only the System tab.
                case 2:
                    tabItemInput.Visibility = Visibility.Collapsed;
                    tabItemFix.Visibility = Visibility.Collapsed;
                    tabItemCopy.Visibility = Visibility.Collapsed;
                    tabItemJoin.Visibility = Visibility.Collapsed;
                    tabItemSequence.Visibility = Visibility.Collapsed;
                    tabItemDateTime.Visibility = Visibility.Collapsed;
                    tabItemCalculate.Visibility = Visibility.Collapsed;
                    tabItemCondition.Visibility = Visibility.Collapsed;
                    tabItemSymbol.Visibility = Visibility.Collapsed;
                    tabItemSystem.Visibility = Visibility.Visible;
                    tabItemRfid.Visibility = Visibility.Collapsed;
                    break;
                // Profile 3 (basic mode) hides Fix, Condition and System.
                case 3:
                    tabItemInput.Visibility = Visibility.Visible;
                    tabItemFix.Visibility = Visibility.Collapsed;
                    tabItemCopy.Visibility = Visibility.Visible;
                    tabItemJoin.Visibility = Visibility.Visible;
                    tabItemSequence.Visibility = Visibility.Visible;
                    tabItemDateTime.Visibility = Visibility.Visible;
                    tabItemCalculate.Visibility = Visibility.Visible;
                    tabItemCondition.Visibility = Visibility.Collapsed;
                    tabItemSymbol.Visibility = Visibility.Visible;
                    tabItemSystem.Visibility = Visibility.Collapsed;
                    tabItemRfid.Visibility = visibilityRfid;
                    break;
                // Profile 4 (symbol child) hides Join, Condition and Symbol, so a child cannot
                // itself be a symbol.
                case 4:
                    tabItemInput.Visibility = Visibility.Visible;
                    tabItemFix.Visibility = Visibility.Visible;
                    tabItemCopy.Visibility = Visibility.Visible;
                    tabItemJoin.Visibility = Visibility.Collapsed;
                    tabItemSequence.Visibility = Visibility.Visible;
                    tabItemDateTime.Visibility = Visibility.Visible;
                    tabItemCalculate.Visibility = Visibility.Visible;
                    tabItemCondition.Visibility = Visibility.Collapsed;
                    tabItemSymbol.Visibility = Visibility.Collapsed;
                    tabItemSystem.Visibility = Visibility.Visible;
                    tabItemRfid.Visibility = visibilityRfid;
                    break;
                // Profiles 5, 6 and 7 each leave exactly one tab visible: Sequence, DateTime and
                // Symbol in turn.
                case 5:
                    tabItemInput.Visibility = Visibility.Collapsed;
                    tabItemFix.Visibility = Visibility.Collapsed;
                    tabItemCopy.Visibility = Visibility.Collapsed;
                    tabItemJoin.Visibility = Visibility.Collapsed;
                    tabItemSequence.Visibility = Visibility.Visible;
                    tabItemDateTime.Visibility = Visibility.Collapsed;
                    tabItemCalculate.Visibility = Visibility.Collapsed;
                    tabItemCondition.Visibility = Visibility.Collapsed;
                    tabItemSymbol.Visibility = Visibility.Collapsed;
                    tabItemSystem.Visibility = Visibility.Collapsed;
                    tabItemRfid.Visibility = Visibility.Collapsed;
                    break;
                case 6:
                    tabItemInput.Visibility = Visibility.Collapsed;
                    tabItemFix.Visibility = Visibility.Collapsed;
                    tabItemCopy.Visibility = Visibility.Collapsed;
                    tabItemJoin.Visibility = Visibility.Collapsed;
                    tabItemSequence.Visibility = Visibility.Collapsed;
                    tabItemDateTime.Visibility = Visibility.Visible;
                    tabItemCalculate.Visibility = Visibility.Collapsed;
                    tabItemCondition.Visibility = Visibility.Collapsed;
                    tabItemSymbol.Visibility = Visibility.Collapsed;
                    tabItemSystem.Visibility = Visibility.Collapsed;
                    tabItemRfid.Visibility = Visibility.Collapsed;
                    break;
                case 7:
                    tabItemInput.Visibility = Visibility.Collapsed;
                    tabItemFix.Visibility = Visibility.Collapsed;
                    tabItemCopy.Visibility = Visibility.Collapsed;
                    tabItemJoin.Visibility = Visibility.Collapsed;
                    tabItemSequence.Visibility = Visibility.Collapsed;
                    tabItemDateTime.Visibility = Visibility.Collapsed;
                    tabItemCalculate.Visibility = Visibility.Collapsed;
                    tabItemCondition.Visibility = Visibility.Collapsed;
                    tabItemSymbol.Visibility = Visibility.Visible;
                    tabItemSystem.Visibility = Visibility.Collapsed;
                    tabItemRfid.Visibility = Visibility.Collapsed;
                    break;
                // Profile 8 (color) hides DateTime, Symbol and System.
                case 8:
                    tabItemInput.Visibility = Visibility.Visible;
                    tabItemFix.Visibility = Visibility.Visible;
                    tabItemCopy.Visibility = Visibility.Visible;
                    tabItemJoin.Visibility = Visibility.Visible;
                    tabItemSequence.Visibility = Visibility.Visible;
                    tabItemDateTime.Visibility = Visibility.Collapsed;
                    tabItemCalculate.Visibility = Visibility.Visible;
                    tabItemCondition.Visibility = Visibility.Visible;
                    tabItemSymbol.Visibility = Visibility.Collapsed;
                    tabItemSystem.Visibility = Visibility.Collapsed;
                    tabItemRfid.Visibility = visibilityRfid;
                    break;
            }
        }

        /// <summary>変数名称の未入力時のコメントを設定</summary>
        private void ShowNameNullText(EnumVariableType eVariableType)
        {
            // NullText is the placeholder the name box shows while empty. btnOK_Click later copies
            // it into MyData.Name when no name was typed, so this placeholder becomes the saved
            // name. If GetDefaultVariableName returns false, it is the empty string.
            string strDefaultName;
            if (Library.GetDefaultVariableName(VariableNames, eVariableType, out strDefaultName))
            {
                //規定値であるならば表示
                txtName.NullText = strDefaultName;
            }
            else
            {
                txtName.NullText = String.Empty;
            }
        }

        /// <summary>変数の長さの表示・非表示を設定</summary>
        private void ShowLength(EnumVariableType eVariableType)
        {
            // Decides whether the length spinner is editable. Every branch that disables it also
            // calls SetAutoLength, so a locked spinner always shows a length just recomputed from
            // the current settings.
            switch (eVariableType)
            {
                case EnumVariableType.Fix:
                case EnumVariableType.Join:
                    //Fixed, Joinは自動設定のみ
                    spnLength.IsEnabled = false;
                    SetAutoLength();
                    break;
                case EnumVariableType.DateTime:
                    // DateTime switches mode on IsInput: computed when false, typed by hand when
                    // true.
                    if (MyData.DateTimeSettings.IsInput == false)
                    {
                        //自動設定のみ
                        spnLength.IsEnabled = false;
                        SetAutoLength();
                    }
                    else
                    {
                        //手動設定のみ
                        spnLength.IsEnabled = true;
                    }
                    break;
                case EnumVariableType.Symbol:
                case EnumVariableType.RFID:
                    spnLength.IsEnabled = false;
                    SetAutoLength();
                    break;
                case EnumVariableType.System:
                    // Among system types only LayoutName is computed. Other system types, and null
                    // SystemSettings, leave the spinner editable.
                    if (MyData.SystemSettings != null)
                    {
                        switch (MyData.SystemSettings.SystemType)
                        {
                            case EnumSystemType.LayoutName:
                                //自動設定のみ
                                spnLength.IsEnabled = false;
                                SetAutoLength();
                                break;
                            default:
                                //手動設定のみ
                                spnLength.IsEnabled = true;
                                break;
                        }
                    }
                    else
                    {
                        //手動設定のみ
                        spnLength.IsEnabled = true;
                    }
                    break;
                default:
                    //手動設定のみ
                    spnLength.IsEnabled = true;
                    break;
            }
        }

        #endregion

        #region イベントハンドラ
        /// <summary>ダイアログを表示</summary>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The guard makes setup happen once. Later Loaded events, such as after the window
                // is re-shown, skip it.
                if (m_bInitialLoad == false)
                {
                    if (MyData == null)
                    {
                        // Returning here still sets m_bInitialLoad in the finally block, so a
                        // dialog loaded without a VariableItem never runs its tab setup.
                        return;
                    }
                    // The order matters. Visibility is set before AdjustBoder measures the visible
                    // tabs, and the initial selection fires SelectionChanged while m_bInitialLoad
                    // is still false, so the length is only shown, not reset.
                    SetTabVisibility();
                    SelectTabItem();
                    AdjustBoder();

                    // Three of the panels receive the add type. The other panels are not given it
                    // here.
                    SetInput.VariableAddType = VariableAddType;
                    SetCalculate.VariableAddType = VariableAddType;
                    SetSequence.VariableAddType = VariableAddType;

                    // Focus goes to the selected tab header, if the selection is a TabItem.
                    if (tabCtrl.SelectedValue is TabItem)
                    {
                        ((TabItem)tabCtrl.SelectedValue).Focus();
                    }
                }
            }
            finally
            {
                // Set in finally, so an exception thrown during setup still marks the first load
                // as done.
                m_bInitialLoad = true;
            }
        }

        /// <summary>ダイアログのデータが変更された後に発生</summary>
        private void ThemedWindowBase_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Also runs when Undo or Redo assign a buffered VariableItem, so EditVariableNumber
            // and IsSymbolConfiguration follow the restored item.
            if (MyData == null)
            {
                return;
            }
            // The number is copied here, but btnOK_Click replaces MyData.Number for new variables,
            // and only a later DataContext change copies it again.
            EditVariableNumber = MyData.Number;
            //AIに入れ子になる子変数のみでなければ、シンボル設定は表示する
            if (SetVariableType == EnumSetVariableType.Edit
                && MyData.Type == EnumVariableType.Symbol)
            {
                this.IsSymbolConfiguration = false;
            }
            else
            {
                this.IsSymbolConfiguration = true;
            }
        }

        /// <summary>Widthプロパティ、Heightプロパティのいずれかが変更された後に発生</summary>
        private void SetVariable_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Tab sizes change with the window, so the borders are measured again on every resize.
            this.AdjustBoder();
        }

        #region contCtrlコントロール

        /// <summary>選択項目が変更された後に発生</summary>
        private void tabCtrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //変数アイテムが無い場合は何もしない
            if (MyData == null) { return; }

            //アンドゥ/リドゥによるリスト移動
            if (m_bUndoRedoRun)
            {
                // Undo and Redo select the tab themselves and then refresh NullText and length.
                // Stopping here keeps that selection from being recorded as a new, undoable type
                // change.
                return;
            }

            //ヘルプID
            EnumVariableType eSelectVariableType = GetVariableType();
            // HelpId is what btnHelp_Click passes to ShowHelp, so it always follows the current
            // tab.
            switch (eSelectVariableType)
            {
                case EnumVariableType.Input:
                    HelpId = "MLDesign_Dialog_Variable_SetVariable_Input";
                    break;
                case EnumVariableType.Fix:
                    HelpId = "MLDesign_Dialog_Variable_SetVariable_Fixed";
                    break;
                case EnumVariableType.Copy:
                    HelpId = "MLDesign_Dialog_Variable_SetVariable_Copy";
                    break;
                case EnumVariableType.Join:
                    HelpId = "MLDesign_Dialog_Variable_SetVariable_Join";
                    break;
                case EnumVariableType.Sequence:
                    HelpId = "MLDesign_Dialog_Variable_SetVariable_Sequence";
                    break;
                case EnumVariableType.DateTime:
                    HelpId = "MLDesign_Dialog_Variable_SetVariable_DateTime";
                    break;
                case EnumVariableType.Calculate:
                    HelpId = "MLDesign_Dialog_Variable_SetVariable_Calculate";
                    break;
                case EnumVariableType.Condition:
                    HelpId = "MLDesign_Dialog_Variable_SetVariable_Condition";
                    break;
                case EnumVariableType.Symbol:
                    HelpId = "MLDesign_Dialog_Variable_SetVariable_Symbol";
                    break;
                case EnumVariableType.System:
                    HelpId = "MLDesign_Dialog_Variable_SetVariable_System";
                    break;
                case EnumVariableType.RFID:
                    HelpId = "MLDesign_Dialog_Variable_SetVariable_RFID";
                    break;
            }

            // The placeholder name is refreshed before the type check, so it follows the tab even
            // during the initial load.
            ShowNameNullText(eSelectVariableType);

            // A real type change happens only after the first load, and only when the tab differs
            // from MyData.Type. In that case a clone is backed up first, then the type, length
            // mode and default length change, then the clone is committed. Undo therefore restores
            // the old type and length in one step. For example, moving from Input (length 5) to
            // Sequence sets the length to 1.
            bool bChanged = false;
            //追加画面から来た訳でなくて、
            if (m_bInitialLoad == true && MyData.Type != eSelectVariableType)
            {
                //ダイアログを一旦バックアップして置く
                DialogUndoRedoManager.Backup(this);
                // The type must be set before ShowLength and SetDefaultLength, because both read
                // MyData.
                MyData.Type = eSelectVariableType;
                //長さの表示設定
                ShowLength(MyData.Type);
                //長さの初期値設定
                SetDefaultLength();
                bChanged = true;
                //バックアップしておいたダイアログをコミット
                DialogUndoRedoManager.Commit(this);
            }

            // With no type change, as on the initial load or on reselecting the same type, only
            // the spinner mode is refreshed, and the length is not reset.
            if (bChanged == false)
            {
                //長さの表示設定
                ShowLength(MyData.Type);
            }

            //spnLengthのValidateメソッドを実行
            spnLength.DoValidate();
        }

        #endregion contCtrlコントロール

        #region txtNameコントロール

        //NullTextによる赤枠が付いてしまうことへの対応
        //バリデートエラーにはならないが、まったく入力しないときは付くように
        private void txtName_Validate(object sender, ValidationEventArgs e)
        {
            // Runs for every edit of the name box. Empty input is allowed because OK later
            // substitutes the placeholder.
            try{
                if (MyData == null) return;

                string strErrorContent;
                // Checks a minimum length of 1 and a maximum of Const.VariableName.MaxLength
                // (128). The second argument is false. Any outcome other than OK or MinLengthError
                // becomes a warning carrying strErrorContent.
                switch (LibUI.ValidateString(
                            e.Value,
                            false,
                            1
                            ,Const.VariableName.MaxLength,
                            EnumValidateType.None,
                            GetString(Const.ResourceKeys.ItemName.Name), out strErrorContent))
                {
                    case EnumValidateResult.OK:
                        //すでに別の変数名が存在チェック
                        if (!string.IsNullOrEmpty(e.Value.ToString()) && string.IsNullOrEmpty(e.Value.ToString().Trim(' ').Trim('　')))
                        {
                            e.IsValid = false;
                            e.SetError(GetString(Const.ResourceKeys.ErrorContent.InvalidName), DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                            return;
                        }
                        // The duplicate check is an exact, case-sensitive List.Contains against
                        // VariableNames.
                        if (VariableNames != null && VariableNames.Contains(e.Value.ToString()))
                        {
                            e.IsValid = false;
                            e.SetError(GetString(Const.ResourceKeys.ErrorContent.NonUniqueName), DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                            return;
                        }
                        
                        break;
                    // An empty name is not an error, because the NullText default is used for it
                    // when OK is pressed.
                    case EnumValidateResult.MinLengthError: //未入力はNullTextを使用
                        break;
                    default:
                        e.IsValid = false;
                        e.SetError(strErrorContent, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                        return;
                }

                // Reached only for OK and MinLengthError. Every failing case returns before this
                // line.
                e.IsValid = true;
            }
            catch (Exception ex)
            {
                // An exception is reported through HandleException and also shown as a warning on
                // the box, so the field stays invalid rather than passing silently.
                HandleException(ex, false);
                e.IsValid = false;
                e.SetError(ex.Message, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
            }
        }
        #endregion txtNameコントロール

        #region spnLengthコントロール
        //NullTextにより赤枠がつくこと対応

        private void spnLength_Validate(object sender, ValidationEventArgs e)
        {
            //スピンエディットの最小、最大文字数
            const int MIN = 1;
            // These pairs are the bounds given to LibUI.ValidateNumber: 1 to 99 for layout
            // sequences, 1 to Const.MaxVariableLength otherwise. The third and fourth numbers are
            // passed through as they stand.
            const int TEN_OVER_MIN = 3;
            const int TEN_OVER_MAX = 99;
            const int MIN_MARK = 5;

            try
            {
                // Validation is skipped when there is no item. Note that this is a return before
                // e.IsValid is set.
                if (MyData == null) return;

                string strErrorContent;
                // The auto-length types have nothing to check, so they drop through to IsValid =
                // true.
                switch (GetVariableType())
                {
                    //Fixed, Join, DateTime, Symbol, RFIDの時は入力できない
                    case EnumVariableType.Fix:
                    case EnumVariableType.Join:
                    case EnumVariableType.DateTime:
                    case EnumVariableType.Symbol:
                    case EnumVariableType.RFID:
                        break;
                    default:
                        // The narrower range 1 to 99 applies only on the Sequence tab when the
                        // sequence panel exists and reports the Layout type. Every other manual
                        // type is checked against 1 to 30000.
                        bool is10Over = false;
                        //シーケンスの場合は複数桁変化が可であるため、10以上の可変長値にする
                        if (GetVariableType() == EnumVariableType.Sequence 
                            && SetSequence != null
                            && SetSequence.SequenceType == EnumSequenceType.Layout)
                        {
                            is10Over = true;
                        }

                        if (is10Over)
                        {
                            //10以上の場合
                            if (LibUI.ValidateNumber(e.Value, MIN, TEN_OVER_MIN, MIN, TEN_OVER_MAX, GetString(Const.ResourceKeys.ItemName.Length), out strErrorContent) != EnumValidateResult.OK)
                            {
                                e.IsValid = false;
                                e.SetError(strErrorContent, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                                return;
                            }
                        }
                        else
                        {
                            // For non-layout cases the upper bound is 30000, the same limit the OK
                            // handler checks again after copying the spinner value.
                            if (LibUI.ValidateNumber(e.Value, MIN, MIN_MARK, MIN, Const.MaxVariableLength, GetString(Const.ResourceKeys.ItemName.Length), out strErrorContent) != EnumValidateResult.OK)
                            {
                                e.IsValid = false;
                                e.SetError(strErrorContent, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
                                return;
                            }
                        }

                        break;
                }

                // Reached after any manual-type check that passed, or for any auto-length type.
                e.IsValid = true;
            }
            catch (Exception ex)
            {
                // As in the name validator, an exception both goes to HandleException and marks
                // the spinner invalid with the exception message.
                HandleException(ex, false);
                e.IsValid = false;
                e.SetError(ex.Message, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
            }
        }

        #endregion spnLengthコントロール

        #region btnOKコントロール

        /// <summary>
        /// Runs the checks in a fixed order, and any failure returns with the dialog still open:
        /// the active panel, convert key, nested child count, name, child-name clash, date/time
        /// length, spinner, length range, then the room left after added characters. Only then does
        /// it allocate a number, fill the name, set the type and close.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The list is fetched once up front. It is used only by the convert-key check for
                // Edit.
                ArrayOfVariable variables = Manager.Variable.GetVariables();

                EnumVariableType type = GetVariableType();
                // Only the panel matching the selected tab is checked. A true result from its
                // ShowMessageBox stops the save.
                switch (type)
                {
                    //入力文字列画面
                    case EnumVariableType.Input:
                        if (SetInput.ShowMessageBox())
                        {
                            return;
                        }
                        break;
                    //固定文字列画面
                    case EnumVariableType.Fix:
                        if (SetFix.ShowMessageBox())
                        {
                            return;
                        }
                        break;
                    //既存文字列画面
                    case EnumVariableType.Copy:
                        if (SetCopy.ShowMessageBox())
                        {
                            return;
                        }
                        break;
                    //連結文字列画面
                    case EnumVariableType.Join:
                        if (SetJoin.ShowMessageBox())
                        {
                            return;
                        }
                        break;
                    //シーケンス文字列画面
                    case EnumVariableType.Sequence:
                        if (SetSequence.ShowMessageBox())
                        {
                            return;
                        }
                        // A Char sequence saved per condition item is warned about here. OK
                        // continues the save; Cancel stops it and the dialog stays open.
                        if (MyData.SequenceSettings.SequenceType == EnumSequenceType.Char &&
                            MyData.SequenceSettings.SequenceDetailSettings.SaveMethod == EnumSequenceSaveMethod.CondtionItem)
                        {
                           //警告ダイアログ表示
                            if (MessageBoxResult.Cancel == MessageBoxBase.ShowWarnningLevelMessage(
                                GetString(Const.ResourceKeys.MessageBoxText.W_SequenceCharCondtionItem),
                                MessageBoxButton.OKCancel))
                            {
                                return;
                            }
                        }
                        break;
                    //日付/時刻画面
                    case EnumVariableType.DateTime:
                        if (SetDateTime.ShowMessageBox())
                        {
                            return;
                        }
                       
                        break;
                    //算術文字列画面
                    case EnumVariableType.Calculate:
                        if (SetCalculate.ShowMessageBox())
                        {
                            return;
                        }
                        break;
                    //条件文字列画面
                    case EnumVariableType.Condition:
                        if (SetCondition.ShowMessageBox())
                        {
                            return;
                        }
                        break;
                    //シンボル変数画面
                    case EnumVariableType.Symbol:
                        if (SetSymbol.ShowMessageBox())
                        {
                            return;
                        }
                        break;
                    //システム変数画面
                    case EnumVariableType.System:
                        if (SetSystem.ShowMessageBox())
                        {
                            return;
                        }
                        break;
                    //RFID画面
                    case EnumVariableType.RFID:
                        if (SetRfid.ShowMessageBox())
                        {
                            return;
                        }
                        // Runs only after the RFID panel passed its check, and before any of the
                        // later checks that can still cancel the save.
                        SetRfid.SetVersionCompatible();
                        break;
                }

                if (SetVariableType == EnumSetVariableType.Edit)
                {
                    // When editing, an item that has a convert key stops the save if IsConverKey
                    // reports its number.
                    if (MyData.HasConvertKey && variables.IsConverKey(MyData.Number))
                    {
                        //警告ダイアログ表示
                        MessageBoxBase.ShowWarnningLevelMessage(
                            GetString(Const.ResourceKeys.MessageBoxText.W_OtherConvertKey),
                            MessageBoxButton.OK);
                        return;
                    }
                }

                //シンボル変数への入れ子の数のチェック
                if (type == EnumVariableType.Symbol)
                {
                    // Counts AI items that are variables marked as new children, skipping nulls,
                    // for any Symbol variable. With CreateLimit 2 and three new children, the
                    // warning shows and the save stops.
                    int nVariableCount = 0;
                    foreach (EditAIItem item in MyData.SymbolSettings.AIParameter.Items)
                    {
                        if (item == null) continue;
                        if ((item.ValueType == EnumAIValueType.Variable)
                            && (item.Variable != null)
                            && item.Variable.IsNewChild)
                        {
                            nVariableCount++;
                        }
                    }

                    if (nVariableCount > m_nCreateLimit)
                    {
                        //警告ダイアログ表示
                        MessageBoxBase.ShowWarnningLevelMessage(
                            GetString(Const.ResourceKeys.MessageBoxText.W_VariableOver),
                            MessageBoxButton.OK);
                        return;
                    }

                }
                //validationの発生
                if (txtName.ShowMessageBox())
                {
                    return;
                }

                //未入力、空白は最後にNullTextに丸める(空文字にできないように)
                string strVariableName;
                // Works out the name that will be saved: the typed name, or the placeholder when
                // it is empty. That way the clash check below compares against the final name.
                if (string.IsNullOrEmpty(MyData.Name))
                {
                    strVariableName = txtName.NullText;
                }
                else
                {
                    strVariableName = MyData.Name;
                }

                // For AI symbols, the variable's own name must not equal the name of any new child
                // it creates. Two children with the same name as each other are not checked here.
                if (type == EnumVariableType.Symbol
                    && MyData.SymbolSettings.SymbolType == EnumSymbolType.AI)
                {
                    //AI新子変数名被りチェック
                    List<string> newNames = new List<string>();
                    foreach (EditAIItem item in MyData.SymbolSettings.AIParameter.Items)
                    {
                        if (item == null) continue;
                        if ((item.ValueType == EnumAIValueType.Variable)
                            && (item.Variable != null)
                            && item.Variable.IsNewChild)
                        {
                            newNames.Add(item.Variable.Name);
                        }
                    }
                    if (newNames.Contains(strVariableName))
                    {
                        //警告ダイアログ表示
                        MessageBoxBase.ShowWarnningLevelMessage(
                            GetString(Const.ResourceKeys.MessageBoxText.W_NonUniqueNewChildName),
                            MessageBoxButton.OK);
                        return;
                    }
                }


                //日付/時刻の場合は入力値判断で選択された方で文字数を変更させる為、入力値判断の手動で指定した値でアイテムの文字数を最後に後上げ
                if (type == EnumVariableType.DateTime && MyData.DateTimeSettings.IsInput == true)
                {
                    // For input-decided date/time formats, a typed length that differs from the
                    // format's MaxLength asks for confirmation, with Cancel as the default button.
                    // Cancel keeps the dialog open.
                    if(MyData.DateTimeSettings.DateTimeFormatSettings.MaxLength != (int)spnLength.Value)
                    {
                        if (MessageBoxResult.Cancel == MessageBoxBase.ShowWarnningLevelMessage(
                                                        GetString(Const.ResourceKeys.MessageBoxText.Q_UnmatchDateTimeLength),
                                                        MessageBoxButton.OKCancel,
                                                        MessageBoxResult.Cancel))
                        {
                            return;
                        }
                    }
                }
                //固定文字列、連結文字列、算術文字列、条件文字列、シンボル変数、システム変数(ファイル名)
                else
                {
                    // Every other type recomputes its length. SetAutoLength changes nothing for
                    // manual types, so their typed length stands.
                    SetAutoLength();
                }
                //validationの発生
                if (spnLength.ShowMessageBox())
                {
                    // A failed spinner check stops here. Otherwise the spinner value becomes
                    // MyData.Length and is checked again against 1 to 30000.
                    return;
                }
                //長さ
                MyData.Length = (int)spnLength.Value;

                //長さチェック
                if (MyData.Length <= 0 || MyData.Length > Const.MaxVariableLength)
                {
                    //警告ダイアログ表示
                    MessageBoxBase.ShowWarnningLevelMessage(
                        GetString(Const.ResourceKeys.MessageBoxText.W_VariableLength),
                        MessageBoxButton.OK);
                    return;
                }

                //入力桁数チェック
                int nAddlength = 0;
                // Works out how many bytes of added text the length must make room for. Parameter
                // editing counts the add-char string and the price symbol, Binary counts only the
                // add-char string, and other edit types count nothing.
                if (MyData.EditParameterType == EnumEditParameterType.Parameter)
                {
                    MLEncoding m_Encoding = new MLEncoding(Manager.File.CodePageName);
                    //追加文字列設定が有効
                    if (MyData.EditParameter.AddCharacterSettings.IsEnabled)
                    {
                        nAddlength += m_Encoding.LenB(MyData.EditParameter.AddCharacterSettings.AddChar);
                    }
                    //価格記号設定が有効
                    if (MyData.EditParameter.PriceSymbolSettings.IsEnabled)
                    {
                        nAddlength += m_Encoding.LenB(MyData.EditParameter.PriceSymbolSettings.PriceSymbol);
                    }
                }
                else if (MyData.EditParameterType == EnumEditParameterType.Binary)
                {
                    //追加文字列設定が有効
                    if (MyData.EditParameter.AddCharacterSettings.IsEnabled)
                    {
                        MLEncoding m_Encoding = new MLEncoding(Manager.File.CodePageName);
                        nAddlength += m_Encoding.LenB(MyData.EditParameter.AddCharacterSettings.AddChar);
                    }
                }

                // The length must be strictly greater than the added bytes. For example, length 3
                // with a 2-byte add-char and a 1-byte price symbol gives 3 <= 3, so the warning
                // shows.
                if (MyData.Length <= nAddlength)
                {
                    //警告ダイアログ表示
                    MessageBoxBase.ShowWarnningLevelMessage(
                        GetString(Const.ResourceKeys.MessageBoxText.W_InputLength),
                        MessageBoxButton.OK);
                    return;
                }

                //新規作成時は新規番号を取得する
                if ((SetVariableType == EnumSetVariableType.Add && VariableAddType != EnumVariableAddType.SymbolChild)
                    || (SetVariableType == EnumSetVariableType.Insert))
                {
                    // A new number is taken only for Add (excluding symbol children) and Insert.
                    // Edit, and Add of a symbol child, keep MyData.Number. If no number is
                    // available, a warning shows and the save stops.
                    VariableNumber variableNumber;
                    if (Manager.Variable.GetNewVariableNumber(out variableNumber) == false)
                    {
                        //警告ダイアログ表示
                        MessageBoxBase.ShowWarnningLevelMessage(
                            GetString(Const.ResourceKeys.MessageBoxText.W_CreateVariable),
                            MessageBoxButton.OK);
                        return;
                    }
                    // The number is assigned only after every check has passed, so a cancelled
                    // save never uses up a number.
                    MyData.Number = variableNumber;
                }

                //未入力、空白のバリデートチェックしてないので、
                //最後にNullTextに丸める(空文字にできないように)
                if (string.IsNullOrEmpty(MyData.Name))
                {
                    // The placeholder is written into the item itself here, matching the name
                    // already used in the clash check.
                    MyData.Name = txtName.NullText;
                }

                // The tab decides the saved type, even if MyData.Type was never updated by a
                // selection change.
                MyData.Type = type;

                // DialogResult true is set only on this path. Every earlier return leaves the
                // dialog open, and an exception goes to HandleException instead.
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }
        #endregion btnOKからコントロール

        #region btnHelpコントロール

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // HelpId is the topic that tabCtrl_SelectionChanged last chose for the selected
                // tab.
                TELRIVIA.MLV5.MLDesign.Manager.App.ShowHelp(HelpId);
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }
        #endregion btnHelpコントロール

        #endregion イベントハンドラ

        #endregion メソッド

        #region IDialogUndoRedo メンバ

        /// <summary>
        /// The undo manager supplied by the caller. While it is null, Backup, Commit and the
        /// keyboard shortcuts all do nothing.
        /// </summary>
        private DialogUndoRedoManager m_oDialogUndoRedoManager;

        /// <summary>バックアップデータ</summary>
        private VariableItem m_oBackUp;

        /// <summary>アンドゥリドゥ処理中フラグ</summary>
        private bool m_bUndoRedoRun;

        /// <summary>アンドゥ/リドウ用管理</summary>
        public DialogUndoRedoManager DialogUndoRedoManager
        {
            // The getter returns the stored manager directly. Backup and Commit call through this
            // property, so the manager must be assigned before a type change or an
            // Updating/Updated event.
            get
            {
                return m_oDialogUndoRedoManager;
            }
            set
            {
                // Assigning a manager also points its Dialog at this window, so the two refer to
                // each other.
                m_oDialogUndoRedoManager = value;
                if (m_oDialogUndoRedoManager != null)
                {
                    m_oDialogUndoRedoManager.Dialog = this;
                }
            }
        }

        /// <summary>
        /// Ctrl+Z undoes and Ctrl+Y redoes. Focus first moves to the tab control, away from
        /// whichever editor had it. The key is marked handled so the editors do not also process
        /// it.
        /// </summary>
        private void ThemedWindowBase_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key == Key.Z)
                && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                && (m_oDialogUndoRedoManager != null))
            {
                tabCtrl.Focus();
                m_oDialogUndoRedoManager.UndoRedo.DoUndo();
                e.Handled = true;
            }

            if ((e.Key == Key.Y)
                && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                && (m_oDialogUndoRedoManager != null))
            {
                tabCtrl.Focus();
                m_oDialogUndoRedoManager.UndoRedo.DoRedo();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Updating and Updated form a pair: Updating snapshots the item before a change, and
        /// Updated registers that snapshot as one undo step.
        /// </summary>
        private void Updating(object sender, EventArgs e)
        {
            //バックアップ
            DialogUndoRedoManager.Backup(this);
        }

        private void Updated(object sender, EventArgs e)
        {
            //バックアップ済みのダイアログをコミットする
            DialogUndoRedoManager.Commit(this);
        }

        /// <summary>
        /// The runtime type's full name is used as the key when storing and reading buffer entries,
        /// so Commit, Undo and Redo all find the same slot.
        /// </summary>
        private string TypeName
        {
            get
            {
                return this.GetType().ToString();
            }
        }


        /// <summary>アンドゥリドゥ処理中か</summary>
        public bool IsRun()
        {
            // Lets the undo manager and the panels know that a restore is in progress.
            return m_bUndoRedoRun;
        }

        /// <summary>バックアップ</summary>
        public void Backup()
        {
            // Clones the current item as the undo snapshot. This is skipped while undo/redo is
            // running, so restoring does not overwrite the pending snapshot. It is also skipped
            // when no manager is set.
            if (!m_bUndoRedoRun)
            {
                //バックアップ
                if (m_oDialogUndoRedoManager != null)
                {
                    m_oBackUp = (MyData.Clone() as VariableItem);
                }
            }
        }

        /// <summary>コミット</summary>
        public void Commit()
        {
            // When both snapshot and current item are System variables with different system
            // types, the length mode is applied again. Moving from AutoLabel to LayoutName, for
            // example, locks the spinner and computes the name length.
            if (m_oBackUp != null)
            {
                if (m_oBackUp.SystemSettings != null && MyData != null && MyData.SystemSettings != null)
                {
                    if (m_oBackUp.Type == EnumVariableType.System
                        && MyData.Type == EnumVariableType.System
                        && m_oBackUp.SystemSettings.SystemType != MyData.SystemSettings.SystemType)
                    {
                        // システム変数の種類を変更した場合に長さを自動調整するように対応
                        ShowLength(MyData.Type);
                    }
                }
            }

            // The snapshot is registered as the undo step only outside undo/redo and when a
            // manager exists. A null snapshot is still registered if Backup never ran.
            if (!m_bUndoRedoRun)
            {
                //コミット
                if (m_oDialogUndoRedoManager != null)
                {
                    // Each entry holds one item: the clone taken by Backup, stored under TypeName.
                    BufferItem oBufferiTem = m_oDialogUndoRedoManager.UndoRedo.CreateBufferItem(TypeName, TypeName);
                    oBufferiTem.SetBufferItems(TypeName, new List<object>() { m_oBackUp });

                    m_oDialogUndoRedoManager.UndoRedo.RegisterUndoBufferItem(oBufferiTem);
                }
            }
        }

        /// <summary>アンドゥ</summary>
        /// <param name="oUndoItem">アンドゥデータ</param>
        /// <param name="oRedoItem">アンドゥ前データ</param>
        /// <param name="nUndoLoop">アンドゥループ数 （複数行保管対応 / 何回目のアンドゥか）</param>
        /// <param name="nUndoCount">アンドゥ回数   （複数行保管対応 / アンドゥ回数の合計値）</param>
        public void Undo(BufferItem oUndoItem, BufferItem oRedoItem, int nUndoLoop, int nUndoCount)
        {
            //アンドゥ/リドゥ中
            m_bUndoRedoRun = true;

            // Before each stored VariableItem replaces DataContext, a clone of the current item is
            // placed in the redo entry, so Redo can bring it back. Assigning DataContext raises
            // DataContextChanged.
            List<object> lstBufferItems = oUndoItem.GetFunctionItems(TypeName);

            for (int ii = 0; ii < lstBufferItems.Count; ii++)
            {
                if (lstBufferItems[ii] is VariableItem)
                {
                    oRedoItem.SetBufferItems(TypeName, new List<object>() { this.MyData.Clone() });
                    this.DataContext = lstBufferItems[ii];
                }
            }

            //タブを選択状態に変更
            SelectTabItem();

            // Like the Loaded handler, this focuses the tab header once the tab is selected again.
            if (tabCtrl.SelectedValue is TabItem)
            {
                ((TabItem)tabCtrl.SelectedValue).Focus();
            }

            // The placeholder and the spinner mode are refreshed here because
            // tabCtrl_SelectionChanged returned early while the flag was set.
            ShowNameNullText(this.MyData.Type);

            //長さの表示設定
            ShowLength(this.MyData.Type);

            //アンドゥ/リドゥ解除
            m_bUndoRedoRun = false;
        }

        /// <summary>リドゥ</summary>
        /// <param name="oBufferItem">アンドゥ後データ</param>
        /// <param name="nRedoLoop">アンドゥループ数 （複数行保管対応 / 何回目のリドゥか）</param>
        /// <param name="nRedoCountt">アンドゥ回数   （複数行保管対応/ リドゥ回数の合計値）</param>
        public void Redo(BufferItem oBufferItem, int nRedoLoop, int nRedoCountt)
        {
            //アンドゥ/リドゥ中
            m_bUndoRedoRun = true;

            // Restores the stored item without writing anything back, because the matching redo
            // entry was filled during Undo.
            List<object> lstBufferItems = oBufferItem.GetFunctionItems(TypeName);

            for (int ii = 0; ii < lstBufferItems.Count; ii++)
            {
                if (lstBufferItems[ii] is VariableItem)
                {
                    this.DataContext = lstBufferItems[ii];
                }
            }


            //タブを選択状態に変更
            SelectTabItem();

            // After selecting the restored item's tab, the same focus, placeholder and length
            // refresh as in Undo follow, and then the flag is cleared.
            if (tabCtrl.SelectedValue is TabItem)
            {
                ((TabItem)tabCtrl.SelectedValue).Focus();
            }

            ShowNameNullText(this.MyData.Type);

            //長さの表示設定
            ShowLength(this.MyData.Type);

            //アンドゥ/リドゥ解除
            m_bUndoRedoRun = false;
        }

        #endregion
    }
}
