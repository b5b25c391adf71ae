/*
 * Holds the input options: whether search runs asynchronously, how search text is matched, and the
 * keypad key pattern and action. Each value is a change-notifying property. A setter stores the
 * new value and calls NotifyPropertyChanged with the matching static name string only when the
 * value really changes. Clone builds a new instance and copies all four values through those same
 * setters.
 */
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Preset;
using System;

namespace TELRIVIA.MLV5.MLPresetPrint.App.Data
{
	/// <summary>
	/// アプリケーションの入力に関する動作オプションを表すオブジェクトを定義します。
	/// </summary>
	public class InputSettings : MLDataBase
	{
		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		public InputSettings()
		{
			// Defaults are asynchronous search and prefix matching. The two keypad fields are not
			// set here, so they keep their enum default, the zero-valued member.
			_isSearchAsynchronous = true;
			_searchMatchingPreference = EnumMatchingPreference.PrefixMatch;
		}

		#region プロパティ
		/// <summary>
		/// 非同期処理を行うかどうかを判定する値を取得または設定します。
		/// </summary>
		public bool IsSearchAsynchronous
		{
			get
			{
				return _isSearchAsynchronous;
			}
			set
			{
				// Comparing first means that assigning the current value again raises no
				// notification, so listeners see only real changes.
				if (_isSearchAsynchronous != value)
				{
					_isSearchAsynchronous = value;
					NotifyPropertyChanged(IsSearchAsynchronousPropertyName);

				}
			}
		}

		/// <summary>
		/// 検索時のマッチング方法を取得または設定します。
		/// </summary>
		public EnumMatchingPreference SearchMatchingPreference
		{
			get
			{
				return _searchMatchingPreference;
			}
			set
			{
				if (_searchMatchingPreference != value)
				{
					_searchMatchingPreference = value;
					NotifyPropertyChanged(SearchMatchingPreferencePropertyName);

				}
			}
		}

		/// <summary>
		/// キーパッドキーの振り分けのパターン
		/// </summary>
		public EnumNumericKeyPattern NumericKeyPattern
		{
			get
			{
				return _numericKeyPattern;
			}
			set
			{
				if (_numericKeyPattern != value)
				{
					_numericKeyPattern = value;
					NotifyPropertyChanged(NumericKeyPatternPropertyName);

				}
			}
		}

		/// <summary>
		/// キーパッドキーによる操作
		/// </summary>
		public EnumNumericKeyAction NumericKeyAction
		{
			get
			{
				return _numericKeyAction;
			}
			set
			{
				if (_numericKeyAction != value)
				{
					_numericKeyAction = value;
					NotifyPropertyChanged(NumericKeyActionPropertyName);

				}
			}
		}
		/// <summary>
		/// The returned strings are exactly the property names, and the setters pass them to
		/// NotifyPropertyChanged. Renaming a property without changing its string would send a name
		/// that listeners matching on it no longer recognise.
		/// </summary>
		public static String IsSearchAsynchronousPropertyName
		{
			get
			{
				return "IsSearchAsynchronous";
			}
		}
		public static String SearchMatchingPreferencePropertyName
		{
			get
			{
				return "SearchMatchingPreference";
			}
		}
		public static String NumericKeyPatternPropertyName
		{
			get
			{
				return "NumericKeyPattern";
			}
		}
		public static String NumericKeyActionPropertyName
		{
			get
			{
				return "NumericKeyAction";
			}
		}
		#endregion
		#region privateメンバ変数
		private bool _isSearchAsynchronous;

		private EnumMatchingPreference _searchMatchingPreference;

		private EnumNumericKeyPattern _numericKeyPattern;

		private EnumNumericKeyAction _numericKeyAction;

		#endregion
		#region インスタンスメソッド
		/// <summary>
		/// 自インスタンスの複製を作成します。
		/// </summary>
		/// <returns>複製したオブジェクト。</returns>
		public override object Clone()
		{
			// The object initializer runs the setters. Any value that differs from the constructor
			// defaults raises a notification on the new copy before anyone can subscribe to it.
			// All four values are enums or bool, so the copy shares nothing with the source.
			return new InputSettings()
			{
				IsSearchAsynchronous = this.IsSearchAsynchronous,
				SearchMatchingPreference = this.SearchMatchingPreference,
				NumericKeyAction = this.NumericKeyAction,
				NumericKeyPattern = this.NumericKeyPattern
			};
		}
		#endregion

	}
}
