/*
 * Filters the manager's m_oVariables list into new observable collections for variable selection,
 * leaving the source list unchanged. GetAllInputVariableItem keeps input items that are character
 * inputs or input-enabled date-times. GetAllNowTimeWeekAfterVariableItem keeps top-level input
 * date-times whose format minimum level equals the given level. In edit mode both methods drop the
 * variable whose number matches bSelfNumber.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.MLDesign.Variable
{
	public partial class Manager : ManagerBase
	{
		#region Define - Enum

		/// <summary>文件 Buffer 區類別列舉</summary>
		private enum EnumBufferType
		{
			/// <summary>全部</summary>
			All = 0,
			Objects,
			GlobalFilePath,
		}

		/// <summary>物件主動掉用MLDesign編輯方式</summary>
		private enum EnumObjectEditType
		{
			/// <summary>新增</summary>
			Add = 0,
			/// <summary>編輯</summary>
			Edit,
			/// <summary>刪除</summary>
			Remove,
		}

		#endregion

		#region Define - Public Method
		
		#region Get - Variable Item

		/// <summary>
		/// 取得所有可輸入變數項目
		/// </summary>
		/// <param name="eSetVariableType">設定變數類型</param>
		/// <param name="bSelfNumber">變數描述備號</param>
		/// <returns>集合項目</returns>
		public ObservableCollection<VariableItem> GetAllInputVariableItem(EnumSetVariableType eSetVariableType, VariableNumber bSelfNumber = null)
		{
			ObservableCollection<VariableItem> arrList = new ObservableCollection<VariableItem>();
			foreach (VariableItem oItem in m_oVariables)
			{
				if (!oItem.IsInputItem) { continue; }

				// bSelfNumber is only compared in edit mode, so in other modes the default null
				// has no effect.
				if (eSetVariableType == EnumSetVariableType.Edit && oItem.Number.Equals(bSelfNumber)) { continue; }

				// Passing IsInputItem is not enough on its own. For example, an Input item whose
				// input type is not Char is still dropped.
				if ((oItem.Type == EnumVariableType.Input   && oItem.InputSettings.InputType == EnumVariableInputType.Char) ||
					(oItem.Type == EnumVariableType.DateTime && oItem.DateTimeSettings.IsInput))
				{
					arrList.Add(oItem);
				}
			}
			return arrList;
		}

		/// <summary>
		/// 取得所有星期 - 其後項目
		/// </summary>
		/// <param name="nLevel">日期時間等級</param>
		/// <param name="bSelfNumber">所在變數描述編號</param>
		/// <param name="eSetVariableType">設定變數類型</param>
		/// <returns>集合</returns>
		public ObservableCollection<VariableItem> GetAllNowTimeWeekAfterVariableItem(int nLevel, VariableNumber bSelfNumber, EnumSetVariableType eSetVariableType)
		{
			ObservableCollection<VariableItem> arrList = new ObservableCollection<VariableItem>();
			foreach (VariableItem oItem in m_oVariables)
			{
				// Unlike GetAllInputVariableItem, child items are excluded here.
				if (oItem.IsChild) { continue; }

				//####星期 - 其後
				if (oItem.Type != EnumVariableType.DateTime || !oItem.DateTimeSettings.IsInput || oItem.DateTimeSettings.DateTimeFormatSettings.MinLevel != nLevel) { continue; }

				//非靜態變數與其本身號碼，不予比對
				if (eSetVariableType == EnumSetVariableType.Edit && oItem.Number.Equals(bSelfNumber)) { continue; }

				// Reached only by matching items. For example, with nLevel 2, a date-time whose
				// MinLevel is 3 was skipped.
				arrList.Add(oItem);
			}
			return arrList;
		}
		
		#endregion

		#endregion
	}
}
