/*
 * Fills a language drop-down from the cultures in App.CommonSettings and writes the chosen
 * culture's names back into the bound MaintenanceSettings. The drop-down's item order and the
 * MLCultureInfos order must stay the same, because the selected index is used to look up the
 * culture in both directions.
 */
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace TELRIVIA.MLV5.MLMaintenance.Window.UI
{
  using static TELRIVIA.MLV5.MLMaintenance.Manager;

  public partial class Language : LingualUserControl
  {
    #region - Constructors -
    public Language()
    {
      InitializeComponent();
    }
    #endregion

    #region - Public Methods -
    /// <summary>
    /// Builds the list only on the first call, and later calls do nothing. Use UpdateLanguageList
    /// to force a rebuild.
    /// </summary>
    public void InitializeLanguageList()
    {
      //言語リスト初期化
      if (!m_bLanguageIsInitialized)
      {
        UpdateLanguageList();
      }
      m_bLanguageIsInitialized = true;
    }
    public void UpdateLanguageList()
    {
      drpLanguage.Items.Clear();
      //サポートする言語の取得(表示名)
      List<string> oLanguages = null;
      // Any failure while reading the cultures leaves the drop-down with an empty list instead of
      // throwing.
      try
      {
        var dps = from oLang in App.CommonSettings.MLCultureInfos
                  select oLang.UICulture.DisplayName;
        if (dps != null && dps.Count() > 0)
          oLanguages = dps.ToList();
      }
      catch
      {
        oLanguages = null;
      }
      if (oLanguages == null)
        oLanguages = new List<string>();
      drpLanguage.ItemsSource = oLanguages;
      var settings = this.DataContext as MaintenanceSettings;
      if(settings != null)
      {
        // Finds the position of the saved LanguageName. For example, a match on the third culture
        // gives index 2.
        int idx = 0;
        foreach (var val in App.CommonSettings.MLCultureInfos)
        {
          if (settings.LanguageName == val.LanguageName)
            break;
          idx++;
        }
        drpLanguage.SelectedIndex = idx;
      }
    }
    #endregion

    #region Handlers
    private void drpLanguage_SelectedIndexChanged(object sender, RoutedEventArgs e)
    {
      // Only user-driven changes are written back. An index set from code while the drop-down
      // lacks keyboard focus, as in UpdateLanguageList, leaves the settings untouched.
      if (drpLanguage.IsKeyboardFocusWithin)
      {
        var settings = this.DataContext as MaintenanceSettings;
        if (settings != null)
        {
          var culInfo = App.CommonSettings.MLCultureInfos[drpLanguage.SelectedIndex];
          settings.CultureName = culInfo.CultureName;
          settings.LanguageName = culInfo.LanguageName;
          settings.CodePageName = culInfo.CodePageName;
        }
      }
    }
    #endregion

    #region - Private Fields -
    private bool m_bLanguageIsInitialized = false;
    #endregion
  }
}
