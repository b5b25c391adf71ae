/*
 * Multiple-layout settings: a multiple flag, orientation, arrangement, sheet size, gaps and counts
 * in both directions. Values live in private fields whose initializers are the defaults. Each
 * setter writes its field and raises NotifyPropertyChanged only when the value changes. Clone
 * writes the clone's fields directly, so building a copy raises no notifications.
 */
using System;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;

namespace TELRIVIA.MLV5.IMConvert.File.Data
{
    [Serializable]
    public class MultipleSettings : MLDataBase
    {
        #region private
        /// <summary>
        /// The defaults are: multiple layout off, an 80 by 80 sheet and one item vertically and
        /// horizontally.
        /// </summary>
        private Boolean m_bIsMultiple = false;
        private EnumOrientation m_eOrientation;
        private EnumArrangement m_eArangement;
        private int m_nSheetWidth = 80;
        private int m_nSheetHeight = 80;
        /// <summary>
        /// The gap fields have no initializer and start at 0, like Orientation and Arrangement,
        /// which start at their enums' zero values.
        /// </summary>
        private int m_nGapWidth;
        private int m_nGapHeight;
        private int m_nVerticalNumber = 1;
        private int m_nHorizontalNumber = 1;
        #endregion

        #region Public Property
        public Boolean IsMultiple
        {
            get
            {
                return m_bIsMultiple;
            }
            set
            {
                if (value != m_bIsMultiple)
                {
                    m_bIsMultiple = value; NotifyPropertyChanged("IsMultiple");
                }
            }
        }

        public EnumOrientation Orientation
        {
            get
            {
                return m_eOrientation;
            }
            set
            {
                if (value != m_eOrientation)
                {
                    m_eOrientation = value; NotifyPropertyChanged("Orientation");
                }
            }
        }
        public EnumArrangement Arrangement
        {
            get
            {
                return m_eArangement;
            }
            set
            {
                if (value != m_eArangement)
                {
                    m_eArangement = value; NotifyPropertyChanged("Arrangement");
                }
            }
        }

        public int SheetWidth
        {
            get
            {
                return m_nSheetWidth;
            }
            set
            {
                // Example: on a new instance, setting 80 matches the initializer and raises
                // nothing, while setting 100 stores it and raises SheetWidth.
                if (value != m_nSheetWidth)
                {
                    m_nSheetWidth = value;
                    NotifyPropertyChanged("SheetWidth");
                }
            }
        }


        public int SheetHeight
        {
            get
            {
                return m_nSheetHeight;
            }
            set
            {
                // Every setter in this class uses the same compare-then-notify rule, so listeners
                // see one notification per actual change.
                if (value != m_nSheetHeight)
                { m_nSheetHeight = value; NotifyPropertyChanged("SheetHeight"); }
            }
        }

        public int GapWidth
        {
            get
            {
                return m_nGapWidth;
            }
            set
            {
                if (value != m_nGapWidth)
                {
                    m_nGapWidth = value; NotifyPropertyChanged("GapWidth");
                }
            }
        }

        public int GapHeight
        {
            get
            {
                return m_nGapHeight;
            }
            set
            {
                if (value != m_nGapHeight)
                {
                    m_nGapHeight = value;
                    NotifyPropertyChanged("GapHeight");
                }
            }
        }

        public int VerticalNumber
        {
            get
            {
                return m_nVerticalNumber;
            }
            set
            {
                if (value != m_nVerticalNumber)
                {
                    m_nVerticalNumber = value;
                    NotifyPropertyChanged("VerticalNumber");
                }
            }
        }

        public int HorizontalNumber
        {
            get
            {
                return m_nHorizontalNumber;
            }
            set
            {
                if (value != m_nHorizontalNumber)
                {
                    m_nHorizontalNumber = value;
                    NotifyPropertyChanged("HorizontalNumber");
                }
            }
        }
        #endregion

        #region Function
        /// <summary>
        /// オブジェクトの複製を生成する。
        /// </summary>
        /// <returns>複製生成されたオブジェクト</returns>
        public override object Clone()
        {
            // Writing fields instead of properties skips the setters' comparisons and
            // notifications, so nothing is raised while the clone is filled. The source's values
            // are read through its getters.
            MultipleSettings clone = new MultipleSettings();

            clone.m_bIsMultiple = this.IsMultiple;
            clone.m_eOrientation = this.Orientation;
            clone.m_eArangement = this.Arrangement;
            clone.m_nSheetWidth = this.SheetWidth;
            clone.m_nSheetHeight = this.SheetHeight;
            clone.m_nGapWidth = this.GapWidth;
            clone.m_nGapHeight = this.GapHeight;
            clone.m_nVerticalNumber = this.VerticalNumber;
            clone.m_nHorizontalNumber = this.HorizontalNumber;

            return clone;
        }
        #endregion
    }
}
