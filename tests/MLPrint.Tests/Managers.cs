using System;
using System.Reflection;
using System.Runtime.Serialization;
using TELRIVIA.MLV5;

namespace MLPrint.Tests
{
    /// <summary>
    /// MLCommon's aggregator (TELRIVIA.MLV5.Manager) and MLPrint's (TELRIVIA.MLV5.MLPrint.Manager) create WPF elements
    /// when built, and so do most of the managers and the view models they hold. Tests that reach code reading them give
    /// each aggregator managers that hold only the fields the code reads. The aggregators are static, so those tests
    /// share one collection and run one after another.
    /// </summary>
    internal static class Managers
    {
        internal static T Uninitialized<T>() => (T)FormatterServices.GetUninitializedObject(typeof(T));

        internal static void Set(object oTarget, Type oDeclaringType, string sField, object oValue)
        {
            oDeclaringType.GetField(sField, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(oTarget, oValue);
        }

        /// <summary>Sets a slot (PrivateApp, PrivateFile, ...) of MLCommon's aggregator.</summary>
        internal static void SetCommon(string sSlot, object oManager)
        {
            FieldInfo oInstance = typeof(Manager).GetField("m_oInstance", BindingFlags.Static | BindingFlags.NonPublic);
            object oAggregator = oInstance.GetValue(null) ?? Uninitialized<Manager>();
            typeof(Manager).GetProperty(sSlot, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(oAggregator, oManager);
            oInstance.SetValue(null, oAggregator);
        }

        /// <summary>Sets a manager field (m_oApp, m_oFile, ...) of MLPrint's aggregator.</summary>
        internal static void SetPrint(string sField, object oManager)
        {
            Type oType = typeof(TELRIVIA.MLV5.MLPrint.Manager);
            FieldInfo oInstance = oType.GetField("m_oInstance", BindingFlags.Static | BindingFlags.NonPublic);
            object oAggregator = oInstance.GetValue(null) ?? FormatterServices.GetUninitializedObject(oType);
            Set(oAggregator, oType, sField, oManager);
            oInstance.SetValue(null, oAggregator);
        }
    }
}
