/*
 * Fills table list data from an input item, sizes the popup from its layout settings, then sets
 * the data as the popup's content and returns the same popup.
 */
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Controls;
using System;
using System.Windows;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Input.UI.Controls.ListInput {
	public static class TableListInputDataExtensions {
		public static CustomPopupBase DefinePopUpWithLayoutFromTableDisplaySettings (this Table.TableListInputData inputData, TELRIVIA.MLV5.Common.Input.Data.Input inputItem, CustomPopupBase popUp, Action fileUpdateManagerInvoker = null) {

			// The table counts as direct only when the input item has no variable table.
			inputData.IsDirectTable = !inputItem.HasVariableTable;
			inputData.TableDisplaySettings = inputItem.TableDisplaySettings;
			inputData.NotifyUpdatedPopUpLayoutSettings = fileUpdateManagerInvoker;
			// Throws if the item's TableDisplaySettings or its PopUpLayoutSettings is null, since
			// both are dereferenced here.
			inputData.TableDisplaySettings.PopUpLayoutSettings.SetSizeToEditor (popUp);
			popUp.PopupContentData = inputData;

			return popUp;
		}
	}
}
