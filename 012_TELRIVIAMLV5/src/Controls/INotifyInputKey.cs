/*
 * Exposes a nullable WPF Key, so null can mean no key.
 */
using System;
using System.Windows.Input;

namespace TELRIVIA.MLV5.Controls
{
    public interface INotifyInputKey
    {
        Nullable<Key> InputKey { get; set; }
    }
}
