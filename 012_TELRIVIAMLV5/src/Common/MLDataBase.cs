/*
 * Abstract base for serializable data objects that subclasses clone and that raise property-change
 * notifications.
 */
using System;
using System.ComponentModel;

namespace TELRIVIA.MLV5.Common
{
    [Serializable]
    public abstract class MLDataBase : INotifyPropertyChanged, ICloneable
    {
        public abstract object Clone();

        /// <summary>
        /// Keeps event subscribers out of serialized data.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged(string sPropertyName)
        {
            // The local copy prevents a null call if the last handler unsubscribes after the
            // check.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(sPropertyName));
            }
        }
    }
}
