/*
 * Options page that edits three ascending time thresholds, each a spin editor paired with a combo
 * box choosing its unit. On load, each combo's item list is filled from EnumThresholdViewTimeUnit
 * through the three dependency properties. The chosen units are read from MyData, the ViewParam
 * held in DataContext. Each editor's Validate handler takes its own pending value from the event
 * and the other two from the editors' current text, converts hours to minutes and demands first <
 * second < third. Changing a unit resets that editor's allowed range and re-runs its validation,
 * so the ordering check sees the new unit.
 */
using TELRIVIA.MLV5.Common.MLFileManager;
using DevExpress.Xpf.Editors;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace TELRIVIA.MLV5.MLFileManager.App.UI.Dialog.OptionPages
{
    /// <summary>
    /// View.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class View : Controls.LingualUserControl
    {
        /// <summary>
        /// The registered name is the CLR wrapper's name, not the field's, and XAML bindings
        /// resolve against that registered name. Each list starts null until the Loaded handler
        /// fills it.
        /// </summary>
        public static readonly DependencyProperty ThresholdOneViewUnitTimeProperty =
            DependencyProperty.Register("ThresholdOneViewTimeUnit", typeof(List<ComboBoxEditItem>), typeof(View), new PropertyMetadata(null));

        public static readonly DependencyProperty ThresholdTwoViewUnitTimeProperty =
            DependencyProperty.Register("ThresholdTwoViewTimeUnit", typeof(List<ComboBoxEditItem>), typeof(View), new PropertyMetadata(null));
        
        public static readonly DependencyProperty ThresholdThreeViewUnitTimeProperty =
            DependencyProperty.Register("ThresholdThreeViewTimeUnit", typeof(List<ComboBoxEditItem>), typeof(View), new PropertyMetadata(null));

        /// <summary>
        /// The setter is private, so only this control replaces the list. The getter's "as" cast
        /// yields null until Loaded has run.
        /// </summary>
        public List<ComboBoxEditItem> ThresholdOneViewTimeUnit
        {
            get { return GetValue(ThresholdOneViewUnitTimeProperty) as List<ComboBoxEditItem>; }
            private set { SetValue(ThresholdOneViewUnitTimeProperty, value); }
        }

        public List<ComboBoxEditItem> ThresholdTwoViewTimeUnit
        {
            get { return GetValue(ThresholdTwoViewUnitTimeProperty) as List<ComboBoxEditItem>; }
            private set { SetValue(ThresholdTwoViewUnitTimeProperty, value); }
        }

        public List<ComboBoxEditItem> ThresholdThreeViewTimeUnit
        {
            get { return GetValue(ThresholdThreeViewUnitTimeProperty) as List<ComboBoxEditItem>; }
            private set { SetValue(ThresholdThreeViewUnitTimeProperty, value); }
        }

        /// <summary>
        /// Yields null when the DataContext is not a ViewParam. The Validate handlers then skip
        /// checking entirely.
        /// </summary>
        public App.Data.Option.ViewParam MyData
        {
            get
            {
                return DataContext as App.Data.Option.ViewParam;
            }
        }

        public View()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each property gets its own list from a separate call, so the three combo boxes are not
        /// handed one shared item collection.
        /// </summary>
        private void LingualUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ThresholdOneViewTimeUnit = DisplayStringAttributeMLFileManager.CreateComboBoxEditItemsForEnum(typeof(EnumThresholdViewTimeUnit));
            ThresholdTwoViewTimeUnit = DisplayStringAttributeMLFileManager.CreateComboBoxEditItemsForEnum(typeof(EnumThresholdViewTimeUnit));
            ThresholdThreeViewTimeUnit = DisplayStringAttributeMLFileManager.CreateComboBoxEditItemsForEnum(typeof(EnumThresholdViewTimeUnit));
        }

        /// <summary>
        /// Runs before the first editor commits, so e.Value is the candidate value while the other
        /// two editors are read from their displayed text.
        /// </summary>
        private void sebThresholdOne_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            if (MyData == null) return;

            bool isValidate = false;

            int nThirdThresholdValue = 0;
            int nSecondThresholdValue = 0;
            int nFirstThresholdValue = 0;

            // A value that fails to parse, such as empty text, stays 0. An empty second editor
            // therefore fails the check below whenever the first value is positive.
            int.TryParse(e.Value.ToString(), out nFirstThresholdValue);
            int.TryParse(sebThresholdTwo.Text, out nSecondThresholdValue);
            int.TryParse(sebThresholdThree.Text, out nThirdThresholdValue);

            // Hour values are scaled to minutes so all three compare on one scale. For example, 2
            // hours becomes 120.
            if (MyData.ThresholdOneTimeUnit == EnumThresholdViewTimeUnit.Hours)
            {
                nFirstThresholdValue = nFirstThresholdValue * 60; 
            }

            if (MyData.ThresholdTwoTimeUnit == EnumThresholdViewTimeUnit.Hours)
            {
                nSecondThresholdValue = nSecondThresholdValue * 60; 
            }

            if (MyData.ThresholdThreeTimeUnit == EnumThresholdViewTimeUnit.Hours)
            {
                nThirdThresholdValue = nThirdThresholdValue * 60;
            }


            // Both comparisons are strict, so equal thresholds are rejected. For example, 30
            // minutes, 1 hour and 2 hours give 30 < 60 < 120 and pass, while 2 hours, 90 minutes
            // and 3 hours give 120 > 90 and fail.
            if (nThirdThresholdValue > nSecondThresholdValue &&
                nSecondThresholdValue > nFirstThresholdValue)
                isValidate = true;
           
            // The message text is looked up through GetString with the key
            // "ErrThresholdValue.Content".
            if (!isValidate)
                e.SetError(GetString("ErrThresholdValue.Content"));
        }

        /// <summary>
        /// Same check as the first editor's handler, except the second value comes from e.Value and
        /// the first from sebThresholdOne's text.
        /// </summary>
        private void sebThresholdTwo_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            if (MyData == null) return;

            bool isValidate = false;

            int nThirdThresholdValue = 0;
            int nSecondThresholdValue = 0;
            int nFirstThresholdValue = 0;

            int.TryParse(sebThresholdOne.Text, out nFirstThresholdValue);
            int.TryParse(e.Value.ToString(), out nSecondThresholdValue);
            int.TryParse(sebThresholdThree.Text, out nThirdThresholdValue);

            if (MyData.ThresholdOneTimeUnit == EnumThresholdViewTimeUnit.Hours)
            {
                nFirstThresholdValue = nFirstThresholdValue * 60;
            }

            if (MyData.ThresholdTwoTimeUnit == EnumThresholdViewTimeUnit.Hours)
            {
                nSecondThresholdValue = nSecondThresholdValue * 60;
            }

            if (MyData.ThresholdThreeTimeUnit == EnumThresholdViewTimeUnit.Hours)
            {
                nThirdThresholdValue = nThirdThresholdValue * 60;
            }

            if (nThirdThresholdValue > nSecondThresholdValue &&
                nSecondThresholdValue > nFirstThresholdValue)
                isValidate = true;

            if (!isValidate)
                e.SetError(GetString("ErrThresholdValue.Content"));
        }

        /// <summary>
        /// Same ordering check, with the third value taken from e.Value and the other two from the
        /// editors' text.
        /// </summary>
        private void sebThresholdThree_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            if (MyData == null) return;

            bool isValidate = false;

            int nThirdThresholdValue = 0;
            int nSecondThresholdValue = 0;
            int nFirstThresholdValue = 0;

            int.TryParse(sebThresholdOne.Text, out nFirstThresholdValue);
            int.TryParse(sebThresholdTwo.Text, out nSecondThresholdValue);
            int.TryParse(e.Value.ToString(), out nThirdThresholdValue);

            if (MyData.ThresholdOneTimeUnit == EnumThresholdViewTimeUnit.Hours)
            {
                nFirstThresholdValue = nFirstThresholdValue * 60;
            }

            if (MyData.ThresholdTwoTimeUnit == EnumThresholdViewTimeUnit.Hours)
            {
                nSecondThresholdValue = nSecondThresholdValue * 60;
            }

            if (MyData.ThresholdThreeTimeUnit == EnumThresholdViewTimeUnit.Hours)
            {
                nThirdThresholdValue = nThirdThresholdValue * 60;
            }

            if (nThirdThresholdValue > nSecondThresholdValue &&
                nSecondThresholdValue > nFirstThresholdValue)
                isValidate = true;

            if (!isValidate)
                e.SetError(GetString("ErrThresholdValue.Content"));
        }

        /// <summary>
        /// Reads the unit from MyData rather than from the combo box, so the range follows whatever
        /// value the binding has pushed into MyData.
        /// </summary>
        private void cbeThresholdOne_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            int nLowSecondTimeUnit = 1;
            int nHighSecondTimeUnit = 60;
            int nHighHourTimeUnit = 24;

            // Minutes allows 1 to 60. Any other unit, Hours included, allows 1 to 24.
            if (MyData.ThresholdOneTimeUnit == EnumThresholdViewTimeUnit.Minutes)
            {
                sebThresholdOne.MinValue = nLowSecondTimeUnit;
                sebThresholdOne.MaxValue = nHighSecondTimeUnit;
            }
            else
            {
                sebThresholdOne.MinValue = nLowSecondTimeUnit;
                sebThresholdOne.MaxValue = nHighHourTimeUnit;
            }

            // Re-validates only the first editor, re-running its range and ordering checks against
            // the new unit. The other two editors keep their earlier validation state.
            this.sebThresholdOne.DoValidate();
        }

        /// <summary>
        /// Same range switch as the first combo box handler, applied to sebThresholdTwo with the
        /// second threshold's unit.
        /// </summary>
        private void cbeThresholdTwo_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            int nLowSecondTimeUnit = 1;
            int nHighSecondTimeUnit = 60;
            int nHighHourTimeUnit = 24;

            if (MyData.ThresholdTwoTimeUnit == EnumThresholdViewTimeUnit.Minutes)
            {
                sebThresholdTwo.MinValue = nLowSecondTimeUnit;
                sebThresholdTwo.MaxValue = nHighSecondTimeUnit;
            }
            else
            {
                sebThresholdTwo.MinValue = nLowSecondTimeUnit;
                sebThresholdTwo.MaxValue = nHighHourTimeUnit;
            }

            this.sebThresholdTwo.DoValidate();
        }

        /// <summary>
        /// Same range switch, applied to sebThresholdThree with the third threshold's unit.
        /// </summary>
        private void cbeThresholdThree_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            int nLowSecondTimeUnit = 1;
            int nHighSecondTimeUnit = 60;
            int nHighHourTimeUnit = 24;

            if (MyData.ThresholdThreeTimeUnit == EnumThresholdViewTimeUnit.Minutes)
            {
                sebThresholdThree.MinValue = nLowSecondTimeUnit;
                sebThresholdThree.MaxValue = nHighSecondTimeUnit;
            }
            else
            {
                sebThresholdThree.MinValue = nLowSecondTimeUnit;
                sebThresholdThree.MaxValue = nHighHourTimeUnit;
            }

            this.sebThresholdThree.DoValidate();
        }
    }
}
