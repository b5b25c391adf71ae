/*
 * Holds the choices for head/tail recreation: which condition applies, whether a global
 * information file is used, and that file's path and path type. The constructor fills in defaults:
 * the condition follows whether a layout is open, IsGlobal starts on, and the given file name is
 * turned into an absolute path, matching the Absolute path type.
 */
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.File.Data
{
	/// <summary>
	/// 固定部／運用部再作成の条件を保持するクラスです。
	/// </summary>
	public class CreateHeadTailParameter
	{
		#region ... Properties ...
		public EnumCreateHeadTailCondition CreateHeadTailCondition { get; set; }
		public bool IsGlobal { get; set; }
		public string GlobalFilePath { get; set; }
		public EnumPathType GlobalPathType { get; set; }
		#endregion

		#region ... Constructor ...

		/// <summary>
		/// Initializes a new instance of the CreateHeadTailParameter class.
		/// </summary>
		public CreateHeadTailParameter(
			bool IsLayoutOpened,
			string sFileName)
		{
			if (IsLayoutOpened)
			{
				CreateHeadTailCondition = EnumCreateHeadTailCondition.Layout;
			}
			else
			{
				CreateHeadTailCondition = EnumCreateHeadTailCondition.Default;
			}

			IsGlobal = true;
			GlobalFilePath = TELRIVIA.MLV5.MLDesign.Manager.File.GetAbsoluteFilePath(sFileName);
			GlobalPathType = EnumPathType.Absolute;

		}
		#endregion
	}
}
