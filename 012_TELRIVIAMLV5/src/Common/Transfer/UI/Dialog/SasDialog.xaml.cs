/*
 * A WPF dialog for choosing a file or folder from a tree of SasFile entries, in either Open or
 * Save mode. The constructors set the title, help id and button text by dialog type. Loaded builds
 * the tree, flattens it into a list that search walks in order, and selects and expands the
 * initial path. Search moves the selection to the next entry whose name contains the typed text.
 * OK checks the choice, stores it with the result and hides the window, and Closing only hides as
 * well, so the caller reads SelectedSasFile, Result, FileName, ImageCompensation or
 * GetSelectedDirectory afterwards.
 */
using DevExpress.Xpf.Editors;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TELRIVIA.MLV5.Common.MLFileManager;
using TELRIVIA.MLV5.Common.Transfer.Sas;
using TELRIVIA.MLV5.Common.Transfer.UI.ViewModel;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.Transfer.UI.Dialog
{
	public partial class SasDialog : ThemedWindowBase
	{
		#region Const
		/// <summary>
		/// Resource keys that are passed to GetString to look up the window titles and message
		/// texts.
		/// </summary>
		private class Const
		{
			#region ResourceKeys

			public struct ResourceKeys
			{
				#region Window

				public struct Window
				{
					public const String BrowseTitle = "Window.BrowseTitle";
					public const String SaveTitle = "Window.SaveTitle";
				}

				#endregion

				#region MessageBoxText

				public struct MessageBoxText
				{
					public const String W_NotSelected = "MessageBoxText.W_NotSelected";
				}

				#endregion
			}

			#endregion
		}
		#endregion

		#region Variables

		/// <summary>
		/// These commands are static, so every instance shares them; calling Execute(null, null) on
		/// a RoutedCommand targets the element that has keyboard focus.
		/// </summary>
		public static RoutedCommand OKCommand = new RoutedCommand();

		public static RoutedCommand CancelCommand = new RoutedCommand();

		public static RoutedCommand SearchCommand = new RoutedCommand();

		/// <summary>
		/// Set at the end of the first constructor and cleared on the first Activated, so the
		/// initial focus is placed only once.
		/// </summary>
		Boolean m_bIsLoad;
		EnumResult m_eResult;
		SasDialogType m_eDialogType;
		/// <summary>
		/// Reset before each search and set by CheckName in search mode when it selects a match.
		/// </summary>
		Boolean m_bIsFileFound;
		SasFile[] m_oSasFiles;
		SasFileViewModel m_oSelectedSasFile;
		String m_sInitialDisplayPath;
		/// <summary>
		/// Set by the first match in FindDirectory; later FindDirectory calls then return at once,
		/// and Loaded uses it to decide whether to fall back to the default folder.
		/// </summary>
		Boolean m_bIsPathFound;
		String m_sInitialFileName;
		Boolean m_bIsPublishFile;
		EnumApplicationType m_eApplicationType;
		Boolean m_bShowImageFiles;
		/// <summary>
		/// Filled in Loaded from the tree; search treats its order as the order of the visible tree
		/// and moves through it by index.
		/// </summary>
		List<SasFileViewModel> m_oFlattenedSasFileViewModel;
		#endregion

		#region Properties
		public SasFileViewModel SelectedSasFile
		{
			get { return m_oSelectedSasFile; }
		}

		public EnumResult Result
		{
			get { return m_eResult; }
		}

		/// <summary>
		/// Returns empty when the name box is collapsed, which the constructor does in Open mode.
		/// </summary>
		public String FileName
		{
			get
			{
				if (tebFileName.Visibility != Visibility.Visible) return String.Empty;
				return tebFileName.Text;
			}
		}

		/// <summary>
		/// Null unless image options were requested; otherwise it returns the enum stored in the
		/// Tag of the combo item chosen in Initialize.
		/// </summary>
		public EnumImageCompensation? ImageCompensation
		{
			get
			{
				if (m_bShowImageFiles)
					return (EnumImageCompensation)(cmbImageCompensation.SelectedItem as ComboBoxEditItem).Tag;
				return default(EnumImageCompensation?);
			}
		}

		/// <summary>
		/// Element 0 of this list is treated as the root of the tree throughout.
		/// </summary>
		List<SasFileViewModel> SasFilesFolders
		{
			get { return trvFiles.ItemsSource as List<SasFileViewModel>; }
		}
		#endregion

		#region Creators

		/// <summary>
		/// Prevent using default constructor
		/// </summary>
		private SasDialog()
		{
			// Result starts as Cancel, so hiding the window without OK still reports Cancel.
			this.m_eResult = EnumResult.Cancel;
			this.m_sInitialDisplayPath = String.Empty;
			this.m_sInitialFileName = String.Empty;
			this.m_oFlattenedSasFileViewModel = new List<SasFileViewModel>();

			InitializeComponent();
		}

		#endregion

		#region Constructors

		public SasDialog(SasDialogType dialogType, SasFile[] sasFiles, String initialDisplayPath, Boolean isPublishFile, EnumApplicationType applicationType)
			: this()
		{
			this.m_eDialogType = dialogType;
			this.m_oSasFiles = sasFiles;
			this.m_bIsPublishFile = isPublishFile;
			this.m_eApplicationType = applicationType;

			this.m_sInitialDisplayPath = initialDisplayPath;

			switch (this.m_eDialogType)
			{
				case SasDialogType.Open:
					this.Title = this.GetString(Const.ResourceKeys.Window.BrowseTitle);
					// This switch reads the global application type, not the applicationType
					// argument; any other type leaves HelpId unchanged.
					switch (Manager.App.ApplicationType)
					{
						case EnumApplicationType.MLDesign: this.HelpId = "MLDesign_Dialog_Sas_Open";
							break;
						case EnumApplicationType.MLPrint: this.HelpId = "MLPrint_Dialog_Sas_Open";
							break;
					}
					this.btnOK.Content = this.GetString("BtnOpen.Content");
					// With the name box collapsed, FileName returns empty and picking a file no
					// longer copies its name into the box.
					this.tebFileName.Visibility = Visibility.Collapsed;
					break;
				case SasDialogType.Save:
					this.Title = this.GetString(Const.ResourceKeys.Window.SaveTitle);
					this.HelpId = "MLDesign_Dialog_Sas_Save";
					this.btnOK.Content = this.GetString("BtnSave.Content");
					break;
			}

			this.m_bIsLoad = true;
		}

		/// <summary>
		/// Builds on the first constructor, which has already set the title, help id and buttons,
		/// and adds the initial file name and the image-option flag.
		/// </summary>
		public SasDialog(SasDialogType dialogType, SasFile[] sasFiles, String initialDisplayPath, String initialFileName, Boolean isPublishFile, EnumApplicationType applicationType, Boolean showImageFiles)
			: this(dialogType, sasFiles, initialDisplayPath, isPublishFile, applicationType)
		{
			this.m_sInitialDisplayPath = initialDisplayPath;
			this.m_sInitialFileName = initialFileName;

			this.m_bShowImageFiles = showImageFiles;

			this.m_bIsPathFound = false;
		}


		#endregion

		#region Public Methods

		public void SetFileName(String fileName)
		{
			this.tebFileName.EditValue = fileName;
		}

		public void SetFileExtension(String fileExtension)
		{
			if (!String.IsNullOrEmpty(fileExtension))
			{
				this.teFileExtension.EditValue = fileExtension;
				this.teFileExtension.Visibility = Visibility.Visible;
			}
		}

		/// <summary>
		/// Throws unless OK has stored a selection. For a file it returns the parent folder's
		/// directory; for a folder whose directory is blank or whitespace, such as the root, it
		/// returns "/".
		/// </summary>
		public String GetSelectedDirectory()
		{
			if (m_oSelectedSasFile == null)
				throw new InvalidOperationException();

			if (m_oSelectedSasFile.IsFile)
				return m_oSelectedSasFile.Parent.FullDirectory;

			String result = m_oSelectedSasFile.FullDirectory;
			if (String.IsNullOrWhiteSpace(result)) result = "/";

			return result;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Called from Loaded before the tree is flattened. It selects the first top-level node
		/// and, when image options are shown, fills the combo with two choices and picks the first
		/// so ImageCompensation always finds a selected item.
		/// </summary>
		void Initialize()
		{
			try
			{
				IEnumerable<SasFileViewModel> sasFilesTreeViewModels = SasFileExplorer.InitializeSasFileViewModels(m_oSasFiles, true, true);

				if (sasFilesTreeViewModels != null)
					sasFilesTreeViewModels.ElementAt(0).IsSelected = true;
				trvFiles.ItemsSource = sasFilesTreeViewModels;

				if (m_bShowImageFiles)
				{
					this.stkImageCompensation.Visibility = Visibility.Visible;

					List<ComboBoxEditItem> list = new List<ComboBoxEditItem>() {
						new ComboBoxEditItem() { Content = GetString("CmbImageCompensation.SimpleBinarization"), Tag = EnumImageCompensation.SimpleBinarization },
						new ComboBoxEditItem() { Content = GetString("CmbImageCompensation.Halftone"), Tag = EnumImageCompensation.Halftone },
					};

					this.cmbImageCompensation.ItemsSource = list;
					this.cmbImageCompensation.SelectedIndex = 0;
				}

			}
			catch (Exception exception)
			{
				HandleException(exception, true);
			}
		}

		/// <summary>
		/// In search mode it moves to the next partial match after the current selection. Otherwise
		/// it looks for an exact, case-insensitive file name among the given children, or with
		/// selectInitialFolder a file whose parent directory equals targetFileName, and then
		/// expands that folder's ancestors.
		/// </summary>
		void CheckName(IEnumerable<SasFileViewModel> directories, String targetFileName, Boolean isSearch = false, Boolean selectInitialFolder = false)
		{
			if (isSearch)
			{
				SasFileViewModel sasFileViewModel = trvFiles.SelectedItem as SasFileViewModel;
				SasFileViewModel root = SasFilesFolders.ElementAt(0);
				Int32 index = m_oFlattenedSasFileViewModel.IndexOf(sasFileViewModel);
				Boolean foundBetterMatch = false;

				if (sasFileViewModel == null)
					return;

				// For a non-system folder that has children, the start is set one before its first
				// child so the increment below begins at that child; for example, a folder at 5
				// whose first child is at 6 gives 5, then 6.
				if (!sasFileViewModel.IsFile)
				{
					if (sasFileViewModel.Directories.Any() && !sasFileViewModel.IsSystemFolder)
					{
						index = this.m_oFlattenedSasFileViewModel.IndexOf(sasFileViewModel.Directories.FirstOrDefault()) - 1;
					}
					else
					{
						// For an empty or system folder, the code scans the folders from this one
						// onward in flattened order. It jumps straight to the first file
						// containing the text inside a non-system folder and skips the increment.
						var sasFileViewModels = new List<SasFileViewModel>();
						SasFileExplorer.FlattenFolders(root.Directories, ref sasFileViewModels);

						var parentSasFileViewModelIndex = sasFileViewModels.IndexOf(sasFileViewModel);

						if (parentSasFileViewModelIndex > -1)
						{
							for (var j = parentSasFileViewModelIndex; j < sasFileViewModels.Count; j++)
							{
								var parentModel = sasFileViewModels.ElementAt(j);

								if (!parentModel.IsSystemFolder)
								{
									SasFileViewModel bestMatch = parentModel.Directories.FirstOrDefault(f =>
									{
										return f.IsFile && f.DisplayName.IndexOf(targetFileName, StringComparison.InvariantCultureIgnoreCase) >= 0;
									});

									if (bestMatch != null)
									{
										index = this.m_oFlattenedSasFileViewModel.IndexOf(bestMatch);
										foundBetterMatch = true;
										break;
									}
								}
							}
						}
					}
				}

				//Select next partial match
				Boolean isScrolledToTop = false;
				// A selection that is not in the flattened list starts the search from the top.
				if (index < 0)
				{
					index = 0;
				}
				else if (!foundBetterMatch)
				{
					// If no entry matches, or the last match is the current selection or lies
					// before it, the search wraps to index 0 and scrolls to the top. For example,
					// with matches at 3 and 8 and the selection on 8, the next search selects 3.
					SasFileViewModel currentSelectionFirstPartialMatch = this.m_oFlattenedSasFileViewModel.LastOrDefault(s => { return s.DisplayName.IndexOf(targetFileName, StringComparison.InvariantCultureIgnoreCase) >= 0; });
					if (currentSelectionFirstPartialMatch == null || currentSelectionFirstPartialMatch == sasFileViewModel)
					{
						index = -1;
						isScrolledToTop = true;
					}
					if (this.m_oFlattenedSasFileViewModel.IndexOf(currentSelectionFirstPartialMatch) < index)
					{
						index = -1;
						isScrolledToTop = true;
					}
					index++;
				}

				// Select new partial match
				for (var i = index; i < this.m_oFlattenedSasFileViewModel.Count; i++)
				{
					// Only the first match at or after the start is taken, and the loop returns as
					// soon as it finds one.
					var sasFileViewModel1 = this.m_oFlattenedSasFileViewModel[i];

					if (sasFileViewModel1.DisplayName.IndexOf(targetFileName, StringComparison.InvariantCultureIgnoreCase) >= 0)
					{
						if (isScrolledToTop)
						{
							// When wrapping, the first top-level item is brought into view before
							// the new match is selected.
							var treeViewItem = trvFiles.ItemContainerGenerator.ContainerFromIndex(0) as TreeViewItem;

							if (treeViewItem != null)
							{
								treeViewItem.BringIntoView();
								isScrolledToTop = false;
							}
						}

						sasFileViewModel1.IsSelected = true;

						if (sasFileViewModel1.Parent != null)
						{
							sasFileViewModel1.Parent.IsExpanded = true;

							// Walks up from the match, expanding each collapsed ancestor, and
							// stops at the first one already expanded, at the root or at the top.
							SasFileViewModel parent = sasFileViewModel1.Parent;
							while (parent != null)
							{
								SasFileViewModel grandparent = parent.Parent;
								if (grandparent == null || grandparent.IsExpanded)
								{
									break;
								}
								grandparent.IsExpanded = true;
								if (grandparent == root)
								{
									break;
								}
								parent = grandparent;
							}
						}

						if (!root.IsExpanded) root.IsExpanded = true;

						this.m_bIsFileFound = true;
						return;
					}
                }
				// Reached with no match, so m_bIsFileFound stays false and the caller shows the
				// not-found message.
				return;
			}

			SasFileViewModel vmFile = directories.FirstOrDefault(vm => vm.IsFile && String.Equals(vm.DisplayName, targetFileName, StringComparison.InvariantCultureIgnoreCase));

			// With selectInitialFolder the exact-name result is replaced and nothing is selected
			// here; the folder itself is selected through ExpandParentNode below.
			if (selectInitialFolder == true)
			{
				vmFile = directories.FirstOrDefault(vm => vm.IsFile && String.Equals(vm.Parent.FullDirectory, targetFileName, StringComparison.InvariantCultureIgnoreCase));
			}

			if (vmFile != null && selectInitialFolder == false)
			{
				vmFile.IsSelected = true;
			}

			// The first child's Parent is the folder being shown; with no children, nothing is
			// expanded.
			SasFileViewModel vmParent = directories.FirstOrDefault();

			if (vmParent != null && vmParent.Parent != null)
			{
				SasFileViewModel vm = vmParent.Parent;
				// The third argument is evaluated before ExpandParentNode assigns vm, so it is
				// true only on the first pass, which selects the folder itself.
				do
				{
				} while (ExpandParentNode(vm, out vm, selectInitialFolder && vm == vmParent.Parent));

				// Forces layout so the newly expanded nodes have containers before the tree takes
				// focus.
				trvFiles.UpdateLayout();
				trvFiles.Focus();
			}
		}

		/// <summary>
		/// Depth-first search for the node whose FullDirectory equals path, ignoring case. It
		/// recurses into folders, and into files as well when selectInitialFolder is set, before
		/// comparing the node itself. The first match selects and expands that node and the root,
		/// then passes its children to CheckName.
		/// </summary>
		void FindDirectory(IEnumerable<SasFileViewModel> directories, String path, Boolean selectInitialFolder = false)
		{
			if (String.IsNullOrWhiteSpace(this.m_sInitialDisplayPath))
				this.m_sInitialDisplayPath = String.Empty;

			if (m_bIsPathFound) return;

			foreach (var vm in directories)
			{
				if (!vm.IsFile || selectInitialFolder == true)
				{
					this.FindDirectory(vm.Directories.AsEnumerable<SasFileViewModel>(), path, selectInitialFolder);
				}

				if (String.Compare(vm.FullDirectory, path, StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					SasFileViewModel root = SasFilesFolders.ElementAt(0);
					vm.IsSelected = true;
					vm.IsExpanded = true;
					root.IsExpanded = true;
					this.m_bIsPathFound = true;

					String fileName = m_sInitialFileName;

					// Passing the path in place of the name makes CheckName match on the parent
					// directory rather than the file name.
					if (selectInitialFolder == true)
						fileName = path;

					CheckName(vm.Directories, fileName, false, selectInitialFolder);
					return;
                }
			}
		}

		void HideDialog()
		{
			this.Hide();
		}

		/// <summary>
		/// Expands vm, selecting it when asked, and expands its parent. It returns the grandparent
		/// as the next node, so each call climbs two levels. For A/B/C starting at C, the first
		/// call expands C and B and returns A, and the second expands A and returns false because A
		/// has no parent.
		/// </summary>
		Boolean ExpandParentNode(SasFileViewModel vm, out SasFileViewModel nextParent, Boolean searchForFolder = false)
		{
			nextParent = null;
			if (vm != null)
			{
				vm.IsExpanded = true;
				if (searchForFolder == true)
					vm.IsSelected = true;

				if (vm.Parent != null)
				{
					vm.Parent.IsExpanded = true;

					nextParent = vm.Parent.Parent;

					return true;
				}
			}

			return false;
		}

		private void ShowWarningMessage(String key)
		{
			// After the warning, focus returns to the name box so the user can correct the name.
			MessageBoxBase.ShowWarnningLevelMessage(this.GetString(key), MessageBoxButton.OK, default(MessageBoxResult?), "#AppName#");
			this.tebFileName.Focus();
		}
		#endregion

		#region Event Handler Method

		#region ThemedWindowBase

		void ThemedWindowBase_Activated(object sender, EventArgs e)
		{
			// On the first activation, Open puts focus in the search box and Save puts it in the
			// name box.
			if (this.m_bIsLoad)
			{
				switch (this.m_eDialogType)
				{
					case SasDialogType.Open:
						this.cbeSearch.Focus();
						break;
					case SasDialogType.Save:
						this.tebFileName.Focus();
						break;
				}
			}
			this.m_bIsLoad = false;
		}

		void ThemedWindowBase_Closing(object sender, CancelEventArgs e)
		{
			// The close is cancelled and the window is hidden, leaving Result and the selection
			// unchanged, so the instance can be shown again.
			e.Cancel = true;

			this.HideDialog();
		}

		/// <summary>
		/// Checks run in a fixed order: something must be selected, Open accepts only files and
		/// ignores folders without a message, and the root "/" is refused. Save mode also checks
		/// the name for blanks, invalid characters and length.
		/// </summary>
		private void OKCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			SasFileViewModel sasFileViewModel = trvFiles.SelectedItem as SasFileViewModel;

			if (sasFileViewModel == null)
			{
				ShowWarningMessage("MessageBoxText.W_NotSelected");
				return;
			}

			if (this.m_eDialogType == SasDialogType.Open && sasFileViewModel.IsFile == false)
				return;

			if (sasFileViewModel.FullDirectory == "/")
			{
				ShowWarningMessage("MessageBoxText.W_SelectedFolderNotAllowed");
				return;
			}

			// For a file, the target directory is its parent folder.
			var path = sasFileViewModel.FullDirectory;

			if (sasFileViewModel.IsFile)
			{
				path = sasFileViewModel.Parent.FullDirectory;
			}

			if (this.m_eDialogType == SasDialogType.Save)
			{
				if (String.IsNullOrWhiteSpace(this.FileName))
				{
					ShowWarningMessage("MessageBoxText.W_NameIsEmpty");
					return;
				}

				Char[] invalidFileNameChars = Path.GetInvalidFileNameChars();

				if (this.FileName.IndexOfAny(invalidFileNameChars) >= 0)
				{
					ShowWarningMessage("MessageBoxText.W_NameIsInvalid");
					return;
				}

				// Leading slashes are trimmed after combining. For example, "/Design" and "a.sas"
				// give "/Design\a.sas" on Windows, which becomes "Design\a.sas" before the full
				// path is built.
				var fullPath = CommonIO.GetFullPath(Path.Combine(path, this.FileName).TrimStart('/'));

				if (CommonIO.IsPathTooLongIncludingBuffer(fullPath))
				{
					ShowWarningMessage("MessageBoxText.W_NameTooLong");
					return;
				}
			}

			// The selection and result are stored before hiding so the caller can read them when
			// the dialog returns.
			m_oSelectedSasFile = sasFileViewModel;

			m_eResult = EnumResult.OK;

			this.DialogResult = true;
			HideDialog();
		}

		private void OKCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		private void CancelCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			this.m_eResult = EnumResult.Cancel;

			this.DialogResult = false;
			HideDialog();
		}

		private void CancelCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		/// <summary>
		/// Search is disabled while the search text is blank; the Executed handler repeats the
		/// check because it can also be called directly.
		/// </summary>
		private void SearchCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			Boolean canExecute = true;

			if (String.IsNullOrWhiteSpace(this.cbeSearch.Text))
				canExecute = false;

			e.CanExecute = canExecute;
		}

		private void SearchCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (String.IsNullOrWhiteSpace(this.cbeSearch.Text))
					return;

				this.m_bIsFileFound = false;

				this.CheckName(this.SasFilesFolders, this.cbeSearch.Text, true);

				if (this.m_bIsFileFound)
				{
					trvFiles.UpdateLayout();
					trvFiles.Focus();

					// Focus is returned to the search box after the tree's focus change has been
					// processed, so pressing Enter again searches for the next match.
					this.Dispatcher.BeginInvoke(new Action(() =>
					{
						this.cbeSearch.Focus();
					}));
                }
				else
				{
					MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_FileNotFound"), MessageBoxButton.OK, default(MessageBoxResult?), "#AppName#");
				}
			}
			catch (Exception exception)
			{
				HandleException(exception, true);
			}
		}

		private void trvFiles_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<Object> e)
		{
			try
			{
				SasFileViewModel sasFileViewModel = e.NewValue as SasFileViewModel;

				if (sasFileViewModel == null)
					return;

				// IsVisible is true only in Save mode with the dialog shown, so picking a file
				// there fills in its name.
				if (sasFileViewModel.IsFile == true && tebFileName.IsVisible == true)
				{
					this.tebFileName.Text = sasFileViewModel.DisplayName;
				}
			}
			catch (Exception exception)
			{
				HandleException(exception, true);
			}
		}



		/// <summary>
		/// The order is required: the tree must exist before it is flattened, and the flattened
		/// list must exist before search runs. When the initial path is not found, the first root
		/// is expanded, and in MLDesign Save mode its "Public" or "Design" child is selected,
		/// depending on isPublishFile.
		/// </summary>
		private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				this.Initialize();

				SasFileExplorer.FlattenFiles(this.SasFilesFolders, ref this.m_oFlattenedSasFileViewModel);

				this.FindDirectory(this.SasFilesFolders, this.m_sInitialDisplayPath, true);

				if (m_bIsPathFound == false)
				{
					SasFileViewModel publicOrDesignFile = this.SasFilesFolders.ElementAt(0);
					if (publicOrDesignFile != null)
					{
						publicOrDesignFile.IsExpanded = true;

						if (m_eApplicationType == EnumApplicationType.MLDesign && m_eDialogType == SasDialogType.Save)
						{
							String targetFolderName = m_bIsPublishFile == true ? "Public" : "Design";
							SasFileViewModel targetFolder = publicOrDesignFile.Directories.FirstOrDefault(n => String.Equals(n.DisplayName, targetFolderName, StringComparison.OrdinalIgnoreCase));
							if (targetFolder != null)
							{
								targetFolder.IsExpanded = true;
								targetFolder.IsSelected = true;
							}
						}
					}
				}
				
			}
			catch (Exception exception)
			{
				HandleException(exception, true);
			}
		}

		private void cbeSearch_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter runs the search on the focused element, which is the search box.
			if (e.Key == Key.Return && SearchCommand.CanExecute(null, null))
			{
				SearchCommand.Execute(null, null);
			}
		}

		private void trvFiles_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter on a tree selection acts like the OK button.
			if (e.Key == Key.Return && trvFiles.SelectedItem != null && OKCommand.CanExecute(null, null))
			{
				OKCommand.Execute(null, null);
			}
		}

		private void btnHelp_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				Manager.App.ShowHelp(this.HelpId);
			}
			catch (Exception exception)
			{
				HandleException(exception, true);
			}
		}
		#endregion

		private void TreeViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			try
			{
				// Double-click confirms only in Open mode. An item that is not the selected one is
				// ignored, but a sender that is not a TreeViewItem still goes on to OK.
				if (this.m_eDialogType != SasDialogType.Open)
					return;
		
				TreeViewItem treeViewItem = sender as TreeViewItem;

				if (treeViewItem != null && treeViewItem.IsSelected != true)
					return;

				if (OKCommand.CanExecute(null, null))
				{
					OKCommand.Execute(null, null);
				}
			}
			catch (Exception exception)
			{
				HandleException(exception, true);
			}
		}

		private void tebFileName_KeyDown(object sender, KeyEventArgs e)
		{
			// In the name box only Enter is handled; it runs OK, which validates the name.
			if (e.Key != Key.Return)
			{
				return;
			}

			try
			{
				if (OKCommand.CanExecute(null, null))
				{
					OKCommand.Execute(null, null);
				}
			}
			catch (Exception exception)
			{
				HandleException(exception, true);
			}
		}
		#endregion
	}
}
