/*
 * Holds the settings for one sort key under edit: the target input item ID, the start and end
 * positions, the mode, the item type and the range flag. Validate checks these settings before
 * use. It looks up the selected item in ArrayOfInputObject to cap EndPos at that item's maximum
 * length, and it reports the first rule that fails as a message and title from Manager.Sort.
 * StartPos and EndPos raise change notifications, so bound views follow edits. Clone copies only
 * the scalar settings.
 */
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Sort;
using System.Collections.Generic;
using System.Linq;

namespace TELRIVIA.MLV5.MLSort.Sort.UI.Controls
{
    using Manager = TELRIVIA.MLV5.MLSort.Manager;
    using Input = TELRIVIA.MLV5.Common.Input.Data.Input;
    public class EditData : MLDataBase
    {
        /// <summary>
        /// Validate searches this array for the selected item's maximum length. Clone does not copy
        /// it, so a clone starts with a new empty array unless the caller assigns one.
        /// </summary>
        private ArrayOfInputObject m_oArrayOfInputObject = new ArrayOfInputObject();
        /// <summary>
        /// This list has no setter, so callers fill it in place through InputObjects. Clone does
        /// not copy it either.
        /// </summary>
        private List<InputObject> m_oInputObjectList = new List<InputObject>();

        #region "列挙型"

        /// <summary>
        /// 編集モード
        /// </summary>
        public enum EnumMode
        {
            /// <summary>
            /// 入力判定
            /// </summary>
            Judge = 0,

            /// <summary>
            /// 入力指定
            /// </summary>
            Assign,
        }

        #endregion

        #region "プロパティ"

        /// <summary>
        /// 編集モード
        /// </summary>
        public EditData.EnumMode Mode { get; set; } = EnumMode.Judge;

        /// <summary>
        /// 入力情報データオブジェクトの配列を設定または取得する
        /// </summary>
        public ArrayOfInputObject ArrayOfInputObject
        {
            get { return m_oArrayOfInputObject; }
            set { m_oArrayOfInputObject = value; }
        }

        /// <summary>
        /// 入力情報リストを取得する
        /// </summary>
        public List<InputObject> InputObjects
        {
            get { return m_oInputObjectList; }
        }

        /// <summary>
        /// 表示名を設定または取得する
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 入力項目IDを設定または取得する
        /// </summary>
        public string SortObjectID { get; set; }

        /// <summary>
        /// 開始位置
        /// </summary>
        private int m_nStartPos = 1;
        public int StartPos
        {
            get { return m_nStartPos; }
            // The notification uses a literal name, so renaming the property means changing this
            // string too.
            set { m_nStartPos = value; NotifyPropertyChanged("StartPos"); }
        }

        /// <summary>
        /// 終了位置
        /// </summary>
        private int m_nEndPos = 1;
        public int EndPos
        {
            get { return m_nEndPos; }
            set { m_nEndPos = value; NotifyPropertyChanged("EndPos"); }
        }

        /// <summary>
        /// 要素区切り
        /// </summary>
        public EnumItemType ItemType { get; set; }

        /// <summary>
        /// 範囲指定
        /// </summary>
        public bool IsRange { get; set; } = false;

        #endregion

        #region "メソッド"

        /// <summary>
        /// 検証する
        /// </summary>
        /// <param name="sMessage">メッセージ</param>
        /// <param name="sTitle">タイトル</param>
        /// <returns>処理結果</returns>
        public bool Validate(out string sMessage, out string sTitle, int nInputLength = 0)
        {
            sMessage = string.Empty;
            sTitle = string.Empty;
            string sMessageId = string.Empty;
            bool bResult = true;

            // 入力項目
            if (string.IsNullOrEmpty(SortObjectID))
            {
                sMessageId = "MessageBoxText.W_SortItemNotSelected";
                bResult = false;
            }

            // 範囲
            else if (StartPos > EndPos)
            {
                sMessageId = "MessageBoxText.W_StartEndRangeOver";
                bResult = false;
            }
            else
            {
                // Only entries of type Input are searched. If no ObjectID matches, the
                // maximum-length check is skipped and the later checks still run.
                Input oInput = m_oArrayOfInputObject.OfType<Input>().FirstOrDefault(oElement => oElement.ObjectID == SortObjectID);
                if (oInput != null && EndPos > oInput.InputMaxLength)
                {
                    sMessageId = "MessageBoxText.W_StartEndRangeOver";
                    bResult = false;
                }
                else if (nInputLength != 0 && (EndPos - StartPos + 1) > nInputLength)
                {
                    sMessageId = "MessageBoxText.W_StartEndRangeOver";
                    bResult = false;
                }
                else if (StartPos == 0)
                {
                    sMessageId = "MessageBoxText.W_StartEndRangeOver";
                    bResult = false;
                }
            }

            // The checks form one if/else chain, so only the first failure is reported, and every
            // failure shares the same title. Strings are fetched only on failure. On success both
            // outputs stay empty.
            if (bResult == false)
            {
                sMessage = Manager.Sort.GetString(sMessageId);
                sTitle = Manager.Sort.GetString("MessageBoxTitle.SortItem");
            }

            return bResult;
        }

        /// <summary>
        /// クローンメソッド
        /// </summary>
        /// <returns>編集用データオブジェクトのクローン</returns>
        public override object Clone()
        {
            // The copy gets a fresh array and list from the field initializers. Assigning StartPos
            // and EndPos here fires notifications on the new object.
            EditData CloneData = new EditData()
            {
                Mode = Mode,
                Name = Name,
                SortObjectID = SortObjectID,
                StartPos = StartPos,
                EndPos = EndPos,
                ItemType = ItemType,
                IsRange = IsRange,
            };
            return CloneData;
        }
        #endregion

        #region "サブクラス"

        /// <summary>
        /// Describes one selectable input item by display name, ID and data length. Nothing in this
        /// class reads its values.
        /// </summary>
        public class InputObject
        {
            /// <summary>
            /// 表示名
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// 入力項目ID
            /// </summary>
            public string SortObjectID { get; set; }

            /// <summary>
            /// データ長
            /// </summary>
            public int Length { get; set; }
        }
        #endregion
        }
}
