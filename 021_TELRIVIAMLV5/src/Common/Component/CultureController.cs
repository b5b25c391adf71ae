/*
 * Switches the current thread's culture to the one from LibCulture.GetMLDefaultCulture and later
 * puts the previous culture back. The saved culture doubles as the state flag: while it is
 * non-null, the culture counts as changed. Calls should be paired on the same thread, because
 * CurrentCulture is per thread and the restore writes the saved culture into whichever thread
 * calls it.
 */
using System.Globalization;
using System.Threading;

namespace TELRIVIA.MLV5.Common.Component
{
    /// <summary>言語に依存する処理を一時的にMLの既定カルチャを使用に強制するためのクラス。</summary>
    internal class CultureController
    {
        /// <summary>カレントスレッドのカルチャを書き換えた状態か。</summary>
        public bool IsChangeCurrentThreadCulture
        {
            get
            {
                return (this.SavedCurrentThreadCulture != null);
            }
        }

        /// <summary>変更前のカレントスレッドのカルチャ。カレントスレッドのカルチャを変更していない状態ならnullを返す。</summary>
        private CultureInfo SavedCurrentThreadCulture
        {
            get; set;
        }
        
        /// <summary>カレントスレッドのカルチャをMLの既定カルチャに変更する。</summary>
        /// <returns>
        /// <para>カレントスレッドを切り替えた場合は<see langword="true"/>を返す。</para>
        /// <para>ただし、既にカレントスレッドのカルチャを切り替えた状態ならば、カレントスレッドのカルチャを切り替えず<see langword="false"/>を返す。</para>
        /// </returns>
        public bool ChangeCurrentThreadCultureToMLCulture()
        {
            // A second call while already changed returns false and keeps the first saved culture,
            // so nested calls do not overwrite the culture to restore.
            if (this.IsChangeCurrentThreadCulture)
            {
                return false;
            }

            // カレントスレッドのカルチャを変更する
            this.SavedCurrentThreadCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = LibCulture.GetMLDefaultCulture();

            return true;
        }

        /// <summary>カレントスレッドのカルチャを元に戻す。</summary>
        public void RestoreCurrentThreadCulture()
        {
            try
            {
                if (!this.IsChangeCurrentThreadCulture)
                {
                    return;
                }

                Thread.CurrentThread.CurrentCulture = this.SavedCurrentThreadCulture;
            }
            finally
            {
                // Cleared in finally, so the instance is reset even if setting the culture throws,
                // and a new change call can follow.
                this.SavedCurrentThreadCulture = null;
            }
        }
    }
}
