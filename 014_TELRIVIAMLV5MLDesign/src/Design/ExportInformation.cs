/*
 * Prepares and carries out the export of chosen local variables, graphics and check tables into
 * global files, pairing each local item with a cloned global copy. ChangeTarget must run first: it
 * clears the pairing lists, gathers graphics and check tables by name, and hands this instance to
 * the variable and input managers. Only its full success sets the ready flag. Run then clones each
 * local item, renames name clashes, and renumbers variables and graphics against the global files.
 * It checks capacity limits, adds the copies, and rewrites every design object's references from
 * local to global. IsDuplicateName can be asked beforehand whether any name would clash.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Graphic.Data;
using TELRIVIA.MLV5.Common.CheckTable.Data;
using TELRIVIA.MLV5.Common.Table.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.MLDesign.Design
{
	/// <summary>
	/// One instance holds the state between ChangeTarget and Run; the pairing lists are created
	/// once and reused, and ChangeTarget clears them each time it runs.
	/// </summary>
	public class ExportInformation
	{
		#region フィールド変数

		/// <summary>
		/// False until ChangeTarget completes every step; any early return there leaves it false,
		/// and Run refuses to work while it is false.
		/// </summary>
		private bool m_bReady;
		/// <summary>
		/// Stored as passed in, not copied, so later changes to the caller's list show through
		/// TargetLocalVariableNumber.
		/// </summary>
		private List<VariableNumber> m_oTargetLocalVariableNumber;
		private List<VariableNumber> m_oTargetGlobalVariableNumber;

		/// <summary>
		/// Set by Run from its arguments before the ready check, so these change even when Run then
		/// fails.
		/// </summary>
		private string m_sGlobalTableFilePath;
		private string m_sGlobalCheckTableFilePath;

		/// <summary>
		/// Each entry pairs a local item with its global copy; Global stays null from ChangeTarget
		/// until Run fills it with a clone.
		/// </summary>
		private ArrayOfExportVariableInfo m_oExportVariableInfos = new ArrayOfExportVariableInfo();
		private ArrayOfExportVariableInfo m_oExportVariableInfos2 = new ArrayOfExportVariableInfo();
		private ArrayOfExportGraphicInfo m_oExportGraphicInfos = new ArrayOfExportGraphicInfo();
		private ArrayOfExportTableInfo m_oExportTableInfos = new ArrayOfExportTableInfo();
		private ArrayOfExportCheckTableInfo m_oExportCheckTableInfos = new ArrayOfExportCheckTableInfo();

		#endregion

		#region プロパティ

		/// <summary>対象のローカル親変数番号</summary>
		public List<VariableNumber> TargetLocalVariableNumber
		{
			get { return m_oTargetLocalVariableNumber; }
		}

		/// <summary>対象のグローバル親変数番号</summary>
		public List<VariableNumber> TargetGlobalVariableNumber
		{
			get { return m_oTargetGlobalVariableNumber; }
		}

		/// <summary>変数エクスポート情報</summary>
		public ArrayOfExportVariableInfo ExportVariableInfos { get { return m_oExportVariableInfos; } }

		/// <summary>グラフィックエクスポート情報</summary>
		public ArrayOfExportGraphicInfo ExportGraphicInfos { get { return m_oExportGraphicInfos; } }

		/// <summary>テーブルエクスポート情報</summary>
		public ArrayOfExportTableInfo ExportTableInfos { get { return m_oExportTableInfos; } }

		/// <summary>チェックテーブルエクスポート情報</summary>
		public ArrayOfExportCheckTableInfo ExportCheckTableInfos { get { return m_oExportCheckTableInfos; } }

		public string GlobalTableFilePath { get { return m_sGlobalTableFilePath; } }
		public string GlobalCheckTableFilePath { get { return m_sGlobalCheckTableFilePath; } }

		/// <summary>テーブルに登録しているか</summary>
		public bool HasTable { get { return m_oExportTableInfos.Count > 0; } }

		/// <summary>チェックテーブルに登録しているか</summary>
		public bool HasCheckTable { get { return m_oExportCheckTableInfos.Count > 0; } }

		#endregion

		#region public メソッド

		/// <summary>出力対象を変更する</summary>
		public bool ChangeTarget(List<VariableNumber> oTargetLocalVariableNumbers, List<VariableNumber> oTargetGlobalVariableNumbers, List<string> oTargetGraphicCallNames, List<string> oTargetCheckTableNames, out string sError)
		{
			// Cleared first so that a failure at any step below leaves the instance not ready.
			m_bReady = false;
			sError = string.Empty;

			// 親変数番号をセット
			m_oTargetLocalVariableNumber = oTargetLocalVariableNumbers;
			m_oTargetGlobalVariableNumber = oTargetGlobalVariableNumbers;

			// 対象情報クリア
			m_oExportVariableInfos.Clear();
			m_oExportGraphicInfos.Clear();
			m_oExportTableInfos.Clear();
			m_oExportCheckTableInfos.Clear();

			// ローカルの場合のみ
			if (MLDesign.Manager.File.FileType != EnumFileType.HeadTail)
			{
				#region グラフィック

				// ローカルファイルから取得
				ArrayOfGraphic oLocalGraphics = MLDesign.Manager.Graphic.GetGraphics();
				// A null list means the local graphics could not be read; the call fails with the
				// pairing lists still empty.
				if (oLocalGraphics == null)
				{
					sError = MLDesign.Manager.Design.GetString("ExportError.W_GetLocalGraphic");
					return false;
				}

				// 取得
				foreach (string sTargetCallName in oTargetGraphicCallNames)
				{
					// Each requested call name must resolve; the first unknown name stops the
					// whole change and is put into the message, leaving the graphics gathered so
					// far in place.
					Common.Graphic.Data.Graphic oLocalGraphic = oLocalGraphics.GetGraphic(sTargetCallName);
					if (oLocalGraphic == null)
					{
						sError = MLDesign.Manager.Design.GetBaseString("ExportError.W_GetTargetGraphic", sTargetCallName);
						return false;
					}

					// Asking twice for the same graphic adds only one pair, so repeated call names
					// do no harm.
					if (!m_oExportGraphicInfos.HasLocal(oLocalGraphic))
					{
						m_oExportGraphicInfos.Add(new ExportGraphicInfo { Local = oLocalGraphic, Global = null });
					}
				}

				#endregion
			}

			// ローカルの場合のみ
			if (MLDesign.Manager.File.FileType != EnumFileType.HeadTail)
			{
				#region チェックテーブル

				// ローカルファイルから取得
				ArrayOfCheckTable oLocalCheckTables = MLDesign.Manager.CheckTable.GetCheckTables();
				if (oLocalCheckTables == null)
				{
					sError = MLDesign.Manager.Design.GetString("ExportError.W_GetLocalCheckTable");
					return false;
				}

				// 取得
				foreach (string sTargetName in oTargetCheckTableNames)
				{
					Common.CheckTable.Data.CheckTable oLocalCheckTable = oLocalCheckTables.GetCheckTable(sTargetName);
					if (oLocalCheckTable == null)
					{
						sError = MLDesign.Manager.Design.GetBaseString("ExportError.W_GetTargetCheckTable", sTargetName);
						return false;
					}

					// Check tables follow the same rule: the first unknown name fails the change,
					// and repeats add only one pair.
					if (!m_oExportCheckTableInfos.HasLocal(oLocalCheckTable))
					{
						m_oExportCheckTableInfos.Add(new ExportCheckTableInfo { Local = oLocalCheckTable, Global = null });
					}
				}

				#endregion
			}

			// 変数
			if (!MLDesign.Manager.Variable.ExportChangeTarget(this, out sError))
			{
				// The variable manager receives this instance to work on; its failure and error
				// text are passed straight through.
				return false;
			}

			// ローカル
			if (MLDesign.Manager.File.FileType != EnumFileType.HeadTail)
			{
				// ローカル変数の入力
				if (!MLDesign.Manager.Input.ExportChangeTarget(this, EnumVariableReference.Local, out sError))
				{
					// Inputs are handled only for non-HeadTail files, once for local and once for
					// global references; HeadTail files skip graphics, check tables and inputs.
					return false;
				}

				// グローバル変数の入力
				if (!MLDesign.Manager.Input.ExportChangeTarget(this, EnumVariableReference.Global, out sError))
				{
					return false;
				}
			}

			// 準備完了
			m_bReady = true;
			// Reached only when every step above succeeded, which is what allows Run to proceed.
			return true;
		}

		/// <summary>名前の重複をチェック</summary>
		public bool IsDuplicateName(MLFile oGlobalFile, MLFile oGlobalTableFile, MLFile oGlobalCheckTableFile)
		{
			// 変数
			if (m_oExportVariableInfos.Count > 0)
			{
				// Returns true at the first local name already present in the matching global
				// list. Each global file is read only when that kind has entries, so a file may be
				// null when its list is empty.
				List<string> oGlobalVariableNames = oGlobalFile.Variables.GetNames();
				foreach (ExportVariableInfo oExportVariableInfo in m_oExportVariableInfos)
				{
					if (oGlobalVariableNames.Contains(oExportVariableInfo.Local.Name)) { return true; }
				}
			}

			// グラフィック
			if (m_oExportGraphicInfos.Count > 0)
			{
				List<string> oGlobalGraphicNames = oGlobalFile.Graphics.GetNames();
				foreach (ExportGraphicInfo oExportGraphicInfo in m_oExportGraphicInfos)
				{
					if (oGlobalGraphicNames.Contains(oExportGraphicInfo.Local.Name)) { return true; }
				}
			}

			// テーブル
			if (m_oExportTableInfos.Count > 0)
			{
				// Tables are compared against the table file and check tables against the check
				// table file, not against the main global file.
				List<string> oGlobalTableNames = oGlobalTableFile.Tables.GetNames();
				foreach (ExportTableInfo oExportTableInfo in m_oExportTableInfos)
				{
					if (oGlobalTableNames.Contains(oExportTableInfo.Local.Name)) { return true; }
				}
			}

			// チェックテーブル
			if (m_oExportCheckTableInfos.Count > 0)
			{
				List<string> oGlobalCheckTableNames = oGlobalCheckTableFile.CheckTables.GetNames();
				foreach (ExportCheckTableInfo oExportCheckTableInfo in m_oExportCheckTableInfos)
				{
					if (oGlobalCheckTableNames.Contains(oExportCheckTableInfo.Local.Name)) { return true; }
				}
			}

			// False means every exported item can keep its name; Run renames clashes on its own
			// either way.
			return false;
		}

		/// <summary>実行</summary>
		public EnumResult Run(IEnumerable<DesignObject> oDesignObjects, string sGlobalTableFilePath, string sGlobalCheckTableFilePath, MLFile oGlobalFile, MLFile oGlobalTableFile, MLFile oGlobalCheckTableFile, out string sError)
		{
			sError = string.Empty;

			// ファイル名
			m_sGlobalTableFilePath = sGlobalTableFilePath;
			m_sGlobalCheckTableFilePath = sGlobalCheckTableFilePath;

			// 重複チェック用の名前リスト
			List<string> oGlobalVariableNames = (oGlobalFile == null) ? new List<string>() : oGlobalFile.Variables.GetNames();
			List<string> oGlobalGraphicNames = (oGlobalFile == null) ? new List<string>() : oGlobalFile.Graphics.GetNames();
			List<string> oGlobalTableName = (oGlobalTableFile == null) ? new List<string>() : oGlobalTableFile.Tables.GetNames();
			List<string> oGlobalCheckTableName = (oGlobalCheckTableFile == null) ? new List<string>() : oGlobalCheckTableFile.CheckTables.GetNames();

			// 変数番号再設定用
			List<int> oGlobalVariableNumbers = (oGlobalFile == null) ? new List<int>() : oGlobalFile.Variables.GetVariableParentNumbers();
			List<int> oGlobalGraphicNumbers = (oGlobalFile == null) ? new List<int>() : oGlobalFile.Graphics.GetNumbers();
			// nLastNumber is passed to each parent-number request and advanced after it; its final
			// value is written back to LastVariableNumber at the end.
			int nLastNumber = (oGlobalFile == null) ? 0 : oGlobalFile.LastVariableNumber;

			// 準備完了チェック
			if (!m_bReady)
			{
				// The name and number lists above are built before this check, but nothing is
				// changed when Run stops here.
				sError = MLDesign.Manager.Design.GetString("ExportError.W_Run");
				return EnumResult.Error;
			}

			// ExportVariableInfos
			if (m_oExportVariableInfos.Count > 0)
			{
				// グローバルファイルが null
				if (oGlobalFile == null)
				{
					sError = MLDesign.Manager.Design.GetString("ExportError.W_LoadGlobalFile");
					return EnumResult.Error;
				}

				// A child takes the number of the latest parent before it in the list, so children
				// must follow their parent; a child ahead of any parent would get number 0.
				int nParentVariableNumber = 0;	// 変数 親 番号
				int nChildVariableNumber = 0;	// 変数 子 番号

				// 変数出力情報分生成
				foreach (ExportVariableInfo oExportVariableInfo in m_oExportVariableInfos)
				{
					// 変数情報をクローン
					oExportVariableInfo.Global = (VariableItem)oExportVariableInfo.Local.Clone();

					// グローバル変数名
					if (oGlobalVariableNames.Contains(oExportVariableInfo.Global.Name))
					{
						string sPasteName;
						// A clashing name is replaced by one built against the taken names and
						// limited to 128 characters; the new name joins the list so that later
						// items cannot take it too.
						if (!LibString.GetPasteName(oGlobalVariableNames, oExportVariableInfo.Global.Name, Const.VariableName.MaxLength, out sPasteName))
						{
							sError = MLDesign.Manager.Design.GetString("ExportError.W_GetVariableName");
							return EnumResult.Error;
						}
						oExportVariableInfo.Global.Name = sPasteName;
						oGlobalVariableNames.Add(oExportVariableInfo.Global.Name);
					}

					if (oExportVariableInfo.Global.IsChild)
					{
						// 子用
						nChildVariableNumber++;
						// For example, a parent given 7 followed by two children yields 7/0, 7/1
						// and 7/2; the next parent resets the child count to 0.
						oExportVariableInfo.Global.Number.Number = nParentVariableNumber;
						oExportVariableInfo.Global.Number.Child = nChildVariableNumber;
					}
					else
					{
						// グローバル変数番号
						if (!LibNumber<int>.GetNewNumber(oGlobalVariableNumbers, 1, int.MaxValue - 1, nLastNumber, null, out nParentVariableNumber))
						{
							sError = MLDesign.Manager.Design.GetString("ExportError.W_GetVariableNumber");
							return EnumResult.Error;
						}
						// Parent numbers come from 1 to int.MaxValue - 1, avoiding numbers in the
						// global file and those taken earlier in this loop; the chosen one is
						// remembered and passed to the next request.
						nLastNumber = nParentVariableNumber;

						// 親用
						oExportVariableInfo.Global.Number.Number = nParentVariableNumber;
						oExportVariableInfo.Global.Number.Child = 0;
						nChildVariableNumber = 0;
						oGlobalVariableNumbers.Add(nParentVariableNumber);
					}
				}
			}

			// ExportGraphicInfos
			if (m_oExportGraphicInfos.Count > 0)
			{
				// グローバルファイルが null
				if (oGlobalFile == null)
				{
					sError = MLDesign.Manager.Design.GetString("ExportError.W_LoadGlobalFile");
					return EnumResult.Error;
				}

				// グラフィック出力情報分生成
				int nGlobalNumber;
				// Graphic numbers avoid those already used, come from 1 to 2999 without 1000 and
				// 2000, and take no starting number.
				foreach (ExportGraphicInfo oExportGraphicInfo in m_oExportGraphicInfos)
				{
					// グラフィック情報をクローン
					oExportGraphicInfo.Global = (Common.Graphic.Data.Graphic)oExportGraphicInfo.Local.Clone();

					// グローバルグラフィック名
					if (oGlobalGraphicNames.Contains(oExportGraphicInfo.Global.Name))
					{
						string sPasteName;
						if (!LibString.GetPasteName(oGlobalGraphicNames, oExportGraphicInfo.Global.Name, Const.GarphicName.MaxLength, out sPasteName))
						{
							sError = MLDesign.Manager.Design.GetString("ExportError.W_GetGraphicName");
							return EnumResult.Error;
						}
						oExportGraphicInfo.Global.Name = sPasteName;
						oGlobalGraphicNames.Add(oExportGraphicInfo.Global.Name);
					}

					// グローバルグラフィック番号
					if (!LibNumber<int>.GetNewNumber(oGlobalGraphicNumbers, out nGlobalNumber, Const.GarphicNumber.Min, Const.GarphicNumber.Max, Const.GarphicNumber.InvalidNumbers))
					{
						sError = MLDesign.Manager.Design.GetString("ExportError.W_GetGraphicNumber");
						return EnumResult.Error;
					}
					oExportGraphicInfo.Global.Number = nGlobalNumber;
					oGlobalGraphicNumbers.Add(nGlobalNumber);
				}
			}

			// ExportTableInfos
			if (m_oExportTableInfos.Count > 0)
			{
				// グローバルファイルが null
				if (oGlobalTableFile == null)
				{
					sError = MLDesign.Manager.Design.GetString("ExportError.W_LoadGlobalTableFile");
					return EnumResult.Error;
				}

				// テーブル出力情報分生成
				foreach (ExportTableInfo oExportTableInfo in m_oExportTableInfos)
				{
					// テーブル情報をクローン
					oExportTableInfo.Global = (Common.Table.Data.Table)oExportTableInfo.Local.Clone();

					// グローバルテーブル名
					if (oGlobalTableName.Contains(oExportTableInfo.Global.Name))
					{
						string sPasteName;
						if (!LibString.GetPasteName(oGlobalTableName, oExportTableInfo.Global.Name, Const.TableName.MaxLength, out sPasteName))
						{
							sError = MLDesign.Manager.Design.GetString("ExportError.W_GetTableName");
							return EnumResult.Error;
						}
						// Tables and check tables are only renamed; their other content, number
						// included, stays as cloned.
						oExportTableInfo.Global.Name = sPasteName;
						oGlobalTableName.Add(oExportTableInfo.Global.Name);
					}
				}
			}

			// ExportCheckTableInfos
			if (m_oExportCheckTableInfos.Count > 0)
			{
				// グローバルファイルが null
				if (oGlobalCheckTableFile == null)
				{
					sError = MLDesign.Manager.Design.GetString("ExportError.W_LoadGlobalCheckTableFile");
					return EnumResult.Error;
				}

				// チェックテーブル出力情報分生成
				foreach (ExportCheckTableInfo oExportCheckTableInfo in m_oExportCheckTableInfos)
				{
					// チェックテーブル情報をクローン
					oExportCheckTableInfo.Global = (Common.CheckTable.Data.CheckTable)oExportCheckTableInfo.Local.Clone();

					// グローバルチェックテーブル名
					if (oGlobalCheckTableName.Contains(oExportCheckTableInfo.Global.Name))
					{
						string sPasteName;
						if (!LibString.GetPasteName(oGlobalCheckTableName, oExportCheckTableInfo.Global.Name, Const.CheckTableName.MaxLength, out sPasteName))
						{
							sError = MLDesign.Manager.Design.GetString("ExportError.W_GetCheckTableName");
							return EnumResult.Error;
						}
						oExportCheckTableInfo.Global.Name = sPasteName;
						oGlobalCheckTableName.Add(oExportCheckTableInfo.Global.Name);
					}
				}
			}

			// 親変数数チェック
			if ((oGlobalFile != null) && (m_oExportVariableInfos != null) && (m_oExportVariableInfos.Count > 0) &&
				(oGlobalFile.Variables.GetParentVariableCount() + m_oExportVariableInfos.GetParentVariableCount() > MLDesign.Manager.Variable.MaxVariableCount))
			{
				// Limits are checked only after every copy is prepared but before anything is
				// added. A failure here leaves the global files unchanged, while the pairs keep
				// their new Global copies. Only parent variables count against the variable limit.
				sError = MLDesign.Manager.Design.GetString("ExportError.W_MaxVariableCount");
				return EnumResult.Error;
			}

			// グラフィック数チェック
			if ((oGlobalFile != null) && (m_oExportGraphicInfos != null) && (m_oExportGraphicInfos.Count > 0) &&
			 (oGlobalFile.Graphics.Count() + m_oExportGraphicInfos.Count() > MLDesign.Manager.Graphic.MaxGraphicCount))
			{
				sError = MLDesign.Manager.Design.GetString("ExportError.W_MaxGraphicCount");
				return EnumResult.Error;
			}

			// テーブル数チェック
			if ((oGlobalTableFile != null) && (m_oExportTableInfos != null) && (m_oExportTableInfos.Count > 0) &&
			 (oGlobalTableFile.Tables.Count() + m_oExportTableInfos.Count() > MLDesign.Manager.Table.MaxTableCount))
			{
				sError = MLDesign.Manager.Design.GetString("ExportError.W_MaxTableCount");
				return EnumResult.Error;
			}

			// チェックテーブル数チェック
			if ((oGlobalCheckTableFile != null) && (m_oExportCheckTableInfos != null) && (m_oExportCheckTableInfos.Count > 0) && oGlobalCheckTableFile.CheckTables.Count() + m_oExportCheckTableInfos.Count() > MLDesign.Manager.CheckTable.MaxCheckTableCount)
			{
				sError = MLDesign.Manager.Design.GetString("ExportError.W_MaxCheckTableCount");
				return EnumResult.Error;
			}

			// 変数準備
			MLDesign.Manager.Variable.SetExportResult(this);

			// 結果変数生成
			foreach (ExportVariableInfo oExportVariableInfo in m_oExportVariableInfos)
			{
				// The variable manager has seen the finished pairs by now. Each add loop touches
				// its file only when its list has items, and the checks above ensure that file is
				// not null.
				oExportVariableInfo.Global.InitSaveValue();
				oGlobalFile.Variables.Add(oExportVariableInfo.Global);
			}

			// 結果グラフィック生成
			foreach (ExportGraphicInfo oExportGraphicInfo in m_oExportGraphicInfos)
			{
				oGlobalFile.Graphics.Add(oExportGraphicInfo.Global);
			}

			// 結果テーブル生成
			foreach (ExportTableInfo oExportTableInfo in m_oExportTableInfos)
			{
				oGlobalTableFile.Tables.Add(oExportTableInfo.Global);
			}

			// 結果チェックテーブル生成
			foreach (ExportCheckTableInfo oExportCheckTableInfo in m_oExportCheckTableInfos)
			{
				oGlobalCheckTableFile.CheckTables.Add(oExportCheckTableInfo.Global);
			}

			// 設計情報をエクスポート
			string sExportCheckTableName;
			foreach (DesignObject oDesignObject in oDesignObjects)
			{
				// 変数
				foreach (ExportVariableInfo oExportVariableInfo in m_oExportVariableInfos)
				{
					// Every design object is rewritten: variables by local-to-global number,
					// graphics by local-to-global name.
					oDesignObject.ExportVariable(oExportVariableInfo.Local.Number, oExportVariableInfo.Global.Number);
				}
				// グラフィック
				foreach (ExportGraphicInfo oExportGraphicInfo in m_oExportGraphicInfos)
				{
					oDesignObject.ExportGraphic(oExportGraphicInfo.Local.Name, oExportGraphicInfo.Global.Name);
				}
				// 印刷条件
				{
					// チェックテーブル
					sExportCheckTableName = m_oExportCheckTableInfos.GetGlobalName(oDesignObject.PrintConditionSettings.CheckTableName);
					// The print condition is rewritten for every object, whether or not its check
					// table was exported; the mapped name goes in together with the global check
					// table path.
					oDesignObject.ExportPrintConditionSettings(sExportCheckTableName, sGlobalCheckTableFilePath);
				}
			}

			// ローカル
			if (MLDesign.Manager.File.FileType != EnumFileType.HeadTail)
			{
				// ローカル変数の入力
				MLDesign.Manager.Input.SetExportResult(this, EnumVariableReference.Local);

				// グローバル変数の入力
				MLDesign.Manager.Input.SetExportResult(this, EnumVariableReference.Global);
			}

			if (oGlobalFile != null)
			{
				// Stored only after a full run, so the next export continues numbering from the
				// last parent number given here.
				oGlobalFile.LastVariableNumber = nLastNumber;
			}

			return EnumResult.OK;
		}

		#endregion

		#region 定数宣言

		/// <summary>
		/// Limits used by Run: names of up to 128 characters for each kind, and graphic numbers
		/// from 1 to 2999 without 1000 and 2000.
		/// </summary>
		private class Const
		{
			public struct GarphicNumber
			{
				public const int Min = 1;
				public const int Max = 2999;
				public static List<int> InvalidNumbers = new List<int> { 1000, 2000 };
			}
			public struct CheckTableName { public const int MaxLength = 128; }
			public struct GarphicName { public const int MaxLength = 128; }
			public struct ResourceKeys
			{
				public struct ExportError
				{
					public const string W_GetLocalGraphic			= "ExportError.W_GetLocalGraphic";					// エクスポート用ローカルグラフィック取得に失敗しました。
					public const string W_GetTargetGraphic			= "ExportError.W_GetTargetGraphic";					// エクスポート対象グラフィック取得に失敗しました。\n\n対象：{0}
					public const string W_GetLocalCheckTable		= "ExportError.W_GetLocalCheckTable";				// エクスポート用ローカルチェックテーブル取得に失敗しました。
					public const string W_GetTargetCheckTable		= "ExportError.W_GetTargetCheckTable";				// エクスポート対象チェックテーブル取得に失敗しました。\n\n対象：{0}
					public const string W_Run						= "ExportError.W_Run";								// 情報が初期化されていないとエクスポートを実行できません。
					public const string W_MaxVariableCount			= "ExportError.W_MaxVariableCount"; 				// エクスポート先のグローバルファイルの変数数が最大変数数を超えたため、エクスポートに失敗しました。
					public const string W_MaxGraphicCount			= "ExportError.W_MaxGraphicCount";					// エクスポート先のグローバルファイルのグラフィック数が最大グラフィック数を超えたため、エクスポートに失敗しました。
					public const string W_MaxTableCount				= "ExportError.W_MaxTableCount";					// エクスポート先のグローバルテーブルファイルのテーブル数が最大テーブル数を超えたため、エクスポートに失敗しました。
					public const string W_MaxCheckTableCount		= "ExportError.W_MaxCheckTableCount";				// エクスポート先のグローバルチェックテーブルファイルのチェックテーブル数が最大チェックテーブル数を超えたため、エクスポートに失敗しました。
					public const string W_LoadGlobalFile			= "ExportError.W_LoadGlobalFile";					// エクスポート先のグローバルファイルのデータが不正です。
					public const string W_GetVariableName			= "ExportError.W_GetVariableName";					// 変数の名称を設定できませんでした。
					public const string W_GetVariableNumber			= "ExportError.W_GetVariableNumber";				// 変数の番号を設定できませんでした。
					public const string W_GetGraphicName			= "ExportError.W_GetGraphicName";					// グラフィックの名称を設定できませんでした。
					public const string W_GetGraphicNumber			= "ExportError.W_GetGraphicNumber";					// グラフィックの番号を設定できませんでした。
					public const string W_LoadGlobalTableFile		= "ExportError.W_LoadGlobalTableFile";				// エクスポート先のグローバルテーブルファイルのデータが不正です。
					public const string W_GetTableName				= "ExportError.W_GetTableName";						// テーブル名文字列を設定できませんでした。
					public const string W_LoadGlobalCheckTableFile	= "ExportError.W_LoadGlobalCheckTableFile";			// エクスポート先のグローバルチェックテーブルファイルのデータが不正です。
					public const string W_GetCheckTableName			= "ExportError.W_GetCheckTableName";				// チェックテーブル名文字列を設定できませんでした。
				}
			}
			public struct TableName { public const int MaxLength = 128; }
			public struct VariableName { public const int MaxLength = 128; }
		}

		#endregion
	}
}
