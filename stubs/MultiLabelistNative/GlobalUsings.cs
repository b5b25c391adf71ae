// Stand-in for the native half of Telrivia.MultiLabelist (compiled into that assembly): the native types the wrappers name both bare and as UnsafeNative.X are one type.
global using CBitmapEx = UnsafeNative.CBitmapEx;
global using CCalculate = UnsafeNative.CCalculate;
global using CCheckData = UnsafeNative.CCheckData;
global using CCheckDigit = UnsafeNative.CCheckDigit;
global using CDimensionDATA = UnsafeNative.CDimensionDATA;
global using CDimensionMAXI = UnsafeNative.CDimensionMAXI;
global using CObject = UnsafeNative.CObject;
global using CObList = UnsafeNative.CObList;
global using __POSITION = UnsafeNative.__POSITION;
