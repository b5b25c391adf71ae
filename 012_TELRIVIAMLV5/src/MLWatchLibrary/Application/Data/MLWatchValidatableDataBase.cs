using System;
using System.Collections.Generic;
using System.Linq;
using TELRIVIA.MLV5.Common;

namespace TELRIVIA.MLV5.MLWatchLibrary.Application.Data
{
    /// <summary>
    /// 検証結果を項目の種類（TValidateType）ごとに持つ MLWatch 設定の基底クラス。
    /// 画面は種類を指定して、その列に関係する不正だけを取り出す。
    /// TData (the derived class) gives each base its own XML type name: XmlSerializer names a generic
    /// base after its type arguments, and the nested enums all have the name EnumValidateType.
    /// </summary>
    [Serializable]
    public abstract class MLWatchValidatableDataBase<TData, TValidateType> : MLDataBase
        where TValidateType : struct
    {
        /// <summary>
        /// 一件の不正内容（種類とメッセージ）
        /// </summary>
        [Serializable]
        public class ValidationInformation : ICloneable
        {
            public ValidationInformation(TValidateType eValidateType, string sMessage)
            {
                ValidateType = eValidateType;
                // A null message is stored as an empty string, so GetInvalidMessage never returns
                // a null entry.
                Message = sMessage ?? string.Empty;
            }

            /// <summary>不正の種類</summary>
            public TValidateType ValidateType { get; private set; }

            /// <summary>不正の内容</summary>
            public string Message { get; private set; }

            /// <summary>
            /// The copy holds the same type and message. Both are fixed after construction, so the
            /// original and the copy never diverge.
            /// </summary>
            public object Clone()
            {
                return new ValidationInformation(ValidateType, Message);
            }
        }

        /// <summary>直前の検証で見つかった不正内容</summary>
        [NonSerialized]
        protected List<ValidationInformation> m_oValidationInfos = new List<ValidationInformation>();

        /// <summary>不正なデータがあるか</summary>
        public bool HasInvalidData()
        {
            return HasInvalidData(null);
        }

        /// <summary>指定の種類に不正なデータがあるか（null はすべての種類）</summary>
        public bool HasInvalidData(List<TValidateType> ValidateTypes)
        {
            return Select(ValidateTypes).Any();
        }

        /// <summary>不正内容のメッセージ</summary>
        public List<string> GetInvalidMessage()
        {
            return GetInvalidMessage(null);
        }

        /// <summary>指定の種類の不正内容のメッセージ（null はすべての種類）</summary>
        public List<string> GetInvalidMessage(List<TValidateType> ValidateTypes)
        {
            return Select(ValidateTypes).Select(oInfo => oInfo.Message).ToList();
        }

        /// <summary>指定の種類の検証結果を消す</summary>
        protected void ClearValidationInfos(params TValidateType[] ValidateTypes)
        {
            // No types, or a null array, clears every entry. Select treats an empty list
            // differently and matches nothing.
            if (ValidateTypes == null || ValidateTypes.Length == 0)
            {
                m_oValidationInfos.Clear();
                return;
            }
            // Only entries of the listed types are removed, so results for other columns survive a
            // partial re-validation.
            m_oValidationInfos.RemoveAll(oInfo => ValidateTypes.Contains(oInfo.ValidateType));
        }

        /// <summary>不正内容を加える</summary>
        protected void AddValidationInfo(TValidateType eValidateType, string sMessage)
        {
            m_oValidationInfos.Add(new ValidationInformation(eValidateType, sMessage));
        }

        /// <summary>不正内容を加える</summary>
        protected void AddValidationInfo(TValidateType eValidateType, IEnumerable<string> oMessages)
        {
            // A null sequence adds nothing. Each message becomes its own entry under the same
            // type.
            if (oMessages == null)
            {
                return;
            }
            foreach (string sMessage in oMessages)
            {
                AddValidationInfo(eValidateType, sMessage);
            }
        }

        /// <summary>他のオブジェクトの検証結果を写す</summary>
        protected void CopyValidationInfos(MLWatchValidatableDataBase<TData, TValidateType> oSource)
        {
            // The old entries are replaced, not merged. After the copy this object reports exactly
            // the source's results.
            m_oValidationInfos.Clear();
            foreach (ValidationInformation oInfo in oSource.m_oValidationInfos)
            {
                m_oValidationInfos.Add((ValidationInformation)oInfo.Clone());
            }
        }

        private IEnumerable<ValidationInformation> Select(List<TValidateType> ValidateTypes)
        {
            // The list is NonSerialized, and deserialization runs no field initializer, so it can
            // be null here. It is recreated before use.
            if (m_oValidationInfos == null)
            {
                m_oValidationInfos = new List<ValidationInformation>();
            }
            // Null selects every entry. An empty list selects none, so HasInvalidData then returns
            // false.
            return ValidateTypes == null
                ? m_oValidationInfos
                : m_oValidationInfos.Where(oInfo => ValidateTypes.Contains(oInfo.ValidateType));
        }
    }
}
