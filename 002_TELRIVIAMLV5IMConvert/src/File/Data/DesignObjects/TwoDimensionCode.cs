/*
 * Serializable two-dimensional code design object holding the data to encode, a trailing-space
 * option, the symbol type and a settings object. It defaults to a QR model 2 symbol with a
 * matching QRModelTwoSettings. Clone copies the scalars and gives the copy its own clone of the
 * settings.
 */
using System;
using System.Xml.Serialization;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Printer;

namespace TELRIVIA.MLV5.IMConvert.File.Data.DesignObjects
{
    /// <summary>
    /// TwoDimensionCode クラス
    /// </summary>
    [Serializable]
    public class TwoDimensionCode : DesignObjectBase
    {
        #region プロパティ

        /// <summary>
        /// 貼り付けデータ
        /// </summary>
        public string PasteData { get; set; }

        /// <summary>
        /// 末尾スペースを削除するか
        /// </summary>
        public bool IsRemoveTrailingSpaces { get; set; }

        /// <summary>
        /// 二次元コード種類
        /// </summary>
        public EnumSymbolTypes TwoDimensionCodeType { get; set; }

        /// <summary>
        /// 二次元コード設定
        /// </summary>
        [XmlElement(Type = typeof(QRModelOneSettings))]
        [XmlElement(Type = typeof(QRModelTwoSettings))]
        public MLDataBase TwoDimensionCodeSettings { get; set; }

        #endregion

        /// <summary>
        /// コンストラクタ
        /// <para>公開プロパティに既定値を設定します</para>
        /// </summary>
        public TwoDimensionCode()
            : base(EnumObjectType.TwoDimensionCode)
        {
            this.PasteData = String.Empty;
            this.IsRemoveTrailingSpaces = true;
            this.TwoDimensionCodeType = EnumSymbolTypes.QrCode_Model2;
            // The default type and default settings both name model 2; the auto-properties do not
            // tie them together, so setting one leaves the other as it was.
            this.TwoDimensionCodeSettings = new QRModelTwoSettings();
        }


        #region Method

        public override object Clone()
        {
            TwoDimensionCode oItem = (TwoDimensionCode)base.Clone();

            oItem.PasteData = this.PasteData;
            oItem.IsRemoveTrailingSpaces = this.IsRemoveTrailingSpaces;
            oItem.TwoDimensionCodeType = this.TwoDimensionCodeType;
            // Settings must be non-null here, since Clone is called on them directly; the copy
            // then owns a separate settings object.
            oItem.TwoDimensionCodeSettings = (MLDataBase)this.TwoDimensionCodeSettings.Clone();

            return oItem;
        }

        protected override DesignObjectBase CreateInstance()
        {
            return new TwoDimensionCode();
        }
        #endregion
    }
}
