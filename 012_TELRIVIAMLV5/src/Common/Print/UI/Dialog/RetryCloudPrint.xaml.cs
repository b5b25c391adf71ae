/*
 * Shows a retry dialog for cloud printing, with an expandable box of timestamped API log lines.
 * Callers queue lines with AddDetail and show them with UpdateDetails. The details command toggles
 * the log box, and the box's visibility handler then resizes the window and relabels the button.
 * While the Closing handler is attached, closing only hides the window and clears the queued
 * lines, so one instance can be shown again. DisposeWindow detaches that handler so the window
 * really closes.
 */
using TELRIVIA.MLV5.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text;
using System.Timers;
using System.Windows;
using System.Windows.Input;

namespace TELRIVIA.MLV5.Common.Print.UI.Dialog
{
   /// <summary>
   /// RetryCloudPrint.xaml の相互作用ロジック
   /// </summary>
   public partial class RetryCloudPrint : ThemedWindowBase
   {
      public static RoutedCommand ShowDetailsCommand = new RoutedCommand();
      public static RoutedCommand CancelCommand = new RoutedCommand();

      /// <summary>
      /// Queued log lines that are not shown until UpdateDetails copies them into txtAPI; the list
      /// is emptied whenever the window hides through the Closing handler.
      /// </summary>
      private List<string> DetailsText { get; set; } = new List<string>();
      public RetryCloudPrint()
      {
         InitializeComponent();
      }

      public Action CancelCommandAction { get; set; }

      public string SendingApiString
      {
         get
         {
            return GetString("SendingApi.Content");
         }
      }

      public string HttpErrorString
      {
         get
         {
            return GetString("HttpError.Content");
         }
      }

      /// <summary>
      /// Only adds the formatted line to the queue, so the visible text stays unchanged until
      /// UpdateDetails is called.
      /// </summary>
      public void AddDetail(DateTime dtLogTime, string message)
      {
         DetailsText.Add(String.Format("{0:yyyy/MM/dd HH:mm:sss.fff} {1}", dtLogTime, message));
      }
      /// <summary>
      /// Rebuilds the whole box from the queue each time, one entry per line, rather than
      /// appending, so repeated calls never duplicate entries.
      /// </summary>
      public void UpdateDetails()
      {
         txtAPI.Clear();

         StringBuilder stringBuilder = new StringBuilder();
         foreach(string str in DetailsText)
            {
            stringBuilder.AppendLine(str);
         }
         txtAPI.Text = stringBuilder.ToString();
      }

      /// <summary>
      /// The Closing handler is removed first; otherwise it would cancel this Close and the window
      /// would only be hidden.
      /// </summary>
      public void DisposeWindow()
      {
         this.Closing -= ThemedWindowBase_Closing;
         this.Close();
      }

      #region Events

      private void ShowDetailsCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
         e.CanExecute = true;
      }

      private void ShowDetailsCommandExecuted(object sender, ExecutedRoutedEventArgs e)
      {
         // Only flips visibility; resizing and relabelling follow in txtAPI_IsVisibleChanged.
         txtAPI.Visibility = (txtAPI.Visibility == Visibility.Collapsed) ? Visibility.Visible : Visibility.Collapsed;
      }

      private void CancelCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
         e.CanExecute = true;
      }
      /// <summary>
      /// Runs the caller's cancel action before closing; with the Closing handler still attached,
      /// Close hides the window instead of ending it.
      /// </summary>
      private void CancelCommandExecuted(object sender, ExecutedRoutedEventArgs e)
      {
         CancelCommandAction?.Invoke();
         this.Close();
      }

      private void txtAPI_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
      {
         try
         {
            txtAPI.UpdateLayout();
            double oTxtApiH = txtAPI.ActualHeight;
            string oContent = string.Empty;
            if (txtAPI.Visibility == Visibility.Visible)
            {
               // Grows the window by the log height over the base 150 set in XAML; layout is
               // updated first so that ActualHeight reflects the shown box.
               this.Height = 150 + oTxtApiH;
               oContent = GetString("BtnShowDetails.Hide.Content");
            }
            else
            {
               // Restores the base height, e.g. a 350 window (150 plus a 200 log box) shrinks back
               // to 150.
               this.Height = 150;
               oContent = GetString("BtnShowDetails.Show.Content");
            }
            btnShowDetails.Content = oContent;
         }
         catch (Exception ex)
         {
            HandleException(ex, true);
         }
      }

      private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
      {
         try
         {

            // Sets the title on load and starts with the log box collapsed.
            this.Title = GetString("Window.Title");

            // Detailオブジェクトはデフォルト非表示にする
            this.txtAPI.Visibility = Visibility.Collapsed;
         }
         catch (Exception ex)
         {
            HandleException(ex, true);
         }
      }

      /// <summary>
      /// Cancels the close and hides the window, clearing queued lines so a reused dialog starts
      /// empty; txtAPI keeps its old text until the next UpdateDetails.
      /// </summary>
      private void ThemedWindowBase_Closing(object sender, CancelEventArgs e)
      {
         e.Cancel = true;
         this.Visibility = Visibility.Collapsed;
         DetailsText.Clear();
      }

      #endregion Events
   }
}
