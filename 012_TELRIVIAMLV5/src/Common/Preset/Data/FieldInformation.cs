/*
 * Describes one field of a preset: its ID, display name, type, search-key, editable and visible
 * flags, field index and maximum input bytes. Each stored setter calls NotifyPropertyChanged only
 * when the new value differs from the current one. The role checks are read-only and derived from
 * FieldType, and they are marked XmlIgnore, so XML serialization keeps only the type itself.
 * InputValuesIndex turns FieldIndex, which counts from one, into a zero-based position and gives
 * -1 for fields that have no input value.
 */
namespace TELRIVIA.MLV5.Common.Preset.Data
{
	/// <summary>
	/// 対象項目情報
	/// </summary>
	public class FieldInformation : MLDataBase 
	{
		#region フィールド

		/// <summary>
		/// 物理名
		/// </summary>
		string m_sObjectID;
		/// <summary>
		/// 論理名
		/// </summary>
		string m_sName;
		/// <summary>
		/// 項目種別
		/// </summary>
		EnumFieldType m_eFieldType;
		/// <summary>
		/// 検索キー
		/// </summary>
		bool m_bIsSearchKey;
		/// <summary>
		/// 編集可
		/// </summary>
		bool m_bIsEditable;
		/// <summary>
		/// 利用可
		/// </summary>
		bool m_bIsVisible;
		/// <summary>
		/// 対象項目番号
		/// 
		/// このFieldIndexは、csvファイルの項目番号より、
		/// +1されています。
		/// </summary>
		int m_nFieldIndex;
		/// <summary>
		/// 入力の最大バイト数
		/// 入力画面用 MaxLength
		/// </summary>
		int m_nMaxByte;

		#endregion
		
		#region 初期化

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public FieldInformation()
		{
			// A new field is an editable, visible input field that is not a search key. FieldIndex
			// 0 makes its InputValuesIndex -1 until an index is set.
			this.m_sObjectID = string.Empty;
			this.m_sName = string.Empty;
			this.m_eFieldType = EnumFieldType.Input;
			this.m_bIsSearchKey = false;
			this.m_bIsEditable = true;
			this.m_bIsVisible = true;
			this.m_nFieldIndex = 0;
			this.m_nMaxByte = 0;
		}

		#endregion
		
		#region プロパティ

		/// <summary>
		/// 物理名属性
		/// </summary>
		public string ObjectID
		{ 
			get{ return m_sObjectID; } 
			set
			{ 
				// Assigning the current value raises no notification. The same guard is used by
				// every setter in this class.
				if (value != m_sObjectID) 
				{
					m_sObjectID = value; 
					NotifyPropertyChanged("ObjectID");
				}
			} 
		}
		/// <summary>
		/// 論理名属性
		/// </summary>
		public string Name
		{ 
			get{ return m_sName; } 
			set
			{ 
				if (value != m_sName) 
				{
					m_sName = value; 
					NotifyPropertyChanged("Name");
				}
			} 
		}

		/// <summary>
		/// 項目種別属性
		/// </summary>
		public EnumFieldType FieldType
		{ 
			get{ return m_eFieldType; }
			set
			{ 
				if (value != m_eFieldType) 
				{
					m_eFieldType = value; 
					NotifyPropertyChanged("FieldType");
				}
			} 
		}
		/// <summary>
		/// 入力項目かどうか
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public bool IsInputField
		{
			// True only for Input type. SetSearchKey uses this check to decide which fields it may
			// change.
			get { return (FieldType == EnumFieldType.Input); }
		}

		/// <summary>
		/// 入力項目か印字数量項目であるかどうか
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public bool IsInputOrPrintQuantityField
		{
			// Input and PrintQuantity are the only types for which InputValuesIndex returns a
			// position.
			get { return (FieldType == EnumFieldType.Input || FieldType == EnumFieldType.PrintQuantity); }
		}
		/// <summary>
		/// 必須出力個数項目かどうか
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public bool IsCutQuantityField
		{
			get { return (FieldType == EnumFieldType.CutQuantity); }
		}
		
		/// <summary>
		/// 印字数量項目かどうか
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public bool IsPrintQuantityField
		{
			get { return (FieldType == EnumFieldType.PrintQuantity); }
		}
		
		/// <summary>
		/// 検索キー項目かどうか
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public bool IsCallKeyField
		{
			// This depends only on FieldType being CallKey. It is separate from IsSearchKey, which
			// is a stored flag.
			get { return (FieldType == EnumFieldType.CallKey); }
		}

		/// <summary>
		/// 検索キー属性
		/// </summary>
		public bool IsSearchKey
		{ 
			get { return m_bIsSearchKey; }
			set
			{ 
				if (value != m_bIsSearchKey) 
				{
					m_bIsSearchKey = value; 
					NotifyPropertyChanged("IsSearchKey");
				}
			} 
		}

		/// <summary>
		/// 編集可属性
		/// </summary>
		public bool IsEditable
		{
			get { return m_bIsEditable; }
			set
			{
				if (value != m_bIsEditable) 
				{
					m_bIsEditable = value; 
					NotifyPropertyChanged("IsEditable");
				}
			}
		}

		/// <summary>
		/// 利用可
		/// </summary>
		public bool IsVisible
		{ 
			get { return m_bIsVisible; }
			set
			{ 
				if (value != m_bIsVisible) 
				{
					m_bIsVisible = value; 
					NotifyPropertyChanged("IsVisible");
				}
			} 
		}
		
		/// <summary>
		/// 対象項目番号属性
		/// 入力画面表示位置の0オリジン
		/// 管理項目の数量
		/// </summary>
		public int FieldIndex
		{ 
			get { return m_nFieldIndex; } 
			set
			{ 
				if (value != m_nFieldIndex) 
				{
					m_nFieldIndex = value; 
					NotifyPropertyChanged("FieldIndex");
				}
			} 
		}
		
		/// <summary>
		/// 入力値の値リストにする際のindex
		/// (0オリジン)
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public int InputValuesIndex
		{
			get
			{
				// Other field types give -1, which GetInputValueIndex passes on unchanged.
				// Otherwise one is subtracted: FieldIndex 3 gives 2, and FieldIndex 1 gives 0.
				if (IsInputOrPrintQuantityField == false) return -1;
				// p_nFieldIndexは、0オリジン + 1
				// なので、先頭は、印字枚数だから、
				// (FieldIndex - 1)
				return FieldIndex - 1;
			}
		}
		
		/// <summary>
		/// マスク相対位置（最大バイト数）
		/// 入力画面用 MaxLength
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public int MaxByte
		{ 
			// XmlIgnore means XmlSerializer neither writes nor reads MaxByte, so a deserialized
			// field keeps the constructor's 0 unless it is set elsewhere.
			get { return m_nMaxByte; } 
			set
			{ 
				if (value != m_nMaxByte) 
				{
					m_nMaxByte = value;
					NotifyPropertyChanged("MaxByte");
				}
			} 
		}
		#endregion

		#region メソッド

		/// <summary>
		/// 複製
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			// Each stored member is copied through its setter, MaxByte included, while the derived
			// role flags follow from the copied FieldType.
			return new FieldInformation()
			{
				ObjectID = this.ObjectID
				, Name = this.Name
				, FieldType = this.FieldType
				, IsSearchKey = this.IsSearchKey
				, IsEditable = this.IsEditable
				, IsVisible = this.IsVisible
				, FieldIndex = this.FieldIndex
				, MaxByte = this.MaxByte
			};
		}
		#endregion
	}
}
