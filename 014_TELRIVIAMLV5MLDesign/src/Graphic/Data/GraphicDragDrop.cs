using System;
using TELRIVIA.MLV5.Common.Graphic;
using TELRIVIA.MLV5.Common.Graphic.Data;

namespace TELRIVIA.MLV5.MLDesign
{
    /// <summary>
    /// 図形一覧からデザインへのドラッグ&amp;ドロップで運ぶ図形の情報です(変数の VariableDragDrop と同じ形)。
    /// </summary>
    [Serializable]
    public class GraphicDragDrop
    {
        /// <summary>
        /// 開いているファイルに登録された図形のドラッグ。
        /// </summary>
        public GraphicDragDrop(ArrayOfGraphic oGraphicList)
        {
            GraphicRegistration = EnumGraphicRegistration.Local;
            // The open file's path is taken at construction, so the drag keeps its source even if
            // another file is opened later.
            DragFilePath = Manager.File.FilePath;
            GraphicItemList = oGraphicList;
        }

        /// <summary>
        /// 指定したファイル(グローバル情報ファイル)に登録された図形のドラッグ。
        /// </summary>
        public GraphicDragDrop(string sGlobalInformationFilePath, ArrayOfGraphic oGraphicList)
        {
            GraphicRegistration = EnumGraphicRegistration.Global;
            // Global graphics carry the given global information file path as their drag source.
            DragFilePath = sGlobalInformationFilePath;
            GraphicItemList = oGraphicList;
        }

        /// <summary>図形の登録先</summary>
        public EnumGraphicRegistration GraphicRegistration { get; private set; }

        /// <summary>ドラッグ元のファイルパス</summary>
        public string DragFilePath { get; private set; }

        /// <summary>ドラッグする図形</summary>
        public ArrayOfGraphic GraphicItemList { get; private set; }
    }
}
