/*
 * Represents one reservation record. It holds a call key and a search key, the layout or sort file
 * the record was called from, and the input values with a matching list of per-field error flags.
 * It also holds a cut quantity and a status that tracks new, editing and reserved states. Create
 * builds a record either from a preset record and its file, or from a row of raw values, and sizes
 * the value and error lists from the field settings through the CreateDefault helpers.
 * DoValidateCallKey checks an edited record against its pre-edit copy, and CommitStatus moves
 * editing states to their reserved counterparts. Status and HasInputErrors are XmlIgnore, so XML
 * serialisation leaves them out.
 */
namespace TELRIVIA.MLV5.Common.Preset.Data
{
    using System;
    using System.Linq;
    using System.Xml.Serialization;
    using TELRIVIA.MLV5.Common.File.Data;

    /// <summary>
    /// 予約情報レコード単位のデータを格納するクラスを定義します。
    /// </summary>
    [Serializable()]
    public class ReserveRecord : MLDataBase
    {
        #region Constants

        /// <summary>
        /// ReserveRecordクラスの定数を提供します。
        /// </summary>
        public static class Const
        {
            /// <summary>
            /// 不正値
            /// </summary>
            public struct InputError
            {
                /// <summary>不正値チェック結果：Error</summary>
                public const string Error = "1";

                /// <summary>不正値チェック結果：NoError</summary>
                public const string NoError = "0";
            }
        }

        #endregion

        #region 変数宣言

        /// <summary>
        /// このクラスのCallKeyプロパティの値を格納するフィールドを表します。
        /// </summary>
        private string m_sCallKey;

        /// <summary>
        /// このクラスのSearchKeyプロパティの値を格納するフィールドを表します。
        /// </summary>
        private string m_sSearchKey;

        /// <summary>
        /// このクラスのPresetLayoutFilePathプロパティの値を格納するフィールドを表します。
        /// </summary>
        private string m_sLayoutFilePath;

        /// <summary>
        /// このクラスのPresetSortFilePathプロパティの値を格納するフィールドを表します。
        /// </summary>
        private string m_sSortFilePath;

        /// <summary>
        /// このクラスのInputValuesプロパティの値を格納するフィールドを表します。
        /// </summary>
        private ArrayOfString m_oInputValues;

        /// <summary>
        /// このクラスのCutQuantityプロパティの値を格納するフィールドを表します。
        /// </summary>
        private string m_sCutQuantity;

        /// <summary>
        /// このクラスのStatusプロパティの値を格納するフィールドを表します。
        /// </summary>
        private EnumReserveRecordStatus m_eStatus;

        /// <summary>
        /// このクラスのHasInputErrorsプロパティの値を格納するフィールドを表します。
        /// </summary>
        private ArrayOfString m_oHasInputErrors;

        #endregion

        #region 拡張プロパティアクセサ

        /// <summary>
        /// このクラスのColumnType.CallKeyフィールド（t_preset_rec.call_key）の値を取得、又は設定します。
        /// </summary>
        /// <value>
        /// このクラスのColumnType.CallKeyフィールド（t_preset_rec.call_key）の値。
        /// </value>
        public string CallKey
        {
            get
            {
                return this.m_sCallKey;
            }
            set
            {
                // Each setter returns early on an equal value, compared as strings here, so
                // PropertyChanged fires only on a real change.
                if (value == this.m_sCallKey)
                {
                    return;
                }

                this.m_sCallKey = value;

                this.NotifyPropertyChanged("CallKey");

                return;
            }
        }

        /// <summary>
        /// このクラスのColumnType.SearchKeyフィールド（t_preset_rec.search_key）の値を取得、又は設定します。
        /// </summary>
        /// <value>
        /// このクラスのColumnType.SearchKeyフィールド（t_preset_rec.search_key）の値。
        /// </value>
        public string SearchKey
        {
            get
            {
                return this.m_sSearchKey;
            }
            set
            {
                if (value == this.m_sSearchKey)
                {
                    return;
                }

                this.m_sSearchKey = value;

                this.NotifyPropertyChanged("SearchKey");

                return;
            }
        }

        /// <summary>
        /// このクラスのColumnType.Filename1フィールド（t_preset_rec.filename1）の値を取得、又は設定します。
        /// </summary>
        /// <value>
        /// このクラスのColumnType.Filename1フィールド（t_preset_rec.filename1）の値。
        /// </value>
        public string LayoutFilePath
        {
            get
            {
                return this.m_sLayoutFilePath;
            }
            set
            {
                if (value == this.m_sLayoutFilePath)
                {
                    return;
                }

                this.m_sLayoutFilePath = value;

                this.NotifyPropertyChanged("LayoutFilePath");

                // LayoutFileName is computed from this path, so bindings to it are notified at the
                // same time.
                this.NotifyPropertyChanged("LayoutFileName");

                return;
            }
        }

        /// <summary>
        /// このクラスのレイアウトファイル名（拡張子なし）を取得します。
        /// </summary>
        /// <value>
        /// このクラスのレイアウトファイル名（拡張子なし）。
        /// 又は以下の場合に長さ0の文字列。<br />
        /// ・LayoutFilePathプロパティがnull参照（Nothing）、又は長さ0の文字列の場合。<br />
        /// ・LayoutFilePathプロパティの値からレイアウトファイル名を取得できない場合。
        /// </value>
        [XmlIgnore()]
        public string LayoutFileName
        {
            get
            {
                if (string.IsNullOrEmpty(this.LayoutFilePath))
                {
                    return (string.Empty);
                }

                // Strips the folder and extension, so C:\Presets\Box.xml gives Box. A path the
                // Path API rejects yields an empty string instead of an exception.
                try
                {
                    return (System.IO.Path.GetFileNameWithoutExtension(this.LayoutFilePath));
                }
                catch
                {
                    return (string.Empty);
                }
            }
        }

        /// <summary>
        /// このクラスがプリセットレイアウトのデータか否かを示す値を取得します。
        /// </summary>
        /// <value>
        /// このクラスがプリセットのレイアウトのデータである場合にtrue、それ以外の場合にfalse。
        /// </value>
        [XmlIgnore()]
        public bool IsPresetLayoutData
        {
            get
            {
                // A record with a sort path counts as sort data even when a layout path was judged
                // for it. Layout data and sort data are therefore exclusive, and sort takes
                // precedence.
                if (this.IsPresetSortData == true)
                {
                    return false;
                }

                return (!string.IsNullOrEmpty(this.LayoutFilePath));
            }
        }

        /// <summary>
        /// このクラスのColumnType.Filename2フィールド（t_preset_rec.filename2）の値を取得、又は設定します。
        /// </summary>
        /// <value>
        /// このクラスのColumnType.Filename2フィールド（t_preset_rec.filename2）の値。
        /// </value>
        public string SortFilePath
        {
            get
            {
                return this.m_sSortFilePath;
            }
            set
            {
                if (value == this.m_sSortFilePath)
                {
                    return;
                }

                this.m_sSortFilePath = value;

                this.NotifyPropertyChanged("SortFilePath");

                // SortFileName is computed from this path, so it is notified as well.
                this.NotifyPropertyChanged("SortFileName");

                return;
            }
        }

        /// <summary>
        /// このクラスのソートファイル名（拡張子なし）を取得します。
        /// </summary>
        /// <value>
        /// このクラスのソートファイル名（拡張子なし）。
        /// 又は以下の場合に長さ0の文字列。<br />
        /// ・SortFilePathプロパティがnull参照（Nothing）、又は長さ0の文字列の場合。<br />
        /// ・SortFilePathプロパティの値からソートファイル名を取得できない場合。
        /// </value>
        [XmlIgnore()]
        public string SortFileName
        {
            get
            {
                if (string.IsNullOrEmpty(this.SortFilePath))
                {
                    return (string.Empty);
                }

                try
                {
                    return (System.IO.Path.GetFileNameWithoutExtension(this.SortFilePath));
                }
                catch
                {
                    return (string.Empty);
                }
            }
        }

        /// <summary>
        /// このクラスがプリセットソートのデータか否かを示す値を取得します。
        /// </summary>
        /// <value>
        /// このクラスがプリセットのソートのデータである場合にtrue、それ以外の場合にfalse。
        /// </value>
        [XmlIgnore()]
        public bool IsPresetSortData
        {
            get
            {
                // Any non-empty sort path makes the record sort data, whatever the layout path
                // holds.
                return (!string.IsNullOrEmpty(this.SortFilePath));
            }
        }

        /// <summary>
        /// このクラスのMLファイルパスを取得します。
        /// </summary>
        [XmlIgnore()]
        public String MLFilePath
        {
            get
            {
                // Because sort takes precedence in IsPresetLayoutData, a record with both paths
                // returns the sort path. A record with neither path returns an empty string.
                if (IsPresetLayoutData)
                {
                    return this.LayoutFilePath;
                }
                if (IsPresetSortData)
                {
                    return this.SortFilePath;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// このクラスのMLファイル名（拡張子なし）を取得します。
        /// </summary>
        [XmlIgnore()]
        public String MLFileName
        {
            get
            {
                if (string.IsNullOrEmpty(this.MLFilePath))
                {
                    return (string.Empty);
                }

                // Uses the same extraction as LayoutFileName, applied to whichever path MLFilePath
                // chose.
                try
                {
                    return (System.IO.Path.GetFileNameWithoutExtension(this.MLFilePath));
                }
                catch
                {
                    return (string.Empty);
                }
            }
        }

        /// <summary>
        /// このクラスのInputValuesフィールド（t_preset_rec.in_field_dict）の値を取得、又は設定します。
        /// </summary>
        /// <value>
        /// このクラスのInputValuesフィールド（t_preset_rec.in_field_dict）の値。
        /// </value>
        public ArrayOfString InputValues
        {
            get
            {
                return this.m_oInputValues;
            }
            set
            {
                if (value == this.m_oInputValues)
                {
                    return;
                }

                this.m_oInputValues = value;

                this.NotifyPropertyChanged("InputValues");

                return;
            }
        }

        /// <summary>
        /// このクラスのCutQuantityフィールド（t_preset_rec.cut_quantity）の値を取得、又は設定します。
        /// </summary>
        /// <value>
        /// このクラスのCutQuantityフィールド（t_preset_rec.cut_quantity）の値。
        /// </value>
        public string CutQuantity
        {
            get
            {
                return this.m_sCutQuantity;
            }
            set
            {
                if (value == this.m_sCutQuantity)
                {
                    return;
                }

                this.m_sCutQuantity = value;

                this.NotifyPropertyChanged("CutQuantity");

                return;
            }
        }

        /// <summary>
        /// このクラスの予約ステータスを取得、又は設定します。
        /// </summary>
        /// <value>
        /// このクラスの予約ステータス。
        /// </value>
        [XmlIgnore()]
        public EnumReserveRecordStatus Status
        {
            get
            {
                return this.m_eStatus;
            }
            set
            {
                // A status change raises only Status. The IsStatus properties below are computed
                // from it and are not notified separately.
                if (value == this.m_eStatus)
                {
                    return;
                }

                this.m_eStatus = value;

                this.NotifyPropertyChanged("Status");

                return;
            }
        }

        /// <summary>
        /// このクラスのStatusが新規の予約情報レコードかを示す値を取得します。
        /// </summary>
        [XmlIgnore()]
        public bool IsStatusNew
        {
            get
            {
                return this.Status == EnumReserveRecordStatus.New;
            }
        }

        /// <summary>
        /// このクラスのStatusが編集中の新規予約情報レコードかを示す値を取得します。
        /// </summary>
        [XmlIgnore()]
        public bool IsStatusNewEditing
        {
            get
            {
                return this.Status == EnumReserveRecordStatus.NewEditing;
            }
        }

        /// <summary>
        /// このクラスのStatusが編集中の新規予約情報レコードかを示す値を取得します。
        /// </summary>
        [XmlIgnore()]
        public bool IsStatusNewEditingModified
        {
            get
            {
                return this.Status == EnumReserveRecordStatus.NewEditingModified;
            }
        }

        /// <summary>
        /// このクラスのStatusが新規登録された予約情報レコードかを示す値を取得します。
        /// </summary>
        [XmlIgnore()]
        public bool IsStatusReserved
        {
            get
            {
                return this.Status == EnumReserveRecordStatus.Reserved;
            }
        }

        /// <summary>
        /// このクラスのStatusが新規登録後に余部情報を編集された予約情報レコードかを示す値を取得します。
        /// </summary>
        [XmlIgnore()]
        public bool IsStatusReservedModified
        {
            get
            {
                return this.Status == EnumReserveRecordStatus.ReservedModified;
            }
        }

        /// <summary>
        /// このクラスのStatusが配置済み編集中の予約情報レコードかを示す値を取得します。
        /// </summary>
        [XmlIgnore()]
        public bool IsStatusReservedEditingModified
        {
            get
            {
                return this.Status == EnumReserveRecordStatus.ReservedEditingModified;
            }
        }

        /// <summary>
        /// このクラスのStatusが編集中の場合にはtrue、それ以外はfalseを示す値を取得します。
        /// </summary>
        [XmlIgnore()]
        public bool IsStatusEditing
        {
            get
            {
                // Covers the three editing states. New, Reserved and ReservedModified are not
                // editing.
                return (this.Status == EnumReserveRecordStatus.NewEditing
                    || this.Status == EnumReserveRecordStatus.NewEditingModified
                    || this.Status == EnumReserveRecordStatus.ReservedEditingModified);
            }
        }

        /// <summary>
        /// このクラスのStatusが新規登録中か配置済みの場合にはtrue、それ以外はfalseを示す値を取得します。
        /// </summary>
        [XmlIgnore()]
        public bool IsStatusAlreadyReserved
        {
            get
            {
                // Covers the three states whose names start with Reserved. NewEditing and
                // NewEditingModified are outside this set until CommitStatus moves them.
                return (this.Status == EnumReserveRecordStatus.Reserved
                    || this.Status == EnumReserveRecordStatus.ReservedEditingModified
                    || this.Status == EnumReserveRecordStatus.ReservedModified);
            }
        }

        /// <summary>
        /// このクラスがプリセットレイアウト&プリセットソートファイルのデータかを示す値を取得し返します。
        /// </summary>
        [XmlIgnore()]
        public bool IsDataCalled
        {
            get
            {
                // True when either path is non-empty, which matches MLFilePath being non-empty.
                return (IsPresetLayoutData || IsPresetSortData);
            }
        }

        /// <summary>
        /// このクラスのHasInputErrorsフィールド（t_preset_rec.error_flag）の値を取得、又は設定します。
        /// </summary>
        /// <value>
        /// このクラスのHasInputErrorsフィールド（t_preset_rec.error_flag）の値。
        /// </value>
        [XmlIgnore()]
        public ArrayOfString HasInputErrors
        {
            get
            {
                return this.m_oHasInputErrors;
            }
            set
            {
                // The list holds one Const.InputError string per input value, "1" for an error and
                // "0" for none, as filled by CreateDefaultHasInputErrors.
                if (value == this.m_oHasInputErrors)
                {
                    return;
                }

                this.m_oHasInputErrors = value;

                this.NotifyPropertyChanged("HasInputErrors");

                return;
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// TELRIVIA.MLV5.Common.Preset.Data.ReserveRecordクラスのデフォルトのコンストラクタです。
        /// </summary>
        public ReserveRecord()
            : base()
        {
            this.m_sSearchKey = string.Empty;
            this.m_sSearchKey = string.Empty;
            // Paths start empty rather than null, so a new record is neither layout nor sort data
            // and MLFilePath is empty.
            this.m_sLayoutFilePath = string.Empty;
            this.m_sSortFilePath = string.Empty;
            // Both lists start empty. The Create methods replace them with lists taken from the
            // preset record or sized by the field settings.
            this.m_oInputValues = new ArrayOfString();
            this.m_sCutQuantity = string.Empty;
            // A fresh record is New. DoValidateCallKey accepts that status without checks, and
            // CommitStatus leaves it unchanged.
            this.m_eStatus = EnumReserveRecordStatus.New;
            this.m_oHasInputErrors = new ArrayOfString();

            return;
        }

        #endregion

        #region Methods

        /// <summary>
        /// このクラスの複製を作成します。
        /// </summary>
        /// <returns>
        /// このクラスの複製を格納したSATO.MLV5.Common.Preset.Data.ReserveRecordクラスのインスタンス。
        /// </returns>
        public override object Clone()
        {
            // Both lists are cloned, so editing the copy's values or error flags does not change
            // the original. A null list stays null in the copy.
            return (new ReserveRecord()
            {
                CallKey = this.CallKey,
                SearchKey = this.SearchKey,
                LayoutFilePath = this.LayoutFilePath,
                SortFilePath = this.SortFilePath,
                CutQuantity = this.CutQuantity,
                Status = this.Status,
                InputValues = ((this.InputValues != null) ? (this.InputValues.Clone() as ArrayOfString) : null),
                HasInputErrors = ((this.HasInputErrors != null) ? (this.HasInputErrors.Clone() as ArrayOfString) : null),
            });
        }

        /// <summary>
        /// 指定のMLファイルに対応するSATO.MLV5.Common.Preset.Data.ReserveRecordクラスのインスタンスを生成し返します。
        /// </summary>
        /// <param name="MLFilePath">
        /// MLファイルのファイルパスを格納した文字列。
        /// </param>
        /// <param name="MLFile">
        /// PresetRecord.FieldSettingsプロパティの値の取得に使用する「使用するレイアウトの種類」の値と一致する、
        /// MLFile.FileTypeプロパティの値のSATO.MLV5.Prefs.Data.MLFileを格納したMLFileクラスのインスタンス。
        /// </param>
        /// <param name="PresetRecord">
        /// 作成するSATO.MLV5.Common.Preset.Data.ReserveRecordクラスのインスタンスの値を格納した
        /// TELRIVIA.MLV5.Common.Preset.Data.PresetRecordクラスのインスタンス。
        /// </param>
        /// <param name="Settings">
        /// プリセット用設定値の読み込みに使用する
        /// TELRIVIA.MLV5.Common.Preset.Data.FieldProperty.XmlFile.FieldSettingsDocumentクラスの継承クラスのインスタンス。
        /// </param>
        /// <returns>
        /// 生成したSATO.MLV5.Common.Preset.Data.ReserveRecordクラスのインスタンス。
        /// </returns>
        /// <exception cref="System.InvalidOperationException">
        /// MLFileクラスのインスタンスのFileTypeプロパティに定義されている、「2.2.「ファイル用途」入力チェック」以外の値。
        /// </exception>
        public static ReserveRecord Create(string MLFilePath, MLFile MLFile, PresetRecord PresetRecord, FieldSettings Settings)
        {
            string sLayoutFilePath;
            string sSortFilePath;

            // The file type decides which path the record gets. Any type other than Layout or Sort
            // throws InvalidOperationException before a record is built.
            switch (MLFile.FileType)
            {
                case EnumFileType.Layout:
                    sLayoutFilePath = MLFilePath;
                    sSortFilePath = string.Empty;
                    break;
                case EnumFileType.Sort:
                    sLayoutFilePath = string.Empty;
                    sSortFilePath = MLFilePath;
                    // For a sort file, the layout is judged from the sort file, the settings and
                    // the preset's input values. If JudgeLayout does not return true, the layout
                    // path is reset to empty whatever it wrote to the out value.
                    if (PresetRecordBase.JudgeLayout(sSortFilePath, MLFile, Settings, PresetRecord.InputValues, out sLayoutFilePath) != true)
                    {
                        sLayoutFilePath = string.Empty;
                    }
                    break;
                default:
                    throw new InvalidOperationException();
            }

            // Input values and error flags are cloned from the preset record, so the reservation
            // can be edited without changing the preset. The status always starts as New.
            ReserveRecord oReserveRecord = new ReserveRecord()
            {
                CallKey = PresetRecord.CallKey,
                LayoutFilePath = sLayoutFilePath,
                SortFilePath = sSortFilePath,
                InputValues = PresetRecord.InputValues.Clone() as ArrayOfString,
                CutQuantity = PresetRecord.CutQuantity,
                Status = EnumReserveRecordStatus.New,
                HasInputErrors = PresetRecord.HasInputErrors.Clone() as ArrayOfString,
            };

            // The search key is not copied from the preset record. It is read from the input value
            // at the search key field's index, and only when the settings define such a field.
            string sSearchKeyId = Settings.FieldInformations.GetSearchKeyId();

            if (!string.IsNullOrEmpty(sSearchKeyId))
            {
                int nSearchKeyIdIndex = Settings.FieldInformations.GetInputValueIndex(sSearchKeyId);

                // The index must fall inside the list. For example, index 4 with 4 values is
                // skipped, and SearchKey keeps its empty constructor value.
                if ((0 <= nSearchKeyIdIndex) && (nSearchKeyIdIndex <= oReserveRecord.InputValues.Count - 1))
                {
                    oReserveRecord.SearchKey = oReserveRecord.InputValues[nSearchKeyIdIndex];
                }
            }

            return (oReserveRecord);
        }

        /// <summary>
        /// このクラスのCallKeyプロパティの値が、指定のCallKeyに一致するか否かを判断します。
        /// </summary>
        /// <param name="QueryCallKey">
        /// 一致の判断の対象となるCallKey。
        /// </param>
        /// <param name="MatchingPreference">
        /// 一致の判断基準となる EnumMatchingPreference 値
        /// </param>
        /// <returns>
        /// このクラスのCallKeyプロパティの値が、QueryCallKeyに一致する場合にtrue、それ以外はfalse。
        /// </returns>
        public bool IsMatchCallKey(string QueryCallKey, EnumMatchingPreference MatchingPreference)
        {
            // Matching for each EnumMatchingPreference is done in PresetRecordBase.IsMatch, with
            // the query passed first and this record's key second.
            return PresetRecordBase.IsMatch(QueryCallKey, this.CallKey, MatchingPreference);
        }

        /// <summary>
        /// このクラスのSearchKeyプロパティの値が、指定のSearchKeyに一致するか否かを判断します。
        /// </summary>
        /// <param name="QuerySearchKey">一致の判断の対象となるSearchKey</param>
        /// <param name="MatchingPreference">一致の判断基準となる EnumMatchingPreference 値</param>
        /// <returns>
        /// このクラスのSearchKeyプロパティの値が、QuerySearchKeyに一致する場合にtrue、それ以外はfalse。
        /// </returns>
        public bool IsMatchSearchKey(string QuerySearchKey, EnumMatchingPreference MatchingPreference)
        {
            return PresetRecordBase.IsMatch(QuerySearchKey, this.SearchKey, MatchingPreference);
        }

        /// <summary>
        /// このクラスのCallKeyの検証を行い、その妥当性を判断します。
        /// </summary>
        /// <param name="PreEditRecord">編集中であることを判断する編集前の値</param>
        /// <param name="ValidationError">予約情報レコードのCallKeyでエラーが起こったとき、その内容を格納する文字列。</param>
        /// <returns>
        /// 予約情報レコードがStatus.New、Status.Reserved、又はStatus.ReservedModifiedの場合、true。<br/>
        /// それ以外の場合、MLファイルが呼び出されていない場合、又は配置済みのレコードで
        /// 呼出キーか検索キーが編集前の値から変更されている場合にfalse（ValidationErrorにエラー文字列を設定）、それ以外はtrue。
        /// </returns>
        public bool DoValidateCallKey(ReserveRecord PreEditRecord, out string ValidationError)
        {
            // The error text is cleared first, so every return leaves it set, and it stays empty
            // whenever the method returns true.
            ValidationError = string.Empty;

            switch (this.Status)
            {
                // These non-editing states pass without any check, regardless of PreEditRecord.
                case EnumReserveRecordStatus.New:
                case EnumReserveRecordStatus.Reserved:
                case EnumReserveRecordStatus.ReservedModified:
                    return true;
            }

            // Only editing or other states reach this point. A record with neither a layout path
            // nor a sort path fails here with the not-called message.
            if (this.IsDataCalled == false)
            {
                ValidationError = StringResource.MessageBoxText.NotCalledReservationRecord;
                return false;
            }
            // After the early return, ReservedEditingModified is the only status that enters this
            // branch. NewEditing and NewEditingModified pass as soon as data is called.
            if (this.IsStatusAlreadyReserved == true)
            {
                // Without a pre-edit copy there is nothing to compare against, so the record
                // passes.
                if (PreEditRecord == null)
                {
                    return true;
                }

                string sPreEditRecordCallKey = PreEditRecord.CallKey;
                string sPreEditRecordSearchKey = PreEditRecord.SearchKey;
                string sCallKey = this.CallKey;
                string sSearchKey = this.SearchKey;

                // Null and empty keys are treated alike, so a key changed from null to empty does
                // not count as a modification.
                if (sPreEditRecordCallKey == null)
                    sPreEditRecordCallKey = string.Empty;
                if (sPreEditRecordSearchKey == null)
                    sPreEditRecordSearchKey = string.Empty;
                if (sCallKey == null)
                    sCallKey = string.Empty;
                if (sSearchKey == null)
                    sSearchKey = string.Empty;

                // A difference in either key fails the check. For example, pre-edit call key A and
                // current call key B give the modified-keys error, while identical keys on both
                // sides pass.
                if ((sPreEditRecordCallKey != sCallKey) || (sPreEditRecordSearchKey != sSearchKey))
                {
                    ValidationError = StringResource.MessageBoxText.ModifiedKeysReservationRecord;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// このクラスのStatus値を、保存を行ったタイミングで適切な値に変更します。
        /// </summary>
        public void CommitStatus()
        {
            // Runs at save time. NewEditing becomes Reserved, both editing-modified states become
            // ReservedModified, and every other state returns unchanged.
            switch (this.Status)
            {
                default:
                    return;
                case EnumReserveRecordStatus.New:
                case EnumReserveRecordStatus.Reserved:
                case EnumReserveRecordStatus.ReservedModified:
                    return;
                case EnumReserveRecordStatus.NewEditing:
                    this.Status = EnumReserveRecordStatus.Reserved;
                    return;
                case EnumReserveRecordStatus.NewEditingModified:
                case EnumReserveRecordStatus.ReservedEditingModified:
                    this.Status = EnumReserveRecordStatus.ReservedModified;
                    return;
            }
        }

        /// <summary>
        /// 現在の予約情報リストの予約情報レコード（ヘッダー）を作成します。
		/// </summary>
        /// <param name="Settings">（FieldSettings インスタンス）</param>
        /// <returns>作成したヘッダー。又は「null」</returns>
        public static string[] CreateHeader(FieldSettings Settings)
        {
            // Produces one column name per field, ordered by FieldIndex. OrderBy keeps the
            // settings' order for fields with equal indexes.
            var enumerable = Settings.FieldInformations
                .OrderBy(oItem => oItem.FieldIndex)
                .Select(oItem => oItem.Name);

            if (enumerable == null)
            {
                return null;
            }

            // ToArray runs the query here, and an empty field list gives an empty array.
            return enumerable.ToArray();
        }

        /// <summary>
        /// 指定した値に対応する予約情報レコードを作成し返します。
        /// </summary>
        /// <param name="Values">作成する予約情報レコードの値。</param>
        /// <param name="Settings">入力値の個数の定義に使用するFieldSettingsクラスのインスタンス。</param>
        /// <param name="Status">作成する予約情報レコードの予約ステータス。</param>
        /// <returns>作成した値を示す予約情報レコード。</returns>
        public static ReserveRecord Create(string[] Values, TELRIVIA.MLV5.Common.Preset.Data.FieldSettings Settings, EnumReserveRecordStatus Status)
        {
            // Status is set first. The value and error lists are then replaced with lists sized by
            // the settings, whatever the number of Values given.
            ReserveRecord oCreatedReserveRecord = new ReserveRecord()
            {
                Status = Status
            };

            oCreatedReserveRecord.InputValues = CreateDefaultInputValues(Settings);

            oCreatedReserveRecord.HasInputErrors = CreateDefaultHasInputErrors(Settings);

            // Only the first two values are used, as call key and search key. Further values are
            // ignored and the input values stay empty. With a single value, only the call key is
            // set and SearchKey stays empty.
            for (int nCount = 0; nCount < Values.Length; nCount++)
            {
                string Value = Values[nCount];
                if (nCount == 0) oCreatedReserveRecord.CallKey = Value;
                if (nCount == 1) oCreatedReserveRecord.SearchKey = Value;
            }

            return oCreatedReserveRecord;
        }

        /// <summary>
        /// PresetSettings.FieldSettingsで定義されている純粋な入力値の個数の空値であるSATO.MLV5.Common.Preset.Data.ArrayOfStringクラスのインスタンスを作成します。
        /// 純粋な入力値とは、TELRIVIA.MLV5.Common.Preset.Data.PresetSettings.FieldSettingsプロパティのFieldInformation.IsPurelyFieldプロパティがtrueと定義されている項目のことです。
        /// </summary>
        /// <param name="Settings">値を設定するSATO.MLV5.Common.Preset.Data.FieldSettingsクラスのインスタンス。</param>
        /// <returns>値を設定したSATO.MLV5.Common.Preset.Data.ArrayOfStringクラスのインスタンス。</returns>
        public static ArrayOfString CreateDefaultInputValues(FieldSettings Settings)
        {
            ArrayOfString oCreatedArrayOfString = new ArrayOfString();

            // Counts every field that is an input field or a print quantity field. For example,
            // five input fields and one print quantity field give six empty strings.
            var enumerable = Settings.FieldInformations.Where(oItem => oItem.IsInputField || oItem.IsPrintQuantityField);

            if (enumerable == null)
            {
                return oCreatedArrayOfString;
            }

            // Count() evaluates the filter once before the loop, and the loop appends one empty
            // string per counted field.
            for (int nIndex = 0, nCount = enumerable.Count(); nIndex < nCount; nIndex++)
            {
                oCreatedArrayOfString.Add(string.Empty);
            }

            return oCreatedArrayOfString;
        }

        /// <summary>
        /// PresetSettings.FieldSettingsで定義されている純粋な入力値の個数のエラーなしの値であるSATO.MLV5.Common.Preset.Data.ArrayOfStringクラスのインスタンスを作成します。
        /// 純粋な入力値とは、TELRIVIA.MLV5.Common.Preset.Data.PresetSettings.FieldSettingsプロパティのFieldInformation.IsPurelyFieldプロパティがtrueと定義されている項目のことです。
        /// </summary>
        /// <param name="Settings">値を設定するSATO.MLV5.Common.Preset.Data.FieldSettingsクラスのインスタンス。</param>
        /// <returns>値を設定したSATO.MLV5.Common.Preset.Data.ArrayOfStringクラスのインスタンス。</returns>
        public static ArrayOfString CreateDefaultHasInputErrors(FieldSettings Settings)
        {
            ArrayOfString oCreatedArrayOfString = new ArrayOfString();

            // Uses the same filter as CreateDefaultInputValues, so both lists have the same length
            // when built from the same settings.
            var enumerable = Settings.FieldInformations.Where(oItem => oItem.IsInputField || oItem.IsPrintQuantityField);

            if (enumerable == null)
            {
                return oCreatedArrayOfString;
            }

            for (int nIndex = 0, nCount = enumerable.Count(); nIndex < nCount; nIndex++)
            {
                // Every entry starts as NoError, which is the string "0".
                oCreatedArrayOfString.Add(Const.InputError.NoError);
            }

            return oCreatedArrayOfString;
        }

        #endregion
    }
}
