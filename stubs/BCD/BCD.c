/*
 * Stand-in for BCD32.dll / BCD64.dll, the native barcode and 2D-symbol encoder that MLCommon's
 * LanbeVo.Designer.Drawing symbols (BarcodeSymbol, QRSymbol, Pdf417Symbol, DataMatrixSymbol,
 * MaxiSymbol, GS1CompositeSymbol) call by DllImport. The real encoder comes with another product
 * and is not in the repository. This one encodes nothing: every entry point draws nothing, leaves
 * its output empty and returns -1, which every caller takes as "could not encode" (only 0 counts
 * as encoded), so shapes and previews run on and show what they show for a symbol that can't be
 * drawn.
 *
 * Built twice (stubs/BCD/BCD.proj): 32-bit as BCD32.dll with the plain names, 64-bit (_WIN64) as
 * BCD64.dll with the _x64 names the 64-bit declarations import. All cdecl; the structures are laid
 * out as the C# declarations pass them (PDFS and MAXI with Pack = 4, the others with the default
 * packing).
 */
#include <windows.h>

#ifdef _WIN64
#define BCD_NAME(name) name##_x64
#else
#define BCD_NAME(name) name
#endif
#define BCD_EXPORT __declspec(dllexport) short __cdecl

#define BCD_CANNOT_ENCODE (-1)

typedef struct { short width, height; } RSIZE;

typedef struct { short len; BYTE *dt; } BDT;
typedef struct {
    short bitlen; int *bbitp; int *tbitp; short dtlen; BYTE *bdtp; short ktcnt[6];
} BITD;

typedef struct {
    short Ecc, Rmd, Cel, Did, Didt, Parity, Md, InputMode, Modle, Version, dVersion;
    BYTE *dtp; short len, SQRMode;
    BYTE EncryptionKey[16];
    BYTE *Encryption_dtp; short Encryption_dt_len, RowFixed;
} QRS;

typedef struct { short Fid, Ecc, Hcel, Pcel, Celc, Cell, Mirr, Gcel, GS1Enable; BYTE *dtp; short len; } DTCS;
typedef struct { short Type, Minb, Height; BYTE *dtp; short dt_len, Segment; } CCS;

#pragma pack(push, 4)
typedef struct { short Minm, Minp, Ecc, Dcw, Smw, Cds; BYTE *dtp; short len, Micro, Binary; } PDFS;
typedef struct { short Symnum, Numsym, Md; BYTE *Pcode; short Class, Ccode; BYTE *dtp; short len; } MAXI;
#pragma pack(pop)

/* The 2D encoders draw into hDC and report the drawn size in rs: nothing drawn, size 0 x 0. */
static short cannot_encode(RSIZE *rs)
{
    rs->width = 0;
    rs->height = 0;
    return BCD_CANNOT_ENCODE;
}

/* Linear barcodes: no bits and no annotation characters. */
BCD_EXPORT BCD_NAME(Bcd_Bit)(short barType, short guardBar, short annotation, short *ratio, BDT *bcdp, BITD *bitp)
{
    int i;
    bitp->bitlen = 0;
    bitp->dtlen = 0;
    for (i = 0; i < 6; i++)
        bitp->ktcnt[i] = 0;
    return BCD_CANNOT_ENCODE;
}

BCD_EXPORT BCD_NAME(QR_Encode)(HDC hDC, QRS *qr, RSIZE *rs) { return cannot_encode(rs); }
BCD_EXPORT BCD_NAME(PDF_Encode)(HDC hDC, PDFS *pdf, RSIZE *rs) { return cannot_encode(rs); }
BCD_EXPORT BCD_NAME(DATA_Encode)(HDC hDC, DTCS *dtc, RSIZE *rs) { return cannot_encode(rs); }
BCD_EXPORT BCD_NAME(MAXI_Encode)(HDC hDC, MAXI *maxi, RSIZE *rs) { return cannot_encode(rs); }
BCD_EXPORT BCD_NAME(CC_Encode)(HDC hDC, CCS *cc, RSIZE *rs) { return cannot_encode(rs); }
