using TELRIVIA.MLV5.Common.File.Data;

namespace TELRIVIA.MLV5.MLDesign.File
{
    public partial class Manager
    {
        /// <summary>
        /// ファイル保存処理（保存先と結果を保持する部分）
        /// </summary>
        private sealed partial class SaveAsTask
        {
            /// <summary>保存を行うファイル管理</summary>
            private readonly Manager manager;
            /// <summary>保存するファイル</summary>
            private readonly MLFile mlFile;
            /// <summary>サーバ上の保存先フォルダ</summary>
            private readonly string saveTargetDirectory;
            /// <summary>公開ファイルとして保存するか</summary>
            private readonly bool isPublishFile;
            /// <summary>ローカル保管ファイルをそのままサーバへ保管するか</summary>
            private readonly bool saveLocalFileToServer;

            /// <summary>アップロード結果</summary>
            private EnumResult eUploadResult;
            /// <summary>デザインファイルのアップロード登録ができたか</summary>
            private bool bUploadedMLFile;
            /// <summary>関連ファイルのアップロードが済んだか</summary>
            private bool bCompleteUploadRelatedFile;

            /// <summary>
            /// The constructor only stores its inputs. The upload result keeps its default value
            /// and both flags stay false until the upload steps set them.
            /// </summary>
            public SaveAsTask(Manager manager, MLFile mlFile, string saveTargetDirectory, bool isPublishFile, bool saveLocalFileToServer)
            {
                this.manager = manager;
                this.mlFile = mlFile;
                this.saveTargetDirectory = saveTargetDirectory;
                this.isPublishFile = isPublishFile;
                this.saveLocalFileToServer = saveLocalFileToServer;
            }
        }
    }
}
