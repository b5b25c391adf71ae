namespace Telrivia.MultiLabelist.LayoutFile
{
    using System;
    using Telrivia.MultiLabelist.LayoutFile.NativeAccess;

    public partial class LayoutMainData
    {
        /// <summary>Reads an MLV4 layout file.</summary>
        /// <returns>The layout data, or null when the file cannot be read.</returns>
        public static unsafe LayoutMainData LoadMainDataFile(String path)
        {
            CLayoutMainData* pLayoutMainData = NativeFile.LoadLayoutMainData(path);
            return pLayoutMainData == null ? null : new LayoutMainData(pLayoutMainData);
        }

        /// <summary>Disposes the cached child wrappers; a later read builds new ones.</summary>
        private void DisposeManagedResources()
        {
            Release(ref _layoutImage);
            Release(ref _layoutMain);
            Release(ref _variableMain);
            Release(ref _tableMain);
            Release(ref _checkMain);
            Release(ref _graphicMain);
            Release(ref _eudcMain);
            Release(ref _layoutPrintMain);
        }

        private void DisposeUnmanagedResources()
        {
        }

        private static void Release<T>(ref T wrapper) where T : class, IDisposable
        {
            if (wrapper != null)
            {
                wrapper.Dispose();
                wrapper = null;
            }
        }
    }
}
