/*
 * Holds the head and row initial values, the two input-check flags and the focus-move flag, and
 * each setter stores and notifies only on change. IsInputCheck and IsInputCheckImport start true,
 * and IsFullFocusMove starts false. ShouldSerializeIsInputCheckImport decides whether
 * XmlSerializer writes IsInputCheckImport. It bases that on the application type, the open file's
 * version and the XmlIgnore flag IsIgnoreSerializationMLV6Ver3. Clone copies the five stored
 * settings.
 */
using System;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.App;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// QA登録設定データ
    /// </summary>
    [Serializable]
    public class InputOperationSettings : MLDataBase
    {
        #region private添え字
        /// <summary>
        /// QA登録 * 頭初期値
        /// </summary>
        private EnumInitialValueHead m_eInitialValueHead;

        /// <summary>
        /// QA登録 * ROW初期値 
        /// </summary>
        private EnumInitialValueRow m_eInitialValueRow;

        /// <summary>
        /// QA登録 * 入力チェック
        /// </summary>
        private bool m_bIsInputCheck = true;

        /// <summary>
        /// QA登録 * 入力チェック(取込時のみ)
        /// </summary>
        private bool m_bIsInputCheckImport = true;

        /// <summary>
        /// QA登録 * フォーカス移動
        /// </summary>
        private bool m_bIsFullFocusMove;

        /// <summary>
        /// MLV6.3のシリアライズ時に入力設定を無視するか
        /// </summary>
        private bool m_bIsIgnoreSerializationMLV6Ver3 = false;
        #endregion

        #region プロパティ

        /// <summary>
        /// QA登録 * 頭初期値
        /// </summary>
        public EnumInitialValueHead InitialValueHead
        {
            get
            {
                // Holds the default value of EnumInitialValueHead until set, because the field has
                // no initializer.
                return m_eInitialValueHead;
            }
            set
            {
                if (value != m_eInitialValueHead)
                {
                    m_eInitialValueHead = value;
                    this.NotifyPropertyChanged("InitialValueHead");
                }
            }
        }

        /// <summary>
        /// QA登録 * ROW初期値 
        /// </summary>
        public EnumInitialValueRow InitialValueRow
        {
            get
            {
                return m_eInitialValueRow;
            }
            set
            {
                if (value != m_eInitialValueRow)
                {
                    m_eInitialValueRow = value;
                    this.NotifyPropertyChanged("InitialValueRow");
                }
            }
        }

        /// <summary>
        /// QA登録 * 入力チェック
        /// </summary>
        public bool IsInputCheck
        {
            get
            {
                // Starts true through the field initializer.
                return m_bIsInputCheck;
            }
            set
            {
                if (value != m_bIsInputCheck)
                {
                    m_bIsInputCheck = value;
                    this.NotifyPropertyChanged("IsInputCheck");
                }
            }
        }

        /// <summary>
        /// QA登録 * フォーカス移動
        /// </summary>
        public bool IsFullFocusMove
        {
            get
            {
                // Starts false, because the field has no initializer.
                return m_bIsFullFocusMove;
            }
            set
            {
                if (value != m_bIsFullFocusMove)
                {
                    m_bIsFullFocusMove = value;
                    this.NotifyPropertyChanged("IsFullFocusMove");
                }
            }
        }

        /// <summary>
        /// QA登録 * 入力チェック(取込時のみ)
        /// </summary>
        public bool IsInputCheckImport
        {
            get
            {
                // Starts true; ShouldSerializeIsInputCheckImport decides whether it is written.
                return m_bIsInputCheckImport;
            }
            set
            {
                if (value != m_bIsInputCheckImport)
                {
                    m_bIsInputCheckImport = value;
                    this.NotifyPropertyChanged("IsInputCheckImport");
                }
            }
        }

        /// <summary>
        /// MLV6.3のシリアライズ時に入力設定を無視するか
        /// </summary>
        [XmlIgnore]
        public bool IsIgnoreSerializationMLV6Ver3
        {
            // Excluded from XML; only ShouldSerializeIsInputCheckImport reads it.
            get { return m_bIsIgnoreSerializationMLV6Ver3; }
            set
            {
                if (value != m_bIsIgnoreSerializationMLV6Ver3)
                {
                    m_bIsIgnoreSerializationMLV6Ver3 = value;
                    this.NotifyPropertyChanged("IsIgnoreSerializationMLV6Ver3");
                }
            }
        }
        #endregion

        #region シリアライズ設定
        /// <summary> シリアライズ設定 ※VisualBinding(CLT3:M2273) 初期テンプレートを開く時</summary>
        public bool ShouldSerializeIsInputCheckImport()
        {
            //MLFileクラスがある場合
            //もしくはシリアライズの無視設定の場合
            if (m_bIsIgnoreSerializationMLV6Ver3 || Manager.File.MLFile != null)
            {
                //印字設定の場合
                if (Manager.App.ApplicationType == EnumApplicationType.MLPresetPrint)
                {
                    //MLV6.3以上でなければシリアライズしない
                    if (Manager.File.MLPresetPrintMLFile == null || !Manager.File.MLPresetPrintMLFile.IsFileVersionAtLeast(3, EnumMLFileFormat.MLV6, false))
                    {
                        // The preset-print application omits IsInputCheckImport unless its preset
                        // file passes IsFileVersionAtLeast(3, EnumMLFileFormat.MLV6, false); a
                        // passing file falls through to the final true. The main application
                        // returns that same check on MLFile, so with the ignore flag set and no
                        // MLFile it returns false. With the flag clear and no MLFile open, neither
                        // branch runs and the element is written.
                        return false;
                    }
                }
                //メインアプリの場合
                else
                {
                    //MLV6.3以上であればシリアライズする
                    return Manager.File.MLFile != null && Manager.File.MLFile.IsFileVersionAtLeast(3, EnumMLFileFormat.MLV6, false);
                }
            }
            //上記以外はシリアライズする
            return true;
        }
        #endregion

        #region ICloneable メンバー
        /// <summary>
        /// Copies the five settings through their setters. IsIgnoreSerializationMLV6Ver3 is not
        /// assigned, so it stays false on the copy.
        /// </summary>
        public override object Clone()
        {
            return new InputOperationSettings()
            {
                InitialValueHead = this.InitialValueHead,
                InitialValueRow = this.InitialValueRow,
                IsFullFocusMove = this.IsFullFocusMove,
                IsInputCheck = this.IsInputCheck,
                IsInputCheckImport = this.IsInputCheckImport,
            };
        }
        #endregion
    }
}
