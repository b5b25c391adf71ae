/*
 * Holds the printer-convert application's option settings and its dialog actions on top of
 * ManagerBase. Initialize runs the base start-up first and only then reads the options XML from
 * the data folder, so DataFolder must be usable before options load. EditOption hands a clone of
 * the current settings to the Option dialog. Only when the dialog returns OK does it adopt the
 * edited object and write it back through SaveOptionData. Loading and saving share
 * m_oOptionSettings and the same file path.
 */
using System;
using System.Reflection;
using System.IO;
using System.Xml.Serialization;
using System.Windows;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.PrinterConvert.App.UI.Dialog;
using static TELRIVIA.MLV5.Common.App.StringResource;
using Library = TELRIVIA.MLV5.Common.File.Library;

namespace TELRIVIA.MLV5.PrinterConvert.App
{
	public class Manager : Common.App.ManagerBase
	{
		/// <summary>オプション設定</summary>
		OptionSettings m_oOptionSettings;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Manager()
		{
			// The application type is set first because Name below is looked up from it.
			ApplicationType = EnumApplicationType.PrinterConvert;

			Name = DisplayStringAttributeApp.GetEnumDisplayString(typeof(EnumApplicationType), ApplicationType);

			// The version text is formatted from this executing assembly's version.
			m_sApplicationVersion = string.Format("{0}", Assembly.GetExecutingAssembly().GetName().Version);
		}

		#region プロパティ

		/// <summary>
		/// アプリケーションオプション情報
		/// </summary>
		public OptionSettings OptionSettings
		{
			get { return m_oOptionSettings; }
			private set { m_oOptionSettings = value; }
		}

		/// <summary>オプションファイルのパスを取得する</summary>
		string OptionFilePath
		{
			// The file is always PrinterConvert.Option.xml directly under DataFolder, so load and
			// save agree on one path.
			get { return Path.Combine(DataFolder, PrivateConst.OptionSettingsFileName); }
		}
		#endregion

		#region パブリックメソッド

		/// <summary>
		/// 初期化します。
		/// </summary>
		/// <param name="sError">エラーメッセージ</param>
		/// <returns>true:正常　false:異常</returns>
		public override bool Initialize(out string sError)
		{
			sError = string.Empty;

			// Base initialization must succeed first; its error text is passed on as is, and
			// options are not read.
			if (!base.Initialize(out sError))
			{
				return false;
			}

			// 情報ファイル読み込み
			if (!LoadOptionData(out sError))
			{
				sError = MessageBoxText.GetLoadOptionFile(sError);
				return false;
			}

			return true;
		}

		/// <summary>
		/// オプションを編集します
		/// </summary>
		/// <returns>処理結果</returns>
		public EnumResult EditOption()
		{
			// クローンを作成する
			Option oOption = new Option();
			// The dialog edits a clone, so Cancel leaves the held settings untouched. The clone
			// carries the current FileVersion rather than the source's value.
			oOption.DataContext = m_oOptionSettings.Clone() as OptionSettings;

			// ダイアログ表示
			EnumResult eRes = oOption.ShowDialog();

			// キャンセルボタン押下
			if (eRes != EnumResult.OK) return eRes;

			// 編集結果を反映する
			m_oOptionSettings = oOption.DataContext as OptionSettings;

			// オプションを保存
			SaveOptionData();

			return eRes;
		}

		/// <summary>
		/// バージョンダイアログを表示する
		/// </summary>
		public EnumResult ShowVersion()
		{
			try
			{
				Exception ex;
				// The version dialog reports failure either as EnumResult.Error with the exception
				// in ex, or by throwing. Both paths pass the exception to HandleException, show
				// the same error message, and return Error.
				var res = new UI.Dialog.Version().ShowDialog(out ex);
				if (res == EnumResult.Error)
				{
					HandleException(ex, false);

					MessageBoxBase.ShowErrorLevelMessage(MessageBoxText.GetShowVersionFailed(ex), MessageBoxButton.OK, null, "#AppName#");
				}
				return res;
			}
			catch (Exception ex)
			{
				HandleException(ex, false);

				MessageBoxBase.ShowErrorLevelMessage(MessageBoxText.GetShowVersionFailed(ex), MessageBoxButton.OK, null, "#AppName#");
				return EnumResult.Error;
			}
		}

		/// <summary>
		/// アプリケーションを終了する
		/// </summary>
		public void Exit()
		{
			// 自身で終了を決定しているので、ウインドウの終了要求とする
			TELRIVIA.MLV5.PrinterConvert.Manager.Window.Main.Close();
		}
		#endregion

		#region プライベートメソッド

		/// <summary>オプションファイルを読み込む</summary>
		/// <param name="sError">エラー文字列</param>
		/// <returns>成否</returns>
		bool LoadOptionData(out string sError)
		{
			bool bRes = false;
			sError = string.Empty;

			try
			{
				string sFilePath = OptionFilePath;
				// A missing file is not treated as an error: nothing is read, and the finally
				// block below supplies defaults.
				if (System.IO.File.Exists(sFilePath))
				{
					using (Stream stream = new FileStream(sFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
					{
						XmlSerializer serializer = new XmlSerializer(typeof(OptionSettings));
						// The as cast yields null if the result is not an OptionSettings, which
						// the finally block then treats like a missing file.
						this.OptionSettings = serializer.Deserialize(stream) as OptionSettings;
						bRes = true;
					}
				}
			}
			catch (Exception ex)
			{
				HandleException(ex, false);

				sError = MessageBoxText.GetLoadOptionFile(ex.Message);
			}
			finally
			{
				// Runs on every path. When no settings are held (missing file, null result, or a
				// failure before the first assignment), a default OptionSettings is installed and
				// true is returned, so OptionSettings is non-null after this method.
				if (OptionSettings == null)
				{
					OptionSettings = new OptionSettings();
					bRes = true;
				}
			}

			return bRes;
		}

		/// <summary>オプションファイルを保存する</summary>
		/// <returns>成否</returns>
		bool SaveOptionData()
		{
			try
			{
				// The folder is created on demand so the first save works even before the data
				// folder exists.
				string sDirPath = Path.GetDirectoryName(OptionFilePath);
				if (!Directory.Exists(sDirPath))
				{
					Library.CreateFolder(sDirPath);
				}

				string sError;
				// Save failures arrive either as a non-OK result or as an exception. Each shows
				// the save-error message box and returns false.
				EnumSaveResult enmResult = Library.SaveFile(OptionFilePath, OptionSettings, out sError, FileShare.Read);
				if (enmResult != EnumSaveResult.OK)
				{
					MessageBoxBase.ShowErrorLevelMessage(MessageBoxText.GetSaveOptionFile(sError), MessageBoxButton.OK, null, "#AppName#");
					return false;
				}

				return true;
			}
			catch (Exception ex)
			{
				HandleException(ex, false);

				MessageBoxBase.ShowErrorLevelMessage(MessageBoxText.GetSaveOptionFile(ex.Message), MessageBoxButton.OK, null, "#AppName#");
				return false;
			}
		}
		#endregion

		#region プライベートクラス

		/// <summary>
		/// 定数クラス
		/// </summary>
		private class PrivateConst
		{
			/// <summary>
			/// オプションファイル名
			/// </summary>
			public const string OptionSettingsFileName = "PrinterConvert.Option.xml";
		}
		#endregion
	}
}
