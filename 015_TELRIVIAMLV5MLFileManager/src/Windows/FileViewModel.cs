/*
 * Represents one file or folder as a bindable item, storing every property through BindableBase's
 * GetValue/SetValue so that changes raise notifications. The static Create method builds an item
 * from a path and gathers its facts: name, size, dates, a shell icon, the shell type name, the
 * last updater from the metadata store, and a recency bucket taken from the view options. The
 * display properties are computed from those stored values. BeginEdit, EndEdit and CancelEdit save
 * and restore DisplayName around a rename. Clone and the ISerializable members copy the stored
 * state, and equality rests on the Guid alone.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Text;
using DevExpress.Mvvm;
using DevExpress.Xpf.Controls;
using DevExpress.Xpf.Core;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.MLFileManager;
using TELRIVIA.MLV5.Common.MLFileManager.Data;
using TELRIVIA.MLV5.Common.MLFileManager.Helper;
using TELRIVIA.MLV5.MLFileManager.App.Data;

namespace TELRIVIA.MLV5.MLFileManager.Windows;

[Serializable]
public class FileViewModel : BindableBase, IChildSelector, IEquatable<FileViewModel>, IEditableObject, ICloneable, ISerializable
{
    /// <summary>
    /// Number of load attempts GetAllFiles makes for each file. If every attempt throws, that file
    /// is left out of the result.
    /// </summary>
    private const int FILEREAD_RETRY = 3;

    /// <summary>
    /// Extensions that IsHiddenFileType treats as hidden.
    /// </summary>
    private readonly string[] HIDDEN_FILE_TYPES = new string[1] { ".bak" };

    /// <summary>
    /// Shared by all instances and filled by Create the first time it sees an extension, keyed by
    /// the exact string Path.GetExtension returns. Files ending in ".exe" or ".lnk" never go
    /// through it and get an icon fetched per file.
    /// </summary>
    private static readonly Dictionary<string, byte[]> _iconCache = new Dictionary<string, byte[]>();

    /// <summary>
    /// Holds the icon fetched for the first folder Create handles, which is then reused for every
    /// later folder.
    /// </summary>
    private static byte[] _folderIconByte;

    /// <summary>
    /// Filled by SHGetFileInfo in Create, and only szTypeName is read from it. It stays default
    /// when the query is skipped, and it is not serialized, so FileTypeName is empty in both cases.
    /// </summary>
    private CardViewExplorerIconManager.SHFILEINFO _fileInfo;

    /// <summary>
    /// Stops a second BeginEdit from overwriting the name already saved in OldDisplayName.
    /// </summary>
    private bool _isEditing;

    /// <summary>
    /// Name saved by BeginEdit, which CancelEdit puts back.
    /// </summary>
    public string OldDisplayName
    {
        get
        {
            return GetValue<string>("OldDisplayName");
        }
        set
        {
            SetValue(value, "OldDisplayName");
        }
    }

    /// <summary>
    /// Plain auto-property that raises no change notification, unlike its neighbours.
    /// </summary>
    public ItemEditOperationError? EditOperationError { get; set; }

    public string DisplayName
    {
        get
        {
            return GetValue<string>("DisplayName");
        }
        set
        {
            SetValue(value, "DisplayName");
        }
    }

    /// <summary>
    /// Set by Create to the path it was given. CurrentFolder, IsSystemFolder, IsLocked and
    /// RelativePath all read it.
    /// </summary>
    public string BreadcrumbPath
    {
        get
        {
            return GetValue<string>("BreadcrumbPath");
        }
        set
        {
            SetValue(value, "BreadcrumbPath");
        }
    }

    /// <summary>
    /// Create never sets this. It is only carried over by Clone and by serialization.
    /// </summary>
    public string FullPath
    {
        get
        {
            return GetValue<string>("FullPath");
        }
        set
        {
            SetValue(value, "FullPath");
        }
    }

    public List<FileViewModel> Directories
    {
        get
        {
            return GetValue<List<FileViewModel>>("Directories");
        }
        set
        {
            SetValue(value, "Directories");
        }
    }

    public FileViewModel Parent
    {
        get
        {
            return GetValue<FileViewModel>("Parent");
        }
        set
        {
            SetValue(value, "Parent");
        }
    }

    public DateTime CreatedDate
    {
        get
        {
            return GetValue<DateTime>("CreatedDate");
        }
        set
        {
            SetValue(value, "CreatedDate");
        }
    }

    public DateTime UpdatedDate
    {
        get
        {
            return GetValue<DateTime>("UpdatedDate");
        }
        set
        {
            SetValue(value, "UpdatedDate");
        }
    }

    public string UpdatedBy
    {
        get
        {
            return GetValue<string>("UpdatedBy");
        }
        set
        {
            SetValue(value, "UpdatedBy");
        }
    }

    public bool IsRenaming
    {
        get
        {
            return GetValue<bool>("IsRenaming");
        }
        set
        {
            SetValue(value, "IsRenaming");
        }
    }

    public bool IsCutting
    {
        get
        {
            return GetValue<bool>("IsCutting");
        }
        set
        {
            SetValue(value, "IsCutting");
        }
    }

    public bool IsCopying
    {
        get
        {
            return GetValue<bool>("IsCopying");
        }
        set
        {
            SetValue(value, "IsCopying");
        }
    }

    public bool IsSelected
    {
        get
        {
            return GetValue<bool>("IsSelected");
        }
        set
        {
            SetValue(value, "IsSelected");
        }
    }

    public FileSyncStatus FileSyncStatus
    {
        get
        {
            return GetValue<FileSyncStatus>("FileSyncStatus");
        }
        set
        {
            SetValue(value, "FileSyncStatus");
        }
    }

    /// <summary>
    /// A recency bucket of One, Two or Three wins over the sync status. Create sets a non-Zero
    /// bucket only for completed files, so recent completed files show their recency text and all
    /// other items show their status text.
    /// </summary>
    public string FileSyncStatusString
    {
        get
        {
            FileSyncLatestThreshold fileSyncLatestThreshold = FileSyncLatestThreshold;
            if (fileSyncLatestThreshold == FileSyncLatestThreshold.One || fileSyncLatestThreshold == FileSyncLatestThreshold.Two || fileSyncLatestThreshold == FileSyncLatestThreshold.Three)
            {
                return global::TELRIVIA.MLV5.MLFileManager.Manager.Windows.GetLatestSyncThresholdString(FileSyncLatestThreshold);
            }
            return global::TELRIVIA.MLV5.MLFileManager.Manager.Windows.GetSyncStatusString(FileSyncStatus);
        }
    }

    public FileSyncLatestThreshold FileSyncLatestThreshold
    {
        get
        {
            return GetValue<FileSyncLatestThreshold>("FileSyncLatestThreshold");
        }
        set
        {
            SetValue(value, "FileSyncLatestThreshold");
        }
    }

    /// <summary>
    /// Fixed value of 96, independent of the item.
    /// </summary>
    public int Size => 96;

    public long ItemSize
    {
        get
        {
            return GetValue<long>("ItemSize");
        }
        set
        {
            SetValue(value, "ItemSize");
        }
    }

    public string Extension
    {
        get
        {
            return GetValue<string>("Extension");
        }
        set
        {
            SetValue(value, "Extension");
        }
    }

    public byte[] Icon
    {
        get
        {
            return GetValue<byte[]>("Icon");
        }
        set
        {
            SetValue(value, "Icon");
        }
    }

    public FileType Type
    {
        get
        {
            return GetValue<FileType>("Type");
        }
        set
        {
            SetValue(value, "Type");
        }
    }

    /// <summary>
    /// Matches an extension equal to ".bak" ignoring case, or one that starts with it, so ".BAK"
    /// and ".bak2" both count as hidden. Folders carry an empty extension and never match.
    /// </summary>
    public bool IsHiddenFileType
    {
        get
        {
            bool result = false;
            string[] hiddenFileTypes = HIDDEN_FILE_TYPES;
            foreach (string text in hiddenFileTypes)
            {
                if (string.Equals(text, Extension, StringComparison.InvariantCultureIgnoreCase) || (string.Equals(text, ".bak") && Extension.StartsWith(".bak", StringComparison.InvariantCultureIgnoreCase)))
                {
                    result = true;
                }
            }
            return result;
        }
    }

    public bool IsFile => Type == FileType.File;

    public string ItemToolTip => Manager.GetItemToolTip(this);

    public Guid Guid { get; private set; }

    /// <summary>
    /// For a file this gives the full directory of the path, so C:\a\b.txt gives "C:\a". For a
    /// folder it gives only the folder's own name, so C:\a\b gives "b".
    /// </summary>
    public string CurrentFolder
    {
        get
        {
            if (Type == FileType.File)
            {
                return new FileInfo(BreadcrumbPath).DirectoryName;
            }
            return new DirectoryInfo(BreadcrumbPath).Name;
        }
    }

    public string FileTypeName => _fileInfo.szTypeName ?? "";

    /// <summary>
    /// Files append the extension in brackets: a type name T and extension ".txt" give "T (.txt)".
    /// Folders get the type name alone.
    /// </summary>
    public string FileTypeNameWithExtension
    {
        get
        {
            if (!IsFile)
            {
                return FileTypeName;
            }
            return FileTypeName + " (" + Extension + ")";
        }
    }

    public string FileSizeString
    {
        get
        {
            // The buffer's capacity of 10 is passed as the limit for the formatted text.
            StringBuilder stringBuilder = new StringBuilder(10);
            CardViewExplorerIconManager.StrFormatByteSize(ItemSize, stringBuilder, stringBuilder.Capacity);
            // Size is shown only for files whose sync state is not Pending.
            if (FileSyncStatus == FileSyncStatus.Pending || !IsFile)
            {
                return string.Empty;
            }
            return stringBuilder.ToString();
        }
    }

    /// <summary>
    /// Removes the cache root from BreadcrumbPath and then any leading separators. With root
    /// C:\cache, the path C:\cache\a\b.txt becomes "a\b.txt".
    /// </summary>
    public string RelativePath => BreadcrumbPath.Replace(global::TELRIVIA.MLV5.MLFileManager.Manager.App.CacheRootPath, string.Empty).TrimStart(Path.DirectorySeparatorChar);

    /// <summary>
    /// Used by Create and Clone; the only other way to get an instance is deserialization.
    /// </summary>
    private FileViewModel()
    {
    }

    /// <summary>
    /// Reads the keys GetObjectData writes, so both lists must keep the same names and types.
    /// _fileInfo, _isEditing and FileSyncLatestThreshold are not written, so they come back as
    /// defaults.
    /// </summary>
    public FileViewModel(SerializationInfo info, StreamingContext context)
    {
        OldDisplayName = info.GetValue("OldDisplayName", typeof(string)) as string;
        EditOperationError = info.GetValue("EditOperationError", typeof(ItemEditOperationError?)) as ItemEditOperationError?;
        DisplayName = info.GetValue("DisplayName", typeof(string)) as string;
        BreadcrumbPath = info.GetValue("BreadcrumbPath", typeof(string)) as string;
        FullPath = info.GetValue("FullPath", typeof(string)) as string;
        Directories = info.GetValue("Directories", typeof(List<FileViewModel>)) as List<FileViewModel>;
        Parent = info.GetValue("Parent", typeof(FileViewModel)) as FileViewModel;
        CreatedDate = (DateTime)info.GetValue("CreatedDate", typeof(DateTime));
        UpdatedDate = (DateTime)info.GetValue("UpdatedDate", typeof(DateTime));
        UpdatedBy = info.GetValue("UpdatedBy", typeof(string)) as string;
        IsRenaming = (bool)info.GetValue("IsRenaming", typeof(bool));
        IsCutting = (bool)info.GetValue("IsCutting", typeof(bool));
        IsCopying = (bool)info.GetValue("IsCopying", typeof(bool));
        IsSelected = info.GetBoolean("IsSelected");
        FileSyncStatus = (FileSyncStatus)info.GetValue("FileSyncStatus", typeof(FileSyncStatus));
        ItemSize = (long)info.GetValue("ItemSize", typeof(long));
        Extension = info.GetValue("Extension", typeof(string)) as string;
        Icon = info.GetValue("Icon", typeof(byte[])) as byte[];
        Type = (FileType)info.GetValue("Type", typeof(FileType));
        Guid = (Guid)info.GetValue("Guid", typeof(Guid));
    }

    /// <summary>
    /// Writes Parent and Directories as well, so serializing one item also carries its parent and
    /// child items.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("OldDisplayName", OldDisplayName);
        info.AddValue("EditOperationError", EditOperationError);
        info.AddValue("DisplayName", DisplayName);
        info.AddValue("BreadcrumbPath", BreadcrumbPath);
        info.AddValue("FullPath", FullPath);
        info.AddValue("Directories", Directories);
        info.AddValue("Parent", Parent);
        info.AddValue("CreatedDate", CreatedDate);
        info.AddValue("UpdatedDate", UpdatedDate);
        info.AddValue("UpdatedBy", UpdatedBy);
        info.AddValue("IsRenaming", IsRenaming);
        info.AddValue("IsCutting", IsCutting);
        info.AddValue("IsCopying", IsCopying);
        info.AddValue("IsSelected", IsSelected);
        info.AddValue("FileSyncStatus", FileSyncStatus);
        info.AddValue("ItemSize", ItemSize);
        info.AddValue("Extension", Extension);
        info.AddValue("Icon", Icon);
        info.AddValue("Type", Type);
        info.AddValue("Guid", Guid);
    }

    /// <summary>
    /// Throws ArgumentNullException when serviceSyncLog is null. Placeholders take their name from
    /// the path string and skip the FileInfo reads, keeping size 0 and minimum dates. With
    /// isSkipQueryFileAttributes set, the shell type query is skipped.
    /// </summary>
    public static FileViewModel Create(string fullPath, FileType fileType, FileSyncStatus fileSyncStatus, ServiceSyncLog serviceSyncLog, bool isPlaceholder = false, DateTime? serverCreatedDateTime = null, DateTime? serverUpdatedDateTime = null, bool isSkipQueryFileAttributes = false)
    {
        string text = null;
        byte[] array = null;
        DateTime dateTime = DateTime.MinValue;
        DateTime createdDate = DateTime.MinValue;
        long itemSize = 0L;
        string extension = string.Empty;
        if (serviceSyncLog == null)
        {
            throw new ArgumentNullException("serviceSyncLog");
        }
        if (fileType == FileType.File)
        {
            // For a non-placeholder the FileInfo reads the real file, so its Length needs the file
            // to exist on disk.
            FileInfo fileInfo = null;
            if (isPlaceholder)
            {
                text = Path.GetFileName(fullPath);
            }
            else
            {
                fileInfo = new FileInfo(fullPath);
                text = fileInfo.Name;
                itemSize = fileInfo.Length;
            }
            string extension2 = Path.GetExtension(fullPath);
            // The comparison is case-sensitive. These two extensions get an extra-large icon
            // fetched for the specific file, and every other extension gets a medium icon from the
            // shared cache.
            if (extension2 == ".exe" || extension2 == ".lnk")
            {
                array = CardViewExplorerIconManager.GetLargeIconByte(fullPath, showOverlay: true, SizeIcon.ExtraLarge, isPlaceholder);
            }
            else if (!_iconCache.ContainsKey(extension2))
            {
                byte[] largeIconByte = CardViewExplorerIconManager.GetLargeIconByte(fullPath, showOverlay: true, SizeIcon.Medium, isPlaceholder);
                _iconCache.Add(extension2, largeIconByte);
                array = largeIconByte;
            }
            else
            {
                array = _iconCache[extension2];
            }
            if (!isPlaceholder && fileInfo != null)
            {
                // dateTime holds the creation time and createdDate holds the last write time,
                // which later feeds UpdatedDate and the recency age. Server times override both
                // when given.
                dateTime = fileInfo.CreationTime;
                createdDate = fileInfo.LastWriteTime;
                if (serverCreatedDateTime.HasValue)
                {
                    dateTime = serverCreatedDateTime.Value;
                }
                if (serverUpdatedDateTime.HasValue)
                {
                    createdDate = serverUpdatedDateTime.Value;
                }
            }
            extension = extension2;
        }
        else
        {
            // Folders always get size 0 and share the one cached folder icon.
            text = new DirectoryInfo(fullPath).Name;
            if (_folderIconByte == null)
            {
                _folderIconByte = CardViewExplorerIconManager.GetLargeIconByte(fullPath, showOverlay: false, SizeIcon.ExtraLarge, isPlaceholder);
            }
            array = _folderIconByte;
            if (!isPlaceholder)
            {
                itemSize = 0L;
            }
        }
        CardViewExplorerIconManager.SHFILEINFO shInfo = default(CardViewExplorerIconManager.SHFILEINFO);
        CardViewExplorerIconManager.SHGFI shGFI = CardViewExplorerIconManager.SHGFI.TypeName;
        // For placeholders the shell is told to work from the given attributes, not from a file on
        // disk.
        if (isPlaceholder)
        {
            shGFI |= CardViewExplorerIconManager.SHGFI.UseFileAttributes;
        }
        // Files and folders pass different attribute values to the shell query.
        int dwFileAttributes = 256;
        if (fileType == FileType.Folder)
        {
            dwFileAttributes = 16;
        }
        if (!isSkipQueryFileAttributes)
        {
            CardViewExplorerIconManager.SHGetFileInfo(fullPath, dwFileAttributes, out shInfo, (uint)Marshal.SizeOf(shInfo), shGFI);
        }
        string updatedBy = string.Empty;
        DateTime? dateTime2 = null;
        try
        {
            // When a metadata entry exists, its UpdatedBy and UpdatedAt are used. Any exception
            // here is swallowed, leaving an empty updater and no metadata time.
            if (MLFileMetadata.Exists(fullPath))
            {
                MLFileMetadata mLFileMetadata = MLFileMetadata.Load(fullPath);
                if (mLFileMetadata != null)
                {
                    updatedBy = mLFileMetadata.UpdatedBy;
                    dateTime2 = mLFileMetadata.UpdatedAt;
                }
            }
            CommonIO.IsFile(fullPath);
        }
        catch (Exception)
        {
        }
        _ = serviceSyncLog.LastSynced;
        // Age of the last write time, or of the server update time, measured against the current
        // local time.
        TimeSpan timeSpan = DateTime.Now.Subtract(createdDate.ToLocalTime());
        FileSyncLatestThreshold fileSyncLatestThreshold;
        // Recency buckets apply only to existing files whose sync is Complete. Every other item
        // gets Zero.
        if (CommonIO.IsFile(fullPath) && fileSyncStatus == FileSyncStatus.Complete)
        {
            global::TELRIVIA.MLV5.MLFileManager.App.Data.Option option = global::TELRIVIA.MLV5.MLFileManager.Manager.App.Option;
            // The -1 defaults mean that when the options are missing no age is below a threshold,
            // so the result is Zero.
            int num = -1;
            int num2 = -1;
            int num3 = -1;
            if (option != null && option.View != null)
            {
                Option.ViewParam view = option.View;
                num = view.ThresholdOneTimeValue;
                num2 = view.ThresholdTwoTimeValue;
                num3 = view.ThresholdThreeTimeValue;
                // Thresholds set in hours are converted to minutes so that all three compare
                // against TotalMinutes.
                if (view.ThresholdOneTimeUnit == EnumThresholdViewTimeUnit.Hours)
                {
                    num *= 60;
                }
                if (view.ThresholdTwoTimeUnit == EnumThresholdViewTimeUnit.Hours)
                {
                    num2 *= 60;
                }
                if (view.ThresholdThreeTimeUnit == EnumThresholdViewTimeUnit.Hours)
                {
                    num3 *= 60;
                }
            }
            // Tests One, then Two, then Three, and the first threshold the age falls under wins.
            // With 30 minutes, 2 hours (120) and 24 hours (1440), a file written 90 minutes ago is
            // not under 30 but is under 120, so it gets Two. A later threshold smaller than an
            // earlier one can never be reached.
            fileSyncLatestThreshold = ((!(timeSpan.TotalMinutes < (double)num)) ? ((!(timeSpan.TotalMinutes < (double)num2)) ? ((!(timeSpan.TotalMinutes < (double)num3)) ? FileSyncLatestThreshold.Zero : FileSyncLatestThreshold.Three) : FileSyncLatestThreshold.Two) : FileSyncLatestThreshold.One);
        }
        else
        {
            fileSyncLatestThreshold = FileSyncLatestThreshold.Zero;
        }
        // UpdatedDate prefers the metadata time over the file or server time. Each call gets a new
        // Guid, so two items built from the same path are not Equal.
        return new FileViewModel
        {
            DisplayName = text,
            BreadcrumbPath = fullPath,
            Type = fileType,
            Icon = array,
            Guid = Guid.NewGuid(),
            FileSyncStatus = fileSyncStatus,
            FileSyncLatestThreshold = fileSyncLatestThreshold,
            CreatedDate = dateTime,
            UpdatedDate = (dateTime2 ?? createdDate),
            UpdatedBy = updatedBy,
            ItemSize = itemSize,
            Extension = extension,
            _fileInfo = shInfo
        };
    }

    /// <summary>
    /// CompleteOffline also counts as synced.
    /// </summary>
    public bool IsSynced()
    {
        if (FileSyncStatus != FileSyncStatus.Complete)
        {
            return FileSyncStatus == FileSyncStatus.CompleteOffline;
        }
        return true;
    }

    /// <summary>
    /// True only for folders whose path equals, ignoring case, one of the four configured folder
    /// paths. The paths are compared exactly as stored, with no normalisation. Files are always
    /// false.
    /// </summary>
    public bool IsSystemFolder()
    {
        if (!IsFile)
        {
            if (!string.Equals(BreadcrumbPath, global::TELRIVIA.MLV5.MLFileManager.Manager.Windows.ConfigFolderPath, StringComparison.InvariantCultureIgnoreCase) && !string.Equals(BreadcrumbPath, global::TELRIVIA.MLV5.MLFileManager.Manager.Windows.DesignFolderPath, StringComparison.InvariantCultureIgnoreCase) && !string.Equals(BreadcrumbPath, global::TELRIVIA.MLV5.MLFileManager.Manager.Windows.PublicFolderPath, StringComparison.InvariantCultureIgnoreCase))
            {
                return string.Equals(BreadcrumbPath, global::TELRIVIA.MLV5.MLFileManager.Manager.Windows.HistoriesFolderPath, StringComparison.InvariantCultureIgnoreCase);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// For a folder only its top-level files are checked, and the check stops at the first locked
    /// one.
    /// </summary>
    public bool IsLocked()
    {
        if (IsFile)
        {
            return CommonIO.IsFileLocked(new FileInfo(BreadcrumbPath));
        }
        return Directory.EnumerateFiles(BreadcrumbPath, "*").Any((string f) => CommonIO.IsFileLocked(new FileInfo(f)));
    }

    /// <summary>
    /// Returns an empty dictionary for a missing folder and throws for a blank path. Otherwise it
    /// walks every entry below the folder, keeps only files, and maps each file path to its loaded
    /// metadata.
    /// </summary>
    private static Dictionary<string, MLFileMetadata> GetAllFiles(string folderFullPath)
    {
        if (string.IsNullOrWhiteSpace(folderFullPath))
        {
            throw new ArgumentNullException("folderFullPath");
        }
        Dictionary<string, MLFileMetadata> dictionary = new Dictionary<string, MLFileMetadata>();
        if (!Directory.Exists(folderFullPath))
        {
            return dictionary;
        }
        string[] array = Directory.EnumerateFileSystemEntries(folderFullPath, "*", SearchOption.AllDirectories).ToArray();
        foreach (string text in array)
        {
            if (!CommonIO.IsFile(text))
            {
                continue;
            }
            MLFileMetadata mLFileMetadata = null;
            for (int j = 0; j < FILEREAD_RETRY; j++)
            {
                try
                {
                    mLFileMetadata = MLFileMetadata.Load(text);
                    break;
                }
                catch (Exception)
                {
                    if (j > 2)
                    {
                        throw;
                    }
                }
            }
            if (mLFileMetadata != null)
            {
                dictionary.Add(text, mLFileMetadata);
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Accepts only an existing DirectoryInfo and returns null for anything else. It yields the
    /// subdirectories that are marked neither System nor Hidden, and an empty sequence if creating
    /// the enumeration throws.
    /// </summary>
    IEnumerable<object> IChildSelector.SelectChildren(object item)
    {
        DirectoryInfo directoryInfo = item as DirectoryInfo;
        if (directoryInfo == null || !directoryInfo.Exists)
        {
            return null;
        }
        try
        {
            return from x in directoryInfo.EnumerateDirectories()
                where (x.Attributes & (FileAttributes.System | FileAttributes.Hidden)) == 0
                select x;
        }
        catch
        {
            return Enumerable.Empty<FileSystemInfo>();
        }
    }

    /// <summary>
    /// Identity is the Guid alone, so a Clone equals its source even after its other properties
    /// change.
    /// </summary>
    public bool Equals(FileViewModel other)
    {
        return other.Guid == Guid;
    }

    public override string ToString()
    {
        return DisplayName;
    }

    /// <summary>
    /// Saves the current name once per edit session.
    /// </summary>
    public void BeginEdit()
    {
        if (!_isEditing)
        {
            OldDisplayName = DisplayName;
            _isEditing = true;
        }
    }

    /// <summary>
    /// Commits the edit by making the saved name match the new one, so a later CancelEdit has
    /// nothing to undo.
    /// </summary>
    public void EndEdit()
    {
        if (_isEditing)
        {
            OldDisplayName = DisplayName;
            _isEditing = false;
        }
    }

    /// <summary>
    /// Restores the name saved by BeginEdit. It does nothing if no edit is active.
    /// </summary>
    public void CancelEdit()
    {
        if (_isEditing)
        {
            DisplayName = OldDisplayName;
            _isEditing = false;
        }
    }

    /// <summary>
    /// Shallow copy: the Directories list, Parent and Icon array are shared with the source, and
    /// the Guid is kept. IsSelected and FileSyncLatestThreshold are not copied and start at their
    /// defaults.
    /// </summary>
    public object Clone()
    {
        return new FileViewModel
        {
            _fileInfo = _fileInfo,
            _isEditing = _isEditing,
            OldDisplayName = OldDisplayName,
            EditOperationError = EditOperationError,
            DisplayName = DisplayName,
            BreadcrumbPath = BreadcrumbPath,
            FullPath = FullPath,
            Directories = Directories,
            Parent = Parent,
            CreatedDate = CreatedDate,
            UpdatedDate = UpdatedDate,
            UpdatedBy = UpdatedBy,
            IsRenaming = IsRenaming,
            IsCutting = IsCutting,
            IsCopying = IsCopying,
            FileSyncStatus = FileSyncStatus,
            ItemSize = ItemSize,
            Extension = Extension,
            Icon = Icon,
            Type = Type,
            Guid = Guid
        };
    }
}
