/*
 * Builds WPF resource objects from pack URIs: a ResourceDictionary from a relative path, a
 * BitmapImage from a name appended to the Images folder URI, and drag-and-drop cursors that are
 * loaded once from embedded .cur files and then reused. The two factory methods log any exception
 * through Manager.App and return null, so callers must handle a null result. The cursor properties
 * have no such handling.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Input;

namespace TELRIVIA.MLV5.MLDesign
{
    /// <summary>
    /// WPFリソース(Resource)の取扱いクラス
    /// </summary>
    internal sealed class LibResource
    {
        /// <summary>
        /// ResourceDictionary取得
        /// </summary>
        public static ResourceDictionary GetDictionary(string sPath)
        {
            // Setting Source is what loads the XAML, so a bad path throws here and becomes a
            // logged null instead of propagating.
            try
            {
                ResourceDictionary oDict = new ResourceDictionary();
                oDict.Source = new Uri(sPath, UriKind.Relative);
                return oDict;
            }
            catch (Exception ex)
            {
                Manager.App.OutputExceptionLog(ex);
                return null;
            }
        }

        /// <summary>
        /// BitmapImage取得
        /// </summary>
        public static BitmapImage GetBitmapImage(string sImagePath)
        {
            try
            {
                // The argument is appended directly after the folder URI, so it must be relative
                // to Images and have no leading slash. For example, "App/X.png" gives
                // ".../component/Images/App/X.png". An invalid URI is logged and yields null.
                return new BitmapImage(new Uri(Const.ImageUri + sImagePath, UriKind.Absolute));
            }
            catch (Exception ex)
            {
                Manager.App.OutputExceptionLog(ex);
                return null;
            }
        }

        #region "Class"

        /// <summary>定数定義クラス</summary>
        private class Const
        {
            /// <summary>画像URI</summary>
            public const string ImageUri = "pack://application:,,,/MLDesign;component/Images/";
        }

        /// <summary>カーソル リソース クラス</summary>
        public class Cursors
        {
            #region " Feild "

            private static Cursor m_oMoveCursor;
            private static Cursor m_oCopyCursor;

            #endregion " Feild "

            #region " Property "

            public static Cursor MoveCursor
            {
                get
                {
                    // Lazy creation: the cursor is read from the resource stream on first access
                    // and cached in the static field for all later calls.
                    if (m_oMoveCursor == null)
                    {
                        m_oMoveCursor = new Cursor(Application.GetResourceStream(new Uri("/MLDesign;component/Images/App/DragDropMove.cur", UriKind.Relative)).Stream);
                    }
                    return m_oMoveCursor;
                }
            }

            public static Cursor CopyCursor
            {
                get
                {
                    if (m_oCopyCursor == null)
                    {
                        m_oCopyCursor = new Cursor(Application.GetResourceStream(new Uri("/MLDesign;component/Images/App/DragDropCopy.cur", UriKind.Relative)).Stream);
                    }
                    return m_oCopyCursor;
                }
            }

            #endregion " Property "
        }

        #endregion " Class "
    }
}
