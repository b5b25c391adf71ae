using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common;

namespace TELRIVIA.MLV5.MLWatchLibrary.Application.Data
{
    /// <summary>
    /// MLWatch 設定の各部の基底クラス。値の変更通知と、検証結果（不正内容のメッセージ）を持つ。
    /// </summary>
    public abstract class MLWatchDataBase : MLDataBase
    {
        /// <summary>
        /// The list is cleared in place and never replaced, so it is only ever empty or filled by
        /// the last validation.
        /// </summary>
        private readonly List<string> m_oInvalidMessages = new List<string>();

        /// <summary>値を設定し、変わった場合は変更を通知する</summary>
        protected bool SetValue<T>(ref T oField, T oValue, [CallerMemberName] string sPropertyName = null)
        {
            // This uses the type's default equality. Setting an equal value raises no notification
            // and returns false.
            if (EqualityComparer<T>.Default.Equals(oField, oValue))
            {
                return false;
            }
            oField = oValue;
            NotifyPropertyChanged(sPropertyName);
            return true;
        }

        /// <summary>直前の検証で見つかった不正内容のメッセージ</summary>
        public List<string> GetInvalidMessage()
        {
            // A copy is returned, so callers cannot change this object's messages.
            return new List<string>(m_oInvalidMessages);
        }

        /// <summary>検証結果を消す</summary>
        protected void ClearInvalidMessage()
        {
            m_oInvalidMessages.Clear();
        }

        /// <summary>不正内容のメッセージを加える</summary>
        protected void AddInvalidMessage(string sMessage)
        {
            m_oInvalidMessages.Add(sMessage);
        }

        /// <summary>不正内容のメッセージを加える</summary>
        protected void AddInvalidMessage(IEnumerable<string> oMessages)
        {
            // A null message list is ignored.
            if (oMessages != null)
            {
                m_oInvalidMessages.AddRange(oMessages);
            }
        }

        /// <summary>直前の検証で不正がなかったか</summary>
        [XmlIgnore]
        public bool IsValid
        {
            // This is true before any validation has run and right after clearing.
            get { return m_oInvalidMessages.Count == 0; }
        }
    }
}
