/*
 * Holds grid columns that must also implement IInputViewControl, finds the first or last input
 * object by input order, adds columns without duplicates and can raise a full reset notification.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.Input.Data;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;


namespace TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls
{
    public class ArrayOfColumnControl : ObservableCollection<GridColumn>
    {
        public InputObject TopPositionObject
        {
            get
            {
                // Ascending sort puts non-main before main on equal order; the loop returns the
                // first item, or null when empty.
                foreach (GridColumn oController in this.OrderBy(oItem => ((IInputViewControl)oItem).InputObject.InputOrder).ThenBy(oItem => ((IInputViewControl)oItem).IsMain))
                {
                    return ((IInputViewControl)oController).InputObject;
                }
                return null;
            }
        }
        public InputObject LastPositionObject
        {
            get
            {
                // Descending sort mirrors TopPositionObject, so on equal order the main column
                // wins.
                foreach (GridColumn oController in this.OrderByDescending(oItem => ((IInputViewControl)oItem).InputObject.InputOrder).ThenByDescending(oItem => ((IInputViewControl)oItem).IsMain))
                {
                    return ((IInputViewControl)oController).InputObject;
                }
                return null;
            }
        }

        public void AddControls(IEnumerable<GridColumn> oControls)
        {
            foreach (GridColumn oControl in oControls)
            {
                // Also skips repeats within oControls, since earlier ones are already added.
                if (!this.Contains(oControl))
                {
                    this.Add(oControl);
                }
            }
        }

        public void NotifyCollectionChanged()
        {
            // Reset makes listeners reread the whole collection rather than one change.
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
