/*
 * Records the paths of files that have already been converted and answers whether a given path is
 * among them. Add appends without checking for duplicates. Contains compares each stored path with
 * the query through Library.EqualsFilePath rather than with plain string equality.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using TELRIVIA.MLV5.Common.File;

namespace TELRIVIA.MLV5.MLConvert.MLConvert
{
    /// <summary>
	/// 変換済みファイルパスを保持するクラス
	/// </summary>
    public class ConvertedFiles {
        /// <summary>ファイルパス保持コレクション</summary>
        private System.Collections.Generic.List<string> m_oConvertedFiles = new System.Collections.Generic.List<string>();

        /// <summary>
        /// 保持リストにファイルパスを追加
        /// </summary>
        /// <param name="sFilePath"></param>
        public void Add(string sFilePath) {
            this.m_oConvertedFiles.Add(sFilePath);
        }

        /// <summary>
        /// 指定されたファイルパスが変換済みか否かを判定する
        /// </summary>
        /// <param name="sFilePath">判定対象のファイルパス</param>
        /// <returns>true:変換済み false:変換未済</returns>
        /// <remarks>pathの末尾に「\」と「/」は無くても同じ。
        /// 判定時、大文字小文字、コンピュータ名は無視する。
        /// </remarks>
        public bool Contains(string sFilePath) {
            // The whole list is scanned and every match is counted before the count is compared
            // with zero, so the cost grows with the number of stored paths. An empty list yields
            // false.
            return (from sSavePath in this.m_oConvertedFiles
                    where Library.EqualsFilePath(sFilePath, sSavePath)
                    select sSavePath).Count() != 0;
        }
    }
}
