/*
 * Carries the payload of a variable drag-and-drop: the reference kind the variables came from, the
 * file they belong to and the dragged items. The constructor chosen fixes the kind. The list-only
 * form marks the data Local and takes the path of the file open in Manager.File. The path form
 * marks it Global with the given global information file. All three values are set once and are
 * exposed read-only.
 */
using System;
using System.Collections.Generic;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.Variable.Data
{
    /// <summary>
    /// 変数のドラッグ&amp;ドロップを扱うクラスです
    /// </summary>
    [Serializable]
    public class VariableDragDrop
    {
        #region クラス変数
        /// <summary>
        /// 変数参照区分
        /// </summary>
        private EnumVariableReference m_eVariableReference;
        /// <summary>
        /// ファイルパス
        /// </summary>
        private string m_sDragFilePath;
        /// <summary>
        /// 変数リスト
        /// </summary>
        private List<VariableItem> m_VariableList;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="oVariableList">変数のリストオブジェクト</param>
        public VariableDragDrop(List<VariableItem> oVariableList)
        {
            // For a Local source the path is read from Manager.File when the object is built, so a
            // later change of the open file does not change this payload.
            this.m_eVariableReference = EnumVariableReference.Local;
            // The list reference is stored, not copied, so changes the caller makes to it later
            // show through VariableItemList.
            this.m_VariableList = oVariableList;
            this.m_sDragFilePath = Manager.File.FilePath;
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="sGlobalInformationFilePath">対象ファイルパス</param>
        /// <param name="oVariableList">変数のリストオブジェクト</param>
        public VariableDragDrop(string sGlobalInformationFilePath, List<VariableItem> oVariableList)
        {
            // For a Global source the caller supplies the path of the global information file
            // instead.
            this.m_eVariableReference = EnumVariableReference.Global;
            this.m_sDragFilePath = sGlobalInformationFilePath;
            this.m_VariableList = oVariableList;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 変数参照区分を取得します。
        /// </summary>
        public EnumVariableReference VariableReference
        {
            get { return this.m_eVariableReference; }
        }

        /// <summary>
        /// ファイルパスを取得します。
        /// </summary>
        public string DragFilePath
        {
            get { return this.m_sDragFilePath; }
        }

        /// <summary>
        /// 変数リストオブジェクトを取得します。
        /// </summary>
        public List<VariableItem> VariableItemList
        {
            get { return this.m_VariableList; }
        }

        #endregion
    }
}
