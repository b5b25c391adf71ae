/*
 * Serves as the base for dialog windows on DevExpress ThemedWindow, with defaults of size to
 * content, centred on the owner, hidden from the taskbar, a fixed theme and only a close button.
 * Each ShowDialog overload first makes the application's loaded main window the owner, then maps
 * the nullable dialog result to EnumResult; two overloads turn exceptions into Error. Help works
 * through Win32. Once the native window exists, OnSourceInitialized changes its style bits, adds
 * the title-bar help button, and hooks window messages. The help command and F1 both call
 * App.ShowHelp with HelpId. Helpers for resource strings and for logging and showing exceptions
 * are also included.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

using DevExpress.Xpf.Core;

namespace TELRIVIA.MLV5.Controls
{
	public class ThemedWindowBase : ThemedWindow
	{
		// コンストラクタ
		public ThemedWindowBase()
		{
			// These are defaults only; derived windows may change them after this constructor
			// runs.
			SizeToContent		= System.Windows.SizeToContent.WidthAndHeight;
			WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
			
			ShowInTaskbar		= false;
			ThemeManager.SetThemeName(this, "Office2019Colorful");
			Padding				= new System.Windows.Thickness(0, 0, 0, 0);
			ControlBoxButtonSet	= ControlBoxButtons.CloseButton;
		}
		public bool IsResizable
		{
			// Any ResizeMode other than NoResize counts as resizable, and setting true always
			// picks CanResizeWithGrip.
			get	{ return !(ResizeMode == System.Windows.ResizeMode.NoResize); }
			set	
			{ 
				if (value == true) { ResizeMode = System.Windows.ResizeMode.CanResizeWithGrip; }
				else { ResizeMode = System.Windows.ResizeMode.NoResize; }
			} 
		}

		public string	HelpId
		{
			get { return m_sHelpId; }
			set { m_sHelpId = value; }
		}
		public bool		HelpButton
		{
			get	{ return m_bHelpButton; }
			set
			{
				// Changes the live native window's extended style at once. The stored flag is also
				// read by OnSourceInitialized, which applies it when the native window is created.
				IntPtr hWnd = new WindowInteropHelper(this).Handle;
				uint v = GetWindowLong(hWnd, GWL_EXSTYLE);

				// OR sets the help bit and AND with its complement clears it; other bits are kept.
				if (value == true) { v |= (uint)WindowStyles.WS_EX_CONTEXTHELP; }
				else { v &= ~((uint)WindowStyles.WS_EX_CONTEXTHELP); }
				SetWindowLong(hWnd, GWL_EXSTYLE, v);

				m_bHelpButton = value;
			}
		}
		public EnumResult ShowDialog()
		{
			SetOwnerWindow();

			// A null DialogResult, meaning the window closed without setting one, counts as
			// Cancel, the same as false.
			if (!base.ShowDialog().GetValueOrDefault()) { return EnumResult.Cancel; }

			return EnumResult.OK;
		}
		public EnumResult ShowDialog(Window oOwner)
		{
			SetOwnerWindow();

			// An explicit owner replaces the main window chosen by SetOwnerWindow; null keeps that
			// choice.
			if (oOwner != null) { Owner = oOwner; }

			if (!base.ShowDialog().GetValueOrDefault()) { return EnumResult.Cancel; }

			return EnumResult.OK;
		}
		public EnumResult ShowDialog(out string sError)
		{
			sError = string.Empty;

			try
			{
				SetOwnerWindow();
				// Exceptions from setting the owner or from the dialog itself are caught; their
				// message is returned with Error.
				return base.ShowDialog().GetValueOrDefault() ? EnumResult.OK : EnumResult.Cancel;
			}
			catch (Exception ex)
			{
				sError = ex.Message;
				return EnumResult.Error;
			}
		}

		public EnumResult ShowDialog(out Exception oException)
		{
			oException = null;

			try
			{
				SetOwnerWindow();
				return base.ShowDialog().GetValueOrDefault() ? EnumResult.OK : EnumResult.Cancel;
			}
			catch (Exception ex)
			{
				oException = ex;
				return EnumResult.Error;
			}
		}
		protected override void OnPreviewKeyDown(System.Windows.Input.KeyEventArgs e)
		{
			base.OnPreviewKeyDown(e);

			// ヘルプ呼び出し
			if ((e.Key == Key.F1) && (HelpButton == true))
			{ 
				MLV5.Manager.App.ShowHelp(HelpId);
				e.Handled = true;
			}
		}
		protected override void OnSourceInitialized(EventArgs e)
		{
			try 
			{ 
				// The base call runs first so that the window handle and HwndSource exist for the
				// style changes.
				base.OnSourceInitialized(e);

				// ウィンドウを取得し、拡張プロパティを変更
				var _helper = new WindowInteropHelper(this); 
				IntPtr hWnd = new WindowInteropHelper(this).Handle;

				uint dwValue = GetWindowLong(hWnd, GWL_STYLE);
				// WS_POPUPWINDOW combines the popup, border and system-menu bits, so all three are
				// cleared together.
				dwValue &= ~((uint)WindowStyles.WS_POPUPWINDOW); 
				SetWindowLong(hWnd, GWL_STYLE, dwValue);

				dwValue = GetWindowLong(hWnd, GWL_EXSTYLE);
				dwValue |= (uint)WindowStyles.WS_EX_DLGMODALFRAME;

				if (HelpButton == true) { dwValue |= (uint)WindowStyles.WS_EX_CONTEXTHELP; }
				SetWindowLong(hWnd, GWL_EXSTYLE, dwValue);

				HwndSource hwndSource = (HwndSource)PresentationSource.FromVisual(this);
				hwndSource.AddHook(HelpHook);
			}
			catch {}
		}
		protected string GetString(string sKey)
		{ 
			// The as cast yields null for a non-string resource.
			return LibString.ConvertEscapeSequence(FindResource(sKey) as string); 
		}
		protected string GetString(string sKey, params object[] oArgs)
		{
			string sFormat = GetString(sKey);
			// Returns null when the format is empty or when string.Format throws, for example a
			// format using {1} with one argument.
			if (string.IsNullOrEmpty(sFormat)) { return null; }

			try { return string.Format(sFormat, oArgs); }
			catch { return null; }
		}
		protected object GetResource(object oKey)
		{
			return FindResource(oKey);
		}
		protected void ShowExceptionMessage(string sTextKey, Exception oException)
		{
			// 文字列取得
			bool bResult = false;
			string sText = string.Empty;

			// If the lookup throws, only the exception message is shown.
			try 
			{
				if (string.IsNullOrEmpty(sTextKey) == true) { sText = string.Empty; }
				else { sText = GetString(sTextKey); }
			}
			catch { bResult = false; }

			if (bResult == false)
			{
				StringBuilder sbMessage	= new StringBuilder();
				if (string.IsNullOrEmpty(sText) == false) { sbMessage.AppendLine(sText); }
				if (oException != null) { sbMessage.Append(oException.Message); }
				MessageBoxBase.ShowErrorLevelMessage(sbMessage.ToString(), MessageBoxButton.OK, null, "#AppName#");
			}
		}
		protected void HandleException(Exception oException, bool bShowMessage)
		{
			// An empty key shows only the exception message.
			HandleException("", oException, bShowMessage);
		}
		protected void HandleException(string sTextKey, Exception oException, bool bShowMessage)
		{
			// エラーログ出力
			MLV5.Manager.App.OutputExceptionLog(oException);

			if (bShowMessage == true) 
			{
				// メッセージ表示
				ShowExceptionMessage(sTextKey, oException);
			}
		}
		
		// プライベートメソッド
		private void SetOwnerWindow()
		{
			// メインウィンドウを取得
			Window oMainWindow = null;
			if ((MLV5.Manager.App != null) && (MLV5.Manager.App.MainWindow != null)) { oMainWindow = MLV5.Manager.App.MainWindow; }

			// メインウィンドウがある場合は、Ownerを設定
			if ((oMainWindow != null) && (oMainWindow != this) && (oMainWindow.IsLoaded))
			{
				Owner = oMainWindow;
			}
		}
		private IntPtr HelpHook(IntPtr hWnd, int nMessageId, IntPtr wParam, IntPtr lParam, ref bool bHandled)
		{
			// The low four bits of wParam are masked off before comparing it with SC_CONTEXTHELP.
			// Setting bHandled keeps the message from default processing.
			if ((nMessageId == WM_SYSCOMMAND) && (((int)wParam & 0xFFF0) == SC_CONTEXTHELP))
			{
				MLV5.Manager.App.ShowHelp(HelpId);
				bHandled = true;
			}

			return IntPtr.Zero;
		}

		/// <summary>
		/// Win32 style bit values; the composite members are ORs of the single bits above them.
		/// </summary>
		[Flags]
		private enum WindowStyles : uint
		{
			WS_OVERLAPPED	= 0x00000000,
			WS_POPUP		= 0x80000000,
			WS_CHILD		= 0x40000000,
			WS_MINIMIZE		= 0x20000000,
			WS_VISIBLE		= 0x10000000,
			WS_DISABLED		= 0x08000000,
			WS_CLIPSIBLINGS	= 0x04000000,
			WS_CLIPCHILDREN	= 0x02000000,
			WS_MAXIMIZE		= 0x01000000,
			WS_BORDER		= 0x00800000,
			WS_DLGFRAME		= 0x00400000,
			WS_VSCROLL		= 0x00200000,
			WS_HSCROLL		= 0x00100000,
			WS_SYSMENU		= 0x00080000,
			WS_THICKFRAME	= 0x00040000,
			WS_GROUP		= 0x00020000,
			WS_TABSTOP		= 0x00010000,

			WS_MINIMIZEBOX	= 0x00020000,
			WS_MAXIMIZEBOX	= 0x00010000,

			WS_CAPTION		= WS_BORDER | WS_DLGFRAME,
			WS_TILED		= WS_OVERLAPPED,
			WS_ICONIC		= WS_MINIMIZE,
			WS_SIZEBOX		= WS_THICKFRAME,
			WS_TILEDWINDOW	= WS_OVERLAPPEDWINDOW,

			WS_OVERLAPPEDWINDOW = WS_OVERLAPPED | WS_CAPTION | WS_SYSMENU | WS_THICKFRAME | WS_MINIMIZEBOX | WS_MAXIMIZEBOX,
			WS_POPUPWINDOW = WS_POPUP | WS_BORDER | WS_SYSMENU,
			WS_CHILDWINDOW = WS_CHILD,

			WS_EX_DLGMODALFRAME		= 0x00000001,
			WS_EX_NOPARENTNOTIFY	= 0x00000004,
			WS_EX_TOPMOST			= 0x00000008,
			WS_EX_ACCEPTFILES		= 0x00000010,
			WS_EX_TRANSPARENT		= 0x00000020,

			WS_EX_MDICHILD			= 0x00000040,
			WS_EX_TOOLWINDOW		= 0x00000080,
			WS_EX_WINDOWEDGE		= 0x00000100,
			WS_EX_CLIENTEDGE		= 0x00000200,
			WS_EX_CONTEXTHELP		= 0x00000400,

			WS_EX_RIGHT				= 0x00001000,
			WS_EX_LEFT				= 0x00000000,
			WS_EX_RTLREADING		= 0x00002000,
			WS_EX_LTRREADING		= 0x00000000,
			WS_EX_LEFTSCROLLBAR		= 0x00004000,
			WS_EX_RIGHTSCROLLBAR	= 0x00000000,

			WS_EX_CONTROLPARENT		= 0x00010000,
			WS_EX_STATICEDGE		= 0x00020000,
			WS_EX_APPWINDOW			= 0x00040000,

			WS_EX_OVERLAPPEDWINDOW	= (WS_EX_WINDOWEDGE | WS_EX_CLIENTEDGE),
			WS_EX_PALETTEWINDOW		= (WS_EX_WINDOWEDGE | WS_EX_TOOLWINDOW | WS_EX_TOPMOST),	
		}

		// メンバ変数
		private static readonly int GWL_STYLE = -16;
		private static readonly int GWL_EXSTYLE = -20;

		private const int WM_SYSCOMMAND = 0x0112;
		private const int SC_CONTEXTHELP = 0xF180;

		private string m_sHelpId;
		/// <summary>
		/// Defaults to true, so F1 and the help button work unless a window turns them off.
		/// </summary>
		private bool m_bHelpButton = true;

		#region [API] - SetParent
		[System.Runtime.InteropServices.DllImport("user32.dll", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		private static extern IntPtr SetParent(IntPtr hWnd, IntPtr hWndParent);
		#endregion

		#region [API] - GetWindowLong
		[System.Runtime.InteropServices.DllImport("user32.dll")]
		static extern UInt32 GetWindowLong(IntPtr hWnd, int nIndex);
		#endregion
		#region [API] - SetWindowLong
		[System.Runtime.InteropServices.DllImport("user32.dll")]
		static extern UInt32 SetWindowLong(IntPtr hWnd, int nIndex, uint dwNewLong);
		#endregion

	}
}
