/*
 * Stores a column's name and width, and each setter raises a change notification only when the new
 * value differs from the stored one.
 */
using System;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// カラム情報
    /// </summary>
    [Serializable]
    public class ColumnProperty
        : MLDataBase
    {
        private string _name;
        private double _columnWidth;

        public ColumnProperty()
        {
            // A new column starts with an empty name and zero width.
            this._name = string.Empty;
            this._columnWidth = 0d;
        }

        public string Name
        {
            get { return this._name; }
            set
            {
                if (this._name == value)
                {
                    return;
                }
                this._name = value;
                this.NotifyPropertyChanged("Name");
            }
        }

        public double ColumnWidth
        {
            get { return this._columnWidth; }
            set
            {
                // Compared with ==, so NaN never equals itself and assigning NaN again still
                // notifies.
                if (this._columnWidth == value)
                {
                    return;
                }
                this._columnWidth = value;
                this.NotifyPropertyChanged("ColumnWidth");
            }
        }

        public override object Clone()
        {
            // The fields are set directly, so building the copy raises no change notification.
            return new ColumnProperty()
            {
                _name = this._name,
                _columnWidth = this._columnWidth
            };
        }
    }
}
