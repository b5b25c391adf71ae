using System;
using System.Collections.Generic;
using System.Windows;
using TELRIVIA.MLV5.Common.Sort.Data;
using TELRIVIA.MLV5.Common.Sort.UI.Dialog;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.UndoRedo.Data;

namespace TELRIVIA.MLV5.Common.Sort
{
	/// <summary>
	/// 整列設定を管理する abstract class 。
	/// </summary>
	public abstract class ManagerBase : CommonManagerBase
	{
		#region Field
		/// <summary>
		/// 整列設定。
		/// </summary>
		private SortSettings m_oSortSettings;
		#endregion

		#region Constructor
		/// <summary>
		/// コンストラクタ。
		/// </summary>
		protected ManagerBase() : base("Common/Sort/String.xaml")
		{
			// The constructor registers this instance as Manager.Sort. UndoObject.Begin/Commit and
			// JudgeItem.RangeString read it from there, so the most recently constructed manager
			// is the one they use.
			Manager.Sort = this;
		}
		#endregion

		#region Property
		/// <summary>
		/// Undo/Redo 用の種別名。
		/// </summary>
		public string TypeName
		{
			// The same key is passed to both CreateBufferItem and SetBufferItems. The two must
			// match for an undo record to be stored under this type.
			get { return "UndoRedoTypeName_Sort"; }
		}

		/// <summary>
		/// 整列設定。
		/// </summary>
		public SortSettings SortSettings
		{
			get { return m_oSortSettings; }
			set
			{
				// The reference is stored, not a copy, so edits made through the caller's object
				// show here too.
				if (m_oSortSettings != value)
				{
					m_oSortSettings = value;
				}
			}
		}

		/// <summary>
		/// MLP_JudgeSet の最大数。
		/// </summary>
		public int MaxLayoutJudgeValueCount
		{
			get { return ConstBase.LimitValue.MaxLayoutJudgeValueCount; }
		}

		/// <summary>
		/// MLP_LayoutInfoSet の最大数。
		/// </summary>
		public int MaxLayoutInfoCount
		{
			get { return ConstBase.LimitValue.MaxLayoutInfoCount; }
		}
		#endregion

		#region Member class
		/// <summary>
		/// fixed value.
		/// </summary>
		public class ConstBase
		{
			/// <summary>
			/// limit value.
			/// </summary>
			public struct LimitValue
			{
				/// <summary>
				/// Max count of MLP_JudgeSet.
				/// </summary>
				public const int MaxLayoutJudgeValueCount = 9999;

				/// <summary>
				/// Max count of MLP_LayoutInfoSet.
				/// </summary>
				public const int MaxLayoutInfoCount = 999;
			}

			/// <summary>
			/// resources.
			/// </summary>
			public struct ResourceKeys
			{
				/// <summary>
				/// undo/redo である関数名。
				/// </summary>
				public struct UndoOperation
				{
					/// <summary>
					/// 割当設定。
					/// </summary>
					public const string AssignSetting = "Assign.Setting";

					/// <summary>
					/// 判定設定。
					/// </summary>
					public const string JudgeSetting = "Judge.Setting";
				}
			}
		}

		/// <summary>
		/// Undo/Redo用の整列設定情報。
		/// </summary>
		protected class SortUndoRedoItem : ICloneable
		{
			/// <summary>
			/// 変更タイプ。
			/// </summary>
			public EnumObjectEditType EditType { get; set; }

			/// <summary>
			/// 判定項目。
			/// </summary>
			public List<JudgeItemUndoRedo> JudgeItems { get; set; }

			/// <summary>
			/// 割当項目。
			/// </summary>
			public List<AssignmentItemUndoRedo> AssignmentItems { get; set; }

			/// <summary>
			/// 整列設定。
			/// </summary>
			public SortSettings SortSettingData { get; set; }

			/// <summary>
			/// Undo/Redo 用のアイテムを保持する list を作成する。
			/// </summary>
			/// <param name="eType">変更操作のタイプ。</param>
			/// <param name="oJudgeItems">判定項目。</param>
			/// <param name="oAssignItems">割当項目。</param>
			/// <returns>Undo/Redo 用list。</returns>
			public static List<object> CreateBufferItemLayoutSetting(EnumObjectEditType eType, List<JudgeItemUndoRedo> oJudgeItems, List<AssignmentItemUndoRedo> oAssignItems)
			{
				var oBufferItems = new List<object>();
				var oItem = new SortUndoRedoItem();
				oItem.EditType = eType;

				// A null or empty input leaves JudgeItems null rather than empty. Consumers must
				// check for null.
				if (oJudgeItems != null && oJudgeItems.Count > 0)
				{
					oItem.JudgeItems = new List<JudgeItemUndoRedo>();
					foreach (var oJudgeItem in oJudgeItems)
					{
						// Items are added by reference here. UndoObject.Add has already cloned
						// each JudgeItem.
						oItem.JudgeItems.Add(oJudgeItem);
					}
				}
				// As with judge items, a null or empty input leaves AssignmentItems null.
				if (oAssignItems != null && oAssignItems.Count > 0)
				{
					oItem.AssignmentItems = new List<AssignmentItemUndoRedo>();
					foreach (var oAssignItem in oAssignItems)
					{
						oItem.AssignmentItems.Add(oAssignItem);
					}
				}

				oBufferItems.Add(oItem);

				return (oBufferItems);
			}

			/// <summary>
			/// Undo/Redo 用のアイテムを保持する list を作成する。
			/// </summary>
			/// <param name="eType">変更操作のタイプ。</param>
			/// <param name="oSortSettings">整列設定。</param>
			/// <returns>Undo/Redo用list。</returns>
			public static List<object> CreateBufferItemLayoutSetting(EnumObjectEditType eType ,SortSettings oSortSettings)
			{
				var oBufferItems = new List<object>();
				var oItem = new SortUndoRedoItem();
				oItem.EditType = eType;
				// The settings are cloned so that later edits do not change the undo record. A
				// null oSortSettings throws here.
				oItem.SortSettingData = oSortSettings.Clone() as SortSettings;
				oBufferItems.Add(oItem);

				return (oBufferItems);
			}

			#region ICloneable members
			/// <summary>
			/// 複製を作成する。
			/// </summary>
			/// <returns>オブジェクトの複製。</returns>
			public object Clone()
			{
				// This is a deep copy. Lists that are null in the source stay null, so "absent"
				// stays distinct from "empty".
				var oItem = new SortUndoRedoItem();

				oItem.EditType = this.EditType;

				if (this.JudgeItems != null)
				{
					oItem.JudgeItems = new List<JudgeItemUndoRedo>();
					foreach (var oJudgeItem in this.JudgeItems)
					{
						oItem.JudgeItems.Add(oJudgeItem.Clone() as JudgeItemUndoRedo);
					}
				}

				if (this.AssignmentItems != null)
				{
					oItem.AssignmentItems = new List<AssignmentItemUndoRedo>();
					foreach (var oAssignItem in this.AssignmentItems)
					{
						oItem.AssignmentItems.Add(oAssignItem.Clone() as AssignmentItemUndoRedo);
					}
				}

				if (this.SortSettingData != null)
				{
					oItem.SortSettingData = this.SortSettingData.Clone() as SortSettings;
				}

				return oItem;
			}
			#endregion

		}

		/// <summary>
		/// 判定項目のUndo/Redo用クラス。
		/// </summary>
		public class JudgeItemUndoRedo : ICloneable
		{
			/// <summary>
			/// 判定No。
			/// </summary>
			public int JudgeItemNo { get; set; }

			/// <summary>
			/// 判定項目。
			/// </summary>
			public JudgeItem JudgeItem { get; set; }

			/// <summary>
			/// 判定値。
			/// </summary>
			public List<JudgeValue> JudgeValues { get; set; }

			#region ICloneable member
			/// <summary>
			/// 複製を作成する。
            /// </summary>
            /// <returns>オブジェクトの複製。</returns>
			public object Clone()
			{
				var oJudgeItemUndoRedo = new JudgeItemUndoRedo();

				oJudgeItemUndoRedo.JudgeItemNo = this.JudgeItemNo;
				// JudgeItem must be non-null; a null value throws here. JudgeValues alone may be
				// null.
				oJudgeItemUndoRedo.JudgeItem = this.JudgeItem.Clone() as JudgeItem;
				if (this.JudgeValues != null)
				{
					oJudgeItemUndoRedo.JudgeValues = new List<JudgeValue>();
					foreach (var oValue in this.JudgeValues)
					{
						oJudgeItemUndoRedo.JudgeValues.Add(oValue.Clone() as JudgeValue);
					}
				}

				return oJudgeItemUndoRedo;
			}
			#endregion
		}

		/// <summary>
		/// 割当項目のUndo/Redo用クラス。
		/// </summary>
		public class AssignmentItemUndoRedo : ICloneable
		{
			/// <summary>
			/// ファイル名。
			/// </summary>
			public string FileName { get; set; }

			/// <summary>
			/// 割当リストのIndex。
			/// </summary>
			public int IndexOfAssignItem { get; set; }

			/// <summary>
			/// 割当項目。
			/// </summary>
			public AssignmentItem AssignmentItem { get; set; }

			#region ICloneable member
			/// <summary>
			/// 複製を作成する。
			/// </summary>
			/// <returns>オブジェクトの複製。</returns>
			public object Clone()
			{
				var oAssignmentItemUndoRedo = new AssignmentItemUndoRedo();

				oAssignmentItemUndoRedo.FileName = this.FileName;
				oAssignmentItemUndoRedo.IndexOfAssignItem = this.IndexOfAssignItem;
				// AssignmentItem must be non-null, or this line throws.
				oAssignmentItemUndoRedo.AssignmentItem = this.AssignmentItem.Clone() as AssignmentItem;

				return oAssignmentItemUndoRedo;
			}
			#endregion
		}


		/// <summary>
		/// Undo 実行用クラス。
		/// </summary>
		public class UndoObject
		{
			#region constractor
			/// <summary>
			/// コンストラクタ
			/// 本クラスを初期化する。
			/// </summary>
			public UndoObject()
			{
				// Both lists start empty, so Add never meets a null list.
				this.JudgeItems = new List<JudgeItemUndoRedo>();
				this.AssignmentItems = new List<AssignmentItemUndoRedo>();
			}
			#endregion
            
            #region property
            /// <summary>
			/// undo情報 BufferItem。
			/// </summary>
			public BufferItem Buffer { get; set; }

			/// <summary>
			/// 変更タイプ。
			/// </summary>
			private EnumObjectEditType EditType { get; set; }

			/// <summary>
			/// 判定項目。
			/// </summary>
			private List<JudgeItemUndoRedo> JudgeItems { get; set; }

			/// <summary>
			/// 割当項目。
			/// </summary>
			private List<AssignmentItemUndoRedo> AssignmentItems { get; set; }

			/// <summary>
			/// 整列設定。
			/// </summary>
			private SortSettings SortSetting { get; set; }
			#endregion

			/// <summary>
			/// 判定項目を格納する。
			/// </summary>
			/// <param name="nJudgeItemNo">編集操作前の判定No。</param>
			/// <param name="oJudgeItem">判定項目</param>
			/// <param name="oList">判定値</param>
			public void Add(int nJudgeItemNo, JudgeItem oJudgeItem, List<JudgeValue> oList = null)
			{
				// The JudgeItem is cloned, but oList is stored by reference. Edits to that list
				// after this call also change the undo record.
				this.JudgeItems.Add(new JudgeItemUndoRedo()
				{
					JudgeItemNo = nJudgeItemNo,
					JudgeItem = oJudgeItem.Clone() as JudgeItem,
					JudgeValues = oList
				});
			}

			/// <summary>
			/// 割当項目を格納する。
			/// </summary>
			/// <param name="sFileName">ファイル名。</param>
			/// <param name="nIndex">列 Index。</param>
			/// <param name="oAssignmentItem">割当項目。</param>
			public void Add(string sFileName, int nIndex, AssignmentItem oAssignmentItem)
			{
				this.AssignmentItems.Add(new AssignmentItemUndoRedo()
				{
					FileName = sFileName,
					IndexOfAssignItem = nIndex,
					AssignmentItem = oAssignmentItem.Clone() as AssignmentItem
				});
			}

			/// <summary>
			/// 整列設定を格納する。
			/// </summary>
			/// <param name="oSortSettings">対象のオブジェクト</param>
			public void Add(SortSettings oSortSettings)
			{
				// A second call replaces the earlier snapshot. Once this is set, Commit ignores
				// all judge and assignment entries.
				this.SortSetting = oSortSettings.Clone() as SortSettings;
			}

			/// <summary>
			/// 操作開始 整列設定操作 Undo用オブジェクト。
			/// </summary>
			/// <param name="sOperation">操作名。</param>
			/// <param name="eType">変更操作のタイプ。</param>
			/// <returns>整列設定操作 Undo用オブジェクト</returns>
			public static UndoObject Begin(string sOperation, EnumObjectEditType eType)
			{
				// Begin only creates the buffer. Nothing reaches the undo history until Commit.
				return new UndoObject()
                {
                    EditType = eType,
                    Buffer = Manager.UndoRedo.CreateBufferItem(Manager.Sort.TypeName, sOperation)
                };
			}

			/// <summary>
			/// 操作完了 Undo用オブジェクト。
			/// </summary>
			/// <param name="oUndoObject">整列設定操作 Undo用オブジェクト</param>
			public static void Commit(UndoObject oUndoObject)
            {
            	// Exactly one of the two record shapes is stored. A whole-settings snapshot takes
            	// precedence over the per-item lists.
            	if (oUndoObject.SortSetting == null)
				{
					oUndoObject.Buffer.SetBufferItems(Manager.Sort.TypeName,
						SortUndoRedoItem.CreateBufferItemLayoutSetting(oUndoObject.EditType,
						oUndoObject.JudgeItems, oUndoObject.AssignmentItems));
				}
				else
				{
					oUndoObject.Buffer.SetBufferItems(Manager.Sort.TypeName,
						SortUndoRedoItem.CreateBufferItemLayoutSetting(oUndoObject.EditType,
						oUndoObject.SortSetting));
				}
				
				// Registration comes last, so the buffer is complete when it enters the undo
				// history.
				Manager.UndoRedo.RegisterUndoBufferItem(oUndoObject.Buffer);
			}
        }

        /// <summary>
        /// 編集する項目。
        /// </summary>
        public enum EnumObjectEditType
        {
            /// <summary>
            /// 追加
            /// </summary>
            Add,

            /// <summary>
            /// 編集
            /// </summary>
            Edit,

            /// <summary>
            /// 削除
            /// </summary>
            Remove,

            /// <summary>
            /// Assign
            /// </summary>
            Assign,

            /// <summary>
            /// Judge
            /// </summary>
            Judge
        }
		#endregion Member class

		#region Method
		/// <summary>
		/// 初期化する。
		/// </summary>
		/// <param name="sError">エラー内容。</param>
		/// <returns>常に true。</returns>
		public override bool Initialize(out string sError)
		{
			// No setup is needed, so this always succeeds with an empty error.
			sError = string.Empty;
			return true;
		}

		/// <summary>
		/// 項目設定ダイアログを表示し、設定された入力項目を取得する。
		/// </summary>
		/// <param name="eRegistSortMode">登録モード。</param>
		/// <param name="oInputObjects">入力オブジェクトのリスト。</param>
		/// <param name="oInput">設定された入力項目。</param>
		/// <returns>ダイアログの結果。</returns>
		public EnumResult SetItem(EnumRegistSortMode eRegistSortMode ,ArrayOfInputObject oInputObjects, out Input.Data.Input oInput)
		{
			var eResult = EnumResult.Error;
			oInput = null;

			try
			{
				// The dialog fills a fresh Input through its DataContext. Only on OK is that
				// object handed out; for any other result oInput stays null.
				var oSetItemDialog = new SetItem(eRegistSortMode, oInputObjects);
				var oData = new Input.Data.Input();
				oSetItemDialog.DataContext = oData;

				System.Exception oException;
				eResult = oSetItemDialog.ShowDialog(out oException);
				// Results other than OK and Error, such as a cancel, are returned without a
				// message.
				switch (eResult)
				{
					case EnumResult.OK:
						oInput = oData;
						break;
					case EnumResult.Error:
						HandleException("Message.E_SetItem", oException, true);
						break;
				}
			}
			catch (System.Exception e)
			{
				// An exception while creating or showing the dialog is reported, and the result
				// held at that moment is returned (Error unless ShowDialog had already returned).
				HandleException("Message.E_SetItem", e, true);
			}

			return eResult;
		}
		#endregion
	}
}
