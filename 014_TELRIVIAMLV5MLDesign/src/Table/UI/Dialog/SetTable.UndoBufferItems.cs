/*
 * Private undo and redo record types and enums for the SetTable dialog. Each Undo...Info class
 * holds one piece of table state: the whole row set, one row change with its edit type and index,
 * column selection, ODBC, field or Excel settings, or the sort key and order with the unsorted
 * table. Their Create and Clone methods store the result of the value's Clone rather than the
 * passed reference. Each ArrayOf list clones element by element, and
 * MyUndoRedoItem.CreateBufferItem clones such a list again and wraps it with an EnumBufferType tag
 * as the single entry of a List of objects for the undo buffer.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using TELRIVIA.MLV5.Common.Table.Data;

namespace TELRIVIA.MLV5.MLDesign.Table.UI.Dialog
{
    using TELRIVIA.MLV5.Common.UndoRedo.Data;
    using TELRIVIA.MLV5.Controls;
    using TELRIVIA.MLV5.Common.Table;

    /// <summary>
    /// テーブルデータ編集ダイアログ
    /// </summary>
    public partial class SetTable : TELRIVIA.MLV5.Controls.ThemedWindowBase, IDialogUndoRedo
    {
        #region --- private class ---

        #region UndoDataRowsInfo
        /// <summary>
        /// アンドゥリドゥを記録する時に使用し、元に戻す時の情報を保持するクラスです。
        /// </summary>
        private partial class UndoDataRowsInfo
        {
            #region メソッド

            #region Clone

            /// <summary>
            /// クローンを作成します。
            /// </summary>
            /// <returns></returns>
            public UndoDataRowsInfo Clone()
            {
                // Builds a new record instead of returning this, so a buffer entry and its copy
                // never share the same record object.
                UndoDataRowsInfo oUndoPrintJob = new UndoDataRowsInfo();

                // A record with no rows is copied as a record with no rows; null is kept rather
                // than turned into an empty list.
                if (this.DataRows != null)
                {
                    // The as-cast gives null if Clone returns some other type, so the copy's
                    // DataRows is either an ArrayOfTableItem or null.
                    oUndoPrintJob.DataRows = this.DataRows.Clone() as TELRIVIA.MLV5.Common.Table.Data.ArrayOfTableItem;
                }
                else
                {
                    // Setting null explicitly keeps the two branches symmetric; a new record would
                    // already hold null here.
                    oUndoPrintJob.DataRows = null;
                }

                // The returned record does not share its DataRows list object with this one.
                return oUndoPrintJob;
            }

            #endregion Clone

            #region Create

            /// <summary>
            /// コンストラクタです。
            /// </summary>
            public static UndoDataRowsInfo Create(TELRIVIA.MLV5.Common.Table.Data.ArrayOfTableItem oDataRows)
            {
                // Create is the recording path: it takes the dialog's current rows and stores a
                // cloned copy in a new record.
                UndoDataRowsInfo oUndoPrintJob = new UndoDataRowsInfo();

                // A null row set is allowed and recorded as null, so restoring from this record
                // can bring back an absent row list.
                if (oDataRows != null)
                {
                    // Cloning here means edits the dialog makes later to oDataRows do not change
                    // what this record holds.
                    oUndoPrintJob.DataRows = oDataRows.Clone() as TELRIVIA.MLV5.Common.Table.Data.ArrayOfTableItem;
                }
                else
                {
                    oUndoPrintJob.DataRows = null;
                }

                // The caller gets a fresh record that holds no reference to the oDataRows list
                // object.
                return oUndoPrintJob;
            }

            #endregion Create

            #endregion メソッド
        }

        #endregion UndoDataRowsInfo

        #region ArrayOfUndoDataRowsInfo
        /// <summary>
        /// アンドゥリドゥを記録する時に使用し、元に戻す時の情報を保持するクラスの配列です。
        /// </summary>
        private class ArrayOfUndoDataRowsInfo : List<UndoDataRowsInfo>
        {
            #region Clone

            /// <summary>
            /// クローンを作成します。
            /// </summary>
            /// <returns></returns>
            public new ArrayOfUndoDataRowsInfo Clone()
            {
                // The copy starts empty, so cloning an empty list returns another empty list of
                // the same type.
                ArrayOfUndoDataRowsInfo oUndoPrintJobs = new ArrayOfUndoDataRowsInfo();
                // Order is kept: element i of the copy is the clone of element i here.
                foreach (UndoDataRowsInfo item in this)
                {
                    // A null element in the list would make item.Clone throw a
                    // NullReferenceException.
                    oUndoPrintJobs.Add(item.Clone());
                }
                // Neither the new list nor its records are shared with the original.
                return oUndoPrintJobs;
            }

            #endregion Clone
        }

        #endregion ArrayOfUndoDataRowsInfo

        #region UndoDataRowItemInfo
        /// <summary>
        /// アンドゥリドゥを記録する時に使用し、元に戻す時の情報を保持するクラスです。
        /// </summary>
        private class UndoDataRowItemInfo
        {
            #region プロパティ

            /// <summary>
            /// 行のデータの変更タイプを取得/設定します。
            /// </summary>
            public EnumObjectEditType Type
            {
                // Type records whether the row was added, edited or removed; the enum has no
                // explicit values, so Add is 0 and is the value of an unset Type.
                get;
                set;
            }

            /// <summary>
            /// 行のデータを取得/設定します。
            /// </summary>
            public TableItem DataRowItem
            {
                // Holds a row copy made by Create or Clone, or null when no row was given.
                get;
                set;
            }

            /// <summary>
            /// 行のデータのインデックスを取得/設定します。
            /// </summary>
            public int Index
            {
                // Index is stored exactly as given; neither Create nor Clone checks it against any
                // row count.
                get;
                set;
            }

            #endregion プロパティ

            #region メソッド

            #region Clone

            /// <summary>
            /// クローンを作成します。
            /// </summary>
            /// <returns></returns>
            public UndoDataRowItemInfo Clone()
            {
                // Type and Index are value types, so assigning them copies them; only the row
                // needs an explicit Clone.
                UndoDataRowItemInfo oUndoDataRowItemInfo = new UndoDataRowItemInfo()
                {
                    Type= this.Type,
                    Index = this.Index
                };

                // A missing row stays missing in the copy, as shown by the null branch below.
                if (this.DataRowItem != null)
                {
                    // The as-cast leaves DataRowItem null if Clone does not return a TableItem.
                    oUndoDataRowItemInfo.DataRowItem = this.DataRowItem.Clone() as TableItem;
                }
                else
                {
                    oUndoDataRowItemInfo.DataRowItem = null;
                }

                // The copy keeps the same edit type and index but its own row object.
                return oUndoDataRowItemInfo;
            }

            #endregion Clone

            #region Create

            /// <summary>
            /// コンストラクタです。
            /// </summary>
            public static UndoDataRowItemInfo Create(EnumObjectEditType eType,int nIndex, 
                                            TELRIVIA.MLV5.Common.Table.Data.TableItem oDataRowItem)
            {
                // Records one row change, for example Create(EnumObjectEditType.Remove, 3, row)
                // stores the removed row together with index 3 and type Remove.
                UndoDataRowItemInfo oUndoDataRowItemInfo = new UndoDataRowItemInfo()
                {
                    Type= eType,
                    Index = nIndex
                };

                // A null row is accepted and stored as null; Type and Index are still recorded.
                if (oDataRowItem != null)
                {
                    // Cloning at record time means later edits to the live row do not alter the
                    // recorded values.
                    oUndoDataRowItemInfo.DataRowItem = oDataRowItem.Clone() as TableItem;
                }
                else
                {
                    oUndoDataRowItemInfo.DataRowItem = null;
                }

                // The new record shares no row object with the caller.
                return oUndoDataRowItemInfo;
            }

            #endregion Create

            #endregion メソッド

        }

        #endregion UndoDataRowItemInfo

        #region ArrayOfUndoDataRowItemInfo
        /// <summary>
        /// アンドゥリドゥを記録する時に使用し、元に戻す時の情報を保持するクラスの配列です。
        /// </summary>
        private class ArrayOfUndoDataRowItemInfo : List<UndoDataRowItemInfo>
        {
            #region Clone

            /// <summary>
            /// クローンを作成します。
            /// </summary>
            /// <returns></returns>
            public new ArrayOfUndoDataRowItemInfo Clone()
            {
                // Returns a new list of the same type, so it can be passed again to the matching
                // CreateBufferItem overload.
                ArrayOfUndoDataRowItemInfo oUndoDataRowItemInfos = new ArrayOfUndoDataRowItemInfo();
                // Each record is cloned in turn, keeping list order, so a sequence of row changes
                // stays in the order it was recorded.
                foreach (UndoDataRowItemInfo item in this)
                {
                    oUndoDataRowItemInfos.Add(item.Clone());
                }
                // An empty list clones to an empty list; a null element would throw when Clone is
                // called on it.
                return oUndoDataRowItemInfos;
            }
            #endregion Clone
        }
        #endregion ArrayOfUndoDataRowItemInfo

        #region UndoColumnVisibilityInfo
        /// <summary>
        /// アンドゥリドゥを記録する時に使用し、元に戻す時の情報を保持するクラスです。
        /// </summary>
        private class UndoColumnVisibilityInfo
        {
            #region プロパティ

            /// <summary>
            /// カラムの表示状態を取得/設定します。省略できません。
            /// </summary>
            public ColumnSelection ColumnSelection
            {
                // Holds a ColumnSelection copy made through Clone, or null when null was passed
                // in.
                get;
                set;
            }

            #endregion プロパティ

            #region メソッド

            #region Clone

            /// <summary>
            /// クローンを作成します。
            /// </summary>
            /// <returns></returns>
            public UndoColumnVisibilityInfo Clone()
            {
                // Clone and Create follow the same pattern: a new record and a cloned
                // ColumnSelection, or null.
                UndoColumnVisibilityInfo oUndoColumnVisibilityInfo = new UndoColumnVisibilityInfo();

                // A null selection is copied as null instead of throwing.
                if (this.ColumnSelection != null)
                {
                    // The as-cast yields null if ColumnSelection.Clone returns a different type.
                    oUndoColumnVisibilityInfo.ColumnSelection = this.ColumnSelection.Clone() as ColumnSelection;
                }
                else
                {
                    oUndoColumnVisibilityInfo.ColumnSelection = null;
                }

                // The copy holds its own ColumnSelection object, separate from this record's.
                return oUndoColumnVisibilityInfo;
            }

            #endregion Clone

            #region Create

            /// <summary>
            /// コンストラクタです。
            /// </summary>
            public static UndoColumnVisibilityInfo Create(ColumnSelection oColumnSelection)
            {
                // Snapshots the column display state given by the caller into a new record.
                UndoColumnVisibilityInfo oUndoColumnVisibilityInfo = new UndoColumnVisibilityInfo();

                // Passing null records a null selection rather than failing.
                if (oColumnSelection != null)
                {
                    // Cloning keeps later column show or hide changes in the dialog out of the
                    // recorded state.
                    oUndoColumnVisibilityInfo.ColumnSelection = oColumnSelection.Clone() as ColumnSelection;
                }
                else
                {
                    oUndoColumnVisibilityInfo.ColumnSelection = null;
                }

                return oUndoColumnVisibilityInfo;
            }

            #endregion Create

            #endregion メソッド
        }

        #endregion UndoColumnVisibilityInfo

        #region ArrayOfUndoColumnVisibilityInfo
        /// <summary>
        /// アンドゥリドゥを記録する時に使用し、元に戻す時の情報を保持するクラスの配列です。
        /// </summary>
        private class ArrayOfUndoColumnVisibilityInfo : List<UndoColumnVisibilityInfo>
        {
            #region Clone

            /// <summary>
            /// クローンを作成します。
            /// </summary>
            /// <returns></returns>
            public new ArrayOfUndoColumnVisibilityInfo Clone()
            {
                // Element-by-element copy, so the list returned here shares no records with this
                // one.
                ArrayOfUndoColumnVisibilityInfo oUndoColumnVisibilityInfos = new ArrayOfUndoColumnVisibilityInfo();
                foreach (UndoColumnVisibilityInfo item in this)
                {
                    // Each record's Clone in turn clones its ColumnSelection, so no selection
                    // object is shared either.
                    oUndoColumnVisibilityInfos.Add(item.Clone());
                }
                return oUndoColumnVisibilityInfos;
            }

            #endregion Clone
        }

        #endregion ArrayOfUndoColumnVisibilityInfo

        #region UndoOdbcSettingsInfo
        /// <summary>
        /// アンドゥリドゥを記録する時に使用し、元に戻す時の情報を保持するクラスです。
        /// </summary>
        private class UndoOdbcSettingsInfo
        {
            #region プロパティ

            /// <summary>
            /// ODBC設定のデータを取得/設定します。
            /// </summary>
            public OdbcSettings OdbcSettings
            {
                get;
                set;
            }


            #endregion プロパティ

            #region メソッド

            #region Clone

            /// <summary>
            /// クローンを作成します。
            /// </summary>
            /// <returns></returns>
            public UndoOdbcSettingsInfo Clone()
            {
                // Same copy pattern as the other records: a new record whose OdbcSettings are
                // cloned or left null.
                UndoOdbcSettingsInfo oUndoOdbcSettingsInfo = new UndoOdbcSettingsInfo();

                // A record without ODBC settings is copied as one without ODBC settings.
                if (this.OdbcSettings != null)
                {
                    // Clone returns an object, so the as-cast restores the OdbcSettings type; any
                    // other type would give null.
                    oUndoOdbcSettingsInfo.OdbcSettings = this.OdbcSettings.Clone() as OdbcSettings;
                }
                else
                {
                    oUndoOdbcSettingsInfo.OdbcSettings = null;
                }

                return oUndoOdbcSettingsInfo;
            }

            #endregion Clone

            #region Create

            /// <summary>
            /// コンストラクタです。
            /// </summary>
            public static UndoOdbcSettingsInfo Create(OdbcSettings oOdbcSettings)
            {
                // Captures the ODBC settings passed in, in a new record.
                UndoOdbcSettingsInfo oUndoOdbcSettingsInfo = new UndoOdbcSettingsInfo();

                // Null input is stored as null, so a record can stand for the absence of ODBC
                // settings.
                if (oOdbcSettings != null)
                {
                    // The stored copy is not affected by later changes to the caller's
                    // OdbcSettings object.
                    oUndoOdbcSettingsInfo.OdbcSettings = oOdbcSettings.Clone() as OdbcSettings;
                }
                else
                {
                    oUndoOdbcSettingsInfo.OdbcSettings = null;
                }

                return oUndoOdbcSettingsInfo;
            }

            #endregion Create

            #endregion メソッド
        }

        #endregion UndoOdbcSettingsInfo

        #region ArrayOfUndoOdbcSettingsInfo
        /// <summary>
        /// アンドゥリドゥを記録する時に使用し、元に戻す時の情報を保持するクラスの配列です。
        /// </summary>
        private class ArrayOfUndoOdbcSettingsInfo : List<UndoOdbcSettingsInfo>
        {
            #region Clone

            /// <summary>
            /// クローンを作成します。
            /// </summary>
            /// <returns></returns>
            public new ArrayOfUndoOdbcSettingsInfo Clone()
            {
                // Copies the list record by record, in order, each record cloning its own ODBC
                // settings.
                ArrayOfUndoOdbcSettingsInfo oUndoOdbcSettingsInfos = new ArrayOfUndoOdbcSettingsInfo();
                foreach (UndoOdbcSettingsInfo item in this)
                {
                    oUndoOdbcSettingsInfos.Add(item.Clone());
                }
                return oUndoOdbcSettingsInfos;
            }

            #endregion Clone
        }

        #endregion ArrayOfUndoOdbcSettingsInfo

        #region UndoFieldSettingsInfo
        /// <summary>
        /// アンドゥリドゥを記録する時に使用し、元に戻す時の情報を保持するクラスです。
        /// </summary>
        private class UndoFieldSettingsInfo
        {
            #region プロパティ

            /// <summary>
            /// フィールド設定のデータを取得/設定します。
            /// </summary>
            public FieldSettings FieldSettings
            {
                get;
                set;
            }


            #endregion プロパティ

            #region メソッド

            #region Clone

            /// <summary>
            /// クローンを作成します。
            /// </summary>
            /// <returns></returns>
            public UndoFieldSettingsInfo Clone()
            {
                // New record; FieldSettings is cloned when present and null otherwise.
                UndoFieldSettingsInfo oUndoFieldSettingsInfo = new UndoFieldSettingsInfo();

                // A null FieldSettings is copied as null rather than cloned.
                if (this.FieldSettings != null)
                {
                    // The as-cast gives null if the cloned object is not FieldSettings.
                    oUndoFieldSettingsInfo.FieldSettings = this.FieldSettings.Clone() as FieldSettings;
                }
                else
                {
                    oUndoFieldSettingsInfo.FieldSettings = null;
                }

                return oUndoFieldSettingsInfo;
            }

            #endregion Clone

            #region Create

            /// <summary>
            /// コンストラクタです。
            /// </summary>
            public static UndoFieldSettingsInfo Create(FieldSettings oFieldSettings)
            {
                // Takes the field settings passed in and keeps a cloned copy in a new record.
                UndoFieldSettingsInfo oUndoFieldSettingsInfo = new UndoFieldSettingsInfo();

                // Null field settings are allowed and recorded as null.
                if (oFieldSettings != null)
                {
                    // Because a clone is stored, the caller can go on editing its FieldSettings
                    // without changing this record.
                    oUndoFieldSettingsInfo.FieldSettings = oFieldSettings.Clone() as FieldSettings;
                }
                else
                {
                    oUndoFieldSettingsInfo.FieldSettings = null;
                }

                return oUndoFieldSettingsInfo;
            }

            #endregion Create

            #endregion メソッド
        }

        #endregion UndoFieldSettingsInfo

        #region ArrayOfUndoFieldSettingsInfo
        /// <summary>
        /// アンドゥリドゥを記録する時に使用し、元に戻す時の情報を保持するクラスの配列です。
        /// </summary>
        private class ArrayOfUndoFieldSettingsInfo : List<UndoFieldSettingsInfo>
        {
            #region Clone

            /// <summary>
            /// クローンを作成します。
            /// </summary>
            /// <returns></returns>
            public new ArrayOfUndoFieldSettingsInfo Clone()
            {
                // Returns a new list holding a clone of every record, in the same order.
                ArrayOfUndoFieldSettingsInfo oUndoFieldSettingsInfos = new ArrayOfUndoFieldSettingsInfo();
                foreach (UndoFieldSettingsInfo item in this)
                {
                    oUndoFieldSettingsInfos.Add(item.Clone());
                }
                return oUndoFieldSettingsInfos;
            }

            #endregion Clone
        }

        #endregion ArrayOfUndoFieldSettingsInfo

        #region UndoExcelSettingsInfo

        /// <summary>
        /// アンドゥリドゥを記録する時に使用し、元に戻す時の情報を保持するクラスです。
        /// </summary>
        private class UndoExcelSettingsInfo
        {
            #region プロパティ

            /// <summary>
            /// EXCEL設定のデータを取得/設定します。
            /// </summary>
            public ExcelSettings ExcelSettings
            {
                get;
                set;
            }


            #endregion プロパティ

            #region メソッド

            #region Clone

            /// <summary>
            /// クローンを作成します。
            /// </summary>
            /// <returns></returns>
            public UndoExcelSettingsInfo Clone()
            {
                // New record; ExcelSettings is cloned when present and null otherwise.
                UndoExcelSettingsInfo oUndoExcelSettingsInfo = new UndoExcelSettingsInfo();

                // Null is kept as null so the copy matches the source record exactly.
                if (this.ExcelSettings != null)
                {
                    // The as-cast yields null if Clone does not return ExcelSettings.
                    oUndoExcelSettingsInfo.ExcelSettings = this.ExcelSettings.Clone() as ExcelSettings;
                }
                else
                {
                    oUndoExcelSettingsInfo.ExcelSettings = null;
                }

                return oUndoExcelSettingsInfo;
            }

            #endregion Clone

            #region Create

            /// <summary>
            /// コンストラクタです。
            /// </summary>
            public static UndoExcelSettingsInfo Create(ExcelSettings oExcelSettings)
            {
                // Records the Excel settings given by the caller in a new record.
                UndoExcelSettingsInfo oUndoExcelSettingsInfo = new UndoExcelSettingsInfo();

                // Passing null is allowed and gives a record with null ExcelSettings.
                if (oExcelSettings != null)
                {
                    // Storing a clone keeps later edits of the caller's ExcelSettings out of this
                    // record.
                    oUndoExcelSettingsInfo.ExcelSettings = oExcelSettings.Clone() as ExcelSettings;
                }
                else
                {
                    oUndoExcelSettingsInfo.ExcelSettings = null;
                }

                return oUndoExcelSettingsInfo;
            }

            #endregion Create

            #endregion メソッド
        }

        #endregion UndoExcelSettingsInfo

        #region ArrayOfUndoExcelSettingsInfo
        /// <summary>
        /// アンドゥリドゥを記録する時に使用し、元に戻す時の情報を保持するクラスの配列です。
        /// </summary>
        private class ArrayOfUndoExcelSettingsInfo : List<UndoExcelSettingsInfo>
        {
            #region Clone

            /// <summary>
            /// クローンを作成します。
            /// </summary>
            /// <returns></returns>
            public new ArrayOfUndoExcelSettingsInfo Clone()
            {
                // Copies every record by calling its Clone, so the Excel settings in the result
                // are separate objects too.
                ArrayOfUndoExcelSettingsInfo oUndoExcelSettingsInfos = new ArrayOfUndoExcelSettingsInfo();
                foreach (UndoExcelSettingsInfo item in this)
                {
                    oUndoExcelSettingsInfos.Add(item.Clone());
                }
                return oUndoExcelSettingsInfos;
            }

            #endregion Clone
        }

        #endregion ArrayOfUndoExcelSettingsInfo

        #region UndoSortInfo
        /// <summary>
        /// アンドゥリドゥを記録する時に使用し、元に戻す時の情報を保持するクラスです。
        /// </summary>
        private class UndoSortInfo
        {
            #region プロパティ

            /// <summary>
            /// 変更前のソートの方向を取得/設定します。
            /// </summary>
            public EnumSortOrder OldSortOrder
            {
                // OldSortOrder together with OldSortKey gives the sort in effect before the
                // change; NewSortOrder and NewSortKey give the sort applied by it.
                get;
                set;
            }

            /// <summary>
            /// 変更前のソートキーを取得/設定します。
            /// </summary>
            public EnumTableDataColumn OldSortKey
            {
                get;
                set;
            }

            /// <summary>
            /// 変更後のソートの方向を取得/設定します。
            /// </summary>
            public EnumSortOrder NewSortOrder
            {
                get;
                set;
            }

            /// <summary>
            /// 変更後のソートキーを取得/設定します。
            /// </summary>
            public EnumTableDataColumn NewSortKey
            {
                get;
                set;
            }

            /// <summary>
            /// ソート処理を実行していない時の全部データを取得/設定します。
            /// </summary>
            public TELRIVIA.MLV5.Common.Table.Data.Table NonSortedTable
            {
                // Holds a cloned copy of the table as it stood without sorting, or null when none
                // was given.
                get;
                set;
            }

            #endregion プロパティ

            #region メソッド

            #region Clone

            /// <summary>
            /// クローンを作成します。
            /// </summary>
            /// <returns></returns>
            public UndoSortInfo Clone()
            {
                // The four sort fields are enum values and are copied by assignment; only the
                // table needs Clone.
                UndoSortInfo oUndoSortInfo = new UndoSortInfo()
                {
                    OldSortOrder = this.OldSortOrder,
                    OldSortKey = this.OldSortKey,
                    NewSortOrder = this.NewSortOrder,
                    NewSortKey = this.NewSortKey,
                };

                // A null unsorted table is carried over as null.
                if (this.NonSortedTable != null)
                {
                    // The as-cast gives null if Table.Clone returns some other type.
                    oUndoSortInfo.NonSortedTable = this.NonSortedTable.Clone() as TELRIVIA.MLV5.Common.Table.Data.Table;
                }
                else
                {
                    oUndoSortInfo.NonSortedTable = null;
                }

                // The copy keeps the same keys and orders but holds its own table object.
                return oUndoSortInfo;
            }

            #endregion Clone

            #region Create

            /// <summary>
            /// コンストラクタです。
            /// </summary>
            public static UndoSortInfo Create(EnumSortOrder eOldSortOrder, EnumTableDataColumn eOldSortKey, 
                                        EnumSortOrder eNewSortOrder, EnumTableDataColumn eNewSortKey, TELRIVIA.MLV5.Common.Table.Data.Table oNonSortedTable)
            {
                // The parameters come in old-then-new order but are assigned key-first here; each
                // still maps to the property of the same name.
                UndoSortInfo oUndoSortInfo = new UndoSortInfo()
                {
                    OldSortKey = eOldSortKey,
                    OldSortOrder = eOldSortOrder,
                    NewSortKey = eNewSortKey,
                    NewSortOrder = eNewSortOrder,
                };

                // A null table is accepted and stored as null.
                if (oNonSortedTable != null)
                {
                    // Cloning fixes the unsorted table at record time, so sorting the live table
                    // afterwards does not change this record.
                    oUndoSortInfo.NonSortedTable = oNonSortedTable.Clone() as TELRIVIA.MLV5.Common.Table.Data.Table;
                }
                else
                {
                    oUndoSortInfo.NonSortedTable = null;
                }

                return oUndoSortInfo;
            }

            #endregion Create

            #endregion メソッド
        }

        #endregion UndoSortInfo

        #region ArrayOfUndoSortInfo
        /// <summary>
        /// アンドゥリドゥを記録する時に使用し、元に戻す時の情報を保持するクラスの配列です。
        /// </summary>
        private class ArrayOfUndoSortInfo : List<UndoSortInfo>
        {
            #region Clone

            /// <summary>
            /// クローンを作成します。
            /// </summary>
            /// <returns></returns>
            public new ArrayOfUndoSortInfo Clone()
            {
                // Clones each sort record in turn, keeping order, so the result shares neither
                // records nor tables with this list.
                ArrayOfUndoSortInfo oUndoSortInfos = new ArrayOfUndoSortInfo();
                foreach (UndoSortInfo item in this)
                {
                    oUndoSortInfos.Add(item.Clone());
                }
                return oUndoSortInfos;
            }

            #endregion Clone
        }

        #endregion ArrayOfUndoSortInfo

        #region MyUndoRedoItem
        /// <summary>
        /// アンドゥリドゥバッファに保存するクラスです。
        /// </summary>
        private class MyUndoRedoItem
        {
            #region プロパティー

            /// <summary>
            /// バッファの種類を取得/設定します。
            /// </summary>
            public EnumBufferType Type
            {
                // Type names which concrete list Data holds; an unset Type reads as All, the
                // enum's value 0.
                get;
                set;
            }

            /// <summary>
            /// バッファのデータ情報を取得/設定します。
            /// </summary>
            public object Data
            {
                // Data is typed as object, so anyone reading it has to cast using Type, for
                // example ArrayOfUndoSortInfo when Type is Sort.
                get;
                set;
            }
            #endregion

            #region メソッド

            #region CreateBufferItem
            /// <summary>
            /// 　アンドゥリドゥバッファに登録する項目を作成します。
            /// </summary>
            public static List<object> CreateBufferItem(
                        ArrayOfUndoAllInfo oUndoAllInfos)
            {
                // Every overload returns a list holding exactly one MyUndoRedoItem.
                List<object> oBufferItems = new List<object>();

                MyUndoRedoItem oMyUndoRedoItem = new MyUndoRedoItem();
                // Tag and list type go together in each overload: All with ArrayOfUndoAllInfo
                // here, Name with ArrayOfUndoTableNameInfo in the next overload, and so on.
                oMyUndoRedoItem.Type = EnumBufferType.All;
                // The list is cloned before it is stored, so the caller may reuse or change
                // oUndoAllInfos afterwards; a null argument throws here.
                oMyUndoRedoItem.Data = oUndoAllInfos.Clone();
                // The single item is wrapped in a List of objects because that is the form in
                // which buffer items are passed on.
                oBufferItems.Add(oMyUndoRedoItem);

                return oBufferItems;
            }

            /// <summary>
            /// 　アンドゥリドゥバッファに登録する項目を作成します。
            /// </summary>
            public static List<object> CreateBufferItem(
                        ArrayOfUndoTableNameInfo oUndoTableNameInfos)
            {
                List<object> oBufferItems = new List<object>();

                MyUndoRedoItem oMyUndoRedoItem = new MyUndoRedoItem();
                // Name marks Data as an ArrayOfUndoTableNameInfo.
                oMyUndoRedoItem.Type = EnumBufferType.Name;
                // Stores a clone, not the caller's list; a null argument throws a
                // NullReferenceException.
                oMyUndoRedoItem.Data = oUndoTableNameInfos.Clone();
                oBufferItems.Add(oMyUndoRedoItem);

                return oBufferItems;
            }

            /// <summary>
            /// 　アンドゥリドゥバッファに登録する項目を作成します。
            /// </summary>
            public static List<object> CreateBufferItem(
                        ArrayOfUndoTableTypeInfo oUndoTableTypeInfos)
            {
                List<object> oBufferItems = new List<object>();

                MyUndoRedoItem oMyUndoRedoItem = new MyUndoRedoItem();
                // Type marks Data as an ArrayOfUndoTableTypeInfo.
                oMyUndoRedoItem.Type = EnumBufferType.Type;
                // The clone decouples the buffer entry from the caller's list.
                oMyUndoRedoItem.Data = oUndoTableTypeInfos.Clone();
                oBufferItems.Add(oMyUndoRedoItem);

                return oBufferItems;
            }

            /// <summary>
            /// 　アンドゥリドゥバッファに登録する項目を作成します。
            /// </summary>
            public static List<object> CreateBufferItem(
                        ArrayOfUndoInputTypeInfo oUndoInputTypeInfos)
            {
                List<object> oBufferItems = new List<object>();

                MyUndoRedoItem oMyUndoRedoItem = new MyUndoRedoItem();
                // InputType marks Data as an ArrayOfUndoInputTypeInfo.
                oMyUndoRedoItem.Type = EnumBufferType.InputType;
                // Cloning here means later changes to oUndoInputTypeInfos do not reach the stored
                // entry.
                oMyUndoRedoItem.Data = oUndoInputTypeInfos.Clone();
                oBufferItems.Add(oMyUndoRedoItem);

                return oBufferItems;
            }

            /// <summary>
            /// 　アンドゥリドゥバッファに登録する項目を作成します。
            /// </summary>
            public static List<object> CreateBufferItem(
                        ArrayOfUndoIsMaskCharDisableInfo oUndoIsMaskCharDisableInfos)
            {
                List<object> oBufferItems = new List<object>();

                MyUndoRedoItem oMyUndoRedoItem = new MyUndoRedoItem();
                // IsMaskCharDisable marks Data as an ArrayOfUndoIsMaskCharDisableInfo.
                oMyUndoRedoItem.Type = EnumBufferType.IsMaskCharDisable;
                // A null list would throw a NullReferenceException at this Clone call.
                oMyUndoRedoItem.Data = oUndoIsMaskCharDisableInfos.Clone();
                oBufferItems.Add(oMyUndoRedoItem);

                return oBufferItems;
            }

            /// <summary>
            /// 　アンドゥリドゥバッファに登録する項目を作成します。
            /// </summary>
            public static List<object> CreateBufferItem(
                        ArrayOfUndoDataRowsInfo oUndoDataRowsInfos)
            {
                List<object> oBufferItems = new List<object>();

                MyUndoRedoItem oMyUndoRedoItem = new MyUndoRedoItem();
                // DataRows marks Data as the whole-row-set list, as opposed to DataRowItem for
                // single row changes.
                oMyUndoRedoItem.Type = EnumBufferType.DataRows;
                // Clone copies every UndoDataRowsInfo and its rows, so the entry keeps the rows as
                // they were when this was called.
                oMyUndoRedoItem.Data = oUndoDataRowsInfos.Clone();
                oBufferItems.Add(oMyUndoRedoItem);

                return oBufferItems;
            }

            /// <summary>
            /// 　アンドゥリドゥバッファに登録する項目を作成します。
            /// </summary>
            public static List<object> CreateBufferItem(
                        ArrayOfUndoDataRowItemInfo oUndoDataRowItemInfos)
            {
                List<object> oBufferItems = new List<object>();

                MyUndoRedoItem oMyUndoRedoItem = new MyUndoRedoItem();
                // DataRowItem marks Data as a list of single row changes, each with its edit type
                // and index.
                oMyUndoRedoItem.Type = EnumBufferType.DataRowItem;
                // The list is copied record by record, so the recorded rows are fixed at this
                // point.
                oMyUndoRedoItem.Data = oUndoDataRowItemInfos.Clone();
                oBufferItems.Add(oMyUndoRedoItem);

                return oBufferItems;
            }

            /// <summary>
            /// 　アンドゥリドゥバッファに登録する項目を作成します。
            /// </summary>
            public static List<object> CreateBufferItem(
                        ArrayOfUndoColumnVisibilityInfo oUndoColumnVisibilityInfos)
            {
                List<object> oBufferItems = new List<object>();

                MyUndoRedoItem oMyUndoRedoItem = new MyUndoRedoItem();
                // ColumnVisibility marks Data as an ArrayOfUndoColumnVisibilityInfo.
                oMyUndoRedoItem.Type = EnumBufferType.ColumnVisibility;
                // Each stored record holds its own copy of the column selection.
                oMyUndoRedoItem.Data = oUndoColumnVisibilityInfos.Clone();
                oBufferItems.Add(oMyUndoRedoItem);

                return oBufferItems;
            }

            /// <summary>
            /// 　アンドゥリドゥバッファに登録する項目を作成します。
            /// </summary>
            public static List<object> CreateBufferItem(
                        ArrayOfUndoOdbcSettingsInfo oUndoOdbcSettingsInfos)
            {
                List<object> oBufferItems = new List<object>();

                MyUndoRedoItem oMyUndoRedoItem = new MyUndoRedoItem();
                // OdbcSettings marks Data as an ArrayOfUndoOdbcSettingsInfo.
                oMyUndoRedoItem.Type = EnumBufferType.OdbcSettings;
                // Cloning keeps later ODBC edits out of the stored entry.
                oMyUndoRedoItem.Data = oUndoOdbcSettingsInfos.Clone();
                oBufferItems.Add(oMyUndoRedoItem);

                return oBufferItems;
            }

            /// <summary>
            /// 　アンドゥリドゥバッファに登録する項目を作成します。
            /// </summary>
            public static List<object> CreateBufferItem(
                        ArrayOfUndoFieldSettingsInfo oUndoFieldSettingsInfos)
            {
                List<object> oBufferItems = new List<object>();

                MyUndoRedoItem oMyUndoRedoItem = new MyUndoRedoItem();
                // FieldSettings marks Data as an ArrayOfUndoFieldSettingsInfo.
                oMyUndoRedoItem.Type = EnumBufferType.FieldSettings;
                // A cloned list is stored, so the caller's list may be reused afterwards.
                oMyUndoRedoItem.Data = oUndoFieldSettingsInfos.Clone();
                oBufferItems.Add(oMyUndoRedoItem);

                return oBufferItems;
            }

            /// <summary>
            /// 　アンドゥリドゥバッファに登録する項目を作成します。
            /// </summary>
            public static List<object> CreateBufferItem(
                        ArrayOfUndoExcelSettingsInfo oUndoExcelSettingsInfos)
            {
                List<object> oBufferItems = new List<object>();

                // The initializer form sets the same two properties as the other overloads:
                // ExcelSettings tag and a cloned ArrayOfUndoExcelSettingsInfo.
                MyUndoRedoItem oMyUndoRedoItem = new MyUndoRedoItem()
                {
                    Type = EnumBufferType.ExcelSettings,
                    Data = oUndoExcelSettingsInfos.Clone()
                };
                oBufferItems.Add(oMyUndoRedoItem);

                return oBufferItems;
            }

            /// <summary>
            /// 　アンドゥリドゥバッファに登録する項目を作成します。
            /// </summary>
            public static List<object> CreateBufferItem(
                        ArrayOfUndoSortInfo oUndoSortInfos)
            {
                List<object> oBufferItems = new List<object>();

                MyUndoRedoItem oMyUndoRedoItem = new MyUndoRedoItem();
                // Sort marks Data as an ArrayOfUndoSortInfo, whose records carry old and new sort
                // keys plus the unsorted table.
                oMyUndoRedoItem.Type = EnumBufferType.Sort;
                // Clone copies each sort record together with its unsorted table.
                oMyUndoRedoItem.Data = oUndoSortInfos.Clone();
                oBufferItems.Add(oMyUndoRedoItem);

                return oBufferItems;
            }

            /// <summary>
            /// 　アンドゥリドゥバッファに登録する項目を作成します。
            /// </summary>
            public static List<object> CreateBufferItem(
                        ArrayOfUndoIsEndCharWhiteSpaceTrimmableInfo oUndoIsEndCharWhiteSpaceTrimmableInfos)
            {
                List<object> oBufferItems = new List<object>();

                // IsEndCharWhiteSpaceTrimmable marks Data as an
                // ArrayOfUndoIsEndCharWhiteSpaceTrimmableInfo; as in every overload, the list is
                // cloned and a null argument throws.
                MyUndoRedoItem oMyUndoRedoItem = new MyUndoRedoItem()
                {
                    Type = EnumBufferType.IsEndCharWhiteSpaceTrimmable,
                    Data = oUndoIsEndCharWhiteSpaceTrimmableInfos.Clone()
                };
                oBufferItems.Add(oMyUndoRedoItem);

                return oBufferItems;
            }

            #endregion CreateBufferItem

            #endregion メソッド

        }
        #endregion MyUndoRedoItem

        #endregion --- private class ---

        #region --- private enum ---
        /// <summary>
        /// アンドゥリドゥバッファの種類の値を表します。
        /// </summary>
        private enum EnumBufferType
        {
            /// <summary>
            /// 全項目
            /// </summary>
            All = 0,

            /// <summary>
            /// テーブル名称
            /// </summary>
            Name = 1,

            /// <summary>
            /// テーブルタイプ
            /// </summary>
            Type = 2,

            /// <summary>
            /// テーブル入力タイプ
            /// </summary>
            InputType = 3,

            /// <summary>
            /// マスキング文字
            /// </summary>
            IsMaskCharDisable = 4,

            /// <summary>
            /// 末尾の空白
            /// </summary>
            IsEndCharWhiteSpaceTrimmable = 5,

            /// <summary>
            /// テーブルデータ全部
            /// </summary>
            DataRows = 6,

            /// <summary>
            /// テーブルデータ項目
            /// </summary>
            DataRowItem = 7,

            /// <summary>
            /// カラム表示状態
            /// </summary>
            ColumnVisibility = 8,

            /// <summary>
            /// ODBC設定ダイアログ
            /// </summary>
            OdbcSettings = 9,

            /// <summary>
            /// フィールド設定ダイアログ
            /// </summary>
            FieldSettings = 10,

            /// <summary>
            /// EXCEL設定ダイアログ
            /// </summary>
            ExcelSettings = 11,

            /// <summary>
            /// ソート
            /// </summary>
            Sort = 12,
        }
        #endregion --- private enum ---

        #region --- private enum ---

        /// <summary>
        /// テーブル行データの変更タイプを表わします。
        /// </summary>
        private enum EnumObjectEditType
        {
            /// <summary>
            /// 追加
            /// </summary>
            Add,
            /// <summary>
            ///編集
            /// </summary>
            Edit,
            /// <summary>
            ///削除
            /// </summary>
            Remove
        };

        #endregion --- private enum ---
    }
}
