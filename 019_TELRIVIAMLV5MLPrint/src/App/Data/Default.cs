using System;

namespace TELRIVIA.MLV5.MLPrint.App.Data
{
	using Manager = TELRIVIA.MLV5.MLPrint.Manager;
	/// <summary>
	/// 基準日 をあらわすクラス
	/// </summary>
	public class Default : TELRIVIA.MLV5.Common.MLDataBase
	{
		/// <summary>
		/// 日付をあらわします
		/// </summary>
		private DateTime m_dtBaseDate = System.DateTime.Now;

		/// <summary>
		/// Read once per instance, when it is created. A clone therefore takes the
		/// MaintenanceSettings current at clone time, not the source's reference. The first
		/// instance is made while the application manager itself is being built, before it is
		/// reachable, and then holds no settings.
		/// </summary>
		private TELRIVIA.MLV5.Common.App.Data.MaintenanceSettings m_oSettings = Manager.App?.MaintenanceSettings;

		public Default()
		{
			if( m_oSettings != null && m_oSettings.BaseDateSetting.AllowSpecifyTime )
			{
				m_dtBaseDate = System.DateTime.Now;
			}
		}

		/// <summary>
		/// 日付をあらわします
		/// </summary>
		public DateTime BaseDate
		{
			get { return m_dtBaseDate; }
			// DateTime.CompareTo compares ticks only. A value that differs only in Kind is not
			// stored and raises no notification.
			set
			{
				//一致しない時だけ値を設定
				if ( this.m_dtBaseDate.CompareTo( value ) != 0 )
				{
					this.m_dtBaseDate = value;
					this.NotifyPropertyChanged( "BaseDate" );
				}
			}
		}

		/// <summary>
		/// 時刻が入力された初期値を取得します
		/// </summary>
		public bool IsTimeInputSet
		{
			get
			{
				// Requires MaintenanceSettings to be non-null, since unlike the constructor there
				// is no null check here.
				return m_oSettings.BaseDateSetting.AllowSpecifyTime;
			}
		}

		/// <summary>
		/// ユーザによる基準日入力が発生したかをあらわします
		/// </summary>
		private bool m_bHasUserInput = false;
		/// <summary>
		/// ユーザによる基準日入力が発生したかをあらわします
		/// </summary>
		/// <remarks>
		/// ユーザによる基準日入力が発生したかをあらわします
		/// </remarks>
		public bool HasUserInput
		{
			get { return m_bHasUserInput; }
			set
			{
				//一致しない時だけ値を設定
				if ( this.m_bHasUserInput != value )
				{
					this.m_bHasUserInput = value;
					this.NotifyPropertyChanged( "HasUserInput" );
				}
			}
		}

		private bool m_bIsUsingSystemDate = false;
		/// <summary>
		/// 日付モードがシステム日付かをあらわす
		/// </summary>
		public bool IsUsingSystemDate
		{
			get { return m_bIsUsingSystemDate; }
			set
			{
				// Unlike the other setters, this notifies on every assignment, even when the value
				// is unchanged.
				m_bIsUsingSystemDate = value;
				this.NotifyPropertyChanged( "IsUsingSystemDate" );
			}
		}

		/// <summary>
		/// クローン
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			Default oCloned = new Default
			{
				BaseDate = this.BaseDate,
				HasUserInput = this.HasUserInput,
				IsUsingSystemDate = this.IsUsingSystemDate
			};
			return oCloned;
		}
	}
}
