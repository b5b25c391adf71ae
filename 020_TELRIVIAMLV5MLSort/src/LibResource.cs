using System;
using System.Windows;
using System.Windows.Input;

namespace TELRIVIA.MLV5.MLSort
{
    /// <summary>
    /// MLSort の WPF リソース(文字列辞書とカーソル)の取扱いクラス
    /// </summary>
    internal sealed class LibResource
    {
        /// <summary>
        /// ResourceDictionary取得(パスは MLSort の src からの相対パス。読めなければ null)
        /// </summary>
        public static ResourceDictionary GetDictionary(string sPath)
        {
            try
            {
                ResourceDictionary oDict = new ResourceDictionary();
                // Setting Source loads the dictionary at once, so a bad path or an unreadable file
                // throws here. The error is logged and the caller gets null.
                oDict.Source = new Uri("/MLSort;component/" + sPath, UriKind.Relative);
                return oDict;
            }
            catch (Exception ex)
            {
                Manager.App.OutputExceptionLog(ex);
                return null;
            }
        }

        /// <summary>カーソル リソース クラス</summary>
        public class Cursors
        {
            private static Cursor m_oMoveCursor;
            private static Cursor m_oCopyCursor;

            public static Cursor MoveCursor
            {
                get
                {
                    if (m_oMoveCursor == null)
                    {
                        // The cursor is built on first read and kept for the life of the process.
                        // A load failure is not caught here and reaches whoever reads the
                        // property.
                        m_oMoveCursor = new Cursor(Application.GetResourceStream(new Uri("/MLSort;component/Images/App/DragDropMove.cur", UriKind.Relative)).Stream);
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
                        m_oCopyCursor = new Cursor(Application.GetResourceStream(new Uri("/MLSort;component/Images/App/DragDropCopy.cur", UriKind.Relative)).Stream);
                    }
                    return m_oCopyCursor;
                }
            }
        }
    }
}
