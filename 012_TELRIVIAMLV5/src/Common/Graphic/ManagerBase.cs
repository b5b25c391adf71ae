using System;
using TELRIVIA.MLV5.Common.Graphic.Data;

namespace TELRIVIA.MLV5.Common.Graphic
{
    /// <summary>
    /// 画像管理の基底クラス
    /// Holds the graphics list of the open file (the programs rebind it when a file is opened)
    /// and the limits of the list; registers itself as Manager.Graphic.
    /// </summary>
    public abstract class ManagerBase : CommonManagerBase
    {
        #region クラス変数
        /// <summary>開いているファイルの画像リスト</summary>
        protected ArrayOfGraphic m_oGraphicList;
        #endregion

        #region コンストラクタ
        protected ManagerBase()
            : base("Common/Graphic/String.xaml")
        {
            // 管理クラスにセットします。
            Manager.Graphic = this;
        }
        #endregion

        #region Public プロパティ
        public string TypeName
        {
            // A fixed key handed to Undo/Redo as the operation name.
            get { return "UndoRedoTypeName_Graphic"; }
        }

        /// <summary>画像リストを持っているかどうか</summary>
        public bool HasGraphics
        {
            get { return this.m_oGraphicList != null; }
        }

        /// <summary>グループごとの画像の最大数 (画像番号の下3桁)</summary>
        public int MaxGraphicCountPerGroup
        {
            get { return ArrayOfGraphic.MaxShortNumber; }
        }

        /// <summary>画像の最大数 (全グループ)</summary>
        public int MaxGraphicCount
        {
            get { return ArrayOfGraphic.MaxShortNumber * Enum.GetValues(typeof(EnumGroup)).Length; }
        }
        #endregion

        #region Public メソッド
        /// <summary>画像リストを取得する</summary>
        public ArrayOfGraphic GetGraphics()
        {
            return this.m_oGraphicList;
        }

        /// <summary>画像名に対応する画像を取得する。無ければ null。</summary>
        public Data.Graphic GetGraphic(string sName)
        {
            return (this.m_oGraphicList != null) ? this.m_oGraphicList.GetGraphic(sName) : null;
        }
        #endregion
    }
}
