/*
 * Tracks which grid columns are shown: conversion value, conversion range, condition, and the ten
 * value columns A to J, which are kept in a Boolean array. Each property raises a change
 * notification only when its value actually changes. The overloads taking EnumTableDataColumn send
 * the three fixed columns to their properties and the value columns to the EnumTableCell
 * overloads. Those overloads index the array by the cell's numeric value and throw
 * InvalidOperationException when the array is null or too short.
 */
using System;

namespace TELRIVIA.MLV5.Common.Table.Data
{
    /// <summary>列表示選択</summary>
    [Serializable]
    public class ColumnSelection : MLDataBase
    {
        #region "Properties"
        /// <summary>変換値</summary>
        public Boolean IsConvValueVisibility
        {
            get { return m_bIsConvValueVisibility; }
            set
            {
                // The equality check stops a repeated assignment from raising PropertyChanged, so
                // bound views refresh only on real changes.
                if (value != m_bIsConvValueVisibility)
                {
                    m_bIsConvValueVisibility = value;
                    NotifyPropertyChanged("IsConvValueVisibility");
                }
            }
        }
        private Boolean m_bIsConvValueVisibility = true;

        /// <summary>変換範囲</summary>
        public Boolean IsConvRangeVisibility
        {
            get { return m_bIsConvRangeVisibility; }
            set
            {
                if (value != m_bIsConvRangeVisibility)
                {
                    m_bIsConvRangeVisibility = value;
                    NotifyPropertyChanged("IsConvRangeVisibility");
                }
            }
        }
        private Boolean m_bIsConvRangeVisibility = true;

        /// <summary>条件</summary>
        public Boolean IsConditionVisibility
        {
            get { return m_bIsConditionVisibility; }
            set
            {
                if (value != m_bIsConditionVisibility)
                {
                    m_bIsConditionVisibility = value;
                    NotifyPropertyChanged("IsConditionVisibility");
                }
            }
        }
        private Boolean m_bIsConditionVisibility = true;

        /// <summary>値A～J</summary>
        public Boolean[] IsValueVisibility
        {
            get { return m_bIsValueVisibility; }
            set
            {
                // For the array this compares references, so assigning the same array again raises
                // no notification, even after its elements were edited.
                if (value != m_bIsValueVisibility)
                {
                    m_bIsValueVisibility = value;
                    NotifyPropertyChanged("IsValueVisibility");
                }
            }
        }
        /// <summary>
        /// Ten flags indexed by the cell's numeric value. The first five start visible and the last
        /// five start hidden.
        /// </summary>
        private Boolean[] m_bIsValueVisibility = new Boolean[] { true/*A*/, true/*B*/, true/*C*/, true/*D*/, true/*E*/
                                                               , false/*F*/, false/*G*/, false/*H*/, false/*I*/, false/*J*/
                                                               };


        #endregion

        #region "Method"
        /// <summary>複製を作成</summary>
        public override Object Clone()
        {
            ColumnSelection oItem = new ColumnSelection()
            {
                IsConvRangeVisibility = this.IsConvRangeVisibility,
                IsConvValueVisibility = this.IsConvValueVisibility,
                IsConditionVisibility = this.IsConditionVisibility,
            };

            if (IsValueVisibility != null)
            {
                // The array is copied instead of shared, so toggling a value column on the clone
                // leaves this instance's flags unchanged.
                oItem.IsValueVisibility = this.IsValueVisibility.Clone() as Boolean[];
            }
            else
            {
                // A null array stays null on the clone, and any value-column get or set on the
                // clone then throws InvalidOperationException.
                oItem.IsValueVisibility = null;
            }

            return oItem;
        }

        /// <summary>Columnを取得する</summary>
        public Boolean GetColumnVisibility(EnumTableDataColumn Column)
        {
            // For example, ValueC is sent to EnumTableCell.C and returns that cell's array flag. A
            // column outside the thirteen listed ones throws InvalidOperationException.
            switch (Column)
            {
                case EnumTableDataColumn.ConversionValue: return this.IsConvValueVisibility;
                case EnumTableDataColumn.ConversionRange: return this.IsConvRangeVisibility;
                case EnumTableDataColumn.Condition: return this.IsConditionVisibility;
                case EnumTableDataColumn.ValueA: return this.GetColumnVisibility(EnumTableCell.A);
                case EnumTableDataColumn.ValueB: return this.GetColumnVisibility(EnumTableCell.B);
                case EnumTableDataColumn.ValueC: return this.GetColumnVisibility(EnumTableCell.C);
                case EnumTableDataColumn.ValueD: return this.GetColumnVisibility(EnumTableCell.D);
                case EnumTableDataColumn.ValueE: return this.GetColumnVisibility(EnumTableCell.E);
                case EnumTableDataColumn.ValueF: return this.GetColumnVisibility(EnumTableCell.F);
                case EnumTableDataColumn.ValueG: return this.GetColumnVisibility(EnumTableCell.G);
                case EnumTableDataColumn.ValueH: return this.GetColumnVisibility(EnumTableCell.H);
                case EnumTableDataColumn.ValueI: return this.GetColumnVisibility(EnumTableCell.I);
                case EnumTableDataColumn.ValueJ: return this.GetColumnVisibility(EnumTableCell.J);
                default: throw new InvalidOperationException();
            }
        }

        /// <summary>Columnを取得する</summary>
        public Boolean GetColumnVisibility(EnumTableCell Column)
        {
            // Guards the array index: a null array, a negative cell value, or a value at or past
            // the array length throws InvalidOperationException instead of reading. For example, a
            // five-element array accepts only cell values 0 to 4.
            if ((IsValueVisibility == null) || ((int)Column < 0) || (IsValueVisibility.Length <= (int)Column))
            {
                throw new InvalidOperationException();
            }
            return IsValueVisibility[(int)Column];
        }

        /// <summary>Columnを設定する</summary>
        public void SetColumnVisibility(EnumTableDataColumn Column, Boolean IsVisible)
        {
            // Mirrors GetColumnVisibility: the three fixed columns go through their notifying
            // properties, the value columns go through the cell overload, and any other column
            // throws.
            switch (Column)
            {
                case EnumTableDataColumn.ConversionValue: this.IsConvValueVisibility = IsVisible; break;
                case EnumTableDataColumn.ConversionRange: this.IsConvRangeVisibility = IsVisible; break;
                case EnumTableDataColumn.Condition: this.IsConditionVisibility = IsVisible; break;
                case EnumTableDataColumn.ValueA: this.SetColumnVisibility(EnumTableCell.A, IsVisible); break;
                case EnumTableDataColumn.ValueB: this.SetColumnVisibility(EnumTableCell.B, IsVisible); break;
                case EnumTableDataColumn.ValueC: this.SetColumnVisibility(EnumTableCell.C, IsVisible); break;
                case EnumTableDataColumn.ValueD: this.SetColumnVisibility(EnumTableCell.D, IsVisible); break;
                case EnumTableDataColumn.ValueE: this.SetColumnVisibility(EnumTableCell.E, IsVisible); break;
                case EnumTableDataColumn.ValueF: this.SetColumnVisibility(EnumTableCell.F, IsVisible); break;
                case EnumTableDataColumn.ValueG: this.SetColumnVisibility(EnumTableCell.G, IsVisible); break;
                case EnumTableDataColumn.ValueH: this.SetColumnVisibility(EnumTableCell.H, IsVisible); break;
                case EnumTableDataColumn.ValueI: this.SetColumnVisibility(EnumTableCell.I, IsVisible); break;
                case EnumTableDataColumn.ValueJ: this.SetColumnVisibility(EnumTableCell.J, IsVisible); break;
                default: throw new InvalidOperationException();
            }
        }

        /// <summary>Columnを設定する</summary>
        public void SetColumnVisibility(EnumTableCell Column, Boolean IsVisible)
        {
            // Same bounds rule as the getter, so reads and writes accept exactly the same cell
            // values.
            if ((IsValueVisibility == null) || ((int)Column < 0) || (IsValueVisibility.Length <= (int)Column))
            {
                throw new InvalidOperationException();
            }
            // Writes straight into an element of the existing array, which bypasses the
            // IsValueVisibility setter, so no PropertyChanged is raised for this change.
            IsValueVisibility[(int)Column] = IsVisible;
        }
        #endregion
    }
}
