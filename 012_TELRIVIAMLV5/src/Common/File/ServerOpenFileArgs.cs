/*
 * Plain property holders passed to and from the server file dialog. They carry the dialog mode,
 * the publish flag, the file type, the listed files and a session id. Open arguments add a
 * selected id and a file type, while save arguments add nothing.
 */
using TELRIVIA.MLV5.Common.Transfer.Sas;
using TELRIVIA.MLV5.Common.Transfer.UI.Dialog;

namespace TELRIVIA.MLV5.Common.File
{
    public class ServerDialogArgument
    {
        /// <summary>
        /// 决定对话框要开启的模式
        /// </summary>
        public SasDialogType DialogType { get; set; }

        /// <summary>
        /// 是否为已发行的文件（该值标记为true表示指定侦档为发行档）
        /// </summary>
        public bool IsPublishFile { get; set; }

        /// <summary>
        /// 储存档案类型（可选，用于指定上传档案为哪一种档案类型，档案种类在MLCommnon的EnumFileType内）
        /// </summary>
        public EnumFileType FileType { get; set; }
    }

    public class ServerFileComponentArgs
    {
        public SasDialogType DialogType { get; set; }
        public SasFile[] SasFiles { get; set; }

        public string NextSessionId
        {
            get;
            set;
        }

        public bool IsPublishFile { get; set; }
    }    

    public class ServerOpenFileArgs : ServerFileComponentArgs
    {
        public int SelectedFileId { get; set; }
        /// <summary>
        /// Defaults to Unknown when the caller leaves the type unset.
        /// </summary>
        public EnumFileType FileType { get; set; } = EnumFileType.Unknown;
    }

    public class ServerSaveFileArgs : ServerFileComponentArgs
    {
        
    }
}
