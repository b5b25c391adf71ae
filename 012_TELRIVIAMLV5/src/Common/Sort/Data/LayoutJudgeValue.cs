/*
 * One layout's row of judge values together with the layout file name it maps to. It listens for
 * PropertyChanged on each JudgeValue in its list and re-raises it as a change of "Values", so
 * anything bound to the row sees edits made inside any value. The Values setter moves that
 * subscription from the old list to the new one. Name and FullPath are derived from FileName and
 * marked XmlIgnore, so XML serialization stores only FileName and Values.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Sort.Data
{
	/// <summary>
	/// レイアウトの判定値クラス
	/// </summary>
	[Serializable]
    public class LayoutJudgeValue : MLDataBase
    {
        // --------------------------------
        // フィールド

        /// <summary>
        /// ファイル名
        /// </summary>
        private string m_sFileName = string.Empty;

        /// <summary>
        /// 判定値リスト
        /// </summary>
        private ArrayOfJudgValue m_oValues = new ArrayOfJudgValue();

        // --------------------------------
        // コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="bIsCreateInitData">初期値作成フラグ</param>
        public LayoutJudgeValue(bool bIsCreateInitData)
            : base()
        {
            // Five empty values line up with the five seeded judge items. The parameterless
            // constructor leaves the list empty with no handlers attached.
            if (bIsCreateInitData)
            {
                m_oValues.Add(new JudgeValue());
                m_oValues.Add(new JudgeValue());
                m_oValues.Add(new JudgeValue());
                m_oValues.Add(new JudgeValue());
                m_oValues.Add(new JudgeValue());

                foreach (JudgeValue oJudgeValue in m_oValues)
                {
                    oJudgeValue.PropertyChanged += new PropertyChangedEventHandler(oJudgeValue_PropertyChanged);
                }
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LayoutJudgeValue()
            : this(false)
        {
        }

        // --------------------------------
        // プロパティ

        /// <summary>
        /// ファイル名
        /// </summary>
        public string FileName
        {
            get
            {
                return this.m_sFileName;
            }
            set
            {
                if (value != this.m_sFileName)
                {
                    this.m_sFileName = value;
                    this.NotifyPropertyChanged("FileName");
                }
            }
        }

        /// <summary>
        /// 判定値リスト
        /// </summary>
        public ArrayOfJudgValue Values
        {
            get
            {
                return this.m_oValues;
            }
            set
            {
                if (value != this.m_oValues)
                {
                    // Removes the handlers from the old entries so they stop raising notifications
                    // on this row. A new delegate for the same method and target compares equal,
                    // so the removal succeeds.
                    foreach (JudgeValue oJudgeValue in m_oValues)
                    {
                        oJudgeValue.PropertyChanged -= new PropertyChangedEventHandler(oJudgeValue_PropertyChanged);
                    }
                    this.m_oValues = value;
                    foreach (JudgeValue oJudgeValue in m_oValues)
                    {
                        oJudgeValue.PropertyChanged += new PropertyChangedEventHandler(oJudgeValue_PropertyChanged);
                    }
                    this.NotifyPropertyChanged("Values");
                }
            }
        }

        /// <summary>
        /// レイアウト名
        /// </summary>
        [XmlIgnore]
        public string Name
        {
            get
            {
                // File name without its extension. For example, a path ending in "Sample.txt"
                // gives "Sample".
                return Path.GetFileNameWithoutExtension(this.FullPath);
            }
        }

        /// <summary>
        /// レイアウトのフルパス
        /// </summary>
        [XmlIgnore]
        public string FullPath
        {
            get
            {
                // Worked out from m_sFileName on each read rather than stored.
                return Manager.File.GetAbsoluteFilePath(this.m_sFileName);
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
            LayoutJudgeValue oValue = new LayoutJudgeValue();

            oValue.FileName = this.FileName;

            // Assigning through the Values setter attaches the change handler to the cloned
            // values.
            if (this.Values != null) { oValue.Values = this.Values.Clone() as ArrayOfJudgValue; }
            else { oValue.Values = null; }

            return oValue;
        }

        /// <summary>
        /// 判定値をクリアする。
        /// </summary>
        /// <param name="nJudgeNo">クリアする判定値番号</param>
        public void Clear(int nJudgeNo)
        {
            // The number is 1-based. With five values, 5 clears index 4, while 0 or 6 does
            // nothing.
            if (1 <= nJudgeNo && nJudgeNo <= this.Values.Count)
            {
                this.Values[nJudgeNo - 1].Clear();
            }
        }

        /// <summary>
        /// JudgeValue_PropertyChangedイベントのハンドラです。
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント発生時の情報</param>
        private void oJudgeValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property name raised by an inner value is reported as "Values".
            NotifyPropertyChanged("Values");
        }
    }
}
