/*
 * Popup content that edits an InputLengthLimitSettings object. It exposes an error text and an
 * OK-enabled flag as dependency properties, and it validates the spin editor's value against that
 * editor's own bounds. The error is refreshed after load, after a rebind and after each binding
 * write to the data.
 */
using System.Windows;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.XtraEditors;
using static TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Input.SetBasic;
using TELRIVIA.MLV5.Controls;
using System;
using System.Windows.Controls;
using System.Windows.Data;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.Controls
{
  /// <summary>
  /// SetInputLengthLimit.xaml의 상호 작용 논리
  /// </summary>
  public partial class SetInputLengthLimit : LingualUserControl, IPopupContent
  {
    private class Const
    {
      public struct ResourceKeys
      {
        public struct ItemName
        {
          public const string InputLength = "ItemName.InputLength";
        }
      }
    }

    public static readonly DependencyProperty PopupContentErrorProperty =
      DependencyProperty.Register("PopupContentError", typeof(string), typeof(SetInputLengthLimit), new PropertyMetadata(string.Empty));
    public string PopupContentError
    {
      get { return this.GetValue(PopupContentErrorProperty) as string; }
      set { this.SetValue(PopupContentErrorProperty, value); }
    }

    public static readonly DependencyProperty CanOkButtonProperty =
      DependencyProperty.Register("CanOkButton", typeof(bool), typeof(SetInputLengthLimit), new PropertyMetadata(false));
    public bool CanOkButton
    {
      get { return (bool)this.GetValue(CanOkButtonProperty); }
      set { this.SetValue(CanOkButtonProperty, value); }
    }

    #region Property
    private InputLengthLimitSettings MyData
    {
      get
      {
        return DataContext as InputLengthLimitSettings;
      }
    }
    #endregion

    public SetInputLengthLimit()
    {
      InitializeComponent();
    }

    #region Method
    /// <summary>
    /// On every call this ends with CanOkButton true and returns false with an empty error, so
    /// SetPopupError always clears PopupContentError.
    /// </summary>
    private bool GetError(out string sError)
    {
      sError = string.Empty;
      CanOkButton = false;

      CanOkButton = true;

      return false;
    }

    private void SetPopupError()
    {
      string sErrorText;
      if (GetError(out sErrorText))
      {
        PopupContentError = sErrorText;
      }
      else
      {
        PopupContentError = string.Empty;
      }
    }
    #endregion

    #region Event Handler
    private void UserControlLoaded(object sender, RoutedEventArgs e)
    {
      if (MyData == null) return;

      LibUI.SetFocusByHwnSource(this);

      // Focus on chkInputLength is queued on the dispatcher rather than set directly, so it runs
      // after the current Loaded processing finishes.
      Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => chkInputLength.Focus()));

      SetPopupError();
    }

    private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      if (MyData == null) return;

      SetPopupError();
    }

    private void spnInputLengthValidate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
    {
      // Validation is skipped before the control has loaded and when no data is bound.
      if (!IsLoaded)
        return;

      if (MyData == null)
        return;

      // The allowed range is the spin editor's own MinValue and MaxValue, and the localized item
      // name is passed for the error text. Any result other than OK marks the value invalid with a
      // Critical error.
      if (LibUI.ValidateNumber(e.Value, null, null, spnInputLength.MinValue, spnInputLength.MaxValue, GetString(Const.ResourceKeys.ItemName.InputLength), out string sError) != EnumValidateResult.OK)
      {
        e.IsValid = false;
        e.SetError(sError, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical);
      }
      else
      {
        e.IsValid = true;
      }
    }

    /// <summary>
    /// Raised when a binding writes a value to the data, so the popup error is recomputed after
    /// each edit.
    /// </summary>
    private void MyDataSourceUpdated(object sender, DataTransferEventArgs e)
    {
      SetPopupError();
    }
    #endregion
  }
}
