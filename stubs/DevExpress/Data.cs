// Stand-in for the DevExpress WPF library v21.2 (not the real one): DevExpress.Data,
// DevExpress.Data.Filtering, DevExpress.Utils, DevExpress.Utils.Localization, DevExpress.XtraGrid
// and DevExpress.XtraEditors.DXErrorProvider, as far as the suite uses them.
using System;
using System.Collections.Generic;
using System.Windows.Threading;

namespace DevExpress.Data
{
    /// <summary>Type of the values of a column that is not bound to a field of the row.</summary>
    public enum UnboundColumnType { Bound, Integer, String, Boolean, Object }

    /// <summary>Sort order of a column (a table view sorts by a column whose header is clicked).</summary>
    public enum ColumnSortOrder { None, Ascending, Descending }

    /// <summary>Runs an action later, after the events now being handled.</summary>
    public static class DelayedExecutionExtension
    {
        public static void DelayedExecute(this object source, Action action)
        {
            Dispatcher dispatcher = (source as DispatcherObject)?.Dispatcher ?? Dispatcher.CurrentDispatcher;
            dispatcher.BeginInvoke(action, DispatcherPriority.Background);
        }
    }
}

namespace DevExpress.Data.Filtering
{
    /// <summary>A filter condition over the rows of a data control.</summary>
    public abstract class CriteriaOperator
    {
    }

    public enum GroupOperatorType { And, Or }

    /// <summary>Joins several conditions with And or Or.</summary>
    public class GroupOperator : CriteriaOperator
    {
        public GroupOperatorType OperatorType { get; set; }
        public List<CriteriaOperator> Operands { get; } = new List<CriteriaOperator>();
    }

    public enum FunctionOperatorType { StartsWith, Contains }

    /// <summary>A function (such as StartsWith) applied to operands.</summary>
    public class FunctionOperator : CriteriaOperator
    {
        public FunctionOperator(FunctionOperatorType operatorType, params CriteriaOperator[] operands)
        {
            OperatorType = operatorType;
            Operands = new List<CriteriaOperator>(operands);
        }

        public FunctionOperatorType OperatorType { get; set; }
        public List<CriteriaOperator> Operands { get; }
    }

    /// <summary>The value of a property (field) of the row.</summary>
    public class OperandProperty : CriteriaOperator
    {
        public OperandProperty(string propertyName) { PropertyName = propertyName; }
        public string PropertyName { get; set; }
    }

    /// <summary>A constant operand.</summary>
    public class ConstantValue : CriteriaOperator
    {
        public ConstantValue(object value) { Value = value; }
        public object Value { get; set; }
    }
}

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }
}

namespace DevExpress.Utils.Localization
{
    /// <summary>Strings of a control, by string id; <see cref="Active"/> is the localizer in use.</summary>
    public abstract class XtraLocalizer<T> where T : struct
    {
        private static XtraLocalizer<T> active;
        private readonly Dictionary<T, string> strings = new Dictionary<T, string>();
        private bool populated;

        public static XtraLocalizer<T> Active
        {
            get { return active; }
            set { active = value; }
        }

        protected virtual void PopulateStringTable()
        {
        }

        protected void AddString(T id, string value)
        {
            strings[id] = value;
        }

        public virtual string GetLocalizedString(T id)
        {
            if (!populated)
            {
                populated = true;
                PopulateStringTable();
            }
            string value;
            return strings.TryGetValue(id, out value) ? value : id.ToString();
        }
    }
}

namespace DevExpress.XtraGrid
{
    public enum ColumnSortMode { Default }
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
    public enum ErrorType { None, Information, Warning, Critical }

    /// <summary>An error text with its kind, filled in by an <see cref="IDXDataErrorInfo"/>.</summary>
    public class ErrorInfo
    {
        public string ErrorText { get; set; } = string.Empty;
        public ErrorType ErrorType { get; set; }
    }

    /// <summary>Implemented by a row object that reports errors of its own and of its properties.</summary>
    public interface IDXDataErrorInfo
    {
        void GetPropertyError(string propertyName, ErrorInfo info);
        void GetError(ErrorInfo info);
    }
}
