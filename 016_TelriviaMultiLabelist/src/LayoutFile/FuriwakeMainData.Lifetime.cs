using System;
using System.Collections.Generic;

using Telrivia.MultiLabelist.LayoutFile.NativeAccess;

namespace Telrivia.MultiLabelist.LayoutFile
{
    public partial class FuriwakeMainData
    {
        /// <summary>Reads an MLV4 sort file; null when the file cannot be read.</summary>
        unsafe public static FuriwakeMainData LoadMainDataFile(string path)
        {
            CFuriwakeMainData* pFuriwakeMainData = NativeFile.LoadFuriwakeMainData(path);
            // A null native pointer means the load failed, so no wrapper is created.
            return pFuriwakeMainData == null ? null : new FuriwakeMainData(pFuriwakeMainData);
        }

        /// <summary>Disposes the cached child wrappers; a later read builds new ones.</summary>
        private void DisposeManaged()
        {
            // Each list is set to null after disposal, so the next read builds new wrappers
            // instead of reusing disposed ones.
            DisposeAll(ref _inputObjects);
            DisposeAll(ref _furiwakeLayoutMain);
            if (_judgeMain != null) { _judgeMain.Dispose(); _judgeMain = null; }
            if (_furiwakePrintMain != null) { _furiwakePrintMain.Dispose(); _furiwakePrintMain = null; }
        }

        private void DisposeUnmanaged()
        {
        }

        private static void DisposeAll<T>(ref List<T> wrappers) where T : class, IDisposable
        {
            // Null lists and null entries are skipped, so a second call does nothing.
            if (wrappers == null) return;
            foreach (var wrapper in wrappers)
            {
                if (wrapper != null) wrapper.Dispose();
            }
            wrappers = null;
        }
    }
}
