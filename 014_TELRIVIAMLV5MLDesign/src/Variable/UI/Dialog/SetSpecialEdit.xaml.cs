/*
 * Code-behind for a dialog that edits special scaling settings bound through DataContext as
 * SpecialEditSettings. OK checks the settings only while special scaling is enabled: first the
 * library path, then the class name, then a test load through SpecialEdit.Validate. Each failed
 * check shows a warning, moves focus to the offending text box and returns, so the dialog stays
 * open. Only when every check passes does it set DialogResult to true and close. Exceptions from
 * OK and Help go to HandleException.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using MessageBoxResult = System.Windows.MessageBoxResult;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.Dialog
{
	/// <summary>
	/// 特殊な変倍設定を行うダイアログを表す。
	/// </summary>
	public partial class SetSpecialEdit : ThemedWindowBase
	{
		/// <summary>
		/// Resource keys resolved through GetString into localized message box texts and open-file
		/// dialog strings.
		/// </summary>
		private class Const
		{
			public struct ResourceKeys
			{
				public struct MessageBoxText
				{
					public const String W_LibrayNameEmpty = "MessageBoxText.W_LibrayNameEmpty";
					public const String W_LibrayNameNotExist = "MessageBoxText.W_LibrayNameNotExist";
					public const String W_LibrayNameInvalid = "MessageBoxText.W_LibrayNameInvalid";
					public const String W_ClassNameEmpty = "MessageBoxText.W_ClassNameEmpty";
					public const String W_LoadError = "MessageBoxText.W_LoadError";
					public const String W_LoadFailed = "MessageBoxText.W_LoadFailed";
				}

				public struct OpenFileDialog
				{
					public const String LibraryNameTitle = "OpenFileDialog.LibraryNameTitle";
					public const String LibraryNameFilter = "OpenFileDialog.LibraryNameFilter";
				}
			}
		}

		/// <summary>
		/// <see cref="SetSpecialEdit"/> クラスの新しいインスタンスを初期化する。
		/// </summary>
		public SetSpecialEdit()
		{
			InitializeComponent();
			this.Title = this.GetString("Window.Title");
		}

		/// <summary>
		/// Null when DataContext is not a SpecialEditSettings instance.
		/// </summary>
		SpecialEditSettings MyData
		{
			get
			{
				return this.DataContext as SpecialEditSettings;
			}
		}

		/// <summary>
		/// <see cref="ThemedWindowBase.Loaded"/> イベントハンドラにおける処理を行う。
		/// </summary>
		/// <param name="sender">イベントハンドラを呼び出すオブジェクト。</param>
		/// <param name="e">イベント引数を格納している <see cref="RoutedEventArgs"/>。</param>
		private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
		{
			// 特殊変倍設定
			this.chkSpecial.Focus();
		}

		/// <summary>
		/// <see cref="Button.Click"/> イベントハンドラにおける処理を行う。
		/// </summary>
		/// <param name="sender">イベントハンドラを呼び出すオブジェクト。</param>
		/// <param name="e">イベント引数を格納している <see cref="RoutedEventArgs"/>。</param>
		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// When special scaling is disabled, all validation is skipped and the dialog
				// closes with a true result.
				if (this.MyData.IsEnabled)
				{
					// 特殊変倍ライブラリ名
					String libraryName = this.MyData.LibraryName;
					// A relative library name is resolved against the executing assembly's file
					// path, which comes from the escaped code base URI as a local path, so the
					// existence check does not depend on the current directory.
					if (!String.IsNullOrEmpty(libraryName)
						&& !Path.IsPathRooted(libraryName))
					{
						libraryName = LibString.GetRootedPathFromBasePath(
							new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath,
							this.MyData.LibraryName);
					}
					EnumCheckParamResult result = LibString.IsFilePath(libraryName, true);
					switch (result)
					{
						case EnumCheckParamResult.Empty:
							MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_LibrayNameEmpty), MessageBoxButton.OK);
							this.txtLibraryName.Focus();
							return;
						case EnumCheckParamResult.NotExist:
							MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_LibrayNameNotExist), MessageBoxButton.OK);
							this.txtLibraryName.Focus();
							return;
						// Any result other than Empty, NotExist or OK falls back to the generic
						// invalid-name warning.
						default:
							if (result != EnumCheckParamResult.OK)
							{
								MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_LibrayNameInvalid), MessageBoxButton.OK);
								this.txtLibraryName.Focus();
								return;
							}
							break;
					}

					// クラス名
					if (String.IsNullOrEmpty(this.MyData.ClassName))
					{
						MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_ClassNameEmpty), MessageBoxButton.OK);
						this.txtClassName.Focus();
						return;
					}
					// ロード
					String exceptionMessage;
					// The test load reports LoadFailed together with an exception message, which
					// is formatted into the load-error text. Any other non-OK result gets the
					// plain load-failed text.
					EnumSpecialEditResult specialEditResult = SpecialEdit.Validate(this.MyData.LibraryName, this.MyData.ClassName, out exceptionMessage);
					if (specialEditResult == EnumSpecialEditResult.LoadFailed)
					{
						MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_LoadError, exceptionMessage), MessageBoxButton.OK);
						this.txtClassName.Focus();
						return;
					}
					if (specialEditResult != EnumSpecialEditResult.OK)
					{
						MessageBoxBase.ShowWarnningLevelMessage(this.GetString(Const.ResourceKeys.MessageBoxText.W_LoadFailed), MessageBoxButton.OK);
						this.txtClassName.Focus();
						return;
					}

				}

				// 生成（特殊変倍設定の引数は空白入力チェックを行わない）
				this.DialogResult = true;
				// The validation above does not check the special scaling arguments for blank
				// input, so they pass through unchecked.
				this.Close();
			}
			catch (Exception ex)
			{
				// The exception is handled here instead of escaping the click handler, and the
				// dialog stays open because DialogResult was not set.
				this.HandleException(ex);
			}
		}

		/// <summary>
		/// <see cref="Button.Click"/> イベントハンドラにおける処理を行う。
		/// </summary>
		/// <param name="sender">イベントハンドラを呼び出すオブジェクト。</param>
		/// <param name="e">イベント引数を格納している <see cref="RoutedEventArgs"/>。</param>
		private void btnHelp_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Shows the help topic identified by this window's HelpId.
				MLDesign.Manager.App.ShowHelp(this.HelpId);
			}
			catch (Exception ex)
			{
				this.HandleException(ex);
			}
		}
	}
}
