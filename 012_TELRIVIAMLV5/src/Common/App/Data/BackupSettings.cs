/*
 * Holds the backup options: an enabled flag, a maximum number of kept backup files and a maximum
 * number of retention days, which default to true, 10 and 30. Each setter raises a change
 * notification only when the value actually changes.
 */
namespace TELRIVIA.MLV5.Common.App.Data {
    /// <summary>
    /// バックアップ設定クラスの定義
    /// </summary>
    public class BackupSettings : MLDataBase {
        /// <summary>
        /// バックアップ種別を取得します。
        /// </summary>
        public bool IsEnabled {
            get {
                return _isEnabled;
            }
            set {
                // Assigning the same value returns early, so listeners get no notification when
                // nothing changes.
                if (_isEnabled == value) {
                    return;
                }
                _isEnabled = value;
                base.NotifyPropertyChanged("IsEnabled");
            }
        }
        /// <summary>
        /// 最大保持バックアップファイル数を取得、設定します。
        /// </summary>
        public int MaxFileCount {
            get {
                return _maxFileCount;
            }
            set {
                if (_maxFileCount == value) {
                    return;
                }
                _maxFileCount = value;
                base.NotifyPropertyChanged("MaxFileCount");
            }
        }

        /// <summary>
        /// No range check is made, so zero or negative day counts are stored as given.
        /// </summary>
        public int MaxRetentionDayCount {//バックアップ最大保持日数
			get {return _maxRetentionDayCount; }
			set {
				if (_maxRetentionDayCount == value) { return; }
				_maxRetentionDayCount = value;
				base.NotifyPropertyChanged("MaxRetentionDayCount");
			}
		}

        /// <summary>
        /// データのクローンを作成します。
        /// </summary>
        /// <returns>通常のオブジェクト型にキャストしたデータクラスのクローン</returns>
        public override object Clone() {
            // The initializer goes through the setters. A fresh instance starts at the defaults,
            // so only values that differ from them raise notifications on the clone.
            return new BackupSettings {
                IsEnabled = _isEnabled,
                MaxFileCount = _maxFileCount,
                MaxRetentionDayCount = _maxRetentionDayCount
            };
        }
        /// <summary>
        /// バックアップ種別
        /// </summary>
        private bool _isEnabled = true;
        /// <summary>
        /// 最大保持バックアップファイル数
        /// </summary>
        private int _maxFileCount = 10;
		/// <summary>
		/// バックアップ最大保持日数
		/// </summary>
		private int _maxRetentionDayCount = 30;
	}
}
