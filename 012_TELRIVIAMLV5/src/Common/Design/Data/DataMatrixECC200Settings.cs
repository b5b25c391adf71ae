#region " Using "

using System;
using TELRIVIA.MLV5.Common.Design.Data.Base;

#endregion

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// DataMatrix ECC 200 정보를 들고 있는 클래스
    /// </summary>
    [Serializable]
    public class DataMatrixECC200Settings : BaseDataMatrixSettings
    {
        #region " Method "

        /// <summary>
        /// 객체는 복사(Clone) 합니다.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // The copy relies entirely on the base Clone; if that returns some other type, the
            // cast gives null.
            return base.Clone() as DataMatrixECC200Settings;
        }

        #endregion

	}
}
