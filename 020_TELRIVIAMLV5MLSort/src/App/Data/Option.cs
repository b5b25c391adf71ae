/*
 * Holds the application options, which here are just the auto-save settings, in a form
 * XmlSerializer can read and write through public properties and parameterless constructors. Clone
 * makes a deep copy, so the option dialog can edit a copy while the live settings stay unchanged
 * until OK.
 */
using System;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.MLSort.App.Data
{
    /// <summary>
    /// アプリケーションオプションです。
    /// </summary>
    [Serializable]
    public class Option
    {
        /// <summary>
        /// 自動保存オプションを保持します
        /// </summary>
        private AutoSaveParam m_oAutoSave;

        /// <summary>
        /// 自動保存オプションを取得または設定します
        /// </summary>
        public AutoSaveParam AutoSave
        {
            get { return this.m_oAutoSave; }
            set { this.m_oAutoSave = value; }
        }

        /// <summary>
        /// デフォルトコンストラクタ。デフォルトの自動保存オプションを作成します
        /// </summary>
        public Option()
        {
            // The constructor supplies default auto-save settings, so a new Option has a non-null
            // AutoSave unless a caller later assigns null.
            this.m_oAutoSave = new AutoSaveParam();
        }

        /// <summary>
        /// このオプションを複製して返します。
        /// </summary>
        /// <returns>複製されたオプションオブジェクト</returns>
        public Option Clone()
        {
            //オプションクラスの作成
            Option oOption = new Option();

            // 自動保存オプション
            if (this.AutoSave != null)
            {
                // The nested settings are cloned too, so changing the copy's interval does not
                // change the original object.
                oOption.AutoSave = this.AutoSave.Clone();
            }
            else
            {
                // A null AutoSave stays null in the copy instead of keeping the defaults the
                // constructor just created.
                oOption.AutoSave = null;
            }

            //クローンオプションクラスを返す
            return oOption;
        }

        /// <summary>
        /// 自動保存オプション
        /// </summary>
        public class AutoSaveParam
        {
            /// <summary>
            /// 自動保存を行うかどうかを保持します
            /// </summary>
            private bool m_bAutoSave;

            /// <summary>
            /// 自動保存インターバル時間を保持します
            /// </summary>
            private int m_nAutoSaveInterval;

            /// <summary>
            /// 自動保存を行うかどうかを取得または設定します
            /// </summary>
            public bool AutoSave
            {
                get { return this.m_bAutoSave; }
                set { this.m_bAutoSave = value; }
            }


            /// <summary>
            /// 自動保存インターバル時間を取得または設定します
            /// </summary>
            public int AutoSaveInterval
            {
                get { return this.m_nAutoSaveInterval; }
                set { this.m_nAutoSaveInterval = value; }
            }

            /// <summary>
            /// デフォルトコンストラクタ
            /// </summary>
            public AutoSaveParam()
            {
                // The defaults are auto-save on with an interval of 1.
                this.m_bAutoSave = true;
                this.m_nAutoSaveInterval = 1;
            }

            /// <summary>
            /// コピーを行う
            /// </summary>
            /// <returns>複製された自動保存オプション</returns>
            public AutoSaveParam Clone()
            {
                // Both fields are overwritten right after construction, so the constructor's
                // defaults never reach the result. For example, a source of {false, 5} yields a
                // copy of {false, 5}.
                AutoSaveParam oOption = new AutoSaveParam();
                oOption.m_bAutoSave = this.AutoSave;
                oOption.m_nAutoSaveInterval = this.AutoSaveInterval;

                return oOption;
            }
        }
    }
}
