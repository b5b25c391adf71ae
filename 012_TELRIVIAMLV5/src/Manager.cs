/*
 * Keeps one Manager instance for the whole process, created on first use, and it does two jobs. It
 * loads the String.xaml dictionary once and answers string and resource lookups from it. It also
 * holds one slot for each subsystem manager, which the static properties read and write on that
 * single instance. Every slot stays null until some caller assigns it, so setup code must fill a
 * slot before other code reads it.
 */
using System;
using System.Windows;

using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5
{
	public sealed class Manager
	{
		private static object m_oSyncRoot = new object();
		private static volatile Manager m_oInstance;

		private FrameworkElement m_oResource;
		/// <summary>
		/// The FrameworkElement only owns the Resources dictionary, so FindResource searches it
		/// first and then falls back to application and theme resources.
		/// </summary>
		private Manager()
		{
			m_oResource = new FrameworkElement();
			m_oResource.Resources = LibResource.GetDictionary("String.xaml");
		}
		internal static Manager	Instance
		{
			get
			{
				// Caution	:	ダブルチェックロッキングパターンを使用しているので、
				//				メモリ上に確保されるオブジェクト(m_oInstance)は
				//              コンパイラによって最適化されてしまう可能性がある。
				//				そのため、volatile 修飾子を付けることで最適化を避けている
				if(m_oInstance == null)
				{
					// The second check, made under the lock, sees an instance that another thread
					// created while this one waited, so only one Manager is ever constructed.
					lock(m_oSyncRoot)
					{
						if(m_oInstance == null)
						{
							m_oInstance = new Manager();
						}
					}
				}
				return	m_oInstance;
			}
		}
		/// <summary>
		/// Each static property forwards to a slot on the singleton, so the first access to any of
		/// them also creates the instance and loads String.xaml. A value set here is shared by
		/// every caller, and no lock guards these reads and writes.
		/// </summary>
		internal static Common.App.ManagerBase App
		{
			get{return	Instance.PrivateApp;}
			set{Instance.PrivateApp = value;}
		}
		internal static Common.CheckTable.ManagerBase CheckTable
		{
			get{return	Instance.PrivateCheckTable;}
			set{Instance.PrivateCheckTable = value;}
		}
		internal static Common.Date.ManagerBase Date
		{
			get{return	Instance.PrivateDate;}
			set{Instance.PrivateDate = value;}
		}
		internal static Common.Design.ManagerBase Design
		{
			get{return	Instance.PrivateDesign;}
			set{Instance.PrivateDesign = value;}
		}
		internal static Common.ExChar.ManagerBase ExChar
		{
			get{return	Instance.PrivateExChar;}
			set{Instance.PrivateExChar = value;}
		}
		internal static Common.Error.ManagerBase Error
		{
			get{return	Instance.PrivateError;}
			set{Instance.PrivateError = value;}
		}
		internal static Common.File.ManagerBase File
		{
			get{return	Instance.PrivateFile;}
			set{Instance.PrivateFile = value;}
		}
		internal static Common.Graphic.ManagerBase Graphic
		{
			get{return	Instance.PrivateGraphic;}
			set{Instance.PrivateGraphic = value;}
		}
		internal static Common.Log.ManagerBase Log
		{
			get{return	Instance.PrivateLog;}
			set{Instance.PrivateLog = value;}
		}
		internal static Common.Printer.ManagerBase Printer
		{
			get{return	Instance.PrivatePrinter;}
			set{Instance.PrivatePrinter = value;}
		}
		internal static Common.Input.ManagerBase Input
		{
			get{return	Instance.PrivateInput;}
			set{Instance.PrivateInput = value;}
		}
		internal static Common.InputSetting.ManagerBase InputSetting
		{
			get{return	Instance.PrivateInputSetting;}
			set{Instance.PrivateInputSetting = value;}
		}
		internal static Common.Preset.ManagerBase Preset
		{
			get{return	Instance.PrivatePreset;}
			set{Instance.PrivatePreset = value;}
		}
		internal static Common.Preview.ManagerBase Preview
		{
			get { return Instance.PrivatePreview; }
			set { Instance.PrivatePreview = value; }
		}
		internal static Common.Print.ManagerBase Print
		{
			get { return Instance.PrivatePrint; }
			set { Instance.PrivatePrint = value; }
		}
		internal static Common.Sort.ManagerBase Sort
		{
			get{return	Instance.PrivateSort;}
			set{Instance.PrivateSort = value;}
		}
		internal static Common.Table.ManagerBase Table
		{
			get{return	Instance.PrivateTable;}
			set{Instance.PrivateTable = value;}
		}
		/// <summary>
		/// Unlike the other slots, this one is typed as a concrete Manager class rather than a
		/// ManagerBase.
		/// </summary>
		internal static Common.UndoRedo.Manager UndoRedo
		{
			get{return	Instance.PrivateUndoRedo;}
			set{Instance.PrivateUndoRedo = value;}
		}
		internal static Common.Variable.ManagerBase Variable
		{
			get{return	Instance.PrivateVariable;}
			set{Instance.PrivateVariable = value;}
		}
		internal static Common.InternalData.ManagerBase InternalData
		{
			get{return	Instance.PrivateInternalData;}
			set{Instance.PrivateInternalData = value;}
		}
		internal static Common.NumericKey.ManagerBase NumericKey
		{
			get{return	Instance.PrivateNumericKey;}
			set{Instance.PrivateNumericKey = value;}
		}

		private Common.App.ManagerBase PrivateApp{get; set;}
		private Common.CheckTable.ManagerBase PrivateCheckTable{get; set;}
		private Common.Date.ManagerBase PrivateDate { get; set; }
		private Common.Design.ManagerBase	PrivateDesign { get; set; } 
		private Common.Error.ManagerBase PrivateError { get; set; }
		private Common.ExChar.ManagerBase	PrivateExChar { get; set; }
		private Common.File.ManagerBase PrivateFile{ get; set; }
		private Common.Graphic.ManagerBase PrivateGraphic{get; set;}
		private Common.Log.ManagerBase PrivateLog {get;set;}
		private Common.Printer.ManagerBase PrivatePrinter { get; set; }
		private Common.Input.ManagerBase PrivateInput{ get; set; }
		private Common.InputSetting.ManagerBase PrivateInputSetting{get; set;}
		private Common.Preset.ManagerBase PrivatePreset{get; set;}
		private Common.Preview.ManagerBase PrivatePreview{get;set;}
		private Common.Print.ManagerBase PrivatePrint{get; set;}
		private Common.Sort.ManagerBase PrivateSort{ get; set; }
		private Common.Table.ManagerBase PrivateTable{ get; set; }
		private Common.UndoRedo.Manager PrivateUndoRedo{ get; set; }
		private Common.Variable.ManagerBase PrivateVariable{ get; set; }
		private Common.InternalData.ManagerBase PrivateInternalData { get; set; }
		private Common.NumericKey.ManagerBase PrivateNumericKey { get; set; }

		public static string GetString(string sKey)
		{
			return	Instance.GetPrivateString(sKey);
		}
		public static object GetResource(object oKey)
		{
			return Instance.GetPrivateResource(oKey);
		}
		/// <summary>
		/// The resource string is a composite format that takes the message as {0}: with the format
		/// "Error: {0}" and the message "Disk full", the result is "Error: Disk full". If GetString
		/// returns null, string.Format throws.
		/// </summary>
		public static string GetExceptionMessage(string sMessage)
		{
			return string.Format(GetString("MessageBoxText.Exception"), sMessage);
		}
		/// <summary>
		/// The dialog shows only the exception's Message, wrapped by GetExceptionMessage, with an
		/// OK button, so oException must not be null.
		/// </summary>
		public static void ShowException(string sTitle, Exception oException)
		{
			MessageBoxBase.ShowErrorLevelMessage(GetExceptionMessage(oException.Message),
												MessageBoxButton.OK,
												null,
												"#AppName#");
		}
		/// <summary>
		/// FindResource throws if the key is found nowhere, while a resource that exists but is not
		/// a string yields null through the as cast.
		/// </summary>
		private string GetPrivateString(string sKey)
		{
			return m_oResource.FindResource(sKey) as string;
		}

		/// <summary>
		/// Returns the resource without any cast, so entries of any type can be fetched, and a
		/// missing key throws just as in GetPrivateString.
		/// </summary>
		private object GetPrivateResource(object oKey)
		{
			return m_oResource.FindResource(oKey);
		}
	}
}
