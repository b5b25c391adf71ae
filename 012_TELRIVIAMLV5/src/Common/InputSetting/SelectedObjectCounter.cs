/*
 * Counts the input objects behind the selected header and column view controls, and wraps enum
 * display-string lookups against a XAML resource dictionary. SetCounter walks the header controls
 * first and the column controls second, gathering each distinct InputObject into one list. An
 * object reached from both sides is therefore counted under the header only. The counts and three
 * mouse-operation flags are published through read-only properties, and the gathered list is
 * returned. DisplayStringAttributeInputSetting keeps one shared FrameworkElement whose resources
 * LoadResource fills once, and its other static methods hand that element to
 * DisplayStringAttribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls;

namespace TELRIVIA.MLV5.Common.InputSetting
{
	/// <summary>
	/// 選択しているオブジェクト情報
	/// </summary>
	public class SelectedObjectCounter
	{
		/// <summary>
		/// 選択したオブジェクト数
		/// </summary>
        public int SelectedObject { get; private set; }

		/// <summary>
		/// 選択したヘッダーコントロール数
		/// </summary>
        public int SelectedHeaderControl { get; private set; }

		/// <summary>
		/// 選択したコラムコントロール数
		/// </summary>
        public int SelectedColumnControl { get; private set; }

		/// <summary>
		/// 選択したヘッダー入力・文字列オブジェクト数
		/// </summary>
        public int SelectedHeaderObject { get; private set; }

		/// <summary>
		/// 選択したヘッダー入力オブジェクト数
		/// </summary>
        public int SelectedHeaderInputObject { get; private set; }

		/// <summary>
		/// 選択したヘッダー文字列オブジェクト数
		/// </summary>
        public int SelectedHeaderExceptForInputObject { get; private set; }

		/// <summary>
		/// 選択したコラム入力オブジェクト数
		/// </summary>
        public int SelectedColumnObject { get; private set; }

		/// <summary>
		/// ヘッダーコントロールのマウス操作ができるかどうか
		/// </summary>
        public bool CanMouseOperationHeader { get; private set; }

		/// <summary>
		/// ヘッダー入力コントロールのマウス操作ができるかどうか
		/// </summary>
        public bool CanMouseOperationHeaderInput { get; private set; }

		/// <summary>
		/// コラムコントロールのマウス操作ができるかどうか
		/// </summary>
        public bool CanMouseOperationColumn { get; private set; }

		/// <summary>
		/// 情報を設定する
		/// </summary>
        public List<InputObject> SetCounter(ArrayOfHeaderControl oHeaderControls, ArrayOfColumnControl oColumnControls)
        {
            // The list is the dedupe set for both loops and is returned even when an exception is
            // caught, holding whatever was gathered before the failure.
            List<InputObject> oInputObjectList = new List<InputObject>();
            // All property assignments come after both loops, so if anything throws, none of them
            // change and they keep the previous call's values (zero and false on a fresh
            // instance).
            try
            {
                //ヘッダー開始
                bool canHeaderMouseOp = true;
                // Both flags start true, so with no header controls, or none carrying an
                // InputObject, header mouse operation counts as allowed.
                bool canHeaderInputMouseOp = true;
                int selectedHedaderObject = 0;
                int selectedHedaderInputObject = 0;
                int selectedHedaderExceptForInputObject = 0;
                // Each element is cast to IInputViewControl; an element that doesn't implement it
                // throws InvalidCastException, which is caught below.
                foreach (System.Windows.UIElement oControl in oHeaderControls)
                {
                    InputObject oInputObject = ((IInputViewControl)oControl).InputObject;
                    if (oInputObject != null)
                    {
                        // Two controls bound to the same InputObject add it once; e.g. three
                        // header controls over two objects give SelectedHeaderObject 2 while
                        // SelectedHeaderControl is 3.
                        if (!oInputObjectList.Contains(oInputObject))
                        {
                            oInputObjectList.Add(oInputObject);
                            selectedHedaderObject++;
                            // Distinct header objects are split into Input type and every other
                            // type, so SelectedHeaderInputObject plus
                            // SelectedHeaderExceptForInputObject equals SelectedHeaderObject.
                            if (oInputObject.InputObjectType == EnumInputObjectType.Input)
                            {
                                selectedHedaderInputObject++;
                                // The input-only flag is tested only on the first sight of an
                                // object; a repeat refers to the same object.
                                if (!oInputObject.CanMouseOperation)
                                {
                                    canHeaderInputMouseOp = false;
                                }
                            }
                            else
                            {
                                selectedHedaderExceptForInputObject++;
                            }
                        }
                        // This test sits outside the dedupe branch, so any header control whose
                        // object forbids mouse operation clears the flag, whatever the object's
                        // type.
                        if (!oInputObject.CanMouseOperation)
                        {
                            canHeaderMouseOp = false;
                        }
                    }
                }
                //ヘッダー終了
                //コラム開始
                int selectedColumnObject = 0;
                bool canColumnMouseOp = true;
                // Column elements are read as ColumnControlBase and then as IInputViewControl; a
                // mismatched element throws into the catch.
                foreach (ColumnControlBase oControl in oColumnControls)
                {
                    InputObject oInputObject = ((IInputViewControl)oControl).InputObject;
                    if (oInputObject != null)
                    {
                        // An object already added from the header side is skipped, so
                        // SelectedColumnObject counts only objects unique to columns and
                        // SelectedObject equals the header count plus the column count.
                        if (!oInputObjectList.Contains(oInputObject))
                        {
                            oInputObjectList.Add(oInputObject);
                            selectedColumnObject++;
                        }
                        // Unlike the count, this check also runs for objects shared with the
                        // header, so an object selected in both areas can block column mouse
                        // operation.
                        if (!oInputObject.CanMouseOperation)
                        {
                            canColumnMouseOp = false;
                        }
                    }
                }
                //コラム終了
                SelectedObject = oInputObjectList.Count;
                // Control counts are raw element counts, including controls without an InputObject
                // and controls sharing an object.
                SelectedHeaderControl = oHeaderControls.Count;
                SelectedColumnControl = oColumnControls.Count;
                SelectedHeaderObject = selectedHedaderObject;
                SelectedHeaderInputObject = selectedHedaderInputObject;
                SelectedHeaderExceptForInputObject = selectedHedaderExceptForInputObject;
                SelectedColumnObject = selectedColumnObject;
                CanMouseOperationHeader = canHeaderMouseOp;
                CanMouseOperationHeaderInput = canHeaderInputMouseOp;
                CanMouseOperationColumn = canColumnMouseOp;
            }
            catch (Exception oException)
            {
                // Errors go to the input-setting manager's handler instead of propagating, so the
                // caller still receives a list.
                Manager.InputSetting.HandleException(oException, false);
            }
            return oInputObjectList;
        }
	}

    public class DisplayStringAttributeInputSetting
    {
        /// <summary>
        /// Shared by every static call; it stays null until LoadResource runs.
        /// </summary>
        private static System.Windows.FrameworkElement m_oResource;
        public static void LoadResource()
        {
            // The null check makes repeated calls cheap: only the first call creates the element
            // and loads the dictionary, and later calls reuse it.
            if (m_oResource == null)
            {
                m_oResource = new System.Windows.FrameworkElement();
                System.Windows.ResourceDictionary oResource = new System.Windows.ResourceDictionary();
                // Setting Source loads the dictionary at once, so a bad pack path throws here
                // rather than at lookup time.
                oResource.Source = new Uri(Const.ItemsSource.Path, System.UriKind.RelativeOrAbsolute);
                // The element carries the dictionary and is passed as the first argument of each
                // lookup below.
                m_oResource.Resources = oResource;
            }

        }

        public static System.Collections.Generic.List<string> CreateStringsForEnum(System.Type oType)
        {
            // m_oResource is forwarded as it stands, so LoadResource must run first or every
            // lookup receives null.
            return DisplayStringAttribute.CreateStringsForEnum(m_oResource, oType);
        }

        public static System.Collections.Generic.List<DevExpress.Xpf.Editors.ComboBoxEditItem> CreateComboBoxEditItemsForEnum(System.Type oType)
        {
            return DisplayStringAttribute.CreateComboBoxEditItemsForEnum(m_oResource, oType);
        }

        public static object GetEnumValue(System.Type oType, string sDisplayString)
        {
            // Same forwarding pattern: the shared element first, then the caller's arguments
            // unchanged.
            return DisplayStringAttribute.GetEnumValue(m_oResource, oType, sDisplayString);
        }

        public static string GetEnumDisplayString(System.Type oType, object oValue)
        {
            return DisplayStringAttribute.GetEnumDisplayString(m_oResource, oType, oValue);
        }

        private class Const
        {
            internal class ItemsSource
            {
                /// <summary>
                /// Pack URI of the XAML dictionary inside the MLCommon assembly.
                /// </summary>
                internal const String Path = "pack://application:,,,/MLCommon;component/Common/InputSetting/DisplayStringAttributeInputSetting.xaml";
            }
        }
    }
}
