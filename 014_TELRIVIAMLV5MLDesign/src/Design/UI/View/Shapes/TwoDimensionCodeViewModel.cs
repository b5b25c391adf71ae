/*
 * Edit-mode view model for a two-dimensional code object, overriding its byte count,
 * paste-character, variable-data and check methods. For variable data, it measures and builds
 * bytes from the design-time barcode value fetched through the variable manager; prefix and suffix
 * are added only when building. Pasted data is tested against the character range of the first
 * printer symbol whose type matches the code type. The variable check adds a colour-layout test
 * when the device is a mobile printer.
 */
using System;
using System.Linq;
using System.Text;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Design;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.View.Shapes
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// 2次元コードビューモデルを表すクラス
    /// </summary>
    public class TwoDimensionCodeViewModel : TwoDimensionCodeViewModelBase
    {
        #region コンストラクタ

        /// <summary>
        /// 2次元コードビューモデルクラスの新しい インスタンスを生成します。
        /// </summary>
        /// <param name="oObjectData">2次元コードデータ</param>
        public TwoDimensionCodeViewModel(TwoDimensionCode oObjectData) :
            base(oObjectData)
        {
            this.IsEditMode = true;
        }

        #endregion

        #region パブリック サブルーチン

        /// <summary>
        /// データバイト数を取得します。
        /// </summary>
        /// <param name="oEncoding">出力文字コード</param>
        /// <returns>データバイト数</returns>
        public override int GetDataByteCount(Encoding oEncoding)
        {
            // Variableの場合、Variableのデータを取得することでMLEMDKのLenBで取得しない様に。
            if (this.MyData.DataType == EnumDataType.Variable)
            {
                int intLength = 0;
                byte[] buffer = new byte[] { };
                // The call's return value is ignored and a null buffer counts as 0 bytes. Prefix
                // and suffix are not included here, unlike in GetVariableData.
                TELRIVIA.MLV5.MLDesign.Manager.Variable.GetDesignBarcodeValue(this.MyData.VariableReference, this.MyData.VariableNumber, out buffer);
                if (buffer == null)
                {
                    intLength = 0;
                }
                else
                {
                    intLength = buffer.Length;
                }
                return intLength;
            }
            else
            {
                // Non-variable data is measured by the base class with the given encoding. For
                // variables that parameter is unused.
                return base.GetDataByteCount(oEncoding);
            }
        }

        /// <summary>
        /// 貼り付けデータをチェックします。
        /// </summary>
        /// <param name="encoding">文字エンコード</param>
        /// <returns>貼り付けデータ有効可否</returns>
        public override bool CheckPasteData(Encoding encoding)
        {
            bool blnResult = true;
            // Takes the first symbol in the printer's list whose type equals this code's type.
            // With no match, the paste data is accepted without a range test.
            var symbol = TELRIVIA.MLV5.MLDesign.Manager.Design.Printer.PrinterInfo.Symbols.FirstOrDefault(data =>
            {
                return (data.SymbolBasic.Type.Equals(this.MyData.TwoDimensionCodeType));
            });

            if (symbol != null)
            {
                // The paste text is encoded with the caller's encoding before the range test, so
                // the same text can pass or fail depending on that encoding.
                byte[] bytValues = encoding.GetBytes(this.MyData.PasteData);
                if (!symbol.InCharRange(bytValues, EnumCode128Types.Default))
                {
                    blnResult = false;
                }
            }

            return blnResult;
        }

        /// <summary>
        /// 変数データをバイト取得します。
        /// </summary>
        /// <param name="oEncoding">エンコーディング</param>
        /// <returns>変数データのバイト</returns>
        public override byte[] GetVariableData(Encoding oEncoding)
        {
            byte[] bytBuffer;
            byte[] bytDataBytes = new byte[0];

            // 表示するバーコード値の取得
            if (TELRIVIA.MLV5.MLDesign.Manager.Variable.GetDesignBarcodeValue(this.MyData.VariableReference, this.MyData.VariableNumber, out  bytDataBytes) == false)
            {
                // A failed lookup leaves only prefix and suffix in the result.
                bytDataBytes = new byte[0];
            }

            byte[] bytPrefixBytes = oEncoding.GetBytes(this.MyData.VariablePrefix);
            byte[] bytSuffixBytes = oEncoding.GetBytes(this.MyData.VariableSuffix);
            // Layout is prefix, value, suffix. Example: a 2-byte prefix, a 5-byte value and a
            // 1-byte suffix give an 8-byte buffer, with the value at offset 2 and the suffix at
            // offset 7.
            bytBuffer = new byte[bytPrefixBytes.Length + bytDataBytes.Length + bytSuffixBytes.Length];

            if (bytPrefixBytes.Length != 0)
            {
                Array.Copy(bytPrefixBytes, 0, bytBuffer, 0, bytPrefixBytes.Length);
            }
            if (bytDataBytes.Length != 0)
            {
                Array.Copy(bytDataBytes, 0, bytBuffer, bytPrefixBytes.Length, bytDataBytes.Length);
            }
            if (bytSuffixBytes.Length != 0)
            {
                Array.Copy(bytSuffixBytes, 0, bytBuffer, bytPrefixBytes.Length + bytDataBytes.Length, bytSuffixBytes.Length);
            }

            return bytBuffer;
        }
        /// <summary>
        /// 印刷条件を確認します。
        /// </summary>
        /// <param name="sError">エラーメッセージ</param>
        /// <returns>結果</returns>
        public override bool CheckPrintCondition(out string sError)
        {
            return TELRIVIA.MLV5.MLDesign.Manager.Design.CheckPrintCondition(this.MyData, out sError);
        }

        /// <summary>
        /// 変数データの情報を確認します。
        /// </summary>
        /// <param name="sError">エラー情報</param>
        /// <returns>結果</returns>
        public override bool CheckVariable(out string sError)
        {
            bool blnResult = true;
            // The message from this first check is kept unless the mobile check below fails.
            if (!TELRIVIA.MLV5.MLDesign.Manager.Design.CheckVariable(this.MyData.VariableReference, this.MyData.VariableNumber, out sError))
            {
                blnResult = false;
            }

            // Only mobile printers get the extra colour-layout check. An item lookup that returns
            // null skips it.
            if (Manager.Design.Settings.DeviceType == Common.Design.EnumDeviceType.MobilePrinter)
            {
                // モバイル機種の場合、データタイプが変数。
                var variableMaster = Manager.Variable.GetVariableItem(this.MyData.VariableReference, this.MyData.VariableNumber);
                if (variableMaster != null)
                {
                    // 不正変数の場合、処理を中断させる。
                    if (!Manager.Design.CheckColorLayoutValidVariable(variableMaster, this.MyData.VariableReference))
                    {
                        // Replaces any message from the first check, so only this one is reported
                        // when both checks fail.
                        sError = Manager.Design.GetString("ErrorTip.UnusableVariable");
                        blnResult = false;
                    }
                }
            }

            return blnResult;
        }


        #endregion
    }
}
