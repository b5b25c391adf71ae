namespace TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Dialog
{
  using System;
  using System.Windows;
  using TELRIVIA.MLV5.Common.App.Data;
  using TELRIVIA.MLV5.Common.Input;
  using TELRIVIA.MLV5.Common.Input.Data;
  using TELRIVIA.MLV5.Controls;
  using TELRIVIA.MLV5.MLWatchLibrary.Application.Data;
  using TELRIVIA.MLV5.MLWatchUILibrary.Application;
  using TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Dialog;
  using TELRIVIA.MLV5.MLWatchLibrary.String;
  using TELRIVIA.MLV5.MLWatchLibrary.Incident;
  using DevExpress.Xpf.Editors;
  using System.Collections.Generic;
  /// <summary>
  /// Derives from DataTemplateSelector, so the framework calls SelectTemplate for each cell it lays
  /// out. The templates are found by key through resource lookup from the cell's container, so
  /// every key used below must be defined in resources reachable from that container.
  /// </summary>
  class JudgeDestinationSettingsCellTemplateSelector : System.Windows.Controls.DataTemplateSelector
  {
    /// <summary>
    /// Returns null when the item is not a DevExpress editable grid cell or the container is not a
    /// FrameworkElement, so no template is chosen here in those cases. A missing key, or a found
    /// resource that is not a DataTemplate, also yields null through the as cast.
    /// </summary>
    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
      if (item is DevExpress.Xpf.Grid.EditGridCellData cell)
      {
        if (container is FrameworkElement element)
        {
          // Matching uses the column's Name string, so renaming a column in XAML quietly sends its
          // cells to the SimpleEditor fallback at the end.
          if (cell.Column.Name == "colNumber")
          {
            return element.TryFindResource("NumberLabel") as DataTemplate;
          }
          else if (cell.Column.Name == "colPrinterCaption")
          {
            // The printer caption column gets the DestinationEdit template for every row, whatever
            // the row's data.
            return element.TryFindResource("DestinationEdit") as DataTemplate;
          }
          else if (cell.Column.Name == "colCloudPrinterCaption")
          {
            // The special template applies only when the row is a JudgeDestinationInfo whose
            // PrinterCaption equals the cloud printer caption constant. For example, a row whose
            // caption is any other destination drops out of this branch and gets SimpleEditor, as
            // does a row object of another type.
            if (cell.Row is MLWatchLibrary.Application.Data.JudgeDestinationInfo data &&
              data.PrinterCaption.Equals(MLWatchLibrary.String.DestinationCaption.DestinationCloudPrinter))
            {
              return element.TryFindResource("CloudPrinterLabelEdit") as DataTemplate;
            }
          }
          // Fallback for every other column name and for cloud printer cells that failed the test
          // above.
          return element.TryFindResource("SimpleEditor") as DataTemplate;
        }
        // The resource lookup here needs a FrameworkElement, so any other container gets no
        // template.
        return null;
      }
      return null;
    }
  }
}
namespace TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Dialog {
    using System;


    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class JudgeDestinationSettingsString {
        
        /// <summary>
        /// Cached manager, created by the first read of ResourceManager and reused for every later
        /// string lookup in this class.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Culture passed to every GetString call. While it stays null, ResourceManager resolves
        /// strings for the current thread's CurrentUICulture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal JudgeDestinationSettingsString() {
        }
        
        /// <summary>
        ///   このクラスで使用されるキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // No lock guards this check, so two threads making the first access at the same
                // moment can each build a manager. Whichever assignment runs last is the one kept.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The two literals join into one base name, and it must equal the
                    // namespace-qualified name of the embedded resource in this assembly.
                    // Otherwise lookups throw MissingManifestResourceException.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Dialog.JudgeDestinationSettingsStrin" +
                            "g", typeof(JudgeDestinationSettingsString).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   すべてについて、現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        ///   この厳密に型指定されたリソース クラスを使用して、厳密に型指定されたリソース
        ///   検索を行います。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            // Every property of this class reads the shared static field at call time, so one
            // assignment switches the language of all of them at once.
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   ボタンのコンテンツ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string AddButtonContent {
            get {
                // GetString returns null when the key is missing from the resource set and all its
                // fallback cultures, so callers must tolerate a null string.
                return ResourceManager.GetString("AddButtonContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   詳細設定 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string AdvancedSettingsExpanderHeader {
            get {
                return ResourceManager.GetString("AdvancedSettingsExpanderHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   追加 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string BarItemAddContent {
            get {
                return ResourceManager.GetString("BarItemAddContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   選択しているデータの下に新しいデータを追加します に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string BarItemAddDescription {
            get {
                return ResourceManager.GetString("BarItemAddDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   削除 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string BarItemDeleteContent {
            get {
                return ResourceManager.GetString("BarItemDeleteContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   選択しているデータを削除します に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string BarItemDeleteDescription {
            get {
                return ResourceManager.GetString("BarItemDeleteDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///  に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string BarItemMoveDownContent {
            get {
                return ResourceManager.GetString("BarItemMoveDownContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   選択しているデータを下に移動します に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string BarItemMoveDownDescription {
            get {
                return ResourceManager.GetString("BarItemMoveDownDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///  に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string BarItemMoveUpContent {
            get {
                return ResourceManager.GetString("BarItemMoveUpContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   選択しているデータを上に移動します に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string BarItemMoveUpDescription {
            get {
                return ResourceManager.GetString("BarItemMoveUpDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   キャンセル に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string CancelButtonContent {
            get {
                return ResourceManager.GetString("CancelButtonContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   削除 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string DeleteButtonContent {
            get {
                return ResourceManager.GetString("DeleteButtonContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   印字しない語句 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string GridColumnKeyHeader {
            get {
                return ResourceManager.GetString("GridColumnKeyHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   No. に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string GridColumnNumberHeader {
            get {
                return ResourceManager.GetString("GridColumnNumberHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   TCP/IP
        ///ポート2 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string GridColumnPrinterCaptionHeader {
            get {
                return ResourceManager.GetString("GridColumnPrinterCaptionHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ※判定条件が一致する場合のみ、印字するかどうかの設定ができます。通常は1行目にのみ設定します に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string GuideText {
            get {
                return ResourceManager.GetString("GuideText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   大文字・小文字を区別する に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IsIgnoreCaseCheckBoxContent {
            get {
                return ResourceManager.GetString("IsIgnoreCaseCheckBoxContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   前後の空白は無視する に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IsIgnoreLeadingAndTrailingWhitespaceCheckBoxContent {
            get {
                return ResourceManager.GetString("IsIgnoreLeadingAndTrailingWhitespaceCheckBoxContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   拡張{0}に移行してください に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string IsMaxCountExtended {
            // The value carries a {0} placeholder, so callers have to pass it through
            // string.Format with one argument before showing it.
            get {
                return ResourceManager.GetString("IsMaxCountExtended", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ↓ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string MoveDownButtonContent {
            get {
                return ResourceManager.GetString("MoveDownButtonContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ↑ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string MoveUpButtonContent {
            get {
                return ResourceManager.GetString("MoveUpButtonContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   OK に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string OkButtonContent {
            get {
                return ResourceManager.GetString("OkButtonContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   判定条件の入力 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
    }
}
namespace TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Dialog {
    using System;
    
    
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class JudgeDestinationFieldSettingsString {
        
        /// <summary>
        /// This class has its own manager and culture fields, separate from those of
        /// JudgeDestinationSettingsString above.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal JudgeDestinationFieldSettingsString() {
        }
        
        /// <summary>
        ///   このクラスで使用されるキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name is split across two literals like the one above, and it must
                    // match this class's own embedded resource name.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Dialog.JudgeDestinationFieldSettingsS" +
                            "tring", typeof(JudgeDestinationFieldSettingsString).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   すべてについて、現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        ///   この厳密に型指定されたリソース クラスを使用して、厳密に型指定されたリソース
        ///   検索を行います。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                // Setting this leaves JudgeDestinationSettingsString.Culture and
                // AboutString.Culture unchanged. If only one is set, the dialogs can show strings
                // in different cultures.
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   キャンセル に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string CancelButtonContent {
            get {
                return ResourceManager.GetString("CancelButtonContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   バイト に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FileRecordLengthUnitByte {
            get {
                return ResourceManager.GetString("FileRecordLengthUnitByte", resourceCulture);
            }
        }
        
        /// <summary>
        ///   項目 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FileRecordLengthUnitField {
            get {
                return ResourceManager.GetString("FileRecordLengthUnitField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   自動 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FileSettingsAuto {
            get {
                return ResourceManager.GetString("FileSettingsAuto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   手動 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FileSettingsManual {
            get {
                return ResourceManager.GetString("FileSettingsManual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   固定長 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FileTypeFixed {
            get {
                return ResourceManager.GetString("FileTypeFixed", resourceCulture);
            }
        }
        
        /// <summary>
        ///    - 対象ファイル: {0}{1}({2} {3}) に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FileTypeLabelContent {
            get {
                // The four placeholders are filled by SetUiString in this order: file type, auto
                // or manual mode, record length, unit.
                return ResourceManager.GetString("FileTypeLabelContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   可変長 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FileTypeVariable {
            get {
                return ResourceManager.GetString("FileTypeVariable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   終了位置 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FixedFileEndPositionLabel {
            get {
                return ResourceManager.GetString("FixedFileEndPositionLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   開始位置 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FixedFileStartPositionLabel {
            get {
                return ResourceManager.GetString("FixedFileStartPositionLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   判定条件を設定するファイルのレイアウトを確認し、設定を行ってください に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string GuideText {
            get {
                return ResourceManager.GetString("GuideText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   判定条件 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string JudgeItemGroupBoxHeader {
            get {
                return ResourceManager.GetString("JudgeItemGroupBoxHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   OK に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string OkButtonContent {
            get {
                return ResourceManager.GetString("OkButtonContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   判定条件の入力 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   項目数 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string VariableFileFieldNumberLabel {
            get {
                return ResourceManager.GetString("VariableFileFieldNumberLabel", resourceCulture);
            }
        }
    }
}
namespace TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Dialog {
    using System;
    
    
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class AboutString {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AboutString() {
        }
        
        /// <summary>
        ///   このクラスで使用されるキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    // Same lazy build as the other two classes, here with the base name in a
                    // single literal.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Dialog.AboutString", typeof(AboutString).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   すべてについて、現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        ///   この厳密に型指定されたリソース クラスを使用して、厳密に型指定されたリソース
        ///   検索を行います。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   32bit に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Application32BitProcess {
            get {
                return ResourceManager.GetString("Application32BitProcess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   64bit に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Application64BitProcess {
            get {
                return ResourceManager.GetString("Application64BitProcess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ver. {0} (32 bit) に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string ApplicationVersion {
            get {
                // The value contains a {0} placeholder that callers fill with string.Format.
                return ResourceManager.GetString("ApplicationVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Version: に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string ApplicationVersionCaption {
            get {
                return ResourceManager.GetString("ApplicationVersionCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   URL に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string BtnDownloadSiteContent {
            get {
                return ResourceManager.GetString("BtnDownloadSiteContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   URLをクリックするとダウンロードサイトを開きます に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string GuideText {
            get {
                return ResourceManager.GetString("GuideText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   本アプリケーションの商標および著作権の表記 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Notes {
            get {
                return ResourceManager.GetString("Notes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   OK に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string OkButtonContent {
            get {
                return ResourceManager.GetString("OkButtonContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   バージョン情報 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
    }
}
namespace TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Dialog
{
  using System;
  using System.Collections.Generic;
  using System.Windows;
  using DevExpress.Xpf.Editors;
  using TELRIVIA.MLV5.Common.App.Data;
  using TELRIVIA.MLV5.Common.Input;
  using TELRIVIA.MLV5.Common.Input.Data;
  using TELRIVIA.MLV5.Controls;
  using TELRIVIA.MLV5.MLWatchLibrary.Application;
  using TELRIVIA.MLV5.MLWatchLibrary.Application.Data;
  using TELRIVIA.MLV5.MLWatchLibrary.Incident;
  using TELRIVIA.MLV5.MLWatchUILibrary.Application;

  /// <summary>
  /// JudgeDestinationFieldSettings.xaml の相互作用ロジック
  /// </summary>
  public partial class JudgeDestinationFieldSettings : ThemedWindowBase
  {
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public JudgeDestinationFieldSettings(DataDestinationSettings Settings, ExternalFileSettings MLFileExternalFileSettings)
    {
      // Assigning MyData sets DataContext before InitializeComponent runs. Bindings created from
      // XAML therefore find the settings object at once, and SetFileType can write FileType into
      // it.
      this.MyData = Settings;
      this.m_oMLFileExternalFileSettings = MLFileExternalFileSettings;
      // Must run before RoundStartEndPositionMaxValue and SetUiVisibility, because both branch on
      // MyData.FileType, which this call copies from the external file settings.
      this.SetFileType();
      // Creates the named controls. Every call after this one touches those controls, so none of
      // them can move above it.
      this.InitializeComponent();
      this.SetUiString();
      this.SetSpinEditLimit();
      // Pulls stored start and end positions down to the same maximum the fixed-position spinners
      // received in SetSpinEditLimit. Saved values above a smaller record size therefore start
      // inside the spinners' range.
      this.RoundStartEndPositionMaxValue();
      this.SetUiVisibility();
      // btnHelp_Click later reads this id to open the help topic.
      this.HelpId = HelpIdDictionary.JudgeDestinationFieldSettingsDialog;
    }

    /// <summary>
    /// 外部ファイル機能ファイル定義共通設定情報
    /// </summary>
    private ExternalFileSettings m_oMLFileExternalFileSettings;

    /// <summary>
    /// ウィンドウが保持するDataDestinationSettings
    /// </summary>
    private DataDestinationSettings MyData
    {
      // Reads back through DataContext. If something replaces DataContext with another type, the
      // as cast yields null, and every method here that checks MyData for null returns early.
      get
      {
        return this.DataContext as DataDestinationSettings;
      }

      set
      {
        // DataContext is the only storage for this property; there is no backing field.
        this.DataContext = value;
      }
    }

    /// <summary>
    /// ウィンドウが保持するDataDestinationSettingsを返す
    /// </summary>
    /// <returns></returns>
    public DataDestinationSettings GetData()
    {
      // FileType copying and position clamping happen in the constructor and change this object
      // directly. The caller's instance therefore already holds those changes whether the dialog
      // ends with OK or Cancel.
      return this.MyData;
    }

    /// <summary>
    /// ファイルタイプを反映
    /// </summary>
    private void SetFileType()
    {
      // DataDestinationSettingsが不正ならファイルタイプの反映は行わない
      if (this.MyData == null)
      {
        return;
      }

      // Without the external file definition there is no file type to copy.
      if (this.m_oMLFileExternalFileSettings == null)
      {
        return;
      }

      // Only Variable and Fixed are copied. Any other value leaves MyData.FileType as the caller
      // set it.
      switch (this.m_oMLFileExternalFileSettings.FileType)
      {
        case EnumExternalFileType.Variable:
          this.MyData.FileType = EnumExternalFileType.Variable;
          break;
        case EnumExternalFileType.Fixed:
          this.MyData.FileType = EnumExternalFileType.Fixed;
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// 表示文字列をセットする
    /// </summary>
    private void SetUiString()
    {
      this.Title = JudgeDestinationFieldSettingsString.Title;
      this.ctlContent.GuideText = JudgeDestinationFieldSettingsString.GuideText;

      // 対象ファイルの種類
      string FileType = string.Empty;
      long FileRecordLength = 0;
      // The unit defaults to fields and switches to bytes only for fixed-length files.
      string FileRecordLengthUnit = JudgeDestinationFieldSettingsString.FileRecordLengthUnitField;

      // Any file type other than Variable or Fixed leaves the type text empty, the length at 0 and
      // the unit at fields.
      switch (this.m_oMLFileExternalFileSettings.FileType)
      {
        // 可変長ファイル
        case EnumExternalFileType.Variable:
          FileType = JudgeDestinationFieldSettingsString.FileTypeVariable;

          // For a variable-length file the length is counted in fields: header items plus items
          // per line times line count. For example, 2 header items, 4 items per line and 10 lines
          // give 2 + 4 × 10 = 42. Both factors are widened to long before multiplying, so the
          // product cannot overflow int.
          FileRecordLength = this.m_oMLFileExternalFileSettings.VariableFileSettings.HeaderItemCount + ((long)this.m_oMLFileExternalFileSettings.VariableFileSettings.LineItemCount * (long)this.m_oMLFileExternalFileSettings.VariableFileSettings.LineCount);
          FileRecordLengthUnit = JudgeDestinationFieldSettingsString.FileRecordLengthUnitField;
          break;

        // 固定長ファイル
        case EnumExternalFileType.Fixed:
          FileType = JudgeDestinationFieldSettingsString.FileTypeFixed;

          // For a fixed-length file the length is the record size, labelled in bytes.
          FileRecordLength = this.m_oMLFileExternalFileSettings.FixedFileSettings.RecordSize;
          FileRecordLengthUnit = JudgeDestinationFieldSettingsString.FileRecordLengthUnitByte;
          break;
      }

      //　自動／手動設定
      string FileSettingsMode = string.Empty;
      // IsAuto picks which mode word goes into the second placeholder.
      if (this.m_oMLFileExternalFileSettings.IsAuto)
      {
        FileSettingsMode = JudgeDestinationFieldSettingsString.FileSettingsAuto;
      }
      else
      {
        FileSettingsMode = JudgeDestinationFieldSettingsString.FileSettingsManual;
      }

      // Produces one line of text that fills all four placeholders, e.g. fixed-length type, manual
      // mode, 128, bytes.
      this.LblFileType.Text = string.Format(JudgeDestinationFieldSettingsString.FileTypeLabelContent, FileType, FileSettingsMode, FileRecordLength, FileRecordLengthUnit);

      this.GrpJudgeItem.Header = JudgeDestinationFieldSettingsString.JudgeItemGroupBoxHeader;
      this.LblVariableItemNumber.Content = JudgeDestinationFieldSettingsString.VariableFileFieldNumberLabel;
      this.LblFixedStartPosition.Content = JudgeDestinationFieldSettingsString.FixedFileStartPositionLabel;
      this.LblFixedEndPosition.Content = JudgeDestinationFieldSettingsString.FixedFileEndPositionLabel;
      this.btnOK.Content = JudgeDestinationFieldSettingsString.OkButtonContent;
      this.btnCancel.Content = JudgeDestinationFieldSettingsString.CancelButtonContent;
    }

    /// <summary>
    /// Visibilityを設定
    /// </summary>
    private void SetUiVisibility()
    {
      if (this.MyData == null)
      {
        return;
      }

      // Each spinner starts visible and the switch hides those that do not apply. For Variable
      // only the item number spinner remains, for Fixed only the two position spinners remain, and
      // for any other file type all three stay visible.
      Visibility VariableVisiblity = Visibility.Visible;
      Visibility FixedStartVisiblity = Visibility.Visible;
      Visibility FixedEndVisiblity = Visibility.Visible;

      switch (this.MyData.FileType)
      {
        case EnumExternalFileType.Variable:
          FixedStartVisiblity = Visibility.Collapsed;
          FixedEndVisiblity = Visibility.Collapsed;
          break;
        case EnumExternalFileType.Fixed:
          VariableVisiblity = Visibility.Collapsed;
          break;
      }

      // Only the three spinners are changed here. The labels set in SetUiString are not touched by
      // this method.
      this.SpnVariableItemNumber.Visibility = VariableVisiblity;
      this.SpnFixedStartPosition.Visibility = FixedStartVisiblity;
      this.SpnFixedEndPosition.Visibility = FixedEndVisiblity;
    }

    /// <summary>
    /// SpinEditの入力制限をセット
    /// </summary>
    private void SetSpinEditLimit()
    {
      // All three spinners share a lower bound of 1.
      int MinValue = 1;

      this.SpnVariableItemNumber.MinValue = MinValue;
      // The upper bound comes from the variable file layout. The Data setting type is passed here
      // and again to the validator in SpnVariableItemNumber_Validate, so both use the same setting
      // type.
      this.SpnVariableItemNumber.MaxValue = DataDestinationSettings.GetFileFieldNumberMaxValue(EnumMLFileSettingType.Data,this.m_oMLFileExternalFileSettings.VariableFileSettings);

      this.SpnFixedStartPosition.MinValue = MinValue;
      // Start and end share one maximum, taken from the fixed file settings, so either can reach
      // the last position but not go past it.
      this.SpnFixedStartPosition.MaxValue = DataDestinationSettings.GetFixedFilePositionMaxValue(this.m_oMLFileExternalFileSettings.FixedFileSettings);

      this.SpnFixedEndPosition.MinValue = MinValue;
      this.SpnFixedEndPosition.MaxValue = DataDestinationSettings.GetFixedFilePositionMaxValue(this.m_oMLFileExternalFileSettings.FixedFileSettings);
    }

    /// <summary>
    /// 開始位置、終了位置の最大値を丸める
    /// </summary>
    private void RoundStartEndPositionMaxValue()
    {
      if (this.MyData == null)
      {
        return;
      }

      // Positions are clamped only for fixed-length files. Variable-length settings keep whatever
      // positions they hold.
      if (EnumExternalFileType.Fixed != this.MyData.FileType)
      {
        return;
      }

      // Example: with a maximum of 80, a stored start of 100 and a stored end of 120 both become
      // 80, while values of 80 or less are left alone. The start is not compared with the end
      // here.
      int MaxValue = DataDestinationSettings.GetFixedFilePositionMaxValue(this.m_oMLFileExternalFileSettings.FixedFileSettings);

      // 開始位置が最大値より大だったら丸める
      if (MaxValue < this.MyData.FixedFileStartPosition)
      {
        this.MyData.FixedFileStartPosition = MaxValue;
      }

      // 終了位置が最大値より大だったら丸める
      if (MaxValue < this.MyData.FixedFileEndPosition)
      {
        this.MyData.FixedFileEndPosition = MaxValue;
      }
    }

    /// <summary>
    /// OKボタン押下時
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void btnOK_Click(object sender, RoutedEventArgs e)
    {
      // The spinners are asked in turn, and a true return stops at the first one, leaving the
      // dialog open. Hidden spinners are asked too, but their Validate handlers leave the event
      // valid when the file type does not match.
      if (this.SpnVariableItemNumber.ShowMessageBox())
      {
        return;
      }

      if (this.SpnFixedStartPosition.ShowMessageBox())
      {
        return;
      }

      if (this.SpnFixedEndPosition.ShowMessageBox())
      {
        return;
      }

      // The caller of ShowDialog receives true only when this line is reached.
      this.DialogResult = true;
      this.Close();
    }

    /// <summary>
    /// 項目番号のバリデート
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void SpnVariableItemNumber_Validate(object sender, ValidationEventArgs e)
    {
      // Starts valid. The event arguments are written in finally only when IsValid turns false, so
      // early returns leave the editor's own result untouched.
      bool IsValid = true;
      DevExpress.XtraEditors.DXErrorProvider.ErrorType ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning;
      string ErrorMessage = string.Empty;

      try
      {
        if (this.MyData == null)
        {
          return;
        }

        // 可変長ファイルが選択されていない
        if (this.MyData.FileType != EnumExternalFileType.Variable)
        {
          // Item number rules apply only to variable-length files; for other types the spinner is
          // not judged here.
          return;
        }

        List<string> Results;

        // Parses e.Value as an int. A null value or non-numeric text throws, and the catch turns
        // the exception message into the error text.
        int FileFieldNumber = int.Parse(e.Value.ToString());

        // When the check fails, the validator fills Results with messages, which are combined into
        // a single error string below.
        IsValid = DataDestinationSettings.DoValidateVariableFileFieldNumber(EnumMLFileSettingType.Data, this.MyData.FileType, FileFieldNumber, this.m_oMLFileExternalFileSettings.VariableFileSettings,out Results);

        if (IsValid == false)
        {
          ErrorMessage = InvalidMessageFormat.Conbine(Results);
        }
      }
      catch (Exception ex)
      {
        // Any exception, whether from parsing or from the validator, marks the input invalid
        // instead of escaping the handler.
        IsValid = false;
        ErrorMessage = ex.Message;
      }
      finally
      {
        // Also runs after the early returns above, but IsValid is still true there, so nothing is
        // written to e.
        if (IsValid == false)
        {
          e.IsValid = IsValid;
          // Every failure here is reported as a warning, whatever its cause.
          e.ErrorType = ErrorType;
          e.ErrorContent = ErrorMessage;
        }
      }
    }

    /// <summary>
    /// 開始位置のバリデート
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void SpnFixedStartPosition_Validate(object sender, ValidationEventArgs e)
    {
      bool IsValid = true;
      var ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning;
      string ErrorMessage = string.Empty;

      try
      {
        if (this.MyData == null)
        {
          return;
        }

        // 固定長ファイルが選択されていない
        if (this.MyData.FileType != EnumExternalFileType.Fixed)
        {
          return;
        }

        List<string> Results;

        int StartPosition = int.Parse(e.Value.ToString());
        // The new start is checked against the end value currently held in MyData, not against the
        // end spinner's own editor value.
        int EndPosition = this.MyData.FixedFileEndPosition;

        IsValid = DataDestinationSettings.DoValidateFixedFileStartPosition(this.MyData.FileType, StartPosition, EndPosition, this.m_oMLFileExternalFileSettings.FixedFileSettings, out Results);

        if (IsValid == false)
        {
          ErrorMessage = InvalidMessageFormat.Conbine(Results);
        }
      }
      catch (Exception ex)
      {
        IsValid = false;
        ErrorMessage = ex.Message;
      }
      finally
      {
        if (IsValid == false)
        {
          e.IsValid = IsValid;
          e.ErrorType = ErrorType;
          e.ErrorContent = ErrorMessage;
        }
      }
    }

    /// <summary>
    /// 開始位置更新後
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void SpnFixedStartPosition_Updated(object sender, EventArgs e)
    {
      try
      {
        if (this.MyData == null)
        {
          return;
        }

        // Re-runs SpnFixedEndPosition_Validate after each start update, so the end spinner's error
        // state is refreshed.
        this.SpnFixedEndPosition.DoValidate();
      }
      catch (Exception ex)
      {
        // An exception raised during revalidation is shown in a warning message box instead of
        // leaving the event handler.
        MessageBoxBase.ShowWarnningLevelMessage(ex.Message, MessageBoxButton.OK, null, "#AppName#");
      }
    }

    /// <summary>
    /// 終了位置のバリデート
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void SpnFixedEndPosition_Validate(object sender, ValidationEventArgs e)
    {
      bool IsValid = true;
      var ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning;
      string ErrorMessage = string.Empty;

      try
      {
        if (this.MyData == null)
        {
          return;
        }

        // 固定長ファイルが選択されていない
        if (this.MyData.FileType != EnumExternalFileType.Fixed)
        {
          return;
        }

        List<string> Results;

        int EndPosition = int.Parse(e.Value.ToString());

        // Only the end position and the fixed settings are passed. Unlike the start validator,
        // this call gets no start position.
        IsValid = DataDestinationSettings.DoValidateFixedFileEndPosition(this.MyData.FileType, EndPosition, this.m_oMLFileExternalFileSettings.FixedFileSettings, out Results);

        if (IsValid == false)
        {
          ErrorMessage = InvalidMessageFormat.Conbine(Results);
        }
      }
      catch (Exception ex)
      {
        IsValid = false;
        ErrorMessage = ex.Message;
      }
      finally
      {
        if (IsValid == false)
        {
          e.IsValid = IsValid;
          e.ErrorType = ErrorType;
          e.ErrorContent = ErrorMessage;
        }
      }
    }

    /// <summary>
    /// 終了位置更新後
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void SpnFixedEndPosition_Updated(object sender, EventArgs e)
    {
      try
      {
        if (this.MyData == null)
        {
          return;
        }

        // Re-running the start validator after the end changes lets it check the start again,
        // because SpnFixedStartPosition_Validate reads MyData.FixedFileEndPosition at that time.
        this.SpnFixedStartPosition.DoValidate();
      }
      catch (Exception ex)
      {
        MessageBoxBase.ShowWarnningLevelMessage(ex.Message, MessageBoxButton.OK, null, "#AppName#");
      }
    }

    /// <summary>
    /// ヘルプボタンを押下した
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void btnHelp_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        // Uses the id assigned in the constructor. A failure to open help is shown as a warning
        // rather than thrown.
        HelpInfo.ShowHelp(this.HelpId);
      }
      catch (Exception ex)
      {
        MessageBoxBase.ShowWarnningLevelMessage(ex.Message, MessageBoxButton.OK, null, "#AppName#");
      }
    }
  }

}
