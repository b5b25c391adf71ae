/*
 * Holds UI elements that must each implement IInputViewControl, or the casts throw, and ranks them
 * by their InputObject: highest ZOrder, first and last by reading position (Y, then X), and new
 * collections sorted by ZOrder.
 */
using TELRIVIA.MLV5.Common.Input.Data;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;


namespace TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls
{
	public class ArrayOfHeaderControl : ObservableCollection<UIElement>
	{
		public UIElement TopControl
		{
			get
			{
				// Returns the first item of the sort, so the highest ZOrder; an empty collection
				// gives null.
				foreach (UIElement oControl in this.OrderByDescending(oItem => ((IInputViewControl)oItem).InputObject.ZOrder))
				{
					return oControl;
				}

				return null;
			}
		}

		public InputObject TopPositionObject
		{
			get
			{
				// Smallest Y wins, then smallest X, then highest ZOrder; for example X 10, Y 5
				// comes before X 0, Y 8.
				foreach (UIElement oControl in this.OrderBy(oItem => ((IInputViewControl)oItem).InputObject.Y).ThenBy(oItem => ((IInputViewControl)oItem).InputObject.X).ThenByDescending(oItem => ((IInputViewControl)oItem).InputObject.ZOrder))
				{
					return ((IInputViewControl)oControl).InputObject;
				}

				return null;
			}
		}

		public InputObject LastPositionObject
		{
			get
			{
				// Reverses the two position keys, and a tie goes to the lower ZOrder.
				foreach (UIElement oControl in this.OrderByDescending(oItem => ((IInputViewControl)oItem).InputObject.Y).ThenByDescending(oItem => ((IInputViewControl)oItem).InputObject.X).ThenBy(oItem => ((IInputViewControl)oItem).InputObject.ZOrder))
				{
					return ((IInputViewControl)oControl).InputObject;
				}

				return null;
			}
		}

		public void AddControls(IEnumerable<UIElement> oControls)
		{
			foreach (UIElement oUIElement in oControls)
			{
				// Skips elements already present, so repeated calls add nothing twice.
				if (this.Contains(oUIElement) == false)
				{
					this.Add(oUIElement);
				}
			}
		}

		public void NotifyCollectionChanged()
		{
			// A Reset tells bound views to reread the whole collection.
			this.OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
		}

		public ArrayOfHeaderControl GetAscendingZOrder()
		{
			ArrayOfHeaderControl oControls = new ArrayOfHeaderControl();
			// OrderBy is stable, so elements with equal ZOrder keep their insertion order.
			foreach (UIElement oControl in 	this.OrderBy(oItem => (oItem as IInputViewControl).InputObject.ZOrder))
			{
				oControls.Add(oControl);
			}
			return oControls;
		}

		public ArrayOfHeaderControl GetDescendingZOrder()
		{
			ArrayOfHeaderControl oControls = new ArrayOfHeaderControl();
			foreach (UIElement oControl in this.OrderByDescending(oItem => (oItem as IInputViewControl).InputObject.ZOrder))
			{
				oControls.Add(oControl);
			}
			return oControls;
		}

	}
}
