/*
 * Presents a non-editable button editor whose EditValue moves to and from its binding only through
 * explicit UpdateSource and UpdateTarget calls. The constructor sets the base editor read-only and
 * installs a display-text converter, while the shadowing properties always report false.
 * GetTargetValueBinding picks the EditValue binding, or the child of a multi-binding named by
 * ActualSourcePropertyName. Both update methods then get a second expression from
 * GetSourceValueBinding and refresh it before acting. Delete or Backspace clears the value only
 * when the whole text is selected.
 */
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Converters;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace TELRIVIA.MLV5.Controls
{
    public partial class CustomButtonEditBase : ButtonEditBase
    {
        /// <summary>
        /// Defaults to an empty string and is only read when EditValue carries a multi-binding, to
        /// choose which child binding to use.
        /// </summary>
        public static readonly DependencyProperty ActualSourcePropertyNameProperty = DependencyProperty.Register("ActualSourcePropertyName", typeof(string), typeof(CustomButtonEditBase), new PropertyMetadata(string.Empty));

        public CustomButtonEditBase()
        {
            this.InitializeComponent();
            // The base flag is set here because the shadowing IsReadOnly below ignores every
            // assignment.
            base.IsReadOnly = true;
            this.PreviewKeyDown += CustomButtonEditBase_PreviewKeyDown;
            this.DisplayTextConverter = new PathToServerPath();
        }

        /// <summary>
        /// Because of 'new', code typed as CustomButtonEditBase always reads false and its writes
        /// are discarded, while code typed as the base class still reaches the base property.
        /// </summary>
        public new bool IsReadOnly
        {
            get { return false; }
            set { }
        }

        public new bool IsTextEditable
        {
            get { return false; }
            set { }
        }

        public string ActualSourcePropertyName
        {
            get { return this.GetValue(ActualSourcePropertyNameProperty) as string; }
            set { this.SetValue(ActualSourcePropertyNameProperty, value); }
        }

        public override void UpdateSource(bool IsShownValidationError = false, bool IsRestoreOnValidationError = false)
        {
            BindingExpression targetExpression = GetTargetValueBinding();
            if (targetExpression == null)
                return;

            BindingExpression sourceExpression = GetSourceValueBinding(targetExpression);
            if (sourceExpression == null)
                return;

            // The source expression is refreshed first so that HasValidationError and SourceValue
            // reflect current data before any comparison.
            sourceExpression.UpdateTarget();
            if (this.HasValidationError)
            {
                if (IsShownValidationError)
                    ShowMessageBox();

                if (IsRestoreOnValidationError)
                    UpdateTarget(targetExpression);

                return;
            }

            string targetValue = this.EditValue as string;
            string sourceValue = SourceValue as string;
            // Skips the write when both values are null or empty, or when they are equal and
            // non-empty; for example "" against null or "a" against "a" writes nothing, but ""
            // against "a" writes.
            if (string.IsNullOrEmpty(targetValue) && string.IsNullOrEmpty(sourceValue))
                return;

            if (string.IsNullOrEmpty(sourceValue) == false && targetValue == sourceValue)
                return;

            // The binding write is bracketed by the two notifications, so both run only when a
            // value is actually pushed.
            NotifyUpdating();
            targetExpression.UpdateSource();
            NotifyUpdated();
        }

        public override void UpdateTarget()
        {
            BindingExpression targetExpression = GetTargetValueBinding();
            if (targetExpression == null)
                return;

            BindingExpression sourceExpression = GetSourceValueBinding(targetExpression);
            if (sourceExpression == null)
                return;

            sourceExpression.UpdateTarget();
            // Unlike UpdateSource, this path has no validation or equality check after refreshing
            // the source.
            UpdateTarget(targetExpression);
        }

        private BindingExpression GetTargetValueBinding()
        {
            BindingExpression targetExpression = null;
            // The multi-binding is checked first; a plain binding is looked up only when there is
            // none.
            var multiBindingExpression = BindingOperations.GetMultiBindingExpression(this, BaseEdit.EditValueProperty);
            if (multiBindingExpression == null)
                targetExpression = this.GetBindingExpression(BaseEdit.EditValueProperty);
            else
            {
                foreach (BindingExpression bindingExpression in multiBindingExpression.BindingExpressions)
                {
                    // Children without a Path are skipped; if no path matches, null is returned
                    // and both update methods return without doing anything.
                    if (bindingExpression.ParentBinding.Path == null || bindingExpression.ParentBinding.Path.Path != this.ActualSourcePropertyName)
                        continue;

                    targetExpression = bindingExpression;
                    break;
                }
            }

            return targetExpression;
        }

        private void CustomButtonEditBase_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete || e.Key == Key.Back)
            {
                // A partial selection falls through unhandled; the value is set to an empty
                // string, not null.
                if (this.EditValue != null && string.IsNullOrEmpty(this.SelectedText) == false && this.SelectedText == this.EditValue.ToString())
                {
                    this.EditValue = string.Empty;
                    e.Handled = true;
                }
            }
        }
    }
}
