/*
 * Brings shared variables, graphics, tables and condition tables from the global files into the
 * local design, and rewrites design objects to point at the new local copies. ChangeTarget must be
 * called first. It clears the import lists, collects the requested shared graphics and condition
 * tables, then passes this instance to the variable and input managers, and sets the ready flag
 * only if every step succeeds. Run refuses to work until that flag is set. It clones each Global
 * entry into Local, renames clashing items and assigns new numbers, checks capacity limits, then
 * registers the clones and remaps references in the given design objects. IsDuplicateName is a
 * read-only query over the same lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.CheckTable.Data;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Graphic.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Table.Data;

namespace TELRIVIA.MLV5.MLDesign.Design
{
    #region 登録用クラス
    /// <summary>
    /// 登録用の共用帳票テーブルクラス
    /// </summary>
    public class ImportCheckTableInfo
    {
        /// <summary>
        /// Stays null from ChangeTarget until Run sets it to a clone of Global, which is then
        /// renamed to avoid clashes with local names.
        /// </summary>
        public Common.CheckTable.Data.CheckTable Local { get; set; }
        public Common.CheckTable.Data.CheckTable Global { get; set; }
        /// <summary>
        /// Holds the path returned by GetLoadSaveFilePath, not the raw key file name; GetLocalName
        /// compares it with the key's FileName.
        /// </summary>
        public string GlobalFileName { get; set; }
        /// <summary>
        /// ChangeTarget always passes null for the local table, because the local copy is only
        /// created in Run.
        /// </summary>
        public ImportCheckTableInfo(Common.CheckTable.Data.CheckTable oLocal, Common.CheckTable.Data.CheckTable oGlobal, string sGlobalFileName)
        {
            this.Local = oLocal;
            this.Global = oGlobal;
            this.GlobalFileName = sGlobalFileName;
        }
    }
    /// <summary>
    /// 登録用の共用帳票テーブルクラスの配列クラス
    /// </summary>
    public class ArrayOfImportCheckTableInfo : List<ImportCheckTableInfo>
    {
        /// <summary>
        /// 取込対象の共用部品テーブル名をリストから検索する。
        /// </summary>
        /// <param name="oGlobal">検索するテーブル情報(取込辞書の共用帳票テーブル名)。</param>
        /// <returns>検索に失敗した場合は false を返す。</returns>
        public bool HasGlobal(Common.CheckTable.Data.CheckTable oGlobal)
        {
            // Matching relies on CheckTable.Equals; ChangeTarget uses this to skip adding the same
            // shared table twice when several keys resolve to it.
            return this.Where(oItem => oItem.Global.Equals(oGlobal)).Count() > 0;
        }
        /// <summary>
        /// 登録されたテーブルを取得する。
        /// </summary>
        /// <param name="oGlobal">検索するテーブル情報(共用帳票テーブル名)。</param>
        /// <returns>登録されたテーブルを返す。</returns>
        public Common.CheckTable.Data.CheckTable GetLocal(Common.CheckTable.Data.CheckTable oGlobal)
        {
            // Returns null when no entry matches, and also when the entry exists but Run has not
            // yet filled Local.
            return this.Where(oItem => oItem.Global.Equals(oGlobal)).Select(oItem => oItem.Local).FirstOrDefault();
        }
        /// <summary>
        /// 登録されたテーブルの名称のテーブルを取得する。
        /// </summary>
        /// <param name="oKey">検索するテーブル情報(共用帳票テーブル名)。</param>
        /// <returns>登録されたテーブルの名称のテーブルを返す。</returns>
        public string GetLocalName(GlobalCheckTableKey oKey)
        {
            // Matches on both table name and file name, so equal table names from different files
            // stay separate. Returns null when nothing matches, for example when a design object's
            // condition table was not imported. Select reads Local.Name, so a matching entry must
            // already have Local set by Run.
            return this.Where(oItem => oItem.Global.Name.Equals(oKey.TableName) && oItem.GlobalFileName.Equals(oKey.FileName)).Select(oItem => oItem.Local.Name).FirstOrDefault();
        }
    }
    #endregion
    /// <summary>
    /// 取込情報クラス
    /// </summary>
    public class ImportInformation
    {
        #region クラス定数
        /// <summary>
        /// 定数クラス
        /// </summary>
        class Const
        {
            /// <summary>
            /// 図形番号用の定数クラス
            /// </summary>
            public struct GarphicNumber
            {
                /// <summary>
                /// 図形番号の最小値(システムで使用している値)
                /// </summary>
                public const int Min = 1;
                /// <summary>
                /// 図形番号の最大値(システムで使用している値)
                /// </summary>
                public const int Max = 2999;
                /// <summary>
                /// 使用できない図形番号
                /// </summary>
                public static List<int> InvalidNumbers = new List<int>() { 1000, 2000 };
            }

            /// <summary>
            /// 条件名用の定数クラス
            /// </summary>
            public struct CheckTableName
            {
                /// <summary>
                /// 条件名の最大長
                /// </summary>
                public const int MaxLength = 128;
            }

            /// <summary>
            /// 図形名用の定数クラス
            /// </summary>
            public struct GarphicName
            {
                /// <summary>
                /// 図形名の最大長
                /// </summary>
                public const int MaxLength = 128;
            }

            /// <summary>
            /// リソースキー用の定数クラス
            /// </summary>
            public struct ResourceKeys
            {
                /// <summary>
                /// 取込時のエラー処理用の定数クラス
                /// </summary>
                public struct ImportError
                {
                    /// <summary>
                    /// 共用図形一覧取得失敗
                    /// </summary>
                    public const string W_GetGlobalGraphic = "ImportError.W_GetGlobalGraphic";
                    /// <summary>
                    /// 取込対象図形取得失敗
                    /// </summary>
                    public const string W_GetTargetGraphic = "ImportError.W_GetTargetGraphic";
                    /// <summary>
                    /// 共用帳票テーブル取得失敗
                    /// </summary>
                    public const string W_GetGlobalCheckTable = "ImportError.W_GetGlobalCheckTable";
                    /// <summary>
                    /// 取込対象帳票テーブル取得失敗
                    /// </summary>
                    public const string W_GetTargetCheckTable = "ImportError.W_GetTargetCheckTable";
                    /// <summary>
                    /// 取込エラー
                    /// </summary>
                    public const string W_Run = "ImportError.W_Run";
                    /// <summary>
                    /// 変数最大上限を超えるエラー
                    /// </summary>
                    public const string W_MaxVariableCount = "ImportError.W_MaxVariableCount";
                    /// <summary>
                    /// 図形最大上限を超えるエラー
                    /// </summary>
                    public const string W_MaxGraphicCount = "ImportError.W_MaxGraphicCount";
                    /// <summary>
                    /// テーブル最大上限を超えるエラー
                    /// </summary>
                    public const string W_MaxTableCount = "ImportError.W_MaxTableCount";
                    /// <summary>
                    /// 条件最大上限を超えるエラー
                    /// </summary>
                    public const string W_MaxCheckTableCount = "ImportError.W_MaxCheckTableCount";
                    /// <summary>
                    /// 変数名取得失敗
                    /// </summary>
                    public const string W_GetVariableName = "ImportError.W_GetVariableName";
                    /// <summary>
                    /// 変数番号取得失敗
                    /// </summary>
                    public const string W_GetVariableNumber = "ImportError.W_GetVariableNumber";
                    /// <summary>
                    /// 図形名取得失敗
                    /// </summary>
                    public const string W_GetGraphicName = "ImportError.W_GetGraphicName";
                    /// <summary>
                    /// 図形番号取得失敗
                    /// </summary>
                    public const string W_GetGraphicNumber = "ImportError.W_GetGraphicNumber";
                    /// <summary>
                    /// テーブル名取得失敗
                    /// </summary>
                    public const string W_GetTableName = "ImportError.W_GetTableName";
                    /// <summary>
                    /// 条件名取得失敗
                    /// </summary>
                    public const string W_GetCheckTableName = "ImportError.W_GetCheckTableName";
                }
            }

            /// <summary>
            /// テーブル名用の定数クラス
            /// </summary>
            public struct TableName
            {
                /// <summary>
                /// テーブル名の最大長
                /// </summary>
                public const int MaxLength = 128;
            }
            /// <summary>
            /// 変数名用の定数クラス
            /// </summary>
            public struct VariableName
            {
                /// <summary>
                /// 変数名の最大長
                /// </summary>
                public const int MaxLength = 128;
            }
        }
        #endregion

        #region フィールド
        /// <summary>
        /// 準備済／未準備フラグ
        /// </summary>
        bool m_bReady;
        /// <summary>
        /// 取込先の処理Noが格納されたグローバル変数リスト
        /// </summary>
        List<VariableNumber> m_oTargetGlobalVariableNumber;
        /// <summary>
        /// 取込先の処理Noが格納されたローカル変数リスト
        /// </summary>
        List<VariableNumber> m_oTargetLocalVariableNumber;
        #endregion
        #region プロパティ
        /// <summary>
        /// 取込先の処理Noが格納された変数リスト
        /// </summary>
        public List<VariableNumber> TargetGlobalVariableNumber
        {
            // Returns the same list reference passed to ChangeTarget; this is null before the
            // first call.
            get { return m_oTargetGlobalVariableNumber; }
        }
        /// <summary>
        /// 取込先の処理Noが格納された変数リスト
        /// </summary>
        public List<VariableNumber> TargetLocalVariableNumber
        {
            get { return m_oTargetLocalVariableNumber; }
        }
        /// <summary>
        /// 登録用共用変数の配列クラス。共用辞書と縁切りされたクラス群。
        /// </summary>
        public ArrayOfImportVariableInfo ImportVariableInfos
        {
            // The managers called from ChangeTarget and Run receive this instance and read or
            // extend these lists through the properties.
            get { return m_oImportVariableInfos; }
        }
        /// <summary>
        /// 登録用ローカル変数の配列クラス。ローカル辞書と縁切りされたクラス群。
        /// </summary>
        public ArrayOfImportVariableInfo LocalVariableInfos
        {
            get { return m_oLocalVariableInfos; }
        }
        /// <summary>
        /// 登録用共用図形の配列クラス。共用辞書と縁切りされたクラス群。
        /// </summary>
        public ArrayOfImportGraphicInfo ImportGraphicInfos
        {
            get { return m_oImportGraphicInfos; }
        }
        /// <summary>
        /// 登録用テーブルの配列クラス。辞書と縁切りされたクラス群。
        /// </summary>
        public ArrayOfImportTableInfo ImportTableInfos
        {
            get { return m_oImportTableInfos; }
        }
        /// <summary>
        /// 登録用帳票テーブルの配列クラス。辞書と縁切りされたクラス群。
        /// </summary>
        public ArrayOfImportCheckTableInfo ImportCheckTableInfos
        {
            get { return m_oImportCheckTableInfos; }
        }
        /// <summary>
        /// テーブル登録用配列取得判定
        /// </summary>
        public bool HasTable
        {
            // Run uses this to skip the table renaming step when no tables are queued.
            get { return m_oImportTableInfos.Count > 0; }
        }
        /// <summary>
        /// 共用帳票テーブル登録用配列取得判定
        /// </summary>
        public bool HasCheckTable
        {
            get { return m_oImportCheckTableInfos.Count > 0; }
        }
        #endregion
        #region フィールド
        /// <summary>
        /// 登録用共有変数の配列クラス
        /// </summary>
        ArrayOfImportVariableInfo m_oImportVariableInfos = new ArrayOfImportVariableInfo();
        /// <summary>
        /// 登録用ローカル変数の配列クラス
        /// </summary>
        ArrayOfImportVariableInfo m_oLocalVariableInfos = new ArrayOfImportVariableInfo();
        /// <summary>
        /// 登録用共有図形の配列クラス
        /// </summary>
        ArrayOfImportGraphicInfo m_oImportGraphicInfos = new ArrayOfImportGraphicInfo();
        /// <summary>
        /// 登録用テーブルの配列クラス
        /// </summary>
        private ArrayOfImportTableInfo m_oImportTableInfos = new ArrayOfImportTableInfo();
        /// <summary>
        /// 登録用共用帳票テーブルの配列クラス
        /// </summary>
        private ArrayOfImportCheckTableInfo m_oImportCheckTableInfos = new ArrayOfImportCheckTableInfo();
        #endregion

        /// <summary>
        /// 取込先変更します。
        /// </summary>
        /// <param name="oTargetGlobalVariableNumbers">取込先として変更する共通変数の変数No一覧。</param>
        /// <param name="oTargetLocalVariableNumbers">取込先として変更するローカル変数の変数No一覧。</param>
        /// <param name="oTargetGraphicCallNames">取込先として変更する図形の図形名一覧。</param>
        /// <param name="oTargetCheckTableNames">取込先として変更する条件の条件名一覧。</param>
        /// <param name="sError">エラー内容。</param>
        /// <returns>エラーが発生した場合は false を返す。</returns>
        public bool ChangeTarget(List<VariableNumber> oTargetGlobalVariableNumbers, List<VariableNumber> oTargetLocalVariableNumbers, List<string> oTargetGraphicCallNames, List<GlobalCheckTableKey> oTargetCheckTableNames, out string sError)
        {
            // Clearing the flag first means any early return below leaves the import unready, so
            // Run rejects it.
            m_bReady = false;
            sError = string.Empty;
            // The caller's lists are stored by reference, not copied.
            m_oTargetGlobalVariableNumber = oTargetGlobalVariableNumbers;
            m_oTargetLocalVariableNumber = oTargetLocalVariableNumbers;

            // 取込辞書クリア
            m_oImportVariableInfos.Clear();
            // Each call rebuilds the graphic, table and condition-table queues from scratch, so
            // repeated calls do not accumulate entries.
            m_oImportGraphicInfos.Clear();
            m_oImportTableInfos.Clear();
            m_oImportCheckTableInfos.Clear();

            // 共用図形一覧取得
            ArrayOfGraphic oGlobalGraphic = MLDesign.Manager.File.GlobalFile.Graphics;
            // Without the shared graphic list no requested graphic can be resolved, so the whole
            // change is aborted.
            if (oGlobalGraphic == null)
            {
                sError = MLDesign.Manager.Design.GetString(Const.ResourceKeys.ImportError.W_GetGlobalGraphic);
                return false;
            }

            #region 共用図形リストから取込対象となる図形をImportGraphicInfosに格納

            // Graphics are resolved in request order. The first name not found aborts the call,
            // leaving the entries resolved so far in the list and the ready flag false.
            foreach (string sName in oTargetGraphicCallNames)
            {
                Common.Graphic.Data.Graphic oGraphic = oGlobalGraphic.GetGraphic(sName);
                if (oGraphic == null)
                {
                    sError = MLDesign.Manager.Design.GetString(Const.ResourceKeys.ImportError.W_GetTargetGraphic, sName);
                    return false;
                }
                // Duplicate names in the request produce only one import entry.
                if (!m_oImportGraphicInfos.HasGlobal(oGraphic))
                {
                    m_oImportGraphicInfos.Add(new ImportGraphicInfo() { Local = null, Global = oGraphic });
                }
            }
            #endregion
            #region 共用帳票テーブルリストから共用帳票テーブル名する帳票テーブルをImportCheckTableInfo格納

            // 共通帳票テーブル一覧取得
            MLFile oGlobalCheckTableFile;
            // Each key loads its own global file. Two keys naming the same file load it twice, and
            // their tables are still deduplicated below.
            foreach (GlobalCheckTableKey oKey in oTargetCheckTableNames)
            {
                // The loader's own error text is discarded and replaced with the generic resource
                // message.
                if (MLDesign.Manager.File.LoadGlobalCheckTableFile(oKey.FileName, out oGlobalCheckTableFile, out sError) != EnumResult.OK)
                {
                    sError = MLDesign.Manager.Design.GetString(Const.ResourceKeys.ImportError.W_GetGlobalCheckTable);
                    return false;
                }
                // A table name missing from a loaded file aborts the call, and the message names
                // the missing table.
                Common.CheckTable.Data.CheckTable oCheckTable = oGlobalCheckTableFile.CheckTables.GetCheckTable(oKey.TableName);
                if (oCheckTable == null)
                {
                    sError = MLDesign.Manager.Design.GetString(Const.ResourceKeys.ImportError.W_GetTargetCheckTable, oKey.TableName);
                    return false;
                }
                // Uses CheckTable.Equals to decide duplicates, as HasGlobal shows.
                if (!m_oImportCheckTableInfos.HasGlobal(oCheckTable))
                {
                    // The file path is resolved here so Run can later match design objects by
                    // table name plus file.
                    m_oImportCheckTableInfos.Add(new ImportCheckTableInfo(null, oCheckTable, MLDesign.Manager.File.GetLoadSaveFilePath(oKey.FileName)));
                }
            }
            #endregion

            // 共通データ読み込み
            if (MLDesign.Manager.File.LoadGlobalInformationFile(out sError) != EnumResult.OK)
            {
                // The global information file is loaded before the manager steps, which run in a
                // fixed order: global variables with GlobalFile, local variables, then local and
                // global input variables. Any step's false return passes its error text straight
                // through.
                return false;
            }
            // ローカルと共用の縁切りするととも対象を取込み配列に格納する(グローバル変数)
            if (!MLDesign.Manager.Variable.ImportChangeTarget(this, MLDesign.Manager.File.GlobalFile, out sError))
            {
                return false;
            }
            // ローカルと共用の縁切りする(ローカル変数)
            if (!MLDesign.Manager.Variable.ImportChangeTargetForLocalVariable(this, out sError))
            {
                return false;
            }
            // ローカルと共用の縁切りする(文字入力変数)
            if (!MLDesign.Manager.Input.ImportChangeTarget(this, EnumVariableReference.Local, out sError))
            {
                return false;
            }
            // ローカルと共用の縁切りする(共用文字入力変数)
            if (!MLDesign.Manager.Input.ImportChangeTarget(this, EnumVariableReference.Global, out sError))
            {
                return false;
            }

            // Reached only after every lookup and manager step succeeded.
            m_bReady = true;
            return true;
        }

        /// <summary>
        /// 重複する名称があるか取得
        /// </summary>
        /// <returns>true:重複する名称あり、false:重複した名称なし</returns>
        public bool IsDuplicateName()
        {
            // Compares imported names only against what already exists in the local dictionaries.
            // It returns on the first clash, checking variables, graphics, tables and then
            // condition tables, and changes nothing.
            if (m_oImportVariableInfos.Count > 0)
            {
                List<string> oNames = MLDesign.Manager.Variable.GetVariables().GetNames();
                foreach (ImportVariableInfo oItem in m_oImportVariableInfos)
                {
                    if (oNames.Contains(oItem.Global.Name))
                    {
                        return true;
                    }
                }
            }
            if (m_oImportGraphicInfos.Count > 0)
            {
                List<string> oNames = MLDesign.Manager.Graphic.GetGraphics().GetNames();
                foreach (ImportGraphicInfo oItem in m_oImportGraphicInfos)
                {
                    if (oNames.Contains(oItem.Global.Name))
                    {
                        return true;
                    }
                }
            }
            if (m_oImportTableInfos.Count > 0)
            {
                List<string> oNames = MLDesign.Manager.Table.GetTables().GetNames();
                foreach (ImportTableInfo oItem in m_oImportTableInfos)
                {
                    if (oNames.Contains(oItem.Global.Name))
                    {
                        return true;
                    }
                }
            }
            if (m_oImportCheckTableInfos.Count > 0)
            {
                List<string> oNames = MLDesign.Manager.CheckTable.GetCheckTables().GetNames();
                foreach (ImportCheckTableInfo oItem in m_oImportCheckTableInfos)
                {
                    if (oNames.Contains(oItem.Global.Name))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 実行。
        /// </summary>
        /// <param name="oDesignObjects">対象として、取込みを行うデザインオブジェクトの参照コレクション。</param>
        /// <param name="sError">エラー内容。</param>
        /// <returns>成功の場合はEnumResult.OK、失敗の場合は EnumResult.ERROR を返す。</returns>
        public EnumResult Run(IEnumerable<DesignObject> oDesignObjects, out string sError)
        {
            // The name and number lists below are working copies. Run adds each newly chosen name
            // or number to them, so later items in the same import avoid values picked for earlier
            // ones.
            sError = string.Empty;
            // ローカル辞書の名称・番号一覧取得
            List<string> oVariableNames = MLDesign.Manager.Variable.GetVariables().GetNames();
            // These lists are fetched before the ready check, so they are built even when the call
            // then fails.
            List<string> oGraphicNames = MLDesign.Manager.Graphic.GetGraphics().GetNames();
            List<string> oTableNames = MLDesign.Manager.Table.GetTables().GetNames();
            List<string> oCheckTableNames = MLDesign.Manager.CheckTable.GetCheckTables().GetNames();
            List<int> oVariableNumbers = MLDesign.Manager.Variable.GetVariables().GetVariableParentNumbers();
            List<int> oGraphicNumbers = MLDesign.Manager.Graphic.GetGraphics().GetNumbers();
            // This value is passed to GetNewNumber as the previous number for each parent
            // variable, updated after each assignment, and written back to the file at the end.
            int iLastVariableNumber = MLDesign.Manager.File.MLFile.LastVariableNumber;
            // Guards against running without a successful ChangeTarget, or after one that failed.
            if (m_bReady == false)
            {
                sError = MLDesign.Manager.Design.GetString(Const.ResourceKeys.ImportError.W_Run);
                return EnumResult.Error;
            }
            #region 【変数】名称・番号を取得
            if (m_oImportVariableInfos.Count > 0) 
            {
                // iNumber carries the last parent's number to the child entries that follow it, so
                // the list order matters. For example, if a parent gets 57, the next two children
                // become 57/1 and 57/2, and the next parent resets the child counter. A child
                // placed before any parent would get number 0.
                int iNumber = 0;
                int iChildNumber = 0;
                foreach (ImportVariableInfo oInfo in m_oImportVariableInfos)
                {
                    // Cloning keeps the shared dictionary object unchanged; all renaming and
                    // renumbering happens on Local.
                    oInfo.Local = (VariableItem)oInfo.Global.Clone();
                    if (oVariableNames.Contains(oInfo.Local.Name))
                    {
                        string sPasteName;
                        // Only a clashing name is replaced. GetPasteName receives the taken names
                        // and the 128-character limit, and its failure aborts the whole run.
                        if (!LibString.GetPasteName(oVariableNames, oInfo.Local.Name, Const.VariableName.MaxLength, out sPasteName))
                        {
                            sError = MLDesign.Manager.Design.GetString(Const.ResourceKeys.ImportError.W_GetVariableName);
                            return EnumResult.Error;
                        }
                        oInfo.Local.Name = sPasteName;
                        // The replacement name is reserved so a later imported variable cannot
                        // receive it too.
                        oVariableNames.Add(oInfo.Local.Name);
                    }
                    
                    if (oInfo.Local.IsChild)
                    {
                        iChildNumber++;
                        oInfo.Local.Number.Number = iNumber;
                        oInfo.Local.Number.Child = iChildNumber;
                    }
                    else
                    {
                        // Only parents get a fresh number, requested in the range 1 to
                        // int.MaxValue - 1 with no excluded values. The previous number is passed
                        // as a hint, and the run aborts if none can be found.
                        if (!LibNumber<int>.GetNewNumber(oVariableNumbers, 1, int.MaxValue - 1, iLastVariableNumber, null, out iNumber))
                        {
                            sError = MLDesign.Manager.Design.GetString(Const.ResourceKeys.ImportError.W_GetVariableNumber);
                            return EnumResult.Error;
                        }
                        // Feeds the next GetNewNumber call and becomes the file's
                        // LastVariableNumber if the run succeeds.
                        iLastVariableNumber = iNumber;
                        oInfo.Local.Number.Number = iNumber;
                        oInfo.Local.Number.Child = 0;
                        iChildNumber = 0;
                        // The number is reserved in the working list so later parents do not reuse
                        // it.
                        oVariableNumbers.Add(iNumber);
                    }
                }
            }
            #endregion

            #region 【図形】名称・番号を取得
            if (m_oImportGraphicInfos.Count > 0) 
            {
                int iNumber;
                foreach (ImportGraphicInfo oInfo in m_oImportGraphicInfos)
                {
                    // Graphics follow the same clone-then-rename pattern as variables, but every
                    // graphic gets a new number, not only clashing ones.
                    oInfo.Local = (Common.Graphic.Data.Graphic)oInfo.Global.Clone();
                    if (oGraphicNames.Contains(oInfo.Local.Name))
                    {
                        string sPasteName;
                        if (!LibString.GetPasteName(oGraphicNames, oInfo.Local.Name, Const.GarphicName.MaxLength, out sPasteName))
                        {
                            sError = MLDesign.Manager.Design.GetString(Const.ResourceKeys.ImportError.W_GetGraphicName);
                            return EnumResult.Error;
                        }
                        oInfo.Local.Name = sPasteName;
                        oGraphicNames.Add(oInfo.Local.Name);
                    }
                    // Graphic numbers are requested in the range 1 to 2999, excluding the values
                    // in InvalidNumbers. This overload takes the output before the bounds, unlike
                    // the variable call.
                    if (!LibNumber<int>.GetNewNumber(oGraphicNumbers, out iNumber, Const.GarphicNumber.Min, Const.GarphicNumber.Max, Const.GarphicNumber.InvalidNumbers))
                    {
                        sError = MLDesign.Manager.Design.GetString(Const.ResourceKeys.ImportError.W_GetGraphicNumber);
                        return EnumResult.Error;
                    }
                    // The old global number is dropped; design objects are remapped by name, not
                    // by number.
                    oInfo.Local.Number = iNumber;
                    oGraphicNumbers.Add(iNumber);
                }
            }
            #endregion
            #region 【テーブル】名称・番号を取得
            if (HasTable)
            {
                foreach (ImportTableInfo oInfo in m_oImportTableInfos)
                {
                    // Tables are renamed when needed but never renumbered.
                    oInfo.Local = (Common.Table.Data.Table)oInfo.Global.Clone();
                    if (oTableNames.Contains(oInfo.Local.Name))
                    {
                        string sPasteName;
                        if (!LibString.GetPasteName(oTableNames, oInfo.Local.Name, Const.TableName.MaxLength, out sPasteName))
                        {
                            sError = MLDesign.Manager.Design.GetString(Const.ResourceKeys.ImportError.W_GetTableName);
                            return EnumResult.Error;
                        }
                        oInfo.Local.Name = sPasteName;
                    }
                    // Unlike variables and graphics, the final name is recorded even when it was
                    // not changed, so two imported tables with the same name still get distinct
                    // local names.
                    oTableNames.Add(oInfo.Local.Name);
                }
            }
            #endregion

            #region 【条件】名称を取得
            if (HasCheckTable)
            {
                foreach (ImportCheckTableInfo oInfo in m_oImportCheckTableInfos)
                {
                    // Condition tables are handled like tables: clone, rename on clash, and always
                    // record the final name.
                    oInfo.Local = (Common.CheckTable.Data.CheckTable)oInfo.Global.Clone();
                    if (oCheckTableNames.Contains(oInfo.Local.Name))
                    {
                        string sPasteName;
                        if (!LibString.GetPasteName(oCheckTableNames, oInfo.Local.Name, Const.CheckTableName.MaxLength, out sPasteName))
                        {
                            sError = MLDesign.Manager.Design.GetString(Const.ResourceKeys.ImportError.W_GetCheckTableName);
                            return EnumResult.Error;
                        }
                        oInfo.Local.Name = sPasteName;
                    }
                    oCheckTableNames.Add(oInfo.Local.Name);
                }
            }
            #endregion

            #region 登録前チェック
            //  変数最大上限チェック : 最大上限を超える場合取込みを行わない
            if ((m_oImportVariableInfos != null && m_oImportVariableInfos.Count > 0) &&
                (MLDesign.Manager.Variable.GetVariables().GetParentVariableCount() + m_oImportVariableInfos.GetParentVariableCount()) > MLDesign.Manager.Variable.MaxVariableCount)
            {
                    // Only parent variables count toward the limit. For example, 90 existing
                    // parents plus 15 imported parents against a limit of 100 gives 105, which is
                    // rejected. All four limit checks run before anything is added, so a failure
                    // leaves the local dictionaries unchanged, although the Local clones have
                    // already been set.
                    sError = MLDesign.Manager.Design.GetString(Const.ResourceKeys.ImportError.W_MaxVariableCount);
                    return EnumResult.Error;
            }
            //  図形最大上限チェック : 最大上限を超える場合取込みを行わない
            if ((m_oImportGraphicInfos != null && m_oImportGraphicInfos.Count > 0) &&
                (MLDesign.Manager.Graphic.GetGraphics().Count() + m_oImportGraphicInfos.Count()) > MLDesign.Manager.Graphic.MaxGraphicCount)
            {
                // Graphics are counted as whole entries: existing plus imported must not exceed
                // MaxGraphicCount.
                sError = MLDesign.Manager.Design.GetString(Const.ResourceKeys.ImportError.W_MaxGraphicCount);
                return EnumResult.Error;
            }
            //  テーブル最大上限チェック : 最大上限を超える場合取込みを行わない
            if (m_oImportTableInfos != null && m_oImportTableInfos.Count > 0 &&
                (MLDesign.Manager.Table.GetTables().Count() + m_oImportTableInfos.Count()) > MLDesign.Manager.Table.MaxTableCount)
            {
                // The same limit rule applied to tables, using MaxTableCount.
                sError = MLDesign.Manager.Design.GetString(Const.ResourceKeys.ImportError.W_MaxTableCount);
                return EnumResult.Error;
            }
            //  条件最大上限チェック : 最大上限を超える場合取込みを行わない
            if (m_oImportCheckTableInfos != null && m_oImportCheckTableInfos.Count > 0 &&
                (MLDesign.Manager.CheckTable.GetCheckTables().Count() + m_oImportCheckTableInfos.Count()) > MLDesign.Manager.CheckTable.MaxCheckTableCount)
            {
                // The same limit rule applied to condition tables; this is the last point where
                // the run can fail.
                sError = MLDesign.Manager.Design.GetString(Const.ResourceKeys.ImportError.W_MaxCheckTableCount);
                return EnumResult.Error;
            }
            #endregion

            #region 登録
            //  【変数】変数辞書への登録
            MLDesign.Manager.Variable.SetImportResult(this);
            // ローカル変数編集処理
            MLDesign.Manager.Variable.EditLocalVariable(this);
            // The manager steps SetImportResult and EditLocalVariable receive this instance before
            // the clones are added. Each clone's saved value is reset with InitSaveValue just
            // before it is added to the variable dictionary.
            foreach (ImportVariableInfo oInfo in m_oImportVariableInfos)
            {
                oInfo.Local.InitSaveValue();
                MLDesign.Manager.Variable.GetVariables().Add(oInfo.Local);
            }
            
            //  【図形】図形辞書への登録
            foreach (ImportGraphicInfo oInfo in m_oImportGraphicInfos)
            {
                // Clones are added in queue order, after the graphic limit check has passed.
                MLDesign.Manager.Graphic.GetGraphics().Add(oInfo.Local);
            }
            
            //  【テーブル】テーブル辞書への登録
            foreach (ImportTableInfo oInfo in m_oImportTableInfos)
            {
                MLDesign.Manager.Table.GetTables().Add(oInfo.Local);
            }

            //  【条件】帳票テーブル辞書への登録
            foreach (ImportCheckTableInfo oInfo in m_oImportCheckTableInfos)
            {
                MLDesign.Manager.CheckTable.GetCheckTables().Add(oInfo.Local);
            }
            
            //  【用紙設計】デザインオブジェクトへの反映
            foreach (DesignObject oDesign in oDesignObjects)
            {
                // Every design object is remapped from each shared variable number to its new
                // local number, including child numbers.
                foreach (ImportVariableInfo oVariableInfo in m_oImportVariableInfos)
                {
                    oDesign.ImportVariable(oVariableInfo.Global.Number, oVariableInfo.Local.Number);
                }
                foreach (ImportGraphicInfo oGraphicInfo in m_oImportGraphicInfos)
                {
                    // Graphics are remapped by name, from the shared name to the possibly renamed
                    // local one.
                    oDesign.ImportGraphic(oGraphicInfo.Global.Name, oGraphicInfo.Local.Name);
                }
                {
                    // The key is built from the design's current condition table name and file.
                    // GetLocalName returns null when that pair was not imported, and that value is
                    // passed on unchanged.
                    GlobalCheckTableKey oKey = new GlobalCheckTableKey(oDesign.PrintConditionSettings.CheckTableName, oDesign.PrintConditionSettings.GlobalCheckFileName);
                    {
                        string sName = m_oImportCheckTableInfos.GetLocalName(oKey);
                        oDesign.ImportPrintConditionSettings(sName);
                    }
                }
            }
            // 【印刷設定】文字入力項目一覧の登録
            MLDesign.Manager.Input.SetImportResult(this, EnumVariableReference.Local);
            // Input variable results are registered for both local and global references, in the
            // same order used in ChangeTarget.
            MLDesign.Manager.Input.SetImportResult(this, EnumVariableReference.Global);
            //  最終変数NOをファイルクラスに設定する
            MLDesign.Manager.File.MLFile.LastVariableNumber = iLastVariableNumber;
            #endregion
            // The file now holds the last parent number assigned in this run, or the starting
            // value if no parent was imported.
            return EnumResult.OK;
        }
    }
}
