/*
 * Keeps the date view's command state and enabled state in line with the application, and saves
 * the date popup and dialog sizes into the shared window size settings. CreateUIElement hooks the
 * date view model's property changes during UI creation, and ViewModel_PropertyChanged copies each
 * changed size into MLPrint.Manager.App.WindowSettings. InitializeEvents must be called separately
 * to follow application status changes.
 */
using System;

using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLPrint.App;

namespace TELRIVIA.MLV5.MLPrint.Date
{
	public class Manager : Common.Date.ManagerBase
	{
		public Manager()
		{
			this.IsInitialized = false;
		}

		public override bool IsCommandEnabled
		{
			get
			{
				// True only when both hold, so Default status while in PreSetting mode still gives
				// false.
				if (MLPrint.Manager.App.OperationMode != EnumOperationMode.PreSetting && MLPrint.Manager.App.ApplicationStatus == EnumApplicationStatus.Default)
				{
					return true;
				}

				return false;
			}
		}

		public override void CreateUIElement()
		{
			//-----
			// 親クラスのメソッドをコールする
			//-----
			base.CreateUIElement();
			//-----

			//-----
			// UIElement 生成中ならば、EventHandler 追加処理を行う
			//-----
			if (MLPrint.Manager.App.IsCreateUIElement)
			{
				//-----
				// View Model Event Handler 追加
				//-----
				this.DateView.ViewModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.ViewModel_PropertyChanged);
				//-----
			}
			//-----
		}

		public override bool Initialize(out string sError)
		{
			// IsInitialized turns true only after the base succeeds; on failure sError comes from
			// the base.
			if (!base.Initialize(out sError))
			{
				return false;
			}

			this.IsInitialized = true;

			return true;
		}

		/// <summary>
		/// Each call adds another handler, so calling it twice runs App_StatusChanged twice per
		/// change.
		/// </summary>
		public void InitializeEvents()
		{
			// ステータス変更イベント
			MLPrint.Manager.App.StatusChanged += new App.Manager.StatusChangedEventHandler(this.App_StatusChanged);
		}

		private void App_StatusChanged(EnumOperationMode eOldOperationMode, EnumApplicationStatus eOldApplicationStatus, EnumOperationMode eNewOperationMode, EnumApplicationStatus eNewApplicationStatus)
		{
			// Only the new status is checked; the mode and old values are ignored.
			if (eNewApplicationStatus == EnumApplicationStatus.Default)
			{
				this.ViewModel.IsEnabled = true;
			}
			else
			{
				this.ViewModel.IsEnabled = false;
			}
		}

		#region Date View
		// ウインドウサイズ変更
		private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (this.DateView == null)
			{
				return;
			}

			if (this.DateView.ViewModel == null)
			{
				return;
			}

			// A setting is written, and IsEditing set, only when its value differs, so a repeated
			// notification of the same size leaves settings unedited; other property names do
			// nothing.
			switch (e.PropertyName)
			{
				case "PopupWidth":
				{
					if (!object.Equals(MLPrint.Manager.App.WindowSettings.SizeSettings.DateTimePopupWidth, this.DateView.ViewModel.PopupWidth))
					{
						MLPrint.Manager.App.WindowSettings.SizeSettings.DateTimePopupWidth = this.DateView.ViewModel.PopupWidth;

						MLPrint.Manager.App.WindowSettings.IsEditing = true;
					}

					break;
				}

				case "PopupHeight":
				{
					if (!object.Equals(MLPrint.Manager.App.WindowSettings.SizeSettings.DateTimePopupHeight, this.DateView.ViewModel.PopupHeight))
					{
						MLPrint.Manager.App.WindowSettings.SizeSettings.DateTimePopupHeight = this.DateView.ViewModel.PopupHeight;

						MLPrint.Manager.App.WindowSettings.IsEditing = true;
					}

					break;
				}

				case "DialogWidth":
				{
					if (!object.Equals(MLPrint.Manager.App.WindowSettings.SizeSettings.DateTimeDialogWidth, this.DateView.ViewModel.DialogWidth))
					{
						MLPrint.Manager.App.WindowSettings.SizeSettings.DateTimeDialogWidth = this.DateView.ViewModel.DialogWidth;

						MLPrint.Manager.App.WindowSettings.IsEditing = true;
					}

					break;
				}

				case "DialogHeight":
				{
					if (!object.Equals(MLPrint.Manager.App.WindowSettings.SizeSettings.DateTimeDialogHeight, this.DateView.ViewModel.DialogHeight))
					{
						MLPrint.Manager.App.WindowSettings.SizeSettings.DateTimeDialogHeight = this.DateView.ViewModel.DialogHeight;

						MLPrint.Manager.App.WindowSettings.IsEditing = true;
					}

					break;
				}
			}
		}
		#endregion
	}
}
