/*
 * Base class for the per-module variable managers. It registers itself as Manager.Variable when
 * built and holds the variable collection of the current label. On top of that collection it
 * offers lookups by number and the choice of a new parent number. Nothing in this class assigns
 * m_oVariables, so every lookup also covers a missing collection and then returns false or null.
 * The virtual methods at the end return neutral defaults (Add, null, 0, no action, empty lists)
 * until a module overrides them with its own editing context.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.Variable
{
    /// <summary>
    /// 各モジュールで使用する変数管理クラスの基底クラスです。
    /// </summary>
    public class ManagerBase : CommonManagerBase
    {
        #region クラス変数

        /// <summary>
        /// 変数を保持するメンバ変数
        /// </summary>
        protected TELRIVIA.MLV5.Common.Variable.Data.ArrayOfVariable m_oVariables;

        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public ManagerBase()
            : base("Common/Variable/String.xaml")
        {
            // 管理クラスにセットします。
            Manager.Variable = this;
        }

        #endregion

        #region Public プロパティ
        /// <summary>
        /// Undo・Redo に渡される操作名を返します。
        /// </summary>
        public string TypeName
        {
            // A fixed key string that is handed to Undo/Redo as this manager's operation name.
            get { return "UndoRedoTypeName_Variable"; }
        }

        /// <summary>
        /// Variablesがあるかどうか
        /// </summary>
        public bool HasVariables
        {
            get
            {
                // True as soon as a collection is assigned, even an empty one.
                return (m_oVariables == null) ? false : true;
            }
        }

        #endregion

        #region 初期化処理に使用するメソッド

        /// <summary>
        /// 初期化処理を行います。
        /// </summary>
        /// <param name="sError">エラー時のメッセージ格納用変数</param>
        /// <returns>実行結果</returns>
        public override bool Initialize(out string sError)
        {
            sError = string.Empty;

            // No setup is needed here, so initialization always succeeds with an empty error.
            return true;
        }
        #endregion

        #region Public メソッド
        /// <summary>
        /// 変数を取得します。
        /// </summary>
        /// <returns>取得した変数情報を格納したリスト</returns>
        public ArrayOfVariable GetVariables()
        {
            // Returns the live collection, not a copy, or null while none is assigned.
            return m_oVariables;
        }


        /// <summary>
        /// 指定した変数が存在しているかを返します。
        /// </summary>
        /// <param name="oNumber">変数番号オブジェクト</param>
        /// <returns>判定結果</returns>
        public bool HasVariable(VariableNumber oNumber)
        {
            // A missing collection and an unknown number both give false.
            if (((m_oVariables != null)) &&
                (m_oVariables.GetVariable(oNumber) != null))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 指定した変数項目を取得します。<br/>
        /// 子の変数についてもリスト内から取得することが可能です。
        /// </summary>
        /// <param name="oNumber">変数番号</param>
        /// <param name="oVariableItem">変数項目格納用</param>
        /// <returns>取得結果</returns>
        public bool GetVariable(VariableNumber oNumber, out VariableItem oVariableItem)
        {
            // oVariableItem is null on every false result.
            oVariableItem = null;

            if (m_oVariables != null)
            {
                // The lookup goes through ArrayOfVariable.GetVariable, the same search HasVariable
                // uses.
                oVariableItem = m_oVariables.GetVariable(oNumber);
                if (oVariableItem == null)
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// 指定した変数番号の変数名を取得します。<br/>
        /// </summary>
        /// <param name="oNumber">変数番号</param>
        /// <param name="sVariableName">変数名格納用</param>
        /// <returns>取得結果</returns>
        public bool GetVariableName(VariableNumber oNumber, out string sVariableName)
        {
            // sVariableName stays empty on a false result.
            sVariableName = string.Empty;

            if (this.m_oVariables != null)
            {
                VariableItem oVariableItem = m_oVariables.GetVariable(oNumber);

                if (oVariableItem != null)
                {
                    sVariableName = oVariableItem.Name;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 管理しているラベルファイルより新規に使用可能な変数番号を取得します。
        /// </summary>
        /// <param name="oVariableNumber">取得した変数番号の格納用変数</param>
        /// <returns>実行結果</returns>
        public bool GetNewVariableNumber(out VariableNumber oVariableNumber)
        {
            // Callers get a fresh, non-null number object even when the call fails.
            oVariableNumber = new VariableNumber();

            // Both an open label file and a variable collection are required.
            if ((Manager.File.MLFile == null) ||
                (m_oVariables == null)
                )
            {
                return false;
            }

            int nLastVariableId = Manager.File.MLFile.LastVariableNumber;

            int nNewId;
            // LibNumber picks the id from the parent numbers in use, the fixed arguments shown and
            // the file's LastVariableNumber. If it finds none, the call fails and the stored last
            // number stays unchanged.
            if (LibNumber<int>.GetNewNumber(
                                                m_oVariables.GetVariableParentNumbers(), 
                                                1,
                                                2147483646,
                                                Manager.File.MLFile.LastVariableNumber,
                                                null,
                                                out nNewId) == false)
            {
                return false;
            }

            // A new number always names a parent, with Child 0. The chosen id is then stored as
            // the file's LastVariableNumber before the call returns.
            oVariableNumber.Number = nNewId;
            oVariableNumber.Child = 0;

            // 保持している値を更新する
            Manager.File.MLFile.LastVariableNumber = nNewId;

            return true;
        }

        /// <summary>
        /// 指定した変数を取得します。
        /// </summary>
        /// <param name="eVariableReference">変数区分</param>
        /// <returns>取得した変数情報を格納した群</returns>
        public ArrayOfVariable GetVariables(EnumVariableReference eVariableReference)
        {
            // Local gives this manager's collection. Global gives the global file's collection
            // when one is loaded. Any other kind, or a missing collection, gives null.
            switch (eVariableReference)
            {
                // 区分が対象の変数
                case EnumVariableReference.Local:
                    {
                        if (m_oVariables != null) return m_oVariables;

                        break;
                    }

                // 区分がグローバルの変数
                case EnumVariableReference.Global:
                    {
                        if (Manager.File.HasGlobal && Manager.File.GlobalFile.Variables != null) return Manager.File.GlobalFile.Variables;

                        break;
                    }
            }

            return null;
        }

        #endregion

        #region オーバーライド予定のメソッド

        /// <summary>
        /// Set変数の区分を取得します。(継承クラスよりオーバーライドして下さい。)
        /// </summary>
        /// <param name="oUIElement">BindingElement等の要素</param>
        /// <returns>取得した値</returns>
        public virtual EnumSetVariableType GetSetVariableType(UIElement oUIElement)
        {
            // Default when not overridden: Add.
            return EnumSetVariableType.Add;
        }

        /// <summary>
        /// 編集中の変数項目を取得します。(継承クラスよりオーバーライドして下さい。)
        /// </summary>
        /// <param name="oUIElement">BindingElement等の要素</param>
        /// <returns>取得した値</returns>
        public virtual VariableItem GetEditVariable(UIElement oUIElement)
        {

            // Default: no edited variable.
            return null;
        }

        /// <summary>
        /// 編集項目を編集している変数番号を取得します(継承クラスよりオーバーライドして下さい。)
        /// </summary>
        /// <param name="oUIElement">BindingElement等の要素</param>
        /// <returns>取得した値</returns>
        public virtual VariableNumber GetVariableNumber(UIElement oUIElement)
        {

            // Default: no variable number.
            return null;
        }

        /// <summary>
        /// 編集項目の文字数を取得します。(継承クラスよりオーバーライドして下さい。)
        /// </summary>
        /// <param name="oUIElement">BindingElement等の要素</param>
        /// <returns>取得した文字数</returns>
        public virtual int GetEditVariableLength(UIElement oUIElement)
        {
            // Default length of 0 when not overridden.
            return 0; /* default */
        }

        /// <summary>
        /// 編集項目の文字数を入力された変数から設定します。(継承クラスよりオーバーライドして下さい。)
        /// </summary>
        /// <param name="oUIElement">BindingElement等の要素</param>
        public virtual void SetEditVariableLength(
           UIElement oUIElement
            )
        {
        }

        /// <summary>
        /// 式に入力可能な変数項目リストを取得します。(継承クラスからオーバーライドして下さい)
        /// </summary>
        /// <param name="eSetVariableType">設定をしている変数タイプ</param>
        /// <param name="bSelfNumber">自分自信の変数番号<br/>自分自信の変数を省きます</param>
        /// <returns>式に入力可能な変数項目の配列</returns>
        public virtual List<VariableItem> GetExpressionVariable(EnumSetVariableType eSetVariableType, VariableNumber bSelfNumber)
        {
            // Each default returns a new empty list, so a caller can add to it without affecting
            // anyone else.
            return new List<VariableItem>();
        }

        /// <summary>
        /// チェックデジット対象項目が設定される変数項目リストを取得します。(継承クラスからオーバーライドして下さい)
        /// </summary>
        /// <param name="eSetVariableType">設定をしている変数タイプ</param>
        /// <returns>チェックデジット対象項目が設定される変数項目の配列</returns>
        public virtual List<VariableItem> GetCheckDigitItemVariable(EnumSetVariableType eSetVariableType, VariableNumber bSelfNumber)
        {
            return new List<VariableItem>();
        }

        /// <summary>
        /// 条件変数で取得可能な項目リストを取得します。(継承クラスからオーバーライドして下さい)
        /// </summary>
        /// <param name="eSetVariableType">設定をしている変数タイプ</param>
        /// <returns>条件変数で取得可能な項目の配列</returns>
        public virtual List<VariableItem> GetConditionVariable(EnumSetVariableType eSetVariableType, VariableNumber bSelfNumber)
        {
            return new List<VariableItem>();
        }

        /// <summary>
        /// 条件変数の値判定で取得可能な項目リストを取得します。(継承クラスからオーバーライドして下さい)
        /// </summary>
        /// <param name="eSetVariableType">設定をしている変数タイプ</param>
        /// <returns>条件変数の値判定で取得可能な項目の配列</returns>
        public virtual List<VariableItem> GetConditionValueVariable(EnumSetVariableType eSetVariableType, VariableNumber bSelfNumber)
        {
            return new List<VariableItem>();
        }


        #endregion

    }
}
