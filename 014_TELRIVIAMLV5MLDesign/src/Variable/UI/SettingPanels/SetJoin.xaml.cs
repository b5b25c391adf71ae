/*
 * Serves as a settings panel for the VariableItem held in DataContext, working with its
 * JoinSettings. When the DataContext changes, the handler gives the item an empty JoinSettings if
 * it has none, so later reads find an object. ShowMessageBox asks the SetJoinChild and SetJoinEdit
 * panels in turn and stops at the first that returns true. Only after both return false does it
 * scan the join items for binary ones, and it asks the user to confirm when one is found while a
 * binary-sensitive edit option is on.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign.Variable.UI.Controls;
using TELRIVIA.MLV5.Common.Variable;
using DevExpress.Xpf.Grid;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.SettingPanels
{
    /// <summary>
    /// SetJoin.xaml に対する相互作用ロジック
    /// </summary>
    public partial class SetJoin : LingualUserControl
    {
        /// <summary>
        /// Nested structs group the resource keys that GetString uses for message text.
        /// </summary>
        struct Const
        {
            public struct ResourceKeys
            {
                public struct MessageBoxText
                {
                    public const string Q_BinaryEditSetting = "MessageBoxText.Q_BinaryEditSetting";
                }
            }
        }

        #region コンストラクタ

        public SetJoin()
        {
            InitializeComponent();
        }

        #endregion


        #region プロパティ

        /// <summary>
        /// Yields null when DataContext is unset or is not a VariableItem.
        /// </summary>
        private VariableItem MyData
        {
            get
            {
                return this.DataContext as VariableItem;
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// Returns true as soon as either child panel returns true or the user picks Cancel on the
        /// binary warning; otherwise it returns false, including when no binary-sensitive edit
        /// option is enabled.
        /// </summary>
        public bool ShowMessageBox()
        {
            if (this.SetJoinChild.ShowMessageBox() == true)
            {
                return true;
            }

            if (this.SetJoinEdit.ShowMessageBox() == true)
            {
                return true;
            }

            // 編集設定を行っており、「バイナリ型の編集をする可能性がある」編集方法が指定されている場合
            if (this.MyData.JoinSettings.CrossCheckSettings.IsEnabled == true ||
                this.MyData.JoinSettings.RemoveCharacterSettings.IsEnabled == true ||
                this.MyData.JoinSettings.AlignmentJoinSettings.IsEnabled == true)
            {
                Boolean binary = false;

                foreach (EditJoinItem ej in this.MyData.JoinSettings.Items)
                {
                    if (ej == null)
                    {
                        continue;
                    }

                    // A Variable item counts as binary only if its variable is binary data; a
                    // ClockValue item always counts; other value types never do.
                    switch (ej.ValueType)
                    {
                        case EnumJoinValueType.Variable:
                            if (ej.Variable.IsBinaryData == true)
                            {
                                binary = true;
                            }
                            break;

                        case EnumJoinValueType.ClockValue:
                            binary = true;
                            break;

                        default:
                            break;
                    }

                    // Stops scanning at the first binary item, since one is enough to show the
                    // warning.
                    if (binary == true)
                    {
                        break;
                    }
                }

                if (binary == true)
                {
                    // Choosing OK falls through to return false; only Cancel returns true.
                    if (MessageBoxBase.ShowQuestionLevelMessage(
                        GetString(Const.ResourceKeys.MessageBoxText.Q_BinaryEditSetting),
                        MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion


        #region イベント

        /// <summary>
        /// UserControl_DataContextChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // There is nothing to initialize until a VariableItem is bound.
                if (this.MyData == null)
                {
                    return;
                }

                // 未設定の場合
                if (this.MyData.JoinSettings == null)
                {
                    this.MyData.JoinSettings = new JoinSettings();
                }
            }
            catch (Exception ex)
            {
                // Exceptions in the handler go to HandleException instead of leaving the
                // DataContextChanged event.
                HandleException(ex);
            }
        }

        #endregion
    }
}
