using System;

namespace LanbeVo.Designer.Drawing
{
    public sealed partial class BarcodeSymbol
    {
        /// <summary>
        /// Encodes the bar data with the native encoder (Bcd_Bit) and returns its bit patterns and
        /// annotation parts. The encoder writes into buffers the caller owns: BDT carries the data,
        /// BITD receives one int a bit for the bars and the guard bars, the annotation characters,
        /// and in ktcnt how many of them each annotation part takes.
        /// </summary>
        /// <param name="barRes">the encoder's result (0 when encoded)</param>
        private unsafe BarcodeDrawingData GetBarcodeDrawingData(out short barRes)
        {
            const int MaxData = 255;
            const int MaxBits = 2000;

            byte[] data = mEncoding.GetBytes(mData);
            int dataLength = Math.Min(data.Length, MaxData);

            byte* dt = stackalloc byte[MaxData];
            for (int i = 0; i < dataLength; i++)
            {
                dt[i] = data[i];
            }
            int* barBits = stackalloc int[MaxBits];
            int* guardBits = stackalloc int[MaxBits];
            byte* annotationData = stackalloc byte[MaxData];
            short* ratio = stackalloc short[2];
            ratio[0] = (short)mBarRatio.NarrowBar;
            ratio[1] = (short)mBarRatio.WideBar;

            BDT bdt = new BDT { len = (short)dataLength, dt = dt };
            BITD bitd = new BITD { bbitp = barBits, tbitp = guardBits, bdtp = annotationData };

            short guardBar = (short)(IsGuardBar ? 1 : 0);
            short annotation = (short)(IsAnnotation ? 1 : 0);
            barRes = Environment.Is64BitProcess
                ? Bcd_Bit_x64((short)mSymbolType, guardBar, annotation, ratio, &bdt, &bitd)
                : Bcd_Bit((short)mSymbolType, guardBar, annotation, ratio, &bdt, &bitd);
            if (barRes != 0 || bitd.bitlen <= 0)
            {
                return new BarcodeDrawingData();
            }

            int bitLength = Math.Min((int)bitd.bitlen, MaxBits);
            byte[] dataBitBytes = new byte[(bitLength + 7) / 8];
            byte[] guardBitBytes = new byte[(bitLength + 7) / 8];
            for (int i = 0; i < bitLength; i++)
            {
                // Bit 0 of the pattern is the top bit of byte 0, as SetBarPixel reads it.
                if (barBits[i] != 0)
                {
                    dataBitBytes[i / 8] |= (byte)(0x80 >> (i % 8));
                }
                if (guardBits[i] != 0)
                {
                    guardBitBytes[i / 8] |= (byte)(0x80 >> (i % 8));
                }
            }

            byte[] annotationBytes = new byte[Math.Max(0, Math.Min((int)bitd.dtlen, MaxData))];
            for (int i = 0; i < annotationBytes.Length; i++)
            {
                annotationBytes[i] = annotationData[i];
            }
            string annotationText = mEncoding.GetString(annotationBytes);
            string[] annotations = new string[6];
            int start = 0;
            for (int i = 0; i < annotations.Length; i++)
            {
                int count = Math.Max(0, Math.Min(bitd.ktcnt[i], annotationText.Length - start));
                annotations[i] = annotationText.Substring(start, count);
                start += count;
            }
            return new BarcodeDrawingData(bitLength, dataBitBytes, guardBitBytes, annotations);
        }
    }
}
