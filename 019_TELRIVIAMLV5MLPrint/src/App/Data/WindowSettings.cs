using System;

namespace TELRIVIA.MLV5.MLPrint.App.Data
{
	/// <summary>
	/// 設定 画面のダイアログ設定 をあらわすクラス
	/// </summary>
	[Serializable]
	public class WindowSettings
	{
		/// <summary>
		/// 変更前の値を保持しているかを表します
		/// </summary>
		private bool m_bIsEditings = false;

		/// <summary>
		/// 窓の大きさ をあらわします
		/// </summary>
		private SizeParam m_oSizeParam = null;

		/// <summary>
		/// Both fields start from a known state: not editing, and a SizeParam holding the defaults.
		/// SizeSettings stays non-null until a caller assigns null.
		/// </summary>
		public WindowSettings()
		{
			m_bIsEditings = false;
			m_oSizeParam = new SizeParam();
		}

		/// <summary>
		/// 変更前の値を保持しているかを表します
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public bool IsEditing
		{
			// Excluded from XML serialization, so a loaded instance starts at false.
			get { return m_bIsEditings; }
			set { m_bIsEditings = value; }
		}

		/// <summary>
		/// 窓の大きさ をあらわします
		/// </summary>
		public SizeParam SizeSettings
		{
			get { return m_oSizeParam; }
			set { m_oSizeParam = value; }
		}

		/// <summary>
		/// クローン
		/// </summary>
		public WindowSettings Clone()
		{
			// The copy keeps the constructor's false IsEditing, because only SizeSettings is
			// carried over. A null source value stays null rather than becoming a fresh default.
			WindowSettings oCloned = new WindowSettings();

			//各値別に精査してコピーを行います

			if (this.SizeSettings != null) oCloned.SizeSettings = this.SizeSettings.Clone();
			else oCloned.SizeSettings = null;

			return oCloned;
		}

		/// <summary>
		/// 窓設定 で使用される定数をあらわします
		/// </summary>
		public class Const
		{
			/// <summary>
			/// 窓がデフォルト状態の時の幅の初期値
			/// </summary>
			public const double DefaultDefaultDialogWidth = 580;

			/// <summary>
			/// 窓がデフォルト状態の時の高さの初期値
			/// </summary>
			public const double DefaultDefaultDialogHeight = 548;
		}

		/// <summary>
		/// 窓の大きさをあらわすクラス
		/// </summary>
		public class SizeParam
		{
			/// <summary>
			/// 窓がデフォルト状態の時の幅
			/// </summary>
			private double m_nDefaultDialogWidth = Const.DefaultDefaultDialogWidth;
			/// <summary>
			/// 窓がデフォルト状態の時の幅
			/// </summary>
			/// <remarks>
			/// 窓がデフォルト状態の時の幅
			/// </remarks>
			public double DefaultDialogWidth
			{
				// There is no range check. Zero, negative or NaN sizes are stored as given.
				get { return m_nDefaultDialogWidth; }
				set { m_nDefaultDialogWidth = value; }
			}

			/// <summary>
			/// 窓がデフォルト状態の時の高さ
			/// </summary>
			private double m_nDefaultDialogHeight = Const.DefaultDefaultDialogHeight;
			/// <summary>
			/// 窓がデフォルト状態の時の高さ
			/// </summary>
			/// <remarks>
			/// 窓がデフォルト状態の時の高さ
			/// </remarks>
			public double DefaultDialogHeight
			{
				get { return m_nDefaultDialogHeight; }
				set { m_nDefaultDialogHeight = value; }
			}

			/// <summary>
			/// 日時入力画面がポップアップ状態の時の幅
			/// </summary>
			private double m_nDateTimePopupWidth = System.Double.NaN;
			/// <summary>
			/// 日時入力画面がポップアップ状態の時の幅
			/// </summary>
			/// <remarks>
			/// 日時入力画面がポップアップ状態の時の幅
			/// </remarks>
			public double DateTimePopupWidth
			{
				// Starts as NaN, meaning no size has been stored yet. Test it with double.IsNaN,
				// since NaN never equals anything, itself included.
				get { return m_nDateTimePopupWidth; }
				set { m_nDateTimePopupWidth = value; }
			}

			/// <summary>
			/// 日時入力画面がポップアップ状態の時の高さ
			/// </summary>
			private double m_nDateTimePopupHeight = System.Double.NaN;
			/// <summary>
			/// 日時入力画面がポップアップ状態の時の高さ
			/// </summary>
			/// <remarks>
			/// 日時入力画面がポップアップ状態の時の高さ
			/// </remarks>
			public double DateTimePopupHeight
			{
				get { return m_nDateTimePopupHeight; }
				set { m_nDateTimePopupHeight = value; }
			}

			/// <summary>
			/// 日時入力画面がダイアログ状態の時の幅
			/// </summary>
			private double m_nDateTimeDialogWidth = Const.DefaultDefaultDialogWidth;
			/// <summary>
			/// 日時入力画面がダイアログ状態の時の幅
			/// </summary>
			/// <remarks>
			/// 日時入力画面がダイアログ状態の時の幅
			/// </remarks>
			public double DateTimeDialogWidth
			{
				// The dialog-state date-entry size starts from the main dialog's defaults, 580 by
				// 548.
				get { return m_nDateTimeDialogWidth; }
				set { m_nDateTimeDialogWidth = value; }
			}

			/// <summary>
			/// 日時入力画面がダイアログ状態の時の高さ
			/// </summary>
			private double m_nDateTimeDialogHeight = Const.DefaultDefaultDialogHeight;
			/// <summary>
			/// 日時入力画面がダイアログ状態の時の高さ
			/// </summary>
			/// <remarks>
			/// 日時入力画面がダイアログ状態の時の高さ
			/// </remarks>
			public double DateTimeDialogHeight
			{
				get { return m_nDateTimeDialogHeight; }
				set { m_nDateTimeDialogHeight = value; }
			}

			/// <summary>
			/// クローン
			/// </summary>
			public SizeParam Clone()
			{
				// Sets the backing fields directly. Every member is a double, so the copy shares
				// no state with the source. A field added to SizeParam must be added here too, or
				// the copy falls back to its default.
				return new SizeParam
				{
					m_nDefaultDialogWidth = this.DefaultDialogWidth,
					m_nDefaultDialogHeight = this.DefaultDialogHeight,
					m_nDateTimePopupWidth = this.DateTimePopupWidth,
					m_nDateTimePopupHeight = this.DateTimePopupHeight,
					m_nDateTimeDialogWidth = this.DateTimeDialogWidth,
					m_nDateTimeDialogHeight = this.DateTimeDialogHeight
				};
			}
		}
	}
}
