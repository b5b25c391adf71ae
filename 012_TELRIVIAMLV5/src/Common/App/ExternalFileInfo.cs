using System.Collections.Generic;

using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.App
{
    /// <summary>
    /// 外部ファイル仕様書（Excel）を作るためのレイアウトの情報
    /// </summary>
    public class ExternalFileInfo
    {
        /// <summary>レイアウトファイルのパス</summary>
        public string LayoutFilePath { get; set; }

        /// <summary>用紙設定（フォーマットファイルでなければ null）</summary>
        public SheetSettings SheetSettings { get; set; }

        /// <summary>入力項目</summary>
        public List<Input.Data.Input> InputItems { get; set; }

        /// <summary>外部ファイル設定</summary>
        public ExternalFileSettings ExternalFileSettings { get; set; }
    }
}
