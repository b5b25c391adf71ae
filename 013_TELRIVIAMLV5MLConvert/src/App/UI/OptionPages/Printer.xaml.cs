/*
 * Backs an options page whose grid maps each numbered old-printer entry to one of the validated
 * printers. The choices come from a combo list built in the constructor. When the data context
 * changes, existing rows get their V4 model names from PrinterObjectArray.Default, and any missing
 * numbers are added as new rows. Unbound column handlers show a row number and the chosen
 * printer's name, and write the combo's selection back into the row. GetError reports an error
 * unless at least one row has a V5 model.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLConvert.App.Data;
using static TELRIVIA.MLV5.MLConvert.App.Data.Option;
using Telrivia.MultiLabelist.PrinterFile;

namespace TELRIVIA.MLV5.MLConvert.App.UI.OptionPages
{
	public partial class Printer : LingualUserControl
	{
		/// <summary>
		/// Never returns null: when DataContext is not a PrinterParam, each access builds a fresh,
		/// empty one, so anything written through it is lost.
		/// </summary>
		public PrinterParam MyData
		{
			get
			{
				PrinterParam printerParam = null;
				if (base.DataContext != null)
				{
					printerParam = (base.DataContext as PrinterParam);
				}
				if (printerParam == null)
				{
					printerParam = new PrinterParam();
				}
				return printerParam;
			}
		}

		public static readonly DependencyProperty V5PrinterItemsProperty = DependencyProperty.Register("V5PrinterItems", typeof(List<ComboBoxContent>), typeof(Printer), new PropertyMetadata(null));

		public List<ComboBoxContent> V5PrinterItems
		{
			get
			{
				return (List<ComboBoxContent>)GetValue(V5PrinterItemsProperty);
			}
			private set
			{
				SetValue(V5PrinterItemsProperty, value);
			}
		}

		public Printer()
		{
			InitializeComponent();
			V5PrinterItems = CreateV5PrinterItems();
		}

		private List<ComboBoxContent> CreateV5PrinterItems()
		{
			List<ComboBoxContent> list = new List<ComboBoxContent>();
			// The first entry has an empty value, so choosing it leaves V5PrinterModel empty,
			// which GetError counts as not selected.
			ComboBoxContent comboBoxContent = new ComboBoxContent(string.Empty, GetString("NoSelectPrinter.Content"));
			list.Add(comboBoxContent);
			TELRIVIA.MLV5.Common.Printer.Printer[] array = TELRIVIA.MLV5.MLConvert.Manager.Printer.Printers.ValidatePrinters();
			for (int i = 0; i < array.Length; i++)
			{
				// Each remaining entry pairs a validated printer's model with its display name.
				comboBoxContent = new ComboBoxContent(array[i].BasicInfo.Model, array[i].BasicInfo.Name.Value);
				list.Add(comboBoxContent);
			}
			return list;
		}

		/// <summary>
		/// Returns true (an error) only when no row has a V5 model. For example, three rows all
		/// empty gives true with the warning text, and one filled row gives false. An empty list
		/// also gives true.
		/// </summary>
		public bool GetError(out string sError)
		{
			sError = string.Empty;
			foreach (PrinterItem convertPrinter in MyData.ConvertPrinterList)
			{
				if (!string.IsNullOrEmpty(convertPrinter.V5PrinterModel))
				{
					return false;
				}
			}
			sError = GetString("Message.W_NonSelectedPrinter");
			return true;
		}

		private void LingualUserControl_Loaded(object sender, RoutedEventArgs e)
		{
			grdViewPrinter.BestFitColumns();
		}

		private void LingualUserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (MyData == null || MyData.ConvertPrinterList == null)
			{
				return;
			}
			try
			{
				// Batches the row edits between BeginInit and EndInit; the finally block makes
				// sure EndInit runs even if the loop throws.
				BeginInit();
				foreach (PrinterItem convertPrinter in MyData.ConvertPrinterList)
				{
					foreach (PrinterObject item in PrinterObjectArray.Default.Items)
					{
						// The first item with a matching number supplies the name, and the break
						// skips the rest.
						if (convertPrinter.V4PrinterNumber == item.No)
						{
							convertPrinter.V4PrinterModel = item.Name;
							break;
						}
					}
				}
				foreach (PrinterObject item2 in PrinterObjectArray.Default.Items)
				{
					// HasPrinter prevents duplicate rows, so each default number appears once
					// after this loop.
					if (!MyData.ConvertPrinterList.HasPrinter(item2.No))
					{
						MyData.ConvertPrinterList.Add(new PrinterItem
						{
							V4PrinterNumber = item2.No,
							V4PrinterModel = item2.Name
						});
					}
				}
			}
			finally
			{
				EndInit();
			}
		}

		private void dxgPrinter_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
		{
			PrinterItem printerItem = dxgPrinter.GetRowByListIndex(e.ListSourceRowIndex) as PrinterItem;
			if (printerItem == null)
			{
				return;
			}
			if (e.IsGetData)
			{
				if (e.Column.Name == ColNo.Name)
				{
					// Shows a 1-based number: list index 0 displays as 1.
					e.Value = e.ListSourceRowIndex + 1;
				}
				else if (e.Column.Name == ColV5PrinterModel.Name)
				{
					// Looks up the stored model and falls back to the no-selection text when no
					// printer matches.
					TELRIVIA.MLV5.Common.Printer.Printer printer = TELRIVIA.MLV5.MLConvert.Manager.Printer.Printers[printerItem.V5PrinterModel];
					e.Value = ((printer != null) ? printer.BasicInfo.Name.Value : GetString("NoSelectPrinter.Content"));
				}
			}
			// On set, the model is read from the active combo editor's selected item, not from
			// e.Value.
			if (e.IsSetData && e.Column.Name == ColV5PrinterModel.Name && grdViewPrinter.ActiveEditor is CustomComboBox)
			{
				CustomComboBox customComboBox = grdViewPrinter.ActiveEditor as CustomComboBox;
				if (customComboBox.SelectedIndex >= 0 && customComboBox.SelectedItem is ComboBoxContent)
				{
					ComboBoxContent comboBoxContent = customComboBox.SelectedItem as ComboBoxContent;
					printerItem.V5PrinterModel = (comboBoxContent.GetValue() as string);
				}
			}
		}

		private void grdViewPrinter_CellValueChanging(object sender, CellValueChangedEventArgs e)
		{
			if (e.Column.Name == ColV5PrinterModel.Name)
			{
				// Committing the editor right away runs the set branch above; the refresh then
				// recomputes the displayed printer name.
				grdViewPrinter.PostEditor();
				dxgPrinter.RefreshData();
			}
		}
	}
}
