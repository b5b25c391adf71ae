using System;

namespace TELRIVIA.MLV5.Common.File
{
    /// <summary>Enumの入力チェッククラス</summary>
    class EnumValidation
    {
        /// <summary>指定された値がEnumで定義済みかどうかをチェックする</summary>
        /// <param name="eValue">入力値</param>
        public static void DoValidateDefinedEnumValue(Enum eValue)
        {
            // A null argument throws NullReferenceException at GetType. A flag combination that is
            // not itself declared fails IsDefined.
            if (Enum.IsDefined(eValue.GetType(), eValue))
                return;

            //例外を送出
            throw new System.ComponentModel.InvalidEnumArgumentException();
        }
    }
}
