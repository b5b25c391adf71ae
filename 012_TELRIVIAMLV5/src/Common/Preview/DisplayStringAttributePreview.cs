using System;
using System.Collections.Generic;
using System.Windows;
using DevExpress.Xpf.Editors;

namespace TELRIVIA.MLV5.Common.Preview
{
    /// <summary>
    /// Enum 열거형 형식을 나타냄.
    /// </summary>
    public class DisplayStringAttributePreview
    {
        /// <summary>
        /// The pack URI points into the MLCommon assembly. The XAML must be built there as a
        /// resource at this path.
        /// </summary>
        private static class Const
        {
            public static class ItemsSource
            {
                internal const string Path = "pack://application:,,,/MLCommon;component/Common/Preview/DisplayStringAttributePreview.xaml";
            }
        }

        private static FrameworkElement m_oResource;
        /// <summary>
        /// Enum 열거형 중 DisplayStringAttribute Attribute를 가지고 있는 오브젝트를 불러옴.
        /// </summary>
        public static void LoadResource()
        {
            // Loads once. Every method below passes m_oResource, so it stays null until
            // LoadResource is called.
            if (m_oResource == null)
            {
                // A bare FrameworkElement serves only as the holder for the resource dictionary
                // used to look up display strings.
                m_oResource = new FrameworkElement();
                var oResource = new ResourceDictionary()
                {
                    Source = new Uri(Const.ItemsSource.Path, UriKind.Absolute)
                };
                m_oResource.Resources = oResource;
            }
        }

        /// <summary>
        /// 파라미터 Type 형식에 해당하는 DisplayStringAttribute 속성을 오브젝트 파라미터로 변환합니다.
        /// </summary>
        /// <param name="oType">Enum 열거형</param>
        /// <returns>DisplayStringAttribute Attribute를 변환한 문자열이 담긴 리스트.</returns>
        public static List<string> CreateStringsForEnum(Type oType)
        {
            return DisplayStringAttribute.CreateStringsForEnum(m_oResource, oType);
        }

        /// <summary>
        /// 파라미터 type 형식에 해당하는 DisplayStringAttribute 속성을 DevEx ComboBox item Class의 아이템으로 변환시키는 프로퍼티.
        /// </summary>
        /// <param name="oType">Enum 열거형</param>
        /// <returns>DisplayStringAttribute Attribute를 변환한 문자열이 담긴 ComboBoxEditItem List</returns>
        public static List<ComboBoxEditItem> CreateComboBoxEditItemsForEnum(Type oType)
        {
            return DisplayStringAttribute.CreateComboBoxEditItemsForEnum(m_oResource, oType);
        }

        /// <summary>
        /// DisplayStringAttribute을 변환 시킨 문자열과 type 타입을 이용해 Enum Field를 얻어옴
        /// </summary>
        /// <param name="oType"> Enum Field를 가진 Enum 열거형 Type </param>
        /// <param name="sDisplayString"> 이용해 Enum Field를 찾기 위한  DisplayStringAttribute로 Display 문자열 </param>
        /// <returns> 열거형 필드면 해당 열거형 필드를 반환하며, 아니면 Null.</returns>
        public static object GetEnumValue(Type oType, string sDisplayString)
        {
            return DisplayStringAttribute.GetEnumValue(m_oResource, oType, sDisplayString);
        }

        /// <summary>
        /// DisplayStringAttribute 속성을 붙인 Enum 열거형과 실제 Attribute가 사용된 위치인 Field의 데이터로 해당 위치가 가진 Display 문자열을 가져옴.
        /// </summary>
        /// <param name="oType"> Enum 열거형 Type</param>
        /// <param name="oValue">Enum 열거의 특정 Field 필드인 해당과 아이템을 가진 오브젝트</param>
        /// <returns> DisplayStringAttribute 속성을 이용한 DipslayString 형태의 문자열 </returns>
        public static string GetEnumDisplayString(Type oType, object oValue)
        {
            return DisplayStringAttribute.GetEnumDisplayString(m_oResource, oType, oValue);
        }
    }
}
