/*
 * Holds the layout of a sequence number: base type, an other-base value, start, end and increment,
 * and a repeat flag. The range values exist twice, as int fields and as long expansion fields.
 * ExecuteExpansionForwardCompatible copies the ints into the longs, and
 * ExecuteExpansionBackwardCompatible clamps the longs back into the ints. The ShouldSerialize
 * methods decide from the loaded file and the application type whether XmlSerializer writes the
 * long fields, and IsIgnoreSerializationMLV6Ver7 changes the first of their tests.
 */
using TELRIVIA.MLV5.Common.App;
using System;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Variable.Data
{
    /// <summary>
    /// 連番設定（レイアウト設定）データクラス
    /// </summary>
    [Serializable]
    public class SequenceLayoutSettings : MLDataBase
    {
        #region Fields
        private EnumSequenceBaseType m_eBaseType;
        /// <summary>
        /// A new layout starts with other base 2, range 1 to 99 and step 1; the long fields below
        /// start at the same 1, 99 and 1.
        /// </summary>
        private int m_nOtherBaseType = 2;
        private int m_nStartRange = 1;
        private int m_nEndRange = 99;
        private int m_nIncrements = 1;

        /// <summary>
        ///     開始数値（拡張）
        /// </summary>
        private long m_lStartRangeExpansion = 1;
        /// <summary>
        ///     終了数値（拡張）
        /// </summary>
        private long m_lEndRangeExpansion = 99;
        /// <summary>
        ///     増分値（拡張）
        /// </summary>
        private long m_lIncrementsExpansion = 1;

        private bool m_bIsLoop;

        /// <summary>
        ///     シリアライズでMLV6ファイルバージョン7に限り、
        ///     開始数値（拡張）、終了数値（拡張）、増分値（拡張）を
        ///     シリアライズで実行としない特例処理
        /// </summary>
        private bool m_bIsIgnoreSerializationMLV6Ver7;
        #endregion

        #region Properties
        /// <summary>
        ///     基数区分
        /// </summary>
        public EnumSequenceBaseType BaseType
        {
            get
            {
                return m_eBaseType;
            }
            set
            {
                if (value != m_eBaseType)
                {
                    m_eBaseType = value;
                    NotifyPropertyChanged("BaseType");
                }
            }
        }
        /// <summary>
        ///     他進表記
        /// </summary>
        public int OtherBaseType
        {
            get
            {
                return m_nOtherBaseType;
            }
            set
            {
                if (value != m_nOtherBaseType)
                {
                    m_nOtherBaseType = value;
                    NotifyPropertyChanged("OtherBaseType");
                }
            }
        }
        /// <summary>
        ///     開始数値
        /// </summary>
        public int StartRange
        {
            get
            {
                return m_nStartRange;
            }
            set
            {
                if (value != m_nStartRange)
                {
                    m_nStartRange = value;
                    NotifyPropertyChanged("StartRange");
                }
            }
        }
        /// <summary>
        ///     終了数値
        /// </summary>
        public int EndRange
        {
            get
            {
                return m_nEndRange;
            }
            set
            {
                if (value != m_nEndRange)
                {
                    m_nEndRange = value;
                    NotifyPropertyChanged("EndRange");
                }
            }
        }
        /// <summary>
        /// 増分値
        /// </summary>
        public int Increments
        {
            get
            {
                return m_nIncrements;
            }
            set
            {
                if (value != m_nIncrements)
                {
                    m_nIncrements = value;
                    NotifyPropertyChanged("Increments");
                }
            }
        }

        /// <summary>
        ///     開始数値（拡張）
        /// </summary>
        public long StartRangeExpansion
        {
            get
            {
                return m_lStartRangeExpansion;
            }
            set
            {
                if (value != m_lStartRangeExpansion)
                {
                    m_lStartRangeExpansion = value;
                    NotifyPropertyChanged("StartRangeExpansion");
                }
            }
        }

        /// <summary>
        ///     基データの開始数値（拡張）を出力するか
        /// </summary>
        /// <returns>True:出力  False:出力しない</returns>
        public bool ShouldSerializeStartRangeExpansion()
        {
            // XmlSerializer calls ShouldSerializeStartRangeExpansion to decide whether to write
            // StartRangeExpansion; false leaves the element out. The result starts false, and only
            // the tests below can make it true.
            bool ret = false;

            try
            {
                // First test: with the flag off and no MLFile loaded, the result is true; with the
                // flag on, this test never passes. Because && binds tighter than ||, the second
                // test reads as (an MLPresetPrint application with a preset file of at least
                // version 7 of MLV6) or (an MLFile loaded that is at least version 7 of MLV6). The
                // MLFile part therefore holds for any application type.
                if (m_bIsIgnoreSerializationMLV6Ver7 == false && Manager.File.MLFile == null)
                {
                    // MLV5以前のバージョンなので対象外
                    ret = true;
                }
                else if (Manager.App.ApplicationType == EnumApplicationType.MLPresetPrint && (Manager.File.MLPresetPrintMLFile != null && Manager.File.MLPresetPrintMLFile.IsFileVersionAtLeast(7, EnumMLFileFormat.MLV6, false))
                   || (Manager.File.MLFile != null && Manager.File.IsMLFileVersionAtLeast(7, EnumMLFileFormat.MLV6)))
                {
                    // MLV6以降のバージョン7恒常プリン他対象
                    ret = true;
                }
            }
            catch
            {
                // 環境によっては例外が発生して遅くなるので
                // デフォルトを false にし、例外が正常に判断できる場合のみ true に設定する
                ret = false;
            }

            // Any exception raised by these tests, such as a null Manager.File, lands in the catch
            // and gives false, so the long field is then not written.
            return ret;
        }

        /// <summary>
        ///     終了数値（拡張）
        /// </summary>
        public long EndRangeExpansion
        {
            get
            {
                return m_lEndRangeExpansion;
            }
            set
            {
                if (value != m_lEndRangeExpansion)
                {
                    m_lEndRangeExpansion = value;
                    NotifyPropertyChanged("EndRangeExpansion");
                }
            }
        }

        /// <summary>
        ///     基データの終了数値（拡張）を出力するか
        /// </summary>
        /// <returns>True:出力  False:出力しない</returns>
        public bool ShouldSerializeEndRangeExpansion()
        {
            // Same tests and result as ShouldSerializeStartRangeExpansion, here deciding whether
            // EndRangeExpansion is written. Only the flag and Manager state are read, never the
            // field values, so the three long fields are written or dropped together.
            bool ret = false;

            try
            {
                if (m_bIsIgnoreSerializationMLV6Ver7 == false && Manager.File.MLFile == null)
                {
                    // MLV5以前のバージョンなので対象外
                    ret = true;
                }
                else if (Manager.App.ApplicationType == EnumApplicationType.MLPresetPrint
                    && (Manager.File.MLPresetPrintMLFile != null && Manager.File.MLPresetPrintMLFile.IsFileVersionAtLeast(7, EnumMLFileFormat.MLV6, false))
                   || (Manager.File.MLFile != null && Manager.File.IsMLFileVersionAtLeast(7, EnumMLFileFormat.MLV6)))
                {
                    // MLV6以降のバージョン7恒常プリン他対象
                    ret = true;
                }
            }
            catch
            {
                // 環境によっては以上が発生して遅くなるので
                // デフォルトを false にし、例外が正常に判断できる場合のみ true に設定する
                ret = false;
            }

            return ret;
        }

        /// <summary>
        ///     増分値（拡張）
        /// </summary>
        public long IncrementsExpansion
        {
            get
            {
                return m_lIncrementsExpansion;
            }
            set
            {
                if (value != m_lIncrementsExpansion)
                {
                    m_lIncrementsExpansion = value;
                    NotifyPropertyChanged("IncrementsExpansion");
                }
            }
        }

        /// <summary>
        ///     基データの増分値（拡張）を出力するか
        /// </summary>
        /// <returns>True:出力  False:出力しない</returns>
        public bool ShouldSerializeIncrementsExpansion()
        {
            // Same tests again, deciding whether IncrementsExpansion is written.
            bool ret = false;

            try
            {
                if (m_bIsIgnoreSerializationMLV6Ver7 == false && Manager.File.MLFile == null)
                {
                    // MLV5以前のバージョンなので対象外
                    ret = true;
                }
                else if (Manager.App.ApplicationType == EnumApplicationType.MLPresetPrint
                    && (Manager.File.MLPresetPrintMLFile != null && Manager.File.MLPresetPrintMLFile.IsFileVersionAtLeast(7, EnumMLFileFormat.MLV6, false))
                   || (Manager.File.MLFile != null && Manager.File.IsMLFileVersionAtLeast(7, EnumMLFileFormat.MLV6)))
                {
                    // MLV6以降のバージョン7恒常プリン他対象
                    ret = true;
                }
            }
            catch
            {
                // 環境によっては以上が発生して遅くなるので
                // デフォルトを false にし、例外が正常に判断できる場合のみ true に設定する
                ret = false;
            }

            return ret;
        }

        /// <summary>
        ///     リピート印字フラグ
        /// </summary>
        public bool IsLoop
        {
            get
            {
                return m_bIsLoop;
            }
            set
            {
                if (value != m_bIsLoop)
                {
                    m_bIsLoop = value;
                    NotifyPropertyChanged("IsLoop");
                }
            }
        }

        /// <summary>
        ///     シリアライズでMLV6ファイルバージョン7に限り、
        ///     開始数値（拡張）、終了数値（拡張）、増分値（拡張）を
        ///     シリアライズで実行としない特例処理フラグ取得/設定
        /// </summary>
        [XmlIgnore]
        public bool IsIgnoreSerializationMLV6Ver7
        {
            get
            {
                // Marked XmlIgnore, so this flag is never written; it must be set in code before
                // serializing to have any effect on the ShouldSerialize methods.
                return m_bIsIgnoreSerializationMLV6Ver7;
            }
            set
            {
                if (value != m_bIsIgnoreSerializationMLV6Ver7)
                {
                    m_bIsIgnoreSerializationMLV6Ver7 = value;
                    NotifyPropertyChanged("IsIgnoreSerializationMLV6Ver7");
                }
            }
        }

        #endregion

        #region MLData メンバ

        /// <summary>
        ///     クローンを作成する
        /// </summary>
        /// <returns>クローン</returns>
        public override object Clone()
        {
            // All range values are copied in both int and long form, so the copy needs no Forward
            // or Backward call to keep them in step.
            return new SequenceLayoutSettings()
            {
                BaseType = this.BaseType,
                EndRange = this.EndRange,
                Increments = this.Increments,
                IsLoop = this.IsLoop,
                OtherBaseType = this.OtherBaseType,
                StartRange = this.StartRange,
                StartRangeExpansion = this.StartRangeExpansion,
                EndRangeExpansion = this.EndRangeExpansion,
                IncrementsExpansion = this.IncrementsExpansion
            };
        }

        /// <summary>
        ///     拡張値 => 基データ へ変換
        /// </summary>
        public void ExecuteExpansionBackwardCompatible()
        {
            // -- 拡張 => 基データ -- ここから --

            // 開始数値（拡張）
            if (this.StartRangeExpansion < -99999999L)
            {
                // Each long is clamped before the int cast so the cast cannot wrap. Start and end
                // are held to -99999999 to 999999999: 1234567890 becomes 999999999, -100000000
                // becomes -99999999, and 500 passes through unchanged.
                StartRange = -99999999;
            }
            else if (999999999L < this.StartRangeExpansion)
            {
                // An int StartRange above 999999999 that is copied forward and then back comes
                // back as 999999999.
                StartRange = 999999999;
            }
            else
            {
                // The cast keeps the value exactly, because it already lies inside int range.
                StartRange = (int)this.StartRangeExpansion;
            }

            // 終了数値（拡張）
            if (this.EndRangeExpansion < -99999999L)
            {
                EndRange = -99999999;
            }
            else if (999999999L < this.EndRangeExpansion)
            {
                EndRange = 999999999;
            }
            else
            {
                EndRange = (int)this.EndRangeExpansion;
            }

            // 増分値（拡張）
            if (this.IncrementsExpansion < -99999999L)
            {
                // Increments has a narrower upper bound, -99999999 to 99999999, so 100000000
                // becomes 99999999, while the same value as a start or end would be kept.
                Increments = -99999999;
            }
            else if (99999999L < this.IncrementsExpansion)
            {
                Increments = 99999999;
            }
            else
            {
                Increments = (int)this.IncrementsExpansion;
            }

            // -- 拡張 => 基データ -- ここまで --
        }

        /// <summary>
        ///     基データ => 拡張値へ 変換
        /// </summary>
        public void ExecuteExpansionForwardCompatible()
        {
            // -- 基データ => 拡張 -- ここから --

            // 開始数値（拡張）
            StartRangeExpansion = this.StartRange;

            // 終了数値（拡張）
            EndRangeExpansion = this.EndRange;

            // 増分値（拡張）
            IncrementsExpansion = this.Increments;

            // -- 基データ => 拡張 -- ここまで --
        }
        #endregion
    }
}
