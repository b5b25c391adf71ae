/*
 * Declares the static routed commands of the SetTable dialog, a private Const class of text-format
 * options and resource key strings, and the snapshot types used for undo and redo. Each Undo*Info
 * class holds one piece of dialog state: Create builds a snapshot from a current value, and Clone
 * copies an existing snapshot. Each ArrayOf* type is a List of one snapshot kind whose Clone
 * copies every entry in order, so a whole history list can be duplicated without the copy sharing
 * entry objects with the source. The whole-table snapshot stores the result of Table.Clone instead
 * of the passed reference.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.Table.Data;
using TELRIVIA.MLV5.Common.Table;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Table.UI.Dialog
{
    /// <summary>
    /// SetTable.xaml の相互作用ロジック
    /// </summary>	 
    public partial class SetTable : ThemedWindowBase, IDialogUndoRedo
    {
        #region "コマンド定義"

        /// <summary>
        /// Static, so one command object is shared by every SetTable window in the process. A
        /// RoutedCommand has no behaviour of its own: WPF routes it up the element tree to a
        /// CommandBinding, whose Executed and CanExecute handlers do the work. Renaming or
        /// replacing a field breaks any markup or binding that refers to it by name.
        /// </summary>
        public static RoutedCommand UndoCommand = new RoutedCommand();
        /// <summary>
        /// Paired with UndoCommand, and handled separately, so each can be enabled on its own
        /// through CanExecute.
        /// </summary>
        public static RoutedCommand RedoCommand = new RoutedCommand();
        /// <summary>
        /// Insert, Cut, Copy, Paste and Delete are separate command objects, so each gets its own
        /// binding and CanExecute state.
        /// </summary>
        public static RoutedCommand InsertCommand = new RoutedCommand();
        /// <summary>
        /// Cut, Copy and Paste are declared as the dialog's own commands and not as
        /// ApplicationCommands, so a binding must reference these static fields.
        /// </summary>
        public static RoutedCommand CutCommand = new RoutedCommand();
        public static RoutedCommand CopyCommand = new RoutedCommand();
        /// <summary>
        /// Clipboard text is split with the Const.ClipBoard settings below, which use a tab between
        /// fields.
        /// </summary>
        public static RoutedCommand PasteCommand = new RoutedCommand();
        public static RoutedCommand DeleteCommand = new RoutedCommand();
        /// <summary>
        /// Import and Export are separate commands, so each needs its own binding.
        /// </summary>
        public static RoutedCommand ImportCommand = new RoutedCommand();
        public static RoutedCommand ExportCommand = new RoutedCommand();
        /// <summary>
        /// SearchPrev and SearchNext are separate objects from Search, so each can have its own
        /// binding and gesture.
        /// </summary>
        public static RoutedCommand SearchCommand = new RoutedCommand();
        public static RoutedCommand SearchPrevCommand = new RoutedCommand();
        public static RoutedCommand SearchNextCommand = new RoutedCommand();
        /// <summary>
        /// SetField and SetColumnVisibility are the only commands here with object-specific names,
        /// and each needs its own binding.
        /// </summary>
        public static RoutedCommand SetFieldCommand = new RoutedCommand();
        public static RoutedCommand SetColumnVisibilityCommand = new RoutedCommand();
        /// <summary>
        /// Ok and Cancel are routed commands too, so closing the dialog passes through the same
        /// command routing as editing.
        /// </summary>
        public static RoutedCommand OkCommand = new RoutedCommand();
        public static RoutedCommand CancelCommand = new RoutedCommand();

        #endregion

        #region "定数定義"

        /// <summary>
        /// 定数を集約したクラス
        /// </summary>
        private class Const
        {
            /// <summary>
            /// クリップボード利用する定数を集約した構造体
            /// </summary>
            public struct ClipBoard
            {
                /// <summary> クリップボードの文字列デリミタ </summary>
                public const Char DelimitedChar = '\t';
                /// <summary> クリップボードの囲み文字 </summary>
                public const Char QuotedChar = '"';
                /// <summary> ""に囲まれているか。trueの場合、分割幅無効 </summary>
                public const Boolean HasFieldsEnclosedInQuotes = true;
                /// <summary> すべてのフィールドの文字列を""で囲むか。 </summary>
                public const Boolean AddQuateMarkAllField = false;
                /// <summary> 1フィールドの文字列の先頭・終了にTab、スペースが存在する場合、Trimするか </summary>
                public const Boolean IsTrimSpaceTab = false;
            }

            /// <summary>
            /// ファイル保存フォーマットで利用する定数を集約した構造体
            /// </summary>
            public struct FileFormat
            {
                /// <summary>
                /// FileFormat repeats the quoting options of ClipBoard with the same values but
                /// declares no delimiter, so file reading and writing can change its quoting rules
                /// without affecting clipboard text. Changing a value here affects file text only.
                /// </summary>
                public const Char QuotedChar = '"';
                /// <summary>
                /// Same value as ClipBoard.HasFieldsEnclosedInQuotes, so a quoted field is read the
                /// same way from a file and from the clipboard.
                /// </summary>
                public const Boolean HasFieldsEnclosedInQuotes = true;
                /// <summary>
                /// False: as in ClipBoard, fields are not all wrapped in quotes.
                /// </summary>
                public const Boolean AddQuateMarkAllField = false;
                /// <summary>
                /// False: as in ClipBoard, leading and trailing tabs and spaces in a field are
                /// kept.
                /// </summary>
                public const Boolean IsTrimSpaceTab = false;
            }

            /// <summary>
            /// リソースキーを集約した構造体
            /// </summary>
            public struct ResourceKeys
            {
                /// <summary>
                /// データセットに関する文言を集約した構造体
                /// </summary>
                public struct ItemName
                {
                    /// <summary>
                    /// Each key is the dotted path of its nesting under ResourceKeys; for example,
                    /// ItemName plus TableName gives "ItemName.TableName". These strings are lookup
                    /// keys, not display text, so renaming a struct or constant without changing
                    /// its string leaves the lookup unchanged.
                    /// </summary>
                    public const String TableName = "ItemName.TableName";
                    /// <summary>
                    /// Follows the same pattern: struct name ItemName, then member name
                    /// ConversionValue.
                    /// </summary>
                    public const String ConversionValue = "ItemName.ConversionValue";
                    public const String ConversionRange = "ItemName.ConversionRange";
                    /// <summary>
                    /// Last key of the ItemName group; it follows the same struct-dot-member
                    /// pattern.
                    /// </summary>
                    public const String Values = "ItemName.Values";

                }

                /// <summary>
                /// ファイルダイヤログに関する文言を集約した構造体
                /// </summary>
                public struct FileDialog
                {
                    /// <summary>
                    /// The file dialog keys have a third level, so the struct path
                    /// FileDialog.OpenFile gives the key prefix "FileDialog.OpenFile.".
                    /// </summary>
                    public struct OpenFile
                    {
                        /// <summary>
                        /// Resolves to the title text for the open-file dialog.
                        /// </summary>
                        public const String Title = "FileDialog.OpenFile.Title";
                        /// <summary>
                        /// Resolves to the filter text for the open-file dialog, kept separate from
                        /// the save filter.
                        /// </summary>
                        public const String Filter = "FileDialog.OpenFile.Filter";
                    }

                    /// <summary>
                    /// Mirrors OpenFile with its own keys, so the open and save dialogs can show
                    /// different titles and filters.
                    /// </summary>
                    public struct SaveFile
                    {
                        /// <summary>
                        /// Title key for the save-file dialog.
                        /// </summary>
                        public const String Title = "FileDialog.SaveFile.Title";
                        /// <summary>
                        /// Filter key for the save-file dialog.
                        /// </summary>
                        public const String Filter = "FileDialog.SaveFile.Filter";
                    }
                }

                /// <summary>
                /// メッセージボックスに関する文言を集約した構造体
                /// </summary>
                public struct MessageBoxText
                {
                    /// <summary>検索キーワードが見つかりません。 </summary>
                    public const String W_SearchNotFound = "MessageBoxText.W_SearchNotFound";
                    /// <summary>データをクリアしますか？ </summary>
                    public const String Q_IsClearData = "MessageBoxText.Q_IsClearData";
                    /// <summary>「{0}」のデータはありません。</summary>
                    public const String W_TableNoData = "MessageBoxText.W_TableNoData";
                    /// <summary>ODBC 情報がありません。</summary>
                    public const String W_OdbcNoSetting = "MessageBoxText.W_OdbcNoSetting";
                    /// <summary>Excel 情報がありません。</summary>
                    public const String W_ExcelNoSetting = "MessageBoxText.W_ExcelNoSetting";
                    /// <summary>フィールド情報が設定されていません。</summary>
                    public const String W_FieldNoSetting = "MessageBoxText.W_FieldNoSetting";
                    /// <summary>データの許容値（Max: {0}）を超えています。</summary>
                    public const String W_OverMaxRecord = "MessageBoxText.W_OverMaxRecord";

                    /// <summary>切り取りを行いました。</summary>
                    public const String W_ClipBoardCut = "MessageBoxText.W_ClipBoardCut";
                    /// <summary>コピーを行いました。</summary>
                    public const String W_ClipBoardCopy = "MessageBoxText.W_ClipBoardCopy";
                    /// <summary>貼り付けを行いました。</summary>
                    public const String W_ClipBoardPaste = "MessageBoxText.W_ClipBoardPaste";

                    /// <summary>ファイルの読み込みに失敗しました。</summary>
                    public const String W_LoadFileError = "MessageBoxText.W_LoadFileError";
                    /// <summary>ファイルの保存に失敗しました。</summary>
                    public const String W_SaveFileError = "MessageBoxText.W_SaveFileError";

                    /// <summary>処理をキャンセルしてウインドを閉じますか？</summary>
                    public const String Q_CancelExecute = "MessageBoxText.Q_CancelExecute";

                    //ODBCデータ有りエラーメッセージ
                    /// <summary>データの取得に失敗しました。</summary>
                    public const String W_OdbcDataGetError = "MessageBoxText.W_OdbcDataGetError";
                    /// <summary>データがありません。</summary>
                    public const String W_OdbcDataNoRecord = "MessageBoxText.W_OdbcDataNoRecord";
                    /// <summary>データの許容値を超えています。</summary>
                    public const String W_OdbcDataOverMaxRecord = "MessageBoxText.W_OdbcDataOverMaxRecord";
                    //エクセル有りエラーメッセージ
                    /// <summary>データの取得に失敗しました。</summary>
                    public const String W_ExcelDataGetError = "MessageBoxText.W_ExcelDataGetError";
                    /// <summary>データがありません。</summary>
                    public const String W_ExcelDataNoRecord = "MessageBoxText.W_ExcelDataNoRecord";
                    /// <summary>データの許容値を超えています。</summary>
                    public const String W_ExcelDataOverMaxRecord = "MessageBoxText.W_ExcelDataOverMaxRecord";
                }

                /// <summary>
                /// 入力チェックに関する文言を集約した構造体
                /// </summary>
                public struct Validate
                {
                    /// <summary>
                    /// Validate keys follow the same pattern as the others: struct name Validate,
                    /// then member name.
                    /// </summary>
                    public const String InvalidName = "Validate.InvalidName";
                    /// <summary>
                    /// Separate from InvalidName, so the two validation failures can show different
                    /// messages.
                    /// </summary>
                    public const String IsExistedName = "Validate.IsExistedName";
                }

                /// <summary>
                /// Windowに関する文言を集約した構造体
                /// </summary>
                public struct Window
                {
                    /// <summary>
                    /// A single key for the dialog's window caption.
                    /// </summary>
                    public const String Title = "Window.Title";
                }
            }
        }

        #endregion

        #region "アンドゥ用クラス"

        /// <summary>
        /// アンドゥ用クラス
        ///  </summary>
        private class UndoAllInfo
        {
            /// <summary>
            /// 編集データ
            /// </summary>
            public TELRIVIA.MLV5.Common.Table.Data.Table Data { set; get; }
            #region "関数"

            /// <summary>
            /// 複製を作成
            /// </summary>
            /// <returns></returns>
            public UndoAllInfo Clone()
            {
                //セット
                UndoAllInfo oInfo = new UndoAllInfo();

                // A null Data is allowed. The copy then also has a null Data, and no Clone call is
                // made on a null reference.
                if (this.Data != null)
                {
                    // Clone's result is cast with "as", so if it does not return a Table, Data
                    // becomes null and no cast exception is thrown.
                    oInfo.Data = this.Data.Clone() as TELRIVIA.MLV5.Common.Table.Data.Table;
                }
                else
                {
                    // A new instance already has a null Data, so this assignment leaves it null.
                    oInfo.Data = null;
                }

                // Always a new UndoAllInfo, never this one, so the caller can change the copy
                // without changing the source snapshot.
                return oInfo;
            }

            /// <summary>
            /// 状態を作成
            /// </summary>
            /// <param name="oTable"></param>
            /// <returns></returns>
            public static UndoAllInfo Create(TELRIVIA.MLV5.Common.Table.Data.Table oTable)
            {
                //セット
                UndoAllInfo oInfo = new UndoAllInfo();

                // A null table is accepted and gives a snapshot whose Data is null, so a state
                // with no table can still be put in a history list.
                if (oTable != null)
                {
                    // Stores the result of oTable.Clone, not oTable itself. As in the instance
                    // Clone, "as" gives null if the result is not a Table.
                    oInfo.Data = oTable.Clone() as TELRIVIA.MLV5.Common.Table.Data.Table;
                }
                else
                {
                    // New instances start with a null Data, so this keeps the null case explicit.
                    oInfo.Data = null;
                }

                // The snapshot is returned and not stored anywhere here; the caller decides which
                // history list it joins.
                return oInfo;
            }
            #endregion
        }

        /// <summary>
        /// アンドゥ用配列クラス
        /// </summary>
        private class ArrayOfUndoAllInfo : List<UndoAllInfo>
        {
            /// <summary>
            /// 複製を作成
            /// </summary>
            /// <returns></returns>
            public ArrayOfUndoAllInfo Clone()
            {
                //セット
                ArrayOfUndoAllInfo aInfo = new ArrayOfUndoAllInfo();

                // Copies entries in list order, so the oldest and newest positions stay the same
                // in the copy. An empty list gives an empty list, and a null entry makes the
                // oUndoInfo.Clone call throw.
                foreach (UndoAllInfo oUndoInfo in this)
                {
                    // Each entry goes through UndoAllInfo.Clone, so both the entry object and its
                    // Data are new objects in the copy.
                    aInfo.Add(oUndoInfo.Clone());
                }

                // A new list object is returned. Adding or removing entries on it does not change
                // the list it was cloned from.
                return aInfo;
            }
        }

        /// <summary>
        /// アンドゥ用クラス
        /// </summary>
        private class UndoTableNameInfo
        {
            /// <summary>
            /// テーブル名
            /// </summary>
            public String TableName { set; get; }

            /// <summary>
            /// 複製を作成
            /// </summary>
            /// <returns></returns>
            public UndoTableNameInfo Clone()
            {
                //セット
                return new UndoTableNameInfo()
                {
                    TableName = this.TableName,
                };
            }

            /// <summary>
            /// 状態を作成
            /// </summary>
            /// <param name="sTableName"></param>
            /// <returns></returns>
            public static UndoTableNameInfo Create(String sTableName)
            {
                //セット
                return new UndoTableNameInfo()
                {
                    TableName = sTableName,
                };
            }
        }

        /// <summary>
        /// アンドゥ用配列クラス
        /// </summary>
        private class ArrayOfUndoTableNameInfo : List<UndoTableNameInfo>
        {
            /// <summary>
            /// 複製を作成
            /// </summary>
            /// <returns></returns>
            public ArrayOfUndoTableNameInfo Clone()
            {
                //セット
                ArrayOfUndoTableNameInfo aInfo = new ArrayOfUndoTableNameInfo();

                // Copies in order, like the other ArrayOf types. For example, a list with two
                // entries, "A" then "B", gives a new list with two new UndoTableNameInfo objects,
                // "A" then "B".
                foreach (UndoTableNameInfo oUndoInfo in this)
                {
                    // UndoTableNameInfo.Clone copies the TableName reference into a new object; a
                    // string cannot be changed in place, so the copy cannot see later changes made
                    // through the source entry.
                    aInfo.Add(oUndoInfo.Clone());
                }

                // The new list has its own entry objects, so setting TableName on one of its
                // entries leaves the source list unchanged.
                return aInfo;
            }
        }

        /// <summary>
        /// アンドゥ用クラス
        /// </summary>
        private class UndoTableTypeInfo
        {
            /// <summary>
            /// テーブルタイプ
            /// </summary>
            public EnumTableType TableType { set; get; }

            /// <summary>
            /// 複製を作成
            /// </summary>
            /// <returns></returns>
            public UndoTableTypeInfo Clone()
            {
                //セット
                return new UndoTableTypeInfo()
                {
                    TableType = this.TableType,
                };
            }

            /// <summary>
            /// 状態を作成
            /// </summary>
            /// <param name="eTableType"></param>
            /// <returns></returns>
            public static UndoTableTypeInfo Create(EnumTableType eTableType)
            {
                //セット
                return new UndoTableTypeInfo()
                {
                    TableType = eTableType,
                };
            }
        }

        /// <summary>
        /// アンドゥ用配列クラス
        /// </summary>
        private class ArrayOfUndoTableTypeInfo : List<UndoTableTypeInfo>
        {
            /// <summary>
            /// 複製を作成
            /// </summary>
            /// <returns></returns>
            public ArrayOfUndoTableTypeInfo Clone()
            {
                //セット
                ArrayOfUndoTableTypeInfo aInfo = new ArrayOfUndoTableTypeInfo();

                // Same ordered copy for table types. An empty list gives an empty list, and a null
                // entry throws when Clone is called on it.
                foreach (UndoTableTypeInfo oUndoInfo in this)
                {
                    // EnumTableType is an enum, so UndoTableTypeInfo.Clone copies the value itself
                    // into the new object.
                    aInfo.Add(oUndoInfo.Clone());
                }

                // A new list with as many entries as the source, in the same order.
                return aInfo;
            }
        }

        /// <summary>
        /// アンドゥ用クラス
        /// </summary>
        private class UndoInputTypeInfo
        {
            /// <summary>
            /// 入力形式
            /// </summary>
            public EnumInputType InputType { set; get; }

            /// <summary>
            /// 複製を作成
            /// </summary>
            /// <returns></returns>
            public UndoInputTypeInfo Clone()
            {
                //セット
                return new UndoInputTypeInfo()
                {
                    InputType = this.InputType,
                };
            }

            /// <summary>
            /// 状態を作成
            /// </summary>
            /// <param name="eInputType"></param>
            /// <returns></returns>
            public static UndoInputTypeInfo Create(EnumInputType eInputType)
            {
                //セット
                return new UndoInputTypeInfo()
                {
                    InputType = eInputType,
                };
            }
        }

        /// <summary>
        /// アンドゥ用配列クラス
        /// </summary>
        private class ArrayOfUndoInputTypeInfo : List<UndoInputTypeInfo>
        {
            /// <summary>
            /// 複製を作成
            /// </summary>
            /// <returns></returns>
            public ArrayOfUndoInputTypeInfo Clone()
            {
                //セット
                ArrayOfUndoInputTypeInfo aInfo = new ArrayOfUndoInputTypeInfo();

                // Ordered copy of the input-type history, built the same way as the other ArrayOf
                // types.
                foreach (UndoInputTypeInfo oUndoInfo in this)
                {
                    // EnumInputType is copied by value into a new UndoInputTypeInfo by its Clone.
                    aInfo.Add(oUndoInfo.Clone());
                }

                // Returns the new list; the source list and its entries are not changed.
                return aInfo;
            }
        }
        /// <summary>
        /// アンドゥ用クラス
        /// </summary>
        private class UndoIsMaskCharDisableInfo
        {
            /// <summary>
            /// プレビュー中の入力文字をそのまま表示するかどうか
            /// </summary>
            public Boolean IsMaskCharDisable { set; get; }

            /// <summary>
            /// 複製を作成
            /// </summary>
            /// <returns></returns>
            public UndoIsMaskCharDisableInfo Clone()
            {
                //セット
                return new UndoIsMaskCharDisableInfo()
                {
                    IsMaskCharDisable = this.IsMaskCharDisable,
                };
            }

            /// <summary>
            /// 状態を作成
            /// </summary>
            /// <param name="bIsMaskCharDisable"></param>
            /// <returns></returns>
            public static UndoIsMaskCharDisableInfo Create(Boolean bIsMaskCharDisable)
            {
                //セット
                return new UndoIsMaskCharDisableInfo()
                {
                    IsMaskCharDisable = bIsMaskCharDisable,
                };
            }
        }

        /// <summary>
        /// アンドゥ用配列クラス
        /// </summary>
        private class ArrayOfUndoIsMaskCharDisableInfo : List<UndoIsMaskCharDisableInfo>
        {
            /// <summary>
            /// 複製を作成
            /// </summary>
            /// <returns></returns>
            public ArrayOfUndoIsMaskCharDisableInfo Clone()
            {
                //セット
                ArrayOfUndoIsMaskCharDisableInfo aInfo = new ArrayOfUndoIsMaskCharDisableInfo();

                // Ordered copy of the IsMaskCharDisable flag history. A null entry throws when
                // Clone is called on it.
                foreach (UndoIsMaskCharDisableInfo oUndoInfo in this)
                {
                    // A Boolean is copied by value, so each copied entry keeps the flag it held
                    // when it was cloned.
                    aInfo.Add(oUndoInfo.Clone());
                }

                // A new list with new entries, so changing a flag in it does not affect the source
                // list.
                return aInfo;
            }
        }

        /// <summary>
        /// アンドゥ用クラス
        /// </summary>
        private class UndoIsEndCharWhiteSpaceTrimmable
        {
            /// <summary>
            /// 末尾の空白文字を削除するかどうか
            /// </summary>
            public Boolean IsEndCharWhiteSpaceTrimmable { set; get; }

            /// <summary>
            /// 複製を作成
            /// </summary>
            /// <returns></returns>
            public UndoIsEndCharWhiteSpaceTrimmable Clone()
            {
                //セット
                return new UndoIsEndCharWhiteSpaceTrimmable()
                {
                    IsEndCharWhiteSpaceTrimmable = this.IsEndCharWhiteSpaceTrimmable,
                };
            }

            /// <summary>
            /// 状態を作成
            /// </summary>
            /// <param name="bIsEndCharWhiteSpaceTrimmable"></param>
            /// <returns></returns>
            public static UndoIsEndCharWhiteSpaceTrimmable Create(Boolean bIsEndCharWhiteSpaceTrimmable)
            {
                //セット
                return new UndoIsEndCharWhiteSpaceTrimmable()
                {
                    IsEndCharWhiteSpaceTrimmable = bIsEndCharWhiteSpaceTrimmable,
                };
            }
        }

        /// <summary>
        /// アンドゥ用配列クラス
        /// </summary>
        private class ArrayOfUndoIsEndCharWhiteSpaceTrimmableInfo : List<UndoIsEndCharWhiteSpaceTrimmable>
        {
            /// <summary>
            /// 複製を作成
            /// </summary>
            /// <returns></returns>
            public ArrayOfUndoIsEndCharWhiteSpaceTrimmableInfo Clone()
            {
                //セット
                ArrayOfUndoIsEndCharWhiteSpaceTrimmableInfo aInfo = new ArrayOfUndoIsEndCharWhiteSpaceTrimmableInfo();

                // Ordered copy of the history for trimming trailing white space. Its element type
                // is UndoIsEndCharWhiteSpaceTrimmable, without the Info suffix that the list's
                // name carries.
                foreach (UndoIsEndCharWhiteSpaceTrimmable oUndoInfo in this)
                {
                    // Each entry's Boolean is copied by value into a new object by
                    // UndoIsEndCharWhiteSpaceTrimmable.Clone.
                    aInfo.Add(oUndoInfo.Clone());
                }

                // Returns the new list; like every ArrayOf Clone here, it shares no entry object
                // with the source.
                return aInfo;
            }
        }

        /// <summary>
        /// アンドゥ用クラス
        /// </summary>
        private partial class UndoDataRowsInfo
        {
            /// <summary>
            /// データ行
            /// </summary>
            public ArrayOfTableItem DataRows { set; get; }
        }

        #endregion

    }
}
