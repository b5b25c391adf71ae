/*
 * Reads and writes a metadata sidecar for another file, holding the ID, directory, size, MD5
 * checksum and last-update details taken from a SasFile. The sidecar's path is the described
 * file's full path with .mlfmdx appended. Load deserializes the sidecar with XmlSerializer and
 * remembers the described file's path, so a later Save writes back to the same sidecar. Exists and
 * Delete work on that appended path without loading anything. Save needs the remembered path, so
 * an instance must come from the path constructors, Load or Clone.
 */
using System;
using System.IO;
using System.Xml.Serialization;

using TELRIVIA.MLV5.Common.Transfer.Sas;

namespace TELRIVIA.MLV5.Common.File.Data
{
	/// <summary>
	/// .mllayxsettingのファイルと同じで.mlfmdxという拡張子のファイルが存在する。
	/// その名の通りMLLayXファイルのメタデータと同階層に存在する。
	/// メンバーの名称は日本語ドキュメントを参考にしているけれど、将来的に外部公開するかもしれないので、変更に注意が必要。
	/// </summary>
	public class MLFileMetadata : MLDataBase
	{
		/// <summary>
		///  mlfファイルの拡張子
		/// </summary>
		public const string FILE_EXTENSION = ".mlfmdx";

		/// <summary>
		/// ID
		/// </summary>
		public string FileID { get; set; }

		/// <summary>
		/// ファイルの相対パス
		/// </summary>
		public string Directory { get; set; }

		/// <summary>
		/// ファイルサイズ
		/// </summary>
		public int FileSize { get; set; }

		/// <summary>
		/// ファイルチェックサム
		/// </summary>
		public string MD5Checksum { get; set; }

		/// <summary>
		/// ファイルの更新日時
		/// </summary>
		public DateTime? UpdatedAt { get; set; }

		/// <summary>
		/// ファイルの更新者
		/// </summary>
		public string UpdatedBy { get; set; }

		/// <summary>
		/// メタデータはMLLayXファイルと一緒になってペアを構成しているので、MLLayXの名称や場所がわからないとエラー。
		/// 逆にMLLayXファイルにとってはメタデータがなくても何も困らない。
		/// 基本クラスのoverride不要なダミー変数。
		/// </summary>
		private string _originalFileAbsolutePath = string.Empty;

		/// <summary>
		/// Leaves the remembered path empty, so Save on such an instance throws
		/// InvalidOperationException.
		/// </summary>
		private MLFileMetadata()
		{

		}

		public MLFileMetadata(string mlFilePath)
		{
			this._originalFileAbsolutePath = mlFilePath;
		}

		public MLFileMetadata(SasFile sasFile, string mlFilePath) : this(mlFilePath)
		{
			if ( sasFile == null )
			{
				throw new ArgumentNullException("sasFile");
			}

			this.FileID = sasFile.Id;
			this.FileSize = sasFile.FileSize;
			this.Directory = sasFile.Directory;
			this.MD5Checksum = sasFile.MD5CheckSum;
			this.UpdatedAt = sasFile.UpdateAt;
			this.UpdatedBy = sasFile.UpdateBy;
		}

		public void Save()
		{
			if ( string.IsNullOrWhiteSpace(this._originalFileAbsolutePath) )
			{
				throw new InvalidOperationException();
			}

			string message;
			// Any result other than OK becomes an IOException carrying the library's message.
			var result = Library.SaveFile(this._originalFileAbsolutePath + MLFileMetadata.FILE_EXTENSION, this, out message, FileShare.Read);
			if ( result != EnumSaveResult.OK )
			{
				throw new IOException(message);
			}
		}

		public static bool Exists(string fileFullPath)
		{
			return System.IO.File.Exists(fileFullPath + FILE_EXTENSION);
		}

		public static MLFileMetadata Load(string fileFullPath)
		{
			if ( !Exists(fileFullPath) )
			{
				return null;
			}

			var metadataFilePath = fileFullPath + MLFileMetadata.FILE_EXTENSION;
			// When the given path already ends in .mlfmdx, compared case-insensitively, that path
			// is read as is instead of having the extension appended again.
			if ( string.Equals(Path.GetExtension(fileFullPath), MLFileMetadata.FILE_EXTENSION, StringComparison.InvariantCultureIgnoreCase) )
			{
				// 旧MLDocuへのアクセス状態を調べている際に万が一、このファイルを直接開こうとした場合。
				metadataFilePath = fileFullPath;
	}

			using ( var fileStream = new FileStream(metadataFilePath, System.IO.FileMode.Open, FileAccess.Read, FileShare.Read) )
			{
				var xmlSerializer = new XmlSerializer(typeof(MLFileMetadata));
				var mlfmdx = xmlSerializer.Deserialize(fileStream) as MLFileMetadata;
				// The remembered path is the argument as passed, so Save appends .mlfmdx to it.
				mlfmdx._originalFileAbsolutePath = fileFullPath;
				return mlfmdx;
			}
		}

		/// <summary>
		/// Returns true when no sidecar exists or it was deleted, and false if File.Delete threw
		/// for any reason.
		/// </summary>
		public static bool Delete(string fileFullPath)
		{
			if ( !Exists(fileFullPath) )
			{
				return true;
			}
			try
			{
				System.IO.File.Delete(fileFullPath + FILE_EXTENSION);
				return true;
			}
			catch ( Exception )
			{
				return false;
			}
		}

		/// <summary>
		/// クローン作成
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			var cloned = new MLFileMetadata();
			cloned._originalFileAbsolutePath = this._originalFileAbsolutePath;
			cloned.FileID = this.FileID;
			cloned.FileSize = this.FileSize;
			cloned.Directory = this.Directory;
			cloned.MD5Checksum = this.MD5Checksum;
			cloned.UpdatedAt = this.UpdatedAt;
			cloned.UpdatedBy = this.UpdatedBy;
			return cloned;
		}
	}
}
