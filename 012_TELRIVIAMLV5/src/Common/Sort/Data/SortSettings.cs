/*
 * Top-level sort settings that group the layout list with the layout judge rules and clone them as
 * a unit. The constructor that takes a flag creates LayoutJudgeInfo(true), which seeds five judge
 * items. The parameterless constructor creates an empty LayoutJudgeInfo. Both properties notify
 * only when a different reference is assigned.
 */
using System;

namespace TELRIVIA.MLV5.Common.Sort.Data
{
	/// <summary>
	/// 振り分け設定情報クラス
	/// </summary>
	[Serializable]
    public class SortSettings : MLDataBase
    {
        // --------------------------------
        // フィールド

        /// <summary>
        /// レイアウト情報リスト
        /// </summary>
        private ArrayOfLayoutInfo m_oLayoutInfos = new ArrayOfLayoutInfo();

        /// <summary>
        /// レイアウト振り分け設定情報
        /// </summary>
        private LayoutJudgeInfo m_oLayoutJudgInfo;
        
        // --------------------------------
        // コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="bIsCreateInitData">初期値作成フラグ</param>
        public SortSettings(bool bIsCreateInitData)
            : base()
        {
            // The flag is not read here. A judge info with five seeded items is created whatever
            // its value.
            this.m_oLayoutJudgInfo = new LayoutJudgeInfo(true);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SortSettings()
            : base()
        {
            // Starts with an empty judge info that has no seeded items.
            this.m_oLayoutJudgInfo = new LayoutJudgeInfo();
        }

        // --------------------------------
        // プロパティ

        /// <summary>
        /// レイアウト情報リスト
        /// </summary>
        public ArrayOfLayoutInfo LayoutInfos
        {
            get
            {
                return this.m_oLayoutInfos;
            }
            set
            {
                // Compares by reference, so assigning the same list instance raises no
                // notification.
                if (value != this.m_oLayoutInfos)
                {
                    this.m_oLayoutInfos = value;
                    this.NotifyPropertyChanged("LayoutInfos");
                }
            }
        }

        /// <summary>
        /// レイアウト振り分け設定情報
        /// </summary>
        public LayoutJudgeInfo LayoutJudgeInfo
        {
            get
            {
                return this.m_oLayoutJudgInfo;
            }
            set
            {
                // Compares by reference, so assigning the same instance raises no notification.
                if (value != this.m_oLayoutJudgInfo)
                {
                    this.m_oLayoutJudgInfo = value;
                    this.NotifyPropertyChanged("LayoutJudgeInfo");
                }
            }
        }

        // --------------------------------
        // メソッド

        /// <summary>
        /// このインスタンスの複製を作成します。
        /// </summary>
        /// <returns>このインスタンスの複製</returns>
        public override object Clone()
        {
            // Built with the parameterless constructor, so its empty judge info is replaced by the
            // copy below.
            SortSettings oSettings = new SortSettings();

            if (this.LayoutInfos != null) { oSettings.LayoutInfos = this.LayoutInfos.Clone() as ArrayOfLayoutInfo; }
            else { oSettings.LayoutInfos = null; }

            // Copies the judge rules through LayoutJudgeInfo.Clone, which copies both of its
            // lists. A null stays null in the copy.
            if (this.LayoutJudgeInfo != null) { oSettings.LayoutJudgeInfo = this.LayoutJudgeInfo.Clone() as LayoutJudgeInfo; }
            else { oSettings.LayoutJudgeInfo = null; }

            return oSettings;
        }
    }
}
