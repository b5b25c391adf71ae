namespace TELRIVIA.MLV5.Common.Design
{
	/// <summary>
	/// 操作モード
	/// </summary>
    public enum EnumOperationMode
	{
		/// <summary>
		/// レイアウト設定
		/// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.LayoutSettings")]
        LayoutSettings,
		/// <summary>
		/// 切り取り
		/// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.Cut")]
        Cut,
		/// <summary>
		/// 貼り付け
		/// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.Paste")]
        Paste,
		/// <summary>
		/// 貼り付け(位置維持)
		/// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.PastePlace")]
        PastePlace,
		/// <summary>
		/// 削除
		/// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.Delete")]
        Delete,
		/// <summary>
		/// オブジェクト挿入
		/// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.ObjectInsert")]
        ObjectInsert,
		/// <summary>
		/// ドラッグ＆ドロップ新規オブジェクト生成(文字、バーコード、二次元バーコード、STG画像)
		/// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.DragAndDropNewObject")]
        DragAndDropNewObject,
		/// <summary>
		/// ドラッグ＆ドロップ既存オブジェクト編集(文字、バーコード、二次元バーコード)
		/// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.DragAndDropEditObject")]
        DragAndDropEditObject,
		/// <summary>
		/// ドラッグ＆ドロップ新規オブジェクト生成(ラインフィールド、ブロックフィールド)
		/// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.GraphicDragAndDropNewObject")]
        GraphicDragAndDropNewObject,
		/// <summary>
		/// ドラッグ＆ドロップ既存オブジェクト編集(ラインフィールド、ブロックフィールド)
		/// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.GraphicDragAndDropEditObject")]
        GraphicDragAndDropEditObject,
		/// <summary>
		/// ドラッグ＆ドロップ新規オブジェクト生成(イメージフィールド)
		/// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.ImageDragAndDropNewObject")]
        ImageDragAndDropNewObject,
		/// <summary>
		/// ドラッグ＆ドロップ既存オブジェクト編集(イメージフィールド)
		/// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.ImageDragAndDropEditObject")]
        ImageDragAndDropEditObject,
		/// <summary>
		/// プロパティ変更
		/// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.EditProperty")]
        EditProperty,
		/// <summary>
		/// オブジェクトの移動(マウス指定)
		/// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.EditMoveMouse")]
        EditMoveMouse,
		/// <summary>
		/// オブジェクトの移動(キー押下) 1ドット移動・5ドット移動
		/// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.EditMoveKey")]
        EditMoveKey,
		/// <summary>
		/// オブジェクトの移動(値入力)
		/// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.EditMoveAssignPos")]
        EditMoveAssignPos,
		/// <summary>
		/// オブジェクトの設計域への移動(値入力)
		/// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.EditMoveToDesignArea")]
        EditMoveToDesignArea,
		/// <summary>
		/// オブジェクトを設計域にコピー移動(値入力)
		/// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.EditMoveAndCopyToDesignArea")]
        EditMoveAndCopyToDesignArea,
		/// <summary>
		/// オブジェクトのデータ項目へ移動(スクロールを含む)(マウス指定)
		/// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.EditMoveToOutArea")]
        EditMoveToOutArea,
		/// <summary>
		/// オブジェクトのデータ項目へコピー移動(スクロールを含む)(マウス指定)
		/// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.EditMoveAndCopyToOutArea")]
        EditMoveAndCopyToOutArea,
		/// <summary>
		/// オブジェクトのコピー移動(マウス指定)
		/// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.EditMoveAndCopy")]
        EditMoveAndCopy,
		/// <summary>
		/// オブジェクトのサイズ変更(マウス指定)
		/// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.EditSizeChangeMouse")]
        EditSizeChangeMouse,
		/// <summary>
		/// オブジェクトのサイズ変更(値入力)
		/// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.EditSizeChangeAssginVal")]
        EditSizeChangeAssginVal,
		/// <summary>
		///オブジェクト整列
		/// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.EditAlignments")]
        EditAlignments,
		/// <summary>
		///オブジェクト等間隔配置
		/// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.EditEquivalent")]
        EditEquivalent,
		/// <summary>
		/// オブジェクトの移動(指定箇所の中央への移動)
		/// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.EditMoveCenter")]
        EditMoveCenter,
		/// <summary>
		/// オブジェクトの回転
		/// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.EditRotate")]
        EditRotate,
		/// <summary>
		/// オブジェクトの前背削除
		/// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.EditZOrder")]
        EditZOrder,
		/// <summary>
		/// 複数オブジェクト連係処理
		/// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.ManyObject")]
        ManyObject,
        /// <summary>
        /// group
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.Group")]
        Group,
        /// <summary>
        /// ungroup
        /// </summary>
        [DisplayString(ResourceKey = "EnumOperationMode.UnGroup")]
        UnGroup,
		/// <summary>
		/// なし
		/// </summary>
		None
	}
}
