using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;



namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Static entry point: every call hands the shared resource holder to DisplayStringAttribute.
    /// The holder is null until LoadResource succeeds, and the calls pass it even then.
    /// </summary>
    public class DisplayStringAttributeDesign
    {
        /// <summary>
        /// 사용자 제어 컨트롤에 대한 리소스 정보를 담고 있는 영역입니다.
        /// </summary>
        private static FrameworkElement m_oResource = null;
        
        /// <summary>
        /// 리소스 파일을 로드합니다.
        /// </summary>
        public static void LoadResource()
        {
            // Loads only once; after a holder exists, later calls do nothing.
            if (m_oResource == null)
            {
                // The holder is a WPF element, which is bound to the thread that creates it, so
                // this belongs on the UI thread.
                m_oResource = new FrameworkElement();
                try
                {
                    ResourceDictionary oResource = new ResourceDictionary();
                    // Setting Source loads the XAML at once, so a missing assembly or a bad
                    // resource throws here.
                    oResource.Source = new Uri(Const.ItemsSource.Path);
                    m_oResource.Resources = oResource;
                }
                catch
                {
                    // Any failure resets the holder to null, so a later call tries again rather
                    // than keeping an element with no resources.
                    m_oResource = null;
                }
            }
        }

        /// <summary>
        /// Enumeration 형식의 값을 데이터바인딩 가능한 문자열 배열로 생성해 줍니다.
        /// </summary>
        /// <param name="oType">Enumeration 형식</param>
        /// <returns></returns>
        public static System.Collections.Generic.List<string> CreateStringsForEnum(Type oType)
        {
            return DisplayStringAttribute.CreateStringsForEnum(m_oResource,oType);
        }

        /// <summary>
        /// Enumeration 형식의 값을 데이터바인딩가능한 문자열로 생성해 줍니다. 
        /// </summary>
        /// <param name="oEnum">Enumeration 값</param>
        /// <returns></returns>
        public static string CreateStringsForEnum(Type oType, object oEnum)
        {
            return DisplayStringAttribute.GetEnumDisplayString(m_oResource, oType, oEnum);
        }

        /// <summary>
        /// Enumeration 형식의 값을 데이터바인딩 가능한 문자열 배열로 생성해 줍니다.
        /// </summary>
        /// <param name="oType">Enumeration 형식</param>
        /// <returns></returns>
        public static System.Collections.Generic.List<DevExpress.Xpf.Editors.ComboBoxEditItem> CreateComboBoxEditItemsForEnum(Type oType)
        {
            return DisplayStringAttribute.CreateComboBoxEditItemsForEnum(m_oResource, oType);
        }

        /// <summary>
        /// Enumeration 형식의 값을 가져옵니다.
        /// </summary>
        /// <param name="oType">형식</param>
        /// <param name="sDisplayString">디스플레이 문자열</param>
        public static object GetEnumValue(Type oType, string sDisplayString)
        {
            return DisplayStringAttribute.GetEnumValue(m_oResource, oType, sDisplayString);
        }

        /// <summary>
        /// Enumeration 형식의 디스플레이 문자열을 가져옵니다.
        /// </summary>
        /// <param name="oType">형식</param>
        /// <param name="oValue">값</param>
        public static string GetEnumDisplayString(Type oType, object oValue)
        {
            return DisplayStringAttribute.GetEnumDisplayString(m_oResource, oType, oValue);
        }

        /// <summary>
        /// 개체 상수에 대한 정보를 담고 있는 클래스입니다.
        /// </summary>
        class Const
        {
            /// <summary>
            /// 콤보박스 항목에 대한 상수입니다.
            /// </summary>
            internal class ItemsSource
            {
                /// <summary>
                /// ItemsSource 경로
                /// </summary>
                internal const string Path = "pack://application:,,,/MLCommon;component/Common/Design/DisplayStringAttributeDesign.xaml";
            }
        }
    }
}
