/*
 * Holds the settings screen's general options as five separately replaceable groups: date
 * conversion, input, print operation, other settings and the data-area layout from the input
 * screen. The constructor fills every group with a fresh default object, but the public setters
 * can later put null in any of them. Clone copies group by group through each group's own Clone
 * and keeps a null group null in the copy. IsEditing looks only at the layout group's
 * DidFieldValuesChange flag, so edits in the other four groups never make it true.
 */
using System;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.MLPrint.App.Data
{
	/// <summary>
	/// 設定 画面の一般設定 をあらわすクラス
	/// </summary>
	[Serializable]
	public class Option
	{
		/// <summary>
		/// 日付変換情報を保持
		/// </summary>
		private TELRIVIA.MLV5.Common.App.Data.Option.DateConvertSettings m_oDateConvertSettings;
		/// <summary>
		/// 入力設定を保持
		/// </summary>
		private InputSettingParam m_oInputSettings;
		/// <summary>
		/// 印刷動作を保持
		/// </summary>
		private PrintOperationSettings m_oPrintSettings;
		/// <summary>
		/// その他の設定を保持
		/// </summary>
		private OtherParam m_oOtherSettings;
		/// <summary>
		/// 入力画面にてデータエリアに関して設定された情報を保持
		/// </summary>
		private LayoutSettings m_oInternalDataLayoutSettings;

		/// <summary>
		/// Every group gets a default object here, so a freshly built Option, or one filled by XML
		/// deserialization, starts with no null group.
		/// </summary>
		public Option()
		{
			m_oDateConvertSettings = new TELRIVIA.MLV5.Common.App.Data.Option.DateConvertSettings();
			m_oInputSettings = new InputSettingParam();
			m_oPrintSettings = new PrintOperationSettings();
			m_oOtherSettings = new OtherParam();
			m_oInternalDataLayoutSettings = new LayoutSettings();
		}

		/// <summary>
		/// 変更前の値を保持しているかを表します
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public bool IsEditing
		{
			get
			{
				// The null check is needed because InternalDataLayoutSettings has a public setter
				// that accepts null; without it this getter would throw on such an instance.
				if ( m_oInternalDataLayoutSettings != null && m_oInternalDataLayoutSettings.DidFieldValuesChange )
				{
					return true;
				}
				// Also reached when the layout group is null, so a missing layout counts as not
				// editing.
				return false;
			}
		}
		/// <summary>
		/// 日付取り込み変換情報を保持
		/// </summary>
		public TELRIVIA.MLV5.Common.App.Data.Option.DateConvertSettings DateConvertSettings
		{
			get { return m_oDateConvertSettings; }
			// No null check or copy is made; the caller's object is stored as is and is shared
			// with it.
			set { m_oDateConvertSettings = value; }
		}
		/// <summary>
		/// 入力設定を保持
		/// </summary>
		public InputSettingParam InputSettings
		{
			get { return m_oInputSettings; }
			set { m_oInputSettings = value; }
		}
		/// <summary>
		/// 印刷動作の設定を保持
		/// </summary>
		public PrintOperationSettings PrintSettings
		{
			get { return m_oPrintSettings; }
			set { m_oPrintSettings = value; }
		}
		/// <summary>
		/// その他の設定を保持
		/// </summary>
		public OtherParam OtherSettings
		{
			get { return m_oOtherSettings; }
			set { m_oOtherSettings = value; }
		}

		/// <summary>
		/// 入力画面にてデータエリアに関して設定された情報を保持
		/// </summary>
		public LayoutSettings InternalDataLayoutSettings
		{
			get { return m_oInternalDataLayoutSettings; }
			set { m_oInternalDataLayoutSettings = value; }
		}

		/// <summary>
		/// クローン
		/// </summary>
		public Option Clone()
		{
			// The new instance already holds default groups from the constructor, and each one is
			// overwritten below; when a source group is null the copy gets null, not the default.
			Option oCloned = new Option();

			//各値別に精査してコピーを行います
			if ( this.DateConvertSettings != null ) oCloned.DateConvertSettings = this.DateConvertSettings.Clone() as TELRIVIA.MLV5.Common.App.Data.Option.DateConvertSettings;
			else oCloned.DateConvertSettings = null;

			// InputSettingParam.Clone already returns its own type, so no cast is needed here,
			// unlike the date conversion and layout groups whose Clone results go through an as
			// cast.
			if ( this.InputSettings != null ) oCloned.InputSettings = this.InputSettings.Clone();
			else oCloned.InputSettings = null;

			if ( this.PrintSettings != null ) oCloned.PrintSettings = this.PrintSettings.Clone();
			else oCloned.PrintSettings = null;

			if ( this.OtherSettings != null ) oCloned.OtherSettings = this.OtherSettings.Clone();
			else oCloned.OtherSettings = null;

			// The as cast gives null if Clone returns an object that is not a LayoutSettings, so
			// the copy would silently lose this group rather than throw.
			if ( this.InternalDataLayoutSettings != null ) oCloned.InternalDataLayoutSettings = this.InternalDataLayoutSettings.Clone() as LayoutSettings;
			else oCloned.InternalDataLayoutSettings = null;

			return oCloned;
		}

		/// <summary>
		/// 入力に関する値をあらわします
		/// </summary>
		public class InputSettingParam
		{
			/// <summary>
			/// 選別条件のパターンをあらわします
			/// </summary>
			private TELRIVIA.MLV5.Common.App.EnumFilterCondition m_eFilterCondition = TELRIVIA.MLV5.Common.App.EnumFilterCondition.ANDCondition;
			/// <summary>
			/// 選別条件のパターンをあらわします
			/// </summary>
			/// <remarks>
			/// 選別条件のパターンをあらわします
			/// </remarks>
			public TELRIVIA.MLV5.Common.App.EnumFilterCondition FilterCondition
			{
				// Defaults in this class are ANDCondition, Numeric, Calculator and ShowEnterOnly,
				// kept until a value is assigned.
				get { return m_eFilterCondition; }
				// Stores any value without validation; an integer cast to the enum that matches no
				// defined member is kept as well.
				set { m_eFilterCondition = value; }
			}

			/// <summary>
			/// バーコード読込時に読み込みを開始する値のパターンをあらわします
			/// </summary>
			private TELRIVIA.MLV5.Common.Input.EnumCaptureDataType m_eSortDataType = TELRIVIA.MLV5.Common.Input.EnumCaptureDataType.Numeric;
			/// <summary>
			/// バーコード読込時に読み込みを開始する値のパターンをあらわします
			/// </summary>
			/// <remarks>
			/// バーコード読込時に読み込みを開始する値のパターンをあらわします
			/// </remarks>
			public TELRIVIA.MLV5.Common.Input.EnumCaptureDataType SortDataType
			{
				get { return m_eSortDataType; }
				set { m_eSortDataType = value; }
			}

			/// <summary>
			/// 数字キー入力の認識パターンを表します
			/// </summary>
			private TELRIVIA.MLV5.Common.App.EnumNumericKeyPattern m_eNumericKeyPattern = TELRIVIA.MLV5.Common.App.EnumNumericKeyPattern.Calculator;
			/// <summary>
			/// 数字キーの認識方法
			/// </summary>
			public TELRIVIA.MLV5.Common.App.EnumNumericKeyPattern NumericKeyPattern
			{
				get { return m_eNumericKeyPattern; }
				set { m_eNumericKeyPattern = value; }
			}

			/// <summary>
			/// 数字キー入力が認識された場合の動作をあらわします
			/// </summary>
			private TELRIVIA.MLV5.Common.App.EnumNumericKeyAction m_eNumericKeyAction = TELRIVIA.MLV5.Common.App.EnumNumericKeyAction.ShowEnterOnly;
			/// <summary>
			/// 数字キー入力が認識された場合の動作
			/// </summary>
			public TELRIVIA.MLV5.Common.App.EnumNumericKeyAction NumericKeyAction
			{
				get { return m_eNumericKeyAction; }
				set { m_eNumericKeyAction = value; }
			}

			/// <summary>
			/// クローン
			/// </summary>
			public InputSettingParam Clone()
			{
				// The object initializer writes the private backing fields directly, which is
				// allowed because the code sits inside the same class; all four values are enums,
				// so the copy shares no state with the source.
				return new InputSettingParam
				{
					m_eFilterCondition = this.FilterCondition,
					m_eSortDataType = this.SortDataType,
					m_eNumericKeyPattern = this.NumericKeyPattern,
					m_eNumericKeyAction = this.NumericKeyAction
				};
			}
		}

		/// <summary>
		/// 印刷動作に関する値をあらわします
		/// </summary>
		public class PrintOperationSettings
		{
			/// <summary>
			/// プレビューとして起動する際先頭に表示させるデータをあらわします
			/// </summary>
			private TELRIVIA.MLV5.Common.Preview.EnumPreviewType m_ePreviewType = TELRIVIA.MLV5.Common.Preview.EnumPreviewType.RealTime;
			/// <summary>
			/// プレビューとして起動する際先頭に表示させるデータをあらわします
			/// </summary>
			/// <remarks>
			/// プレビューとして起動する際先頭に表示させるデータをあらわします
			/// </remarks>
			public TELRIVIA.MLV5.Common.Preview.EnumPreviewType PreviewType
			{
				get { return m_ePreviewType; }
				set { m_ePreviewType = value; }
			}

			/// <summary>
			/// クローン
			/// </summary>
			public PrintOperationSettings Clone()
			{
				// Goes through the property setter instead of the field, which has the same effect
				// here because the setter only stores the value.
				return new PrintOperationSettings
				{
					PreviewType = this.PreviewType
				};
			}
		}

		/// <summary>
		/// その他の設定に関する値をあらわします
		/// </summary>
		public class OtherParam
		{
			/// <summary>
			/// 印刷実行時にラベルの基準日設定を行うかを表します
			/// </summary>
			private bool m_bIsSetupBaseDate = false;
			/// <summary>
			/// 印刷実行時にラベルの基準日設定を行うかを表します
			/// </summary>
			/// <remarks>
			/// 印刷実行時にラベルの基準日設定を行うかを表します
			/// </remarks>
			public bool IsSetupBaseDate
			{
				// Defaults to false, so a new OtherParam does not set up the base date until this
				// is assigned.
				get { return m_bIsSetupBaseDate; }
				set { m_bIsSetupBaseDate = value; }
			}

			/// <summary>
			/// 基準日をシステム日付に戻すかをあらわします
			/// </summary>
			private bool m_bIsRestoreToSystemDate = false;
			/// <summary>
			/// 基準日をシステム日付に戻すかをあらわします
			/// </summary>
			/// <remarks>
			/// 基準日をシステム日付に戻すかをあらわします
			/// </remarks>
			public bool IsRestoreToSystemDate
			{
				get { return m_bIsRestoreToSystemDate; }
				set { m_bIsRestoreToSystemDate = value; }
			}

			/// <summary>
			/// ファイル参照設定をあらわします
			/// </summary>
			private TELRIVIA.MLV5.Common.App.EnumFileReferenceLocation m_eFileReferenceLocation = TELRIVIA.MLV5.Common.App.EnumFileReferenceLocation.NotSpecified;
			/// <summary>
			/// ファイル参照設定をあらわします
			/// </summary>
			/// <remarks>
			/// ファイル参照設定をあらわします
			/// </remarks>
			public TELRIVIA.MLV5.Common.App.EnumFileReferenceLocation FileReferenceLocation
			{
				get { return m_eFileReferenceLocation; }
				set { m_eFileReferenceLocation = value; }
			}

			/// <summary>
			/// クローン
			/// </summary>
			public OtherParam Clone()
			{
				// Copies two bools and an enum, all value types, so later changes to either
				// instance never show in the other.
				return new OtherParam
				{
					m_bIsSetupBaseDate = this.IsSetupBaseDate,
					m_bIsRestoreToSystemDate = this.IsRestoreToSystemDate,
					m_eFileReferenceLocation = this.FileReferenceLocation
				};
			}
		}
	}
}
