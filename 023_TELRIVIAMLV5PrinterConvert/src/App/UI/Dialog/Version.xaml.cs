using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.PrinterConvert.App.UI.Dialog
{
	/**
	 * @en@
	 * <div class="signature-cs-class">class Version</div>
	 * <p>printerconvert Version window</p>
	 * <p class="comment-in-signature">Inherits:<a>ThemedWindowBase</a></p>
	 * <p class="comment-in-signature">Library: PrinterConvert.exe</p>
	 * <p class="comment-in-signature">Namespace: TELRIVIA.MLV5.PrinterConvert.App.UI.Dialog</p>
	 * 
	 * @ja@
	 * <div class="signature-cs-class">class Version</div>
	 * <p>printerconvert バージョンウィンドウ</p>
	 * <p class="comment-in-signature">継承:<a>ThemedWindowBase</a></p>
	 * <p class="comment-in-signature">ライブラリ: PrinterConvert.exe</p>
	 * <p class="comment-in-signature">名前空間: TELRIVIA.MLV5.PrinterConvert.App.UI.Dialog</p>
	 * @~
	 */
	public partial class Version : ThemedWindowBase
	{
		/**
		 * @en@
		 * <div class="signature-cs-constructor">public Version()</div>
		 * @ja@
		 * <div class="signature-cs-constructor">public Version()</div>
		 * @~
		 */
		public Version()
		{
			InitializeComponent();
		}

		/**
		 * @en@
		 * Show version information.
		 * @ja@
		 * バージョン情報を表示します。
		 * @~
		 */
		private void ShowVersionInfo()
		{
			//Assign title
			Title = GetString("Window.Title");
            //Get Executing Assembly
			AssemblyProductAttribute product = Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyProductAttribute)) as AssemblyProductAttribute;
			//Assign product information
			lblProduct.Text = String.Format("{0} {1}", product.Product, "");

            String processType = String.Empty;
            // Reports the running process, not the OS: a 32-bit process on 64-bit Windows still
            // shows the 32-bit text.
            if (Environment.Is64BitProcess)
            {
                processType = GetString("64BitProcess.Text");
            }
            else
            {
                processType = GetString("32BitProcess.Text");
            }
			//Get Assembly Copyright
			AssemblyCopyrightAttribute copyright = (Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyCopyrightAttribute)) as AssemblyCopyrightAttribute);
			//Assign copy right
			lblCopyright.Text = copyright.Copyright;
			//Assign version information
			lblVersion.Text = String.Format("{0}({1})", Assembly.GetExecutingAssembly().GetName().Version, processType);
		}

		/**
		 * @ja@
		 * <overloaded>
		 * <summary>キーが押されたイベントに応答を実施する</summary>
		 * <param name="e">イベントを処理するために必要な情報を格納したオブジェクトです。</param>
		 * </overloaded>
		 * @~
		 */
		protected override void OnPreviewKeyDown(System.Windows.Input.KeyEventArgs e)
		{
		}

        #region - Event Handlers -
		/// <summary>
		/// Filled on Loaded rather than in the constructor, so the named text blocks from
		/// InitializeComponent exist and GetString can resolve the window's strings.
		/// </summary>
		private void Base_Loaded(object sender, RoutedEventArgs e)
        {
			// Runs on each Loaded event, so every label is overwritten each time the window loads.
			ShowVersionInfo();
		}

		/// <summary>
		/// Closes without setting DialogResult, so a caller using ShowDialog gets no accept result.
		/// </summary>
		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}
        #endregion - Event Handlers -
	}
}
