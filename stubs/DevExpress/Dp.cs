// Stand-in for the DevExpress WPF library v21.2 (not the real one): helper to register the
// dependency properties of the stand-in types.
using System.Windows;
using System.Windows.Data;

namespace DevExpress
{
    internal static class Dp
    {
        /// <summary>Registers a dependency property named <paramref name="name"/> of type T on TOwner (its bindings update their source as <paramref name="updateSourceTrigger"/> says unless they say otherwise).</summary>
        public static DependencyProperty Register<TOwner, T>(string name, T defaultValue = default(T),
            PropertyChangedCallback changed = null, bool bindsTwoWay = false, CoerceValueCallback coerce = null,
            UpdateSourceTrigger updateSourceTrigger = UpdateSourceTrigger.PropertyChanged)
        {
            var options = bindsTwoWay ? FrameworkPropertyMetadataOptions.BindsTwoWayByDefault : FrameworkPropertyMetadataOptions.None;
            return DependencyProperty.Register(name, typeof(T), typeof(TOwner),
                new FrameworkPropertyMetadata(defaultValue, options, changed, coerce) { DefaultUpdateSourceTrigger = updateSourceTrigger });
        }

        /// <summary>Registers a read-only dependency property.</summary>
        public static DependencyPropertyKey RegisterReadOnly<TOwner, T>(string name, T defaultValue = default(T))
        {
            return DependencyProperty.RegisterReadOnly(name, typeof(T), typeof(TOwner), new FrameworkPropertyMetadata(defaultValue));
        }

        /// <summary>Registers an attached dependency property.</summary>
        public static DependencyProperty RegisterAttached<TOwner, T>(string name, T defaultValue = default(T), PropertyChangedCallback changed = null)
        {
            return DependencyProperty.RegisterAttached(name, typeof(T), typeof(TOwner), new FrameworkPropertyMetadata(defaultValue, changed));
        }
    }
}
