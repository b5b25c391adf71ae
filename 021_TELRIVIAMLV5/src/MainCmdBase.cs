/*
 * Base for command objects that are WPF DependencyObjects and report changes through
 * INotifyPropertyChanged; derived classes call NotifyPropertyChanged with the name of the changed
 * property.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace TELRIVIA.MLV5
{
    public abstract partial class MainCmdBase : DependencyObject, INotifyPropertyChanged
    {
        #region 多重定義
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region プロパティ変更通知の実装
        /// <summary>
        /// プロパティ変更通知の実装
        /// </summary> 
        protected void NotifyPropertyChanged(String sPropertyName)
        {
            // Copying the handler to a local first means a subscriber detaching between the null
            // check and the call cannot cause a null invocation.
            PropertyChangedEventHandler oHandler = PropertyChanged;
            if (oHandler != null)
            {
                oHandler(this, new PropertyChangedEventArgs(sPropertyName));
            }
        }	// end NotifyPropertyChanged()
        #endregion   
    }
}
