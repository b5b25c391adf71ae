/*
 * Keeps one static table that pairs each file type with its FileTypeName, Ext, TrialPath, Filter
 * and CreateBackupFileName, and offers lookups into it by extension, by type and by TrialPath. The
 * static constructor fills the table on first use of the class. It takes names and filters from
 * resource keys through Manager.File.GetBaseString and builds each TrialPath under the common
 * documents folder. Each lookup returns false with a null out value when nothing matches, and
 * otherwise returns the first matching entry in table order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELRIVIA.MLV5.Common.File
{
	public class FileTypeInfo
	{
		/// <summary>
		/// Resource keys passed to Manager.File.GetBaseString in the static constructor; Unknown
		/// has only a Filter key because that entry's FileTypeName is empty.
		/// </summary>
		private class Const
		{
			public class ResourceKey
			{
				public class Global
				{
					public const string FileTypeName = "Global.FileTypeName";
					public const string Filter = "Global.Filter";
				}
				public class GlobalCheckTable
				{
					public const string FileTypeName = "GlobalCheckTable.FileTypeName";
					public const string Filter = "GlobalCheckTable.Filter";
				}
				public class GlobalTable
				{
					public const string FileTypeName = "GlobalTable.FileTypeName";
					public const string Filter = "GlobalTable.Filter";
				}
				public class HeadTail
				{
					public const string FileTypeName = "HeadTail.FileTypeName";
					public const string Filter = "HeadTail.Filter";
				}
				public class Layout
				{
					public const string FileTypeName = "Layout.FileTypeName";
					public const string Filter = "Layout.Filter";
				}
				public class Sort
				{
					public const string FileTypeName = "Sort.FileTypeName";
					public const string Filter = "Sort.Filter";
				}
				public class Unknown
				{
					public const string Filter = "Unknown.Filter";
				}
				public class V4CheckTable
				{
					public const string FileTypeName = "V4CheckTable.FileTypeName";
					public const string Filter = "V4CheckTable.Filter";
				}
				public class V4Global
				{
					public const string FileTypeName = "V4Global.FileTypeName";
					public const string Filter = "V4Global.Filter";
				}
				public class V4GlobalTable
				{
					public const string FileTypeName = "V4GlobalTable.FileTypeName";
					public const string Filter = "V4GlobalTable.Filter";
				}
				public class V4Layout
				{
					public const string FileTypeName = "V4Layout.FileTypeName";
					public const string Filter = "V4Layout.Filter";
				}
				public class V4Sort
				{
					public const string FileTypeName = "V4Sort.FileTypeName";
					public const string Filter = "V4Sort.Filter";
				}	
			}
			
		}


		/// <summary>
		/// 파일 타입
		/// </summary>
		public EnumFileType FileType { get; set; }

		/// <summary>
		/// StringResource 에 명시된 파일 타입별 이름
		/// </summary>
		public string FileTypeName { get; set; }

		/// <summary>
		/// 확장자
		/// </summary>
		public string Ext { get; set; }

		/// <summary>
		/// 트라이얼 파일경로
		/// </summary>
		public string TrialPath { get; set; }

		/// <summary>
		/// 파일메니저 에서 많이쓰는 프로퍼티
		/// 현재 파일의 파일타입에 맞춰서 저장할때 사용
		/// </summary>
		public string Filter { get; set; }
		/// <summary>
		/// 백업파일 생성시 이름변경할때 사용
		/// </summary>
		public string CreateBackupFileName { get; set; }

		/// <summary>
		/// Holds twelve entries after the static constructor, each with a distinct FileType and a
		/// distinct Ext, so the by-type and by-extension lookups can each match at most one entry.
		/// </summary>
		public static List<FileTypeInfo> FileTypeInfos { get; set; }

		/// <summary>
		/// 매핑테이블을 만든다.
		/// </summary>
		static FileTypeInfo()
		{
			// Any exception thrown while this table is built, including one from GetBaseString,
			// surfaces as a TypeInitializationException and leaves the type unusable for the rest
			// of the process. The V4 entries and Unknown carry an empty CreateBackupFileName,
			// while the other six carry a name.
			FileTypeInfos = new List<FileTypeInfo>
			{
				new FileTypeInfo
				{
					// The Unknown entry has an empty Ext and an empty TrialPath;
					// GetEqualTrialPathInfo filters it out explicitly, while GetEqualExtensionInfo
					// can still reach it when the argument is nothing but dots.
					FileType = EnumFileType.Unknown,
					FileTypeName = string.Empty,
					Ext = string.Empty,
					TrialPath = string.Empty,
					Filter = Manager.File.GetBaseString( Const.ResourceKey.Unknown.Filter ),
					CreateBackupFileName = string.Empty
				},
				new FileTypeInfo
				{
					FileType = EnumFileType.Layout,
					FileTypeName = Manager.File.GetBaseString( Const.ResourceKey.Layout.FileTypeName ),
					Ext = "mllayx",
					TrialPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), @"TELRIVIA\MLV6\Layout.mllayx"),
					Filter = Manager.File.GetBaseString( Const.ResourceKey.Layout.Filter ),
					CreateBackupFileName = "Layout"
				},
				new FileTypeInfo
				{
					FileType = EnumFileType.HeadTail,
					FileTypeName = Manager.File.GetBaseString( Const.ResourceKey.HeadTail.FileTypeName ),
					Ext = "mlhtlx",
					TrialPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), @"TELRIVIA\MLV6\HeadTail.mlhtlx"),
					Filter = Manager.File.GetBaseString( Const.ResourceKey.HeadTail.Filter ),
					CreateBackupFileName = "HeadTail"
				},
				new FileTypeInfo
				{
					FileType = EnumFileType.Global,
					FileTypeName = Manager.File.GetBaseString( Const.ResourceKey.Global.FileTypeName ),
					Ext = "mlglex",
					TrialPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), @"TELRIVIA\MLV6\Global.mlglex"),
					Filter = Manager.File.GetBaseString( Const.ResourceKey.Global.Filter ),
					CreateBackupFileName = "Global"
				},
				new FileTypeInfo
				{
					FileType = EnumFileType.GlobalTable,
					FileTypeName = Manager.File.GetBaseString( Const.ResourceKey.GlobalTable.FileTypeName ),
					Ext = "mltblx",
					TrialPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), @"TELRIVIA\MLV6\Table.mltblx"),
					Filter = Manager.File.GetBaseString( Const.ResourceKey.GlobalTable.Filter ),
					CreateBackupFileName = "GlobalTable"
				},
				new FileTypeInfo
				{
					FileType = EnumFileType.GlobalCheckTable,
					FileTypeName = Manager.File.GetBaseString( Const.ResourceKey.GlobalCheckTable.FileTypeName ),
					Ext = "mlchkx",
					TrialPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), @"TELRIVIA\MLV6\Check.mlchkx"),
					Filter = Manager.File.GetBaseString( Const.ResourceKey.GlobalCheckTable.Filter ),
					CreateBackupFileName = "GlobalCheckTable"
				},
				new FileTypeInfo
				{
					FileType = EnumFileType.Sort,
					FileTypeName = Manager.File.GetBaseString( Const.ResourceKey.Sort.FileTypeName ),
					Ext = "mldenx",
					TrialPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), @"TELRIVIA\MLV6\Sort.mldenx"),
					Filter = Manager.File.GetBaseString( Const.ResourceKey.Sort.Filter ),
					CreateBackupFileName = "Sort"
				},
				new FileTypeInfo
				{
					FileType = EnumFileType.V4Layout,
					FileTypeName = Manager.File.GetBaseString( Const.ResourceKey.V4Layout.FileTypeName ),
					Ext = "mllay",
					TrialPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), @"TELRIVIA\MLV6\Layout.mllay"),
					Filter = Manager.File.GetBaseString( Const.ResourceKey.V4Layout.Filter ),
					CreateBackupFileName = string.Empty
				},
				new FileTypeInfo
				{
					FileType = EnumFileType.V4Global,
					FileTypeName = Manager.File.GetBaseString( Const.ResourceKey.V4Global.FileTypeName ),
					Ext = "mlgle",
					TrialPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), @"TELRIVIA\MLV6\Global.mlgle"),
					Filter = Manager.File.GetBaseString( Const.ResourceKey.V4Global.Filter ),
					CreateBackupFileName = string.Empty
				},
				new FileTypeInfo
				{
					FileType = EnumFileType.V4GlobalTable,
					FileTypeName = Manager.File.GetBaseString( Const.ResourceKey.V4GlobalTable.FileTypeName ),
					Ext = "mltbl",
					TrialPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), @"TELRIVIA\MLV6\Table.mltbl"),
					Filter = Manager.File.GetBaseString( Const.ResourceKey.V4GlobalTable.Filter ),
					CreateBackupFileName = string.Empty
				},
				new FileTypeInfo
				{
					FileType = EnumFileType.V4CheckTable,
					FileTypeName = Manager.File.GetBaseString( Const.ResourceKey.V4CheckTable.FileTypeName ),
					Ext = "mlchk",
					TrialPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), @"TELRIVIA\MLV6\Check.mlchk"),
					Filter = Manager.File.GetBaseString( Const.ResourceKey.V4CheckTable.Filter ),
					CreateBackupFileName = string.Empty
				},
				new FileTypeInfo
				{
					FileType = EnumFileType.V4Sort,
					FileTypeName = Manager.File.GetBaseString( Const.ResourceKey.V4Sort.FileTypeName ),
					Ext = "mlden",
					TrialPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), @"TELRIVIA\MLV6\Sort.mlden"),
					Filter = Manager.File.GetBaseString( Const.ResourceKey.V4Sort.Filter ),
					CreateBackupFileName = string.Empty
				}
			};
			// The collection initializer grows the capacity through 4, 8 and 16 while adding the
			// twelve entries; TrimExcess then cuts it to 12 because 12 is under 90 percent of 16.
			FileTypeInfos.TrimExcess();
		}

		#region Method

		/// <summary>
		/// 확장자로 확장자 정보를 가져옴
		/// </summary>
		public static bool GetEqualExtensionInfo(string Extension, out FileTypeInfo EqualFileTypeInfo)
		{
			// The out value is set first, so every false return leaves it null.
			EqualFileTypeInfo = null;

			if (string.IsNullOrEmpty(Extension))
				return false;

			// TrimStart removes every leading dot, so ".mllayx", "..mllayx" and "mllayx" all
			// become "mllayx"; a lone "." becomes empty and then matches the Unknown entry.
			string sCompareExtension = Extension.TrimStart('.');

			// The comparison ignores case under the invariant culture, so "MLLAYX" finds the
			// Layout entry; the argument must be the bare extension, since a full file name such
			// as "a.mllayx" matches nothing.
			IEnumerable<FileTypeInfo> Query = FileTypeInfos.Where(oItem => string.Equals(sCompareExtension, oItem.Ext, StringComparison.InvariantCultureIgnoreCase) == true);
			if (Query == null || Query.Count() < 1)
				return false;
			EqualFileTypeInfo = Query.First();
			return true;
		}

		/// <summary>
		/// 파일타입으로 확장자 정보를 가져옴
		/// </summary>
		public static bool GetEqualFileTypeInfo(EnumFileType FileType, out FileTypeInfo EqualFileTypeInfo)
		{
			EqualFileTypeInfo = null;

			// Every FileType in the table appears once, so a match is unique; a value not in the
			// table, such as one cast from an integer, returns false.
			IEnumerable<FileTypeInfo> Query = FileTypeInfos.Where(oItem => oItem.FileType == FileType);
			if (Query == null || Query.Count() < 1)
				return false;
			EqualFileTypeInfo = Query.First();
			return true;
		}

		/// <summary>
		/// TrialPath로 확장자 정보를 가져옴
		/// </summary>
		public static bool GetEqualTrialPathInfo(string TrialPath, out FileTypeInfo EqualFileTypeInfo)
		{
			EqualFileTypeInfo = null;
			// Matches the whole path string ignoring case, with no normalisation, so a path using
			// forward slashes or a relative form will not match. Excluding Unknown keeps an empty
			// argument from matching its empty TrialPath, and a null argument matches no entry.
			IEnumerable<FileTypeInfo> Query = FileTypeInfos.Where(oItem => string.Equals(oItem.TrialPath, TrialPath, StringComparison.InvariantCultureIgnoreCase) == true && !(oItem.FileType == EnumFileType.Unknown));
			if (Query == null || Query.Count() < 1)
				return false;
			// Each TrialPath differs at least in its extension, for example Layout.mllayx and
			// Layout.mllay, so at most one entry can match.
			EqualFileTypeInfo = Query.First();
			return true;
		}
		#endregion Method
	}
}
