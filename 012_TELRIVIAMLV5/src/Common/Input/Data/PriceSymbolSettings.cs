/*
 * Stores how a currency symbol is entered: whether the setting is on, whether the symbol is
 * single-byte or multi-byte, the symbol string itself, and whether a zero value prints as empty.
 * SetPriceSymbol picks the yen symbol that matches the chosen type; setting PriceSymbol in turn
 * measures the new symbol's byte length in the open document's code page and sets PriceSymbolType
 * to match. The nested Const class holds the symbol strings and their display descriptions.
 */
using System;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.App;

#region プロジェクト固有機能
#endregion

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// 円マークの設定を保持するクラス
    /// </summary>
    [Serializable]
    public class PriceSymbolSettings : MLDataBase
    {
        #region 定数

        /// <summary>
        /// 円マーク関連の定数
        /// </summary>
        public static class Const
        {
            #region  記号

            /// <summary>
            /// 半角バックスラッシュ記号
            /// </summary>
            /// <remarks>
            /// CP932: 半角のバックスラッシュコードが割り振られている文字です。
            /// ￥の代替文字に使用されるような場面です。
            /// </remarks>
            [NonSerialized]
            public const string YenSingleByteSymbol = @"\";

            /// <summary>
            /// ユニコードの半角円記号
            /// </summary>
            [NonSerialized]
            public const string YenUnicodeSingleByteSymbol = @"¥";

            /// <summary>
            /// 全角の￥記号
            /// </summary>
            [NonSerialized]
            public const string YenMultiByteSymbol = @"￥";

            /// <summary>
            /// 半角のドル記号
            /// </summary>
            [NonSerialized]
            public const string DollarSingleByteSymbol = "$";

            #endregion

            /// <summary>
            /// 記号の説明
            /// </summary>
            public static class SymbolDescriptions
            {
                #region 説明

                /// <summary>
                /// 半角バックスラッシュ記号の説明
                /// </summary>
                [NonSerialized]
                public const string YenSingleByteSymbol = @"\";

                /// <summary>
                /// ユニコードの半角円記号の説明
                /// </summary>
                [NonSerialized]
                public const string YenUnicodeSingleByteSymbol = @"￥(U+00A5)";

                #endregion

            }
        }

        #endregion

        #region メンバ変数

        /// <summary>
        /// 円の設定が有効かどうか
        /// </summary>
        private bool m_bIsEnabled;

        /// <summary>
        /// 入力する円マークの種類
        /// </summary>
        private EnumPriceSymbolType m_ePriceSymbolType;

        /// <summary>
        /// 代替文字
        /// </summary>
        /// <remarks>
        /// 機種依存文字のため内部的にはバックスラッシュを指定する。
        /// 初期値は半角のバックスラッシュ
        /// </remarks>
        private string m_sPriceSymbol = Const.YenSingleByteSymbol;

        /// <summary>
        /// 変数の値が「0」の時、その値の印字を行わないかどうか
        /// </summary>
        private bool m_bIsZeroToEmpty;

        #endregion

        #region プロパティ

        /// <summary>
        /// 円記号の設定を行うかどうか
        /// </summary>
        public bool IsEnabled
        {
            get { return this.m_bIsEnabled; }
            set
            {
                if (value == this.m_bIsEnabled) { return; }
                this.m_bIsEnabled = value;
                this.NotifyPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// 入力する円マークの種類
        /// </summary>
        public EnumPriceSymbolType PriceSymbolType
        {
            get { return this.m_ePriceSymbolType; }
            set
            {
                if (value != this.m_ePriceSymbolType)
                {
                    this.m_ePriceSymbolType = value;
                    this.NotifyPropertyChanged("PriceSymbolType");
                }
            }
        }

        /// <summary>
        /// 代替文字
        /// </summary>
        /// <remarks>
        /// 機種依存文字のため内部的にはバックスラッシュを指定する。
        /// </remarks>
        public string PriceSymbol
        {
            get { return this.m_sPriceSymbol; }
            set
            {
                // Equal strings return early, so SetForwardCompatible runs only when the symbol
                // actually changes.
                if (value == this.m_sPriceSymbol) { return; }
                this.m_sPriceSymbol = value;
                this.NotifyPropertyChanged("PriceSymbol");
                // Runs after the notification, so listeners see the new symbol before
                // PriceSymbolType may change and notify in turn.
                this.SetForwardCompatible(); // 機種依存文字は前方互換不可
            }
        }

        /// <summary>
        /// 変数の値が「0」の時、その値の印字を行わないかどうか
        /// </summary>
        public bool IsZeroToEmpty
        {
            get
            {
                return this.m_bIsZeroToEmpty;
            }
            set
            {
                if (value == this.m_bIsZeroToEmpty)
                {
                    return;
                }
                this.m_bIsZeroToEmpty = value;
                this.NotifyPropertyChanged("IsZeroToEmpty");
            }
        }

        #endregion

        #region コンストラクタ

        #endregion

        #region メソッド

        /// <summary>
        /// クローンを作成する
        /// </summary>
        /// <returns>クローン</returns>
        public override object Clone()
        {
            // The initializer sets PriceSymbolType before PriceSymbol; if the copied symbol
            // differs from the default backslash, its setter runs SetForwardCompatible, which can
            // reset the type from the symbol's byte length while a document is open.
            return new PriceSymbolSettings
            {
                IsEnabled = this.IsEnabled,
                PriceSymbolType = this.PriceSymbolType,
                PriceSymbol = this.PriceSymbol,
                IsZeroToEmpty = this.IsZeroToEmpty
            };
        }

        /// <summary>
        /// 代替文字を設定する
        /// </summary>
        public void SetPriceSymbol()
        {
            // Only SingleByte and MultiByte select a symbol; any other type leaves PriceSymbol
            // unchanged. Assigning through the property also runs SetForwardCompatible, which
            // derives the type again from the new symbol.
            switch (this.PriceSymbolType)
            {
                case EnumPriceSymbolType.SingleByte:
                    this.PriceSymbol = Const.YenSingleByteSymbol;
                    break;
                case EnumPriceSymbolType.MultiByte:
                    // With MultiByte, the full-width yen symbol is set; the type stays MultiByte
                    // when the document's code page counts it as two or more bytes.
                    this.PriceSymbol = Const.YenMultiByteSymbol;
                    break;
            }
        }

        /// <summary>
        /// 前方互換制御
        /// </summary>
        private void SetForwardCompatible()
        {
            // With no file manager or no open document, the type is left as it is, so PriceSymbol
            // then has no effect on PriceSymbolType.
            if (Manager.File == null) { return; }
            if (Manager.File.MLFile == null) { return; }

            MLEncoding encoding = new MLEncoding(Manager.File.MLFile.CodePageName);
            int byteLength = encoding.LenB(this.PriceSymbol);

            // A symbol counted as fewer than 2 bytes in the document's code page gives SingleByte,
            // and 2 or more gives MultiByte.
            this.PriceSymbolType = byteLength < 2 ? EnumPriceSymbolType.SingleByte : EnumPriceSymbolType.MultiByte;
        }

        #endregion

    }
}
