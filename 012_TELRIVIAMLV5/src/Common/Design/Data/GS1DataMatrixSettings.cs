#region " Using "

using System;
using TELRIVIA.MLV5.Common.Design.Data.Base;

#endregion

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// GS1Data Matrix 정보를 들고 있는 클래스
    /// </summary>
    [Serializable]
    public class GS1DataMatrixSettings : BaseDataMatrixSettings
    {
        #region " Method "

        /// <summary>
        /// 객체는 복사(Clone) 합니다.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // All state lives in the base class. The cast yields null if the base Clone does not
            // return an object of this type.
            return base.Clone() as GS1DataMatrixSettings;
        }

        #endregion

	}
}
