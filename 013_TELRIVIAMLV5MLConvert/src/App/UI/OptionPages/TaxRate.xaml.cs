/*
 * Options page that edits two tax rate settings, held as elements 0 and 1 of a TaxRateParam array
 * in the DataContext. When the DataContext changes, it builds one item list per combo box from the
 * user taxes and the product tax infos. It then selects the entry that matches each setting's
 * stored type and number, and shows the rate that entry resolves to. Picking an item writes its
 * type and one-based number back into the setting and refreshes the shown rate. GetError checks
 * both non-fixed settings through MLEdit. SetDefaultTaxRate maps a plain rate onto a matching
 * enabled entry, or stores it as a fixed rate, and the load button applies it to values from
 * Manager.App.GetTaxFromMLV4.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.MLConvert;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLConvert.App.UI.OptionPages
{
    using Manager = TELRIVIA.MLV5.MLConvert.Manager;

    /// <summary>
    /// TaxRate.xaml の相互作用ロジック
    /// </summary>
    public partial class TaxRate : Controls.LingualUserControl
    {
        // 税率選択データ
        public static readonly DependencyProperty TaxSelectionItems1Property =
            DependencyProperty.Register
            (
            "TaxSelectionItems1",
            typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>),
            typeof(TaxRate),
            new PropertyMetadata(null));
        // 税率選択データ
        public static readonly DependencyProperty TaxSelectionItems2Property =
            DependencyProperty.Register
            (
            "TaxSelectionItems2",
            typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>),
            typeof(TaxRate),
            new PropertyMetadata(null));

        #region プロパティ
        // 税率設定マスタ
        private MLV5.MLConvert.App.Data.Option.TaxRateParam[] MyData
        {
            // This is null unless the DataContext is a TaxRateParam array. Callers index [0] and
            // [1] directly, so the array must hold at least two elements.
            get { return this.DataContext as MLV5.MLConvert.App.Data.Option.TaxRateParam[]; }
        }

        /// <summary>
        /// Each combo box gets its own list from CreateTaxSelectionItems. InitTaxSelection searches
        /// the list that belongs to the combo box it is setting.
        /// </summary>
        public List<DevExpress.Xpf.Editors.ComboBoxEditItem> TaxSelectionItems1
        {
            get { return this.GetValue(TaxSelectionItems1Property) as List<DevExpress.Xpf.Editors.ComboBoxEditItem>; }
            private set { this.SetValue(TaxSelectionItems1Property, value); }
        }
        public List<DevExpress.Xpf.Editors.ComboBoxEditItem> TaxSelectionItems2
        {
            get { return this.GetValue(TaxSelectionItems2Property) as List<DevExpress.Xpf.Editors.ComboBoxEditItem>; }
            private set { this.SetValue(TaxSelectionItems2Property, value); }
        }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TaxRate()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Returns true when a problem is found and puts the message in sError. Element 0 is
        /// checked before element 1, so only the first problem is reported, and a fixed setting is
        /// never checked.
        /// </summary>
        public bool GetError(out string sError)
        {
            sError = string.Empty;
            decimal nTaxRate = 0;

            // MLEdit resolves a selection type plus a one-based number into a rate. It is created
            // with the code page name from the maintenance settings.
            MLEdit oMipCore = new MLEdit(MLV5.MLConvert.Manager.App.MaintenanceSettings.CodePageName);

            // 固定にチェックが入っていない場合は、選択値を取得して税率を求める
            if (MyData[0].IsFixed == false)
            {
                // A number of 0 means nothing is selected. The selection handler writes 0 whenever
                // the chosen item is not a recognised tax entry.
                if (MyData[0].TaxSelectionNumber == 0)
                {
                    sError = GetString("Message.W_NonSelectedTaxNumber1");
                    return true;
                }
                else
                {
                    // A number that cannot be resolved to a rate gets the same message as an empty
                    // selection.
                    if (oMipCore.GetSelectionTaxRate(MyData[0].TaxSelectionType, MyData[0].TaxSelectionNumber, out nTaxRate) == false)
                    {
                        sError = GetString("Message.W_NonSelectedTaxNumber1");
                        return true;
                    }
                }
            }

            if (MyData[1].IsFixed == false)
            {
                if (MyData[1].TaxSelectionNumber == 0)
                {
                    sError = GetString("Message.W_NonSelectedTaxNumber2");
                    return true;
                }
                else
                {
                    if (oMipCore.GetSelectionTaxRate(MyData[1].TaxSelectionType, MyData[1].TaxSelectionNumber, out nTaxRate) == false)
                    {
                        sError = GetString("Message.W_NonSelectedTaxNumber2");
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 税率設定
        /// </summary>
        public static void SetDefaultTaxRate(MLV5.MLConvert.App.Data.Option.TaxRateParam oParam, decimal nTaxValue)
        {
            // 有効なユーザー税率と比較
            bool bIsFind = false;
            // The selection number stored is the one-based position in the whole UserTaxes list,
            // disabled entries included. For example, with entries [disabled 8, enabled 10] and
            // nTaxValue 10 the result is User with number 2. This matches the index that
            // CreateTaxSelectionItems puts into each item's Tag.
            ArrayOfUserTax oUserTaxes = Manager.App.MaintenanceSettings.UserTaxes;
            for (int ii = 0; ii < oUserTaxes.Count; ii++)
            {
                if (oUserTaxes[ii].IsEnabled == true && oUserTaxes[ii].Rate == nTaxValue)
                {
                    bIsFind = true;
                    oParam.IsFixed = false;
                    oParam.TaxSelectionType = EnumTaxSelectionType.User;
                    oParam.TaxSelectionNumber = ii + 1;
                    break;
                }
            }

            // 有効な商品税率と比較
            if (bIsFind == false)
            {
                // Product tax rates are searched only when no enabled user tax matched, so a user
                // tax wins when both hold the same rate.
                ArrayOfTaxInfo oTaxInfos = Manager.App.CommonSettings.TaxInfos;
                for (int ii = 0; ii < oTaxInfos.Count; ii++)
                {
                    if (oTaxInfos[ii].IsEnabled == true && oTaxInfos[ii].TaxRate == nTaxValue)
                    {
                        bIsFind = true;
                        oParam.IsFixed = false;
                        oParam.TaxSelectionType = EnumTaxSelectionType.Application;
                        oParam.TaxSelectionNumber = ii + 1;
                        break;
                    }
                }
            }

            // 有効な定数と比較しなかったら固定値として登録する
            if (bIsFind == false)
            {
                // Only the fixed case writes TaxRate. TaxSelectionType and TaxSelectionNumber keep
                // whatever values they had before.
                oParam.IsFixed = true;
                oParam.TaxRate = nTaxValue;
            }
        }

        /// <summary>
        /// 有効なユーザー税率、商品税率から選択できる税率を取得し設定
        /// 
        /// ･無効なユーザー税率は非表示
        /// ･無効な商品税率は含めない
        /// </summary>
        private List<DevExpress.Xpf.Editors.ComboBoxEditItem> CreateTaxSelectionItems()
        {
            // Each item's Tag is an object array holding a one-based index and the source object.
            // InitTaxSelection and the selection handler read the Tag back to tell user taxes from
            // product taxes.
            List<DevExpress.Xpf.Editors.ComboBoxEditItem> oItems2 = new List<DevExpress.Xpf.Editors.ComboBoxEditItem>();

            int nUserTaxIndex = 0;

            #region ユーザー税率
            // Disabled user taxes are still added but collapsed. As a result the list positions of
            // the user entries line up with their positions in UserTaxes.
            foreach (UserTax oUserTax in Manager.App.MaintenanceSettings.UserTaxes)
            {
                nUserTaxIndex++;

                oItems2.Add(new DevExpress.Xpf.Editors.ComboBoxEditItem()
                {
                    Tag = new object[] { nUserTaxIndex, oUserTax },
                    Content = oUserTax.Caption,
                    Visibility = (oUserTax.IsEnabled == true) ? Visibility.Visible : Visibility.Collapsed,
                });
            }
            #endregion

            int nTaxInfoIndex = 0;
            #region 商品税率
            foreach (TaxInfo oTaxInfo in Manager.App.CommonSettings.TaxInfos)
            {
                nTaxInfoIndex++;
                // Disabled product taxes are left out, but the counter still advances, so the
                // index stays the position in TaxInfos. For example, with [A enabled, B disabled,
                // C enabled] the items carry 1 and 3.
                if (oTaxInfo.IsEnabled == true)
                {
                    oItems2.Add(new DevExpress.Xpf.Editors.ComboBoxEditItem()
                    {
                        Tag = new object[] { nTaxInfoIndex, oTaxInfo },
                        Content = oTaxInfo.Caption,
                        Visibility = (oTaxInfo.IsEnabled == true) ? Visibility.Visible : Visibility.Collapsed,
                    });
                };
            }
            #endregion

            return oItems2;
        }

        /// <summary>
        /// 指定した番号の税率項目選択値を初期化する
        /// 
        /// nTaxNumber↓
        /// ･0 : 税率１の場合
        /// ･1：税率２の場合
        /// </summary>
        private void InitTaxSelection(int nTaxNumber)
        {
            // 0 selects the first setting and combo box; any other value selects the second.
            MLV5.MLConvert.App.Data.Option.TaxRateParam oParam = MyData[nTaxNumber];

            // ユーザー税率の場合には、細付番を探してそれを選択値とする
            Controls.ComboBoxEditEx cmbTaxSelection = null;
            List<DevExpress.Xpf.Editors.ComboBoxEditItem> list = null;
            if (nTaxNumber == 0)
            {
                cmbTaxSelection = this.cmbTaxSelection1;
                list = this.TaxSelectionItems1;
            }
            else
            {
                cmbTaxSelection = this.cmbTaxSelection2;
                list = this.TaxSelectionItems2;
            }

            // A number of zero or less clears the selection.
            if (oParam.TaxSelectionNumber <= 0)
            {
                cmbTaxSelection.SelectedIndex = -1;
                return;
            }

            // A match needs the right source type, an enabled entry and an equal index. The list
            // position ii is used directly as the combo index. If nothing matches, the current
            // selection is left unchanged.
            for (int ii = 0; ii < list.Count; ii++)
            {
                if (list[ii] == null)
                    continue;

                DevExpress.Xpf.Editors.ComboBoxEditItem oListItem = list[ii];
                if (oListItem.Tag is object[])
                {
                    object[] objValue = (object[])oListItem.Tag;
                    if (oParam.TaxSelectionType == EnumTaxSelectionType.User)
                    {
                        if (objValue[1] is UserTax)
                        {
                            if ((objValue[1] as UserTax).IsEnabled == true &&
                                (int)objValue[0] == oParam.TaxSelectionNumber)
                            {
                                cmbTaxSelection.SelectedIndex = ii;
                                return;
                            }
                        }
                    }
                    else
                    if (oParam.TaxSelectionType == EnumTaxSelectionType.Application)
                    {
                        if (objValue[1] is TaxInfo &&
                            (objValue[1] as TaxInfo).IsEnabled == true &&
                            (int)objValue[0] == oParam.TaxSelectionNumber)
                        {
                            cmbTaxSelection.SelectedIndex = ii;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 指定した番号の税率項目の選択値を元に、税率を表示する
        /// 
        /// nTaxNumber↓
        /// ･0 : 税率１の場合
        /// ･1：税率２の場合
        /// </summary>
        private void ShowSelectionTaxRate(int nTaxNumber)
        {
            MLV5.MLConvert.App.Data.Option.TaxRateParam oParam = MyData[nTaxNumber];

            TextBox lblTaxRate = null;
            if (nTaxNumber == 0)
            {
                lblTaxRate = this.txtTaxRate1;
            }
            else
            {
                lblTaxRate = this.txtTaxRate2;
            }

            // 選択値を取得
            MLEdit oMipCore = new MLEdit(MLV5.MLConvert.Manager.App.MaintenanceSettings.CodePageName);
            decimal nTaxRate = 0;
            // If the stored type and number do not resolve, for example when the number is 0, the
            // text box is emptied.
            if (oMipCore.GetSelectionTaxRate(oParam.TaxSelectionType, oParam.TaxSelectionNumber, out nTaxRate) == false)
            {
                lblTaxRate.Text = string.Empty;
                return;
            }

            // The rate is shown with one decimal place, so 10 appears as "10.0".
            lblTaxRate.Text = nTaxRate.ToString("F1");
        }

        /// <summary>
        /// LingualUserControl DataContextChanged
        /// </summary>
        private void LingualUserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The lists must exist before InitTaxSelection searches them, and the selections are
            // set before the rates are shown.
            if (this.MyData != null)
            {
                // 税率選択データを作成する
                this.TaxSelectionItems1 = this.CreateTaxSelectionItems();
                this.TaxSelectionItems2 = this.CreateTaxSelectionItems();

                // 税率項目選択値を初期化する
                this.InitTaxSelection(0);
                this.InitTaxSelection(1);

                // 選択値から表示を行う
                this.ShowSelectionTaxRate(0);
                this.ShowSelectionTaxRate(1);

                // 各項目の DataContext を同じにすると、以下のエラーが発生するので、個別に
                // 「'{System.Windows.Data.CollectionView}' を、割り当てられた型 'TELRIVIA.MLV5.MLConvert.App.Data.Option.TaxRateParam[]' に変換できません; 値出力: 'null'。 {}
                this.grpTax1.DataContext = this.MyData[0];
                this.grpTax2.DataContext = this.MyData[1];
            }
        }

        private void cmbTaxSelection_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // Selection changes while the control is not loaded are ignored, so they write nothing
            // back into the settings. This includes any selections set by InitTaxSelection during
            // a DataContext change before load.
            if (this.IsLoaded == false)
                return;

            int nTaxNumber;

            Controls.ComboBoxEditEx cmbTaxSelection = null;
            // Any sender other than the first combo box is treated as the second one.
            if (sender.Equals(this.cmbTaxSelection1))
            {
                nTaxNumber = 0;
                cmbTaxSelection = this.cmbTaxSelection1;
            }
            else
            {
                nTaxNumber = 1;
                cmbTaxSelection = this.cmbTaxSelection2;
            }

            int nTaxSelectionNumber = 0;
            EnumTaxSelectionType nTaxSelectionType = EnumTaxSelectionType.User;
            // SelectedValue is expected to be the Tag array. Anything else resets the setting to
            // User with number 0, which GetError then reports as not selected.
            if (cmbTaxSelection.SelectedValue is object[])
            {
                object[] obj = cmbTaxSelection.SelectedValue as object[];
                if (obj[1] is UserTax)
                {
                    nTaxSelectionType = EnumTaxSelectionType.User;
                    nTaxSelectionNumber = (int)obj[0];
                }
                else
                if (obj[1] is TaxInfo)
                {
                    nTaxSelectionType = EnumTaxSelectionType.Application;
                    nTaxSelectionNumber = (int)obj[0];
                }
                else
                {
                    nTaxSelectionType = EnumTaxSelectionType.User;
                    nTaxSelectionNumber = 0;
                }
            }
            else
            {
                nTaxSelectionType = EnumTaxSelectionType.User;
                nTaxSelectionNumber = 0;
            }

            MyData[nTaxNumber].TaxSelectionType = nTaxSelectionType;
            MyData[nTaxNumber].TaxSelectionNumber = nTaxSelectionNumber; ;
            this.ShowSelectionTaxRate(nTaxNumber);
        }

        /// <summary>
        /// 旧版MLView4.0から旧税率読込
        /// </summary>
        private void btnLoad_Click(object sender, RoutedEventArgs e)
        {
            decimal nTaxValue1;
            decimal nTaxValue2;
            string sError;
            // After the warning, execution continues and the values returned through the out
            // parameters are applied anyway.
            if (Manager.App.GetTaxFromMLV4(out nTaxValue1, out nTaxValue2, out sError) == false)
            {
                Controls.MessageBoxBase.ShowWarnningLevelMessage(sError, MessageBoxButton.OK, null, "#AppName#");
            }

            SetDefaultTaxRate(MyData[0], nTaxValue1);
            // The combo box is re-synced only when the value matched a list entry. A value stored
            // as fixed leaves the combo box as it was.
            if (MyData[0].IsFixed == false)
                this.InitTaxSelection(0);

            SetDefaultTaxRate(MyData[1], nTaxValue2);
            if (MyData[1].IsFixed == false)
                this.InitTaxSelection(1);
        }
    }
}
