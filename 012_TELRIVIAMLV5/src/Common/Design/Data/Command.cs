/*
 * Defines a design object that places a control code whose payload comes from one of three sources
 * chosen by CommandDataType: a pasted command string, a variable with optional prefix and suffix
 * text, or a file's name and raw bytes. The object keeps a fixed 128×64 area, because every size
 * override sends its assignment back through FitToAreaShapeSize with the current base size, and
 * only the constructor and SetInitialParameter set the size through base. A second type field,
 * DataType, is kept in step with CommandDataType in both directions for compatibility. The
 * variable reference is local or global, and it is reported, converted and reset through the
 * base's variable hooks.
 */
using System;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.Print;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using System.Drawing.Printing;
using TELRIVIA.MLV5.Common.File;
using System.Collections.Generic;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// 制御コード配置のクラス
    /// </summary>
    [Serializable]
    public class Command : DesignObject
    {
        /// <summary>
        /// Default values for the object's settings. The constructor writes the same values as
        /// literals, except Width and Height, which it reads from here; SetInitialParameter also
        /// uses Width and Height.
        /// </summary>
        public class Const
        {
            /// <summary>
            /// データの種類
            /// </summary>
            internal struct DataType
            {
                internal const EnumDataType Default = EnumDataType.Paste;
            }

            /// <summary>
            /// 高さ
            /// </summary>
            public struct Height
            {
                /// <summary>
                /// Together with Width (128), this gives the fixed area of every Command: 128 wide
                /// by 64 high.
                /// </summary>
                public const int Default = 64;
            }

            /// <summary>
            /// デザインエリア（初期化できる）
            /// </summary>
            internal struct IsDesignArea
            {
                internal const bool Default = false;
            }

            /// <summary>
            /// 送信タイミング
            /// </summary>
            internal struct SendTiming
            {
                internal const EnumSendTiming Default = EnumSendTiming.Data;
            }

            /// <summary>
            /// 変数参照
            /// </summary>
            internal struct VariableReference
            {
                internal const EnumVariableReference Default = EnumVariableReference.Local;
            }

            /// <summary>
            /// 幅
            /// </summary>
            public struct Width
            { 
                public const int Default = 128;
            }
        }

        #region メンバ変数

        /// <summary>
        /// データの種類
        /// </summary>
        private EnumDataType m_eDataType;

        /// <summary>
        /// データの種類(処理コマンド)
        /// </summary>
        private EnumCommandDataType m_eCommandDataType;

        /// <summary>
        /// 貼付けの処理コマンド
        /// </summary>
        private string m_sPasteCommand;

        /// <summary>
        /// 変数参照（ローカル・グローバル）
        /// </summary>
        private EnumVariableReference m_eVariableReference;

        /// <summary>
        /// 変数のナンバー
        /// </summary>
        private VariableNumber m_oVariableNumber;

        /// <summary>
        /// 変数の前文字列
        /// </summary>
        private string m_sVariablePrefix;

        /// <summary>
        /// 変数の後文字列
        /// </summary>
        private string m_sVariableSuffix;

        /// <summary>
        /// ファイル名
        /// </summary>
        private string m_sFileName;

        /// <summary>
        /// ファイルイメージデータ
        /// </summary>
        private byte[] m_oFileData;

        /// <summary>
        /// デザインエリア（初期化できる）
        /// </summary>
        private bool m_bIsDesignArea;

        /// <summary>
        /// 送信タイミング
        /// </summary>
        private EnumSendTiming m_eSendTiming;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Command()
            : base(EnumObjectType.Command)
        {
            // コンストラクタ
            Constructor();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sName">オブジェクト名</param>
        public Command(string sName)
            : base(EnumObjectType.Command, sName)
        {
            // コンストラクタ
            Constructor();
        }

        /// <summary>
        /// Shared initializer for both constructors, run after the base constructor has set the
        /// object type and, when given, the name.
        /// </summary>
        private void Constructor()
        {
            m_eDataType = EnumDataType.Paste;
            m_eCommandDataType = EnumCommandDataType.Paste;
            m_sPasteCommand = string.Empty;
            m_eVariableReference = EnumVariableReference.Local;
            // A fresh VariableNumber lets members that read VariableNumber.IsValid without a null
            // check, such as DataReferenceType, work on a new object.
            m_oVariableNumber = new VariableNumber();
            m_sVariablePrefix = string.Empty;
            m_sVariableSuffix = string.Empty;
            m_sFileName = string.Empty;
            // There are no file bytes until some are assigned, and GetFileDataBase64String needs
            // FileData set before it is called.
            m_oFileData = null;
            m_bIsDesignArea = false;
            m_eSendTiming = EnumSendTiming.Data;

            // This goes through base because this class's AreaShapeWidth and AreaShapeHeight
            // setters discard the value given to them, so this is where the fixed size is set.
            base.AreaShapeWidth = Const.Width.Default;
            base.AreaShapeHeight = Const.Height.Default;

            // Makes PlaceOnSheet equal to IsDesignArea (false here); after this, the IsDesignArea
            // setter keeps the two in step.
            this.PlaceOnSheet = m_bIsDesignArea;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 設定保存するかフラグ
        /// </summary>
        [XmlIgnore]
        public override bool IsVisibleHistorySaveSetting
        {
            // Always reports that settings for this object type are saved to history.
            get { return true; }
        }

        /// <summary>
        /// 位置指定の可否
        /// </summary>
        [XmlIgnore]
        public override bool CanEditPos
        {
            get 
            {
                // Position editing is allowed only while the command sits in the design area, the
                // same flag that drives PlaceOnSheet.
                return m_bIsDesignArea;
            }
        }

        /// <summary>
        /// 名称変更フィルターの先頭のオブジェクト名称
        /// </summary>
        [XmlIgnore]
        public override string NameString
        {
            get
            {
                // Unlike TypeString, an exception from this lookup is not caught here.
                return Manager.Design.GetBaseString("ObjectName.Command");
            }
        }

        /// <summary>
        /// タイプ文字列
        /// </summary>
        [XmlIgnore]
        public override string TypeString
        {
            get 
            {
                // Any exception from the lookup yields an empty type string instead of
                // propagating.
                try
                {
                    return Manager.Design.GetBaseString("ObjectType.Command");
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// データ文字列
        /// </summary>
        [XmlIgnore]
        public override string DataString
        {
            get 
            {
                // Picks the display text by payload source, and each branch passes the relevant
                // value to its GetDataStringFor helper.
                switch (CommandDataType)
                {
                    case EnumCommandDataType.Paste:
                        {
                            // 貼付けの場合
                            return GetDataStringForPaste(PasteCommand);
                        }
                    case EnumCommandDataType.Variable:
                        {
                            // Only local variables produce text; a global reference falls through
                            // to the empty string below.
                            if (VariableReference == EnumVariableReference.Local)
                            {
                                // HasVariableWithText is true when either prefix or suffix is
                                // non-empty, so a prefix alone is enough to choose the with-text
                                // formatter.
                                if (HasVariableWithText == false)
                                {
                                    // ローカル変数だけの場合
                                    return GetDataStringForLocalVariable(VariableName);
                                }
                                else
                                {
                                    // ローカル変数に前文字、後文字を付加の場合
                                    return GetDataStringForLocalVariableWithText(VariableName, VariablePrefix, VariableSuffix);
                                }
                            }
                            return string.Empty;
                        }
                    case EnumCommandDataType.File:
                        {
                            return GetDataStringForFile(FileName);
                        }
                }
                // Reached only for a CommandDataType value outside the three handled cases.
                return string.Empty;
            }
        }

        [XmlIgnore]
        public override EnumDataReferenceType DataReferenceType
        {
            get
            {
                // Paste and File payloads reference no variable, so they report Other whatever
                // VariableNumber holds.
                if (IsDataVariable == false) return EnumDataReferenceType.Other;

                // Local or global picks the family and VariableNumber.IsValid picks the valid or
                // InValid variant, which gives four outcomes for a variable payload.
                if (VariableReference == EnumVariableReference.Local)
                {
                    // ローカル
                    if (this.VariableNumber.IsValid) return EnumDataReferenceType.Local;
                    else return EnumDataReferenceType.LocalInValid;
                }
                else
                {
                    // グローバル
                    if (this.VariableNumber.IsValid) return EnumDataReferenceType.Global;
                    else return EnumDataReferenceType.GlobalInValid;
                }
            }
        }

        /// <summary>
        /// グローバルデータ参照を含むかどうか
        /// </summary>
        [XmlIgnore]
        public override bool HasGlobalDataReference
        {
            get
            {
                // Only a valid global reference counts; GlobalInValid does not, so a global
                // reference with an invalid number falls back to the base's answer.
                if (this.DataReferenceType == EnumDataReferenceType.Global ||
                    base.HasGlobalDataReference == true)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// インフォメーションのグローバルデータ参照を含むかどうか
        /// </summary>
        [XmlIgnore]
        public override bool HasGlobalInfoReference
        {
            get
            {
                // The same test as HasGlobalDataReference, combined with the base's info-reference
                // result instead.
                if (this.DataReferenceType == EnumDataReferenceType.Global ||
                    base.HasGlobalInfoReference == true)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// データの種類
        /// </summary>
        public EnumDataType DataType
        {
            get { return m_eDataType; }
            set
            {
                // Notifies only on a real change; assigning the current value does nothing.
                if (value != m_eDataType)
                {
                    m_eDataType = value;
                    NotifyPropertyChanged("DataType");
                }
            }
        }

        /// <summary>
        /// データの種類(処理コマンド)
        /// </summary>
        public EnumCommandDataType CommandDataType
        {
            get { return m_eCommandDataType; }
            set
            {
                // Equal values skip this block, so the DataType sync below runs only on real
                // changes.
                if (value != m_eCommandDataType)
                {
                    m_eCommandDataType = value;
                    // After notifying, DataType is rewritten from the new value, with File mapped
                    // to Paste.
                    NotifyPropertyChanged("CommandDataType");

                    // 互換性維持
                    SetDataTypeForwardCompatible();
                }
            }
        }

        /// <summary>
        /// データの種類(処理コマンド) - Paste指定のチェック
        /// </summary>
        [XmlIgnore()]
        public bool IsDataPaste
        {
            get
            {
                // For each of the three handled CommandDataType values, exactly one of
                // IsDataPaste, IsDataVariable and IsDataFile is true.
                return (this.CommandDataType == EnumCommandDataType.Paste);
            }
        }

        /// <summary>
        /// データの種類(処理コマンド) - Variable指定のチェック
        /// </summary>
        [XmlIgnore()]
        public bool IsDataVariable
        {
            get
            {
                return (this.CommandDataType == EnumCommandDataType.Variable);
            }
        }

        /// <summary>
        /// データの種類(処理コマンド) - File指定のチェック
        /// </summary>
        [XmlIgnore()]
        public bool IsDataFile
        {
            get
            {
                return (this.CommandDataType == EnumCommandDataType.File);
            }
        }

        /// <summary>
        /// 貼付けの処理コマンド
        /// </summary>
        public string PasteCommand
        {
            get { return m_sPasteCommand; }
            set
            {
                if (value != m_sPasteCommand)
                {
                    m_sPasteCommand = value;
                    NotifyPropertyChanged("PasteCommand");
                }
            }
        }

        /// <summary>
        /// 変数参照（ローカル・グローバル）
        /// </summary>
        public EnumVariableReference VariableReference
        {
            get { return m_eVariableReference; }
            set
            {
                // Switching between local and global leaves VariableNumber as it is, so the same
                // number is then read in the other scope.
                if (value != m_eVariableReference)
                {
                    m_eVariableReference = value;
                    NotifyPropertyChanged("VariableReference");
                }
            }
        }

        /// <summary>
        /// 変数のナンバー
        /// </summary>
        public VariableNumber VariableNumber
        {
            get { return m_oVariableNumber; }
            set
            {
                // Compared by reference, so assigning a distinct instance with equal content still
                // notifies. VariableName is notified too because it is derived from this number.
                if (!object.ReferenceEquals(value, m_oVariableNumber))
                {
                    m_oVariableNumber = value;
                    NotifyPropertyChanged("VariableNumber");
                    NotifyPropertyChanged("VariableName");
                }
            }
        }

        /// <summary>
        /// 変数名称
        /// </summary>
        [XmlIgnore()]
        public string VariableName
        {
            get
            {
                string sVariableName;
                // The name is looked up through Manager.Variable on every read instead of being
                // stored, so it reflects the manager's current entry for this number.
                Manager.Variable.GetVariableName(this.VariableNumber, out sVariableName);
                return sVariableName;
            }
        }

        /// <summary>
        /// 変数に前文字列、後文字列をくっつけているかどうか（文字列連結）
        /// </summary>
        [XmlIgnore()]
        public bool HasVariableWithText
        {
            get
            {
                // データの種類が変数かどうか
                if (this.IsDataVariable == false) return false;

                // Either a non-empty prefix or a non-empty suffix (as judged by LibString.IsEmpty)
                // is enough; for example, an empty prefix with suffix "mm" gives true.
                return (LibString.IsEmpty(this.VariablePrefix) == false || LibString.IsEmpty(this.VariableSuffix) == false);
            }
        }

        /// <summary>
        /// 変数の前文字列
        /// </summary>
        public string VariablePrefix
        {
            get { return m_sVariablePrefix; }
            set
            {
                if (value != m_sVariablePrefix)
                {
                    m_sVariablePrefix = value;
                    NotifyPropertyChanged("VariablePrefix");
                }
            }
        }

        /// <summary>
        /// 変数の後文字列
        /// </summary>
        public string VariableSuffix
        {
            get { return m_sVariableSuffix; }
            set
            {
                if (value != m_sVariableSuffix)
                {
                    m_sVariableSuffix = value;
                    NotifyPropertyChanged("VariableSuffix");
                }
            }
        }

        /// <summary>
        /// ファイル名
        /// </summary>
        public string FileName
        {
            get { return m_sFileName; }
            set
            {
                if (value != m_sFileName)
                {
                    m_sFileName = value;
                    NotifyPropertyChanged("FileName");
                }
            }
        }

        /// <summary>
        /// ファイルイメージデータ
        /// </summary>
        public byte[] FileData
        {
            get { return m_oFileData; }
            set
            {
                // Compared by reference, so an array with the same bytes but a different instance
                // still counts as a change.
                if (value != m_oFileData)
                {
                    m_oFileData = value;
                    NotifyPropertyChanged("FileData");
                }
            }
        }

        /// <summary>
        /// 制御コードがエスケープデータ対象であるかどうか
        /// </summary>
        [XmlIgnore()]
        public bool IsEscapeDataFormat
        {
            get
            {
                // Paste and Variable payloads are escape-format text. Only File holds raw bytes,
                // which GetPrintHistoryValue treats as Base64.
                return !IsDataFile;
            }
        }

        /// <summary>
        /// デザインエリア（初期化できる）
        /// </summary>
        public bool IsDesignArea
        {
            get { return m_bIsDesignArea; }
            set
            {
                if (value != m_bIsDesignArea)
                {
                    // PlaceOnSheet is updated before the field, so both hold the new flag by the
                    // time the change is notified.
                    this.PlaceOnSheet = value;
                    m_bIsDesignArea = value;
                    NotifyPropertyChanged("IsDesignArea");
                }
            }
        }

        /// <summary>
        /// 送信タイミング
        /// </summary>
        public EnumSendTiming SendTiming
        {
            get { return m_eSendTiming; }
            set
            {
                if (value != m_eSendTiming)
                {
                    m_eSendTiming = value;
                    NotifyPropertyChanged("SendTiming");
                }
            }
        }

        /// <summary>
        /// 簡易設定が可能かどうか
        /// </summary>
        [XmlIgnore()]
        public override bool CanCompactSetting
        {
            get
            {
                // Command supports neither compact nor basic setting; both overrides return false.
                return false;
            }
        }

        /// <summary>
        /// 基本設定が可能かどうか
        /// </summary>
        [XmlIgnore()]
        public override bool CanBasicSetting
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// インデックスの幅
        /// </summary>
        [XmlIgnore()]
        public override int AreaShapeWidth
        {
            get
            {
                // 固定値
                return base.AreaShapeWidth;
            }
            set
            {
                // The incoming value is ignored and the current base width and height are written
                // back, so the area keeps the size set by the constructor or SetInitialParameter.
                FitToAreaShapeSize(base.AreaShapeWidth, base.AreaShapeHeight);
            }
        }

        /// <summary>
        /// インデックスの高さ
        /// </summary>
        [XmlIgnore()]
        public override int AreaShapeHeight
        {
            get
            {
                // 固定値
                return base.AreaShapeHeight;
            }
            set
            {
                // As with the width setter, the assigned height is discarded.
                FitToAreaShapeSize(base.AreaShapeWidth, base.AreaShapeHeight);
            }
        }

        /// <summary>
        /// コンポーネントエリアの幅、高さ
        /// </summary>
        [XmlIgnore()]
        public override IntSize AreaShapeSize
        {
            get
            {
                // 固定値
                return base.AreaShapeSize;
            }
            set
            {
                // The assigned size is discarded in favour of the current base size.
                FitToAreaShapeSize(base.AreaShapeWidth, base.AreaShapeHeight);
            }
        }

        /// <summary>
        /// コンポーネントエリアのデータ配置矩形
        /// </summary>
        [XmlIgnore()]
        public override IntRect AreaShapeRect
        {
            get
            {
                // 固定値
                return base.AreaShapeRect;
            }
            set
            {
                // Only the location of the assigned rectangle is used; its size is replaced by the
                // current fixed size.
                this.Location = value.Location;
                FitToAreaShapeSize(base.AreaShapeWidth, base.AreaShapeHeight);
            }
        }

        /// <summary>
        /// フォーム重ね合わせの可否
        /// </summary>
        [XmlIgnore()]
        public override bool CanFormOverLay
        {
            get
            {
                // Command objects cannot be overlaid on forms.
                return false;
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// ディープコピーで複製したオブジェクトを作成する
        /// </summary>
        /// <returns>作成したコピーオブジェクト</returns>
        public override object Clone()
        {
            // Starts from the base copy and then copies each Command setting through its setter,
            // so the new object notifies only where its value differs.
            Command oNewObject = (Command)base.Clone();
            oNewObject.DataType = this.DataType;
            oNewObject.CommandDataType = this.CommandDataType;
            oNewObject.PasteCommand = this.PasteCommand;
            oNewObject.VariableReference = this.VariableReference;
            // The variable number is cloned and written to the field directly, which skips the
            // setter's notifications; a null number stays null.
            if (this.VariableNumber != null)
            {
                oNewObject.m_oVariableNumber = this.VariableNumber.Clone() as VariableNumber;
            }
            else
            {
                oNewObject.m_oVariableNumber = null;
            }
            oNewObject.VariablePrefix = this.VariablePrefix;
            oNewObject.VariableSuffix = this.VariableSuffix;
            oNewObject.FileName = this.FileName;
            if (this.FileData != null)
            {
                // The byte array is cloned, so the copy and the original do not share one array.
                oNewObject.FileData = this.FileData.Clone() as byte[];
            }
            else
            {
                oNewObject.FileData = null;
            }
            // Goes through the setter so that the copy's PlaceOnSheet matches its IsDesignArea.
            oNewObject.IsDesignArea = this.IsDesignArea;
            oNewObject.SendTiming = this.SendTiming;

            return oNewObject;
        }

        /// <summary>
        /// パス設定のアップデート
        /// </summary>
        /// <param name="ePathType">パス種別（フルパスに変更、ファイル名のみに変更）</param>
        /// <param name="sPreviousFolder">変更前のフォルダー</param>
        /// <param name="sAfterFolder">変更後のフォルダー</param>
        public override void UpdatePathSetting(EnumPathType ePathType, string sPreviousFolder, string sAfterFolder)
        {
            base.UpdatePathSetting(ePathType, sPreviousFolder, sAfterFolder);

            // After the base updates its own paths, FileName is converted by ExchangePath using
            // the path type and the old and new folders.
            this.FileName = File.Library.ExchangePath(ePathType, FileName, sPreviousFolder, sAfterFolder);
        }

        /// <summary>
        /// グローバル変数をインポートで、変数参照をローカルに戻す
        /// </summary>
        /// <param name="oGlobalVariableNumber">現在のグローバル変数番号</param>
        /// <param name="oLocalVariableNumber">それらから算出したローカル番号</param>
        public override void ImportVariable(VariableNumber oGlobalVariableNumber, VariableNumber oLocalVariableNumber)
        {
            base.ImportVariable(oGlobalVariableNumber, oLocalVariableNumber);

            // Only a global reference to exactly the imported number is converted, and it then
            // stores a clone of the given local number; all other references are left as they are.
            if (this.VariableReference == EnumVariableReference.Global &&
                this.VariableNumber.Equals(oGlobalVariableNumber) == true)
            {
                this.VariableReference = EnumVariableReference.Local;
                this.VariableNumber = oLocalVariableNumber.Clone() as VariableNumber;
            }
        }

        /// <summary>
        /// ローカル変数をエクスポートで、変数参照をグローバルに戻す
        /// </summary>
        /// <param name="oLocalVariableNumber">現在のローカル変数番号</param>
        /// <param name="oGlobalVariableNumber">それらから変換したグローバル番号</param>
        public override void ExportVariable(VariableNumber oLocalVariableNumber, VariableNumber oGlobalVariableNumber)
        {
            base.ExportVariable(oLocalVariableNumber, oGlobalVariableNumber);

            // Mirrors ImportVariable for local to global, but here the given global instance
            // itself is stored rather than a clone, so it is shared with the caller.
            if (this.VariableReference == EnumVariableReference.Local &&
                this.VariableNumber.Equals(oLocalVariableNumber) == true)
            {
                this.VariableReference = EnumVariableReference.Global;
                this.VariableNumber = oGlobalVariableNumber;
            }
        }

        /// <summary>
        /// グローバル変数ナンバー一覧を取得
        /// </summary>
        /// <returns>グローバル変数ナンバー一覧</returns>
        public override List<VariableNumber> GetGlobalVariableNumbers()
        {
            List<VariableNumber> lstVariableNumbers = base.GetGlobalVariableNumbers();

            // This object's number is added to the base list only for a variable payload with a
            // global reference and a non-null, valid number; Paste and File payloads never add
            // one.
            if (IsDataVariable == true &&
                VariableReference == EnumVariableReference.Global &&
                VariableNumber != null && VariableNumber.IsValid)
            {
                lstVariableNumbers.Add(VariableNumber);
            }

            return lstVariableNumbers;
        }

        /// <summary>
        /// ローカル変数ナンバー一覧を取得
        /// </summary>
        /// <returns>ローカル変数ナンバー一覧</returns>
        public override List<VariableNumber> GetLocalVariableNumbers()
        {
            List<VariableNumber> lstVariableNumbers = base.GetLocalVariableNumbers();

            // Same filter as GetGlobalVariableNumbers, but for a local reference.
            if (IsDataVariable == true &&
                VariableReference == EnumVariableReference.Local &&
                VariableNumber != null && VariableNumber.IsValid)
            {
                lstVariableNumbers.Add(VariableNumber);
            }

            return lstVariableNumbers;
        }

        /// <summary>
        /// 変数情報として、前文字列、後文字列を取得する
        /// </summary>
        /// <param name="sVariablePrefix">変数の前文字列</param>
        /// <param name="sVariableSuffix">変数の後文字列</param>
        /// <returns>true:前文字列、後文字列あり、false:それ以外</returns>
        public override bool GetVariableWithText(out string sVariablePrefix, out string sVariableSuffix)
        {
            // The base call fills both outputs first and its return value is not used. The result
            // depends only on this object's prefix and suffix, and the outputs keep the base's
            // values when false is returned.
            base.GetVariableWithText(out sVariablePrefix, out sVariableSuffix);

            if (this.HasVariableWithText == true)
            {
                sVariablePrefix = VariablePrefix;
                sVariableSuffix = VariableSuffix;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 選択された変数が変更された
        /// </summary>
        public override void VariableChanged()
        {
            base.VariableChanged();

            // A local reference whose variable no longer exists in the manager is reset in place;
            // global references are left alone.
            if (VariableReference == EnumVariableReference.Local &&
                Manager.Variable.HasVariable(VariableNumber) == false)
            {
                // ローカル番号の退避・構成は自動で行うため無効値に設定
                VariableNumber.Number = 0;
            }

            // Number was changed on the existing instance, which the VariableNumber setter cannot
            // see, so the dependent properties, DataString included, are notified explicitly.
            this.NotifyPropertyChanged("VariableNumber");
            this.NotifyPropertyChanged("VariableName");
            this.NotifyPropertyChanged("VariableReference");
            this.NotifyPropertyChanged("DataString");
        }
        #endregion

        #region インポートメソッド

        /// <summary>
        /// インポーターで作成する場合の初期設定
        /// </summary>
        /// <param name="sName">名称</param>
        /// <param name="oRect">配置矩形</param>
        /// <param name="eRotation">回転方向</param>
        public void SetInitialParameter(string sName, IntRect oRect, EnumRotation eRotation)
        {
            // 名称
            this.Name = sName;

            // 配置矩形
            IntPoint oLocationPoint = oRect.Location;
            // The size is always the fixed 128×64, and only the location of oRect is used.
            IntSize oObjectSize = new IntSize();
            oObjectSize.Width = Const.Width.Default;
            oObjectSize.Height = Const.Height.Default;

            // Moves the anchor so that the area extends back from the given point when rotated.
            // For example, location (500, 300) becomes (500, 236) with Rotation90, (372, 236) with
            // Rotation180 and (372, 300) with Rotation270; any other rotation keeps (500, 300).
            switch (eRotation)
            {
                case EnumRotation.Rotation90:
                    {
                        oLocationPoint.Y = oRect.Location.Y - oObjectSize.Height;
                        break;
                    }
                case EnumRotation.Rotation180:
                    {
                        oLocationPoint.X = oRect.Location.X - oObjectSize.Width;
                        oLocationPoint.Y = oRect.Location.Y - oObjectSize.Height;
                        break;
                    }
                case EnumRotation.Rotation270:
                    {
                        oLocationPoint.X = oRect.Location.X - oObjectSize.Width;
                        break;
                    }
            }
            // Set through base because this class's setter would keep the current size instead of
            // the 128×64 built here.
            base.AreaShapeRect = new IntRect(oLocationPoint, oObjectSize);
            
            // 回転方向
            this.Rotation = eRotation;
        }
        
        #endregion

        #region 内部メソッド
        /// <summary>
        /// ファイルデータを文字列化
        /// </summary>
        public string GetFileDataBase64String()
        {
            // Encodes the raw file bytes as text. Convert.ToBase64String throws
            // ArgumentNullException when FileData is null.
            return Convert.ToBase64String(this.FileData);
        }

        /// <summary>
        /// 後方互換対応
        /// </summary>
        public void SetCommandDataTypeBackwardComatible()
        {
            // Rebuilds CommandDataType from DataType, but only while it is Paste or Variable. A
            // File setting is kept as it is, since the forward mapping stores File as Paste in
            // DataType.
            switch (this.CommandDataType)
            {
                case EnumCommandDataType.Paste:
                case EnumCommandDataType.Variable:
                    {
                        // For example, DataType Variable with CommandDataType Paste yields
                        // Variable, and any DataType other than Paste or Variable falls back to
                        // Paste. Each assignment goes through the setter, which rewrites DataType
                        // again only when the value actually changes.
                        switch (this.DataType)
                        {
                            case EnumDataType.Paste: this.CommandDataType = EnumCommandDataType.Paste; break;
                            case EnumDataType.Variable: this.CommandDataType = EnumCommandDataType.Variable; break;
                            default: this.CommandDataType = EnumCommandDataType.Paste; break;
                        }
                        break;
                    }
                default:
                    break;
            }

        }

        /// <summary>
        /// 印刷履歴保存用値
        /// </summary>
        public string GetPrintHistoryValue(string value, MLEncoding mlEncoding)
        {
            byte[] data;

            // Paste and Variable text is turned into bytes by CommandBuilder.GetByteData with the
            // given encoding. File content is expected as Base64 and decoded, so a value that is
            // not valid Base64 raises FormatException.
            if (IsEscapeDataFormat == true)
            {
                data = CommandBuilder.GetByteData(value, mlEncoding.Encoding, false);
            }
            else
            {
                data = Convert.FromBase64String(value);
            }

            // Both branches decode their bytes with the same encoding, which gives the string
            // saved to print history.
            return mlEncoding.Encoding.GetString(data);
        }
        #endregion

        #region Private Function

        /// <summary>
        /// エリアサイズ変更を固定値への変更とする
        /// </summary>
        /// <param name="nNewWidth">AreaShapeWidthの値</param>
        /// <param name="nNewHeight">AreaShapeHeightの値</param>
        private void FitToAreaShapeSize(int nNewWidth, int nNewHeight)
        {
            // 固定値
            base.AreaShapeWidth = nNewWidth;
            // Every caller passes the current base width and height, so this writes the same size
            // back; in this class the size changes only through the direct base assignments in the
            // constructor and SetInitialParameter.
            base.AreaShapeHeight = nNewHeight;
        }
        /// <summary>
        /// Derives DataType from CommandDataType: Paste gives Paste, Variable gives Variable and
        /// File gives Paste, and an unhandled value keeps the Paste default. It is called from the
        /// CommandDataType setter after each real change.
        /// </summary>
        private void SetDataTypeForwardCompatible()
        {
            EnumDataType eDataType = EnumDataType.Paste;
            switch (this.CommandDataType)
            {
                case EnumCommandDataType.Paste: eDataType = EnumDataType.Paste; break;
                case EnumCommandDataType.Variable: eDataType = EnumDataType.Variable; break;
                case EnumCommandDataType.File: eDataType = EnumDataType.Paste; break; 
            }
            // Goes through the setter, so a notification is raised only if DataType actually
            // changes.
            this.DataType = eDataType;
        }
        #endregion

    }
}
