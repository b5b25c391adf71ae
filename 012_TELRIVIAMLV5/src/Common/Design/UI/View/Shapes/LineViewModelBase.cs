using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.UI.View;
using System.Windows;


namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    /// <summary>
    /// 직선, Draw 개체의 ViewModel 클래스 입니다.
    /// </summary>
    public class LineViewModelBase : ShapesViewModelBase
    {
        #region Public Constructors

        /// <summary>
        /// 데이터 개체에 대하여 생성자 합니다.
        /// </summary>
        /// <param name="oObjectData">데이터 개체</param>
        public LineViewModelBase(Data.Line oObjectData) : base(oObjectData)
        {
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// This is null when the object data is not a Data.Line.
        /// </summary>
        public TELRIVIA.MLV5.Common.Design.Data.Line MyData => base.ObjectData as TELRIVIA.MLV5.Common.Design.Data.Line;

        #endregion Public Properties


    }
}
