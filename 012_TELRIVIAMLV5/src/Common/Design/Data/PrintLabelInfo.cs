/*
 * Holds a list of generated commands and the data for one command, and makes deep copies of both.
 * Each GeneratedCommand carries a key and sub-key, a locate flag, a rotation, an X/Y position and
 * an optional byte payload. Every property setter raises a change notification on each assignment,
 * even when the value is unchanged. ArrayOfGeneratedCommand.Clone calls GeneratedCommand.Clone on
 * each item, so a copied list shares neither its commands nor their byte buffers with the source.
 */
using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// Generated command collection class.
    /// </summary>
    [Serializable]
    public class ArrayOfGeneratedCommand : MLDataCollectionBase<GeneratedCommand>
    {
        /// <summary>
        /// Copy from source object to this object and return this object.
        /// </summary>
        public override object Clone()
        {
            // Builds a new collection and fills it with a clone of each element, in the same order
            // as the source. Editing a copied command therefore leaves the original untouched.
            ArrayOfGeneratedCommand dwcResult = new ArrayOfGeneratedCommand();

            foreach (GeneratedCommand oCommand in this)
            {
                dwcResult.Add((oCommand.Clone() as GeneratedCommand));
            }
            return dwcResult;
        }

        /// <summary>
        /// Exists this ArrayOfGeneratedCommand
        /// </summary>
        public bool IsExists()
        {
            // Reports whether the list has any items: a Count of 0 gives false, and a Count of 1
            // or more gives true.
            if (this.Count < 1)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Generate data class
    /// </summary>
    [Serializable]
    public class GeneratedCommand : MLDataBase
    {
        /// <summary>
        /// GeneratedCommand
        /// </summary>
        public GeneratedCommand()
        {
            // Defaults are empty key strings, not located, Rotation0, position (0,0) and no
            // payload. An instance made here and never assigned has a null BinaryData.
            m_sKey = string.Empty;
            m_sSubKey = string.Empty;
            m_bIsLocate = false;
            m_eRotation = EnumRotation.Rotation0;
            m_nX = 0;
            m_nY = 0;
            m_oBinaryData = null;
        }

        #region Key
        /// <summary>
        /// Key
        /// </summary>
        private string m_sKey;
        /// <summary>
        /// Key property
        /// </summary>
        public string Key
        {
            get { return m_sKey; }
            set
            {
                if (m_sKey != value)
                {
                    m_sKey = value;
                }
                // The notification sits outside the if, so listeners hear of every assignment,
                // including one that repeats the current value. The other setters in this class
                // follow the same pattern.
                this.NotifyPropertyChanged(GeneratedCommand.KeyPropertyName);
            }
        }
        /// <summary>
        /// Key property name
        /// </summary>
        public static string KeyPropertyName
        {
            get { return "Key"; }
        }
        #endregion
        #region SubKey
        /// <summary>
        /// SubKey
        /// </summary>
        private string m_sSubKey;
        /// <summary>
        /// SubKey property
        /// </summary>
        public string SubKey
        {
            get { return m_sSubKey; }
            set
            {
                if (m_sSubKey != value)
                {
                    m_sSubKey = value;
                }
                this.NotifyPropertyChanged(GeneratedCommand.SubKeyPropertyName);
            }
        }
        /// <summary>
        /// SubKey property name
        /// </summary>
        public static string SubKeyPropertyName
        {
            get { return "SubKey"; }
        }
        #endregion
        #region IsLocate
        /// <summary>
        /// IsLocate
        /// </summary>
        private bool m_bIsLocate;
        /// <summary>
        /// IsLocate property
        /// </summary>
        public bool IsLocate
        {
            get { return m_bIsLocate; }
            set
            {
                if (m_bIsLocate != value)
                {
                    m_bIsLocate = value;
                }
                this.NotifyPropertyChanged(GeneratedCommand.IsLocatePropertyName);
            }
        }
        /// <summary>
        /// IsLocate property name
        /// </summary>
        public static string IsLocatePropertyName
        {
            get { return "IsLocate"; }
        }
        #endregion
        #region Rotation
        /// <summary>
        /// Rotation
        /// </summary>
        private EnumRotation m_eRotation;
        /// <summary>
        /// Rotation property
        /// </summary>
        public EnumRotation Rotation
        {
            get { return m_eRotation; }
            set
            {
                if (m_eRotation != value)
                {
                    m_eRotation = value;
                }
                this.NotifyPropertyChanged(GeneratedCommand.RotationPropertyName);
            }
        }
        /// <summary>
        /// Rotation property name
        /// </summary>
        public static string RotationPropertyName
        {
            get { return "Rotation"; }
        }
        #endregion
        #region X
        /// <summary>
        /// X
        /// </summary>
        private int m_nX;
        /// <summary>
        /// X property
        /// </summary>
        public int X
        {
            get { return m_nX; }
            set
            {
                if (m_nX != value)
                {
                    m_nX = value;
                }
                this.NotifyPropertyChanged(GeneratedCommand.XPropertyName);
            }
        }
        /// <summary>
        /// X property name
        /// </summary>
        public static string XPropertyName
        {
            get { return "X"; }
        }
        #endregion
        #region Y
        /// <summary>
        /// Y
        /// </summary>
        private int m_nY;
        /// <summary>
        /// Y property
        /// </summary>
        public int Y
        {
            get { return m_nY; }
            set
            {
                if (m_nY != value)
                {
                    m_nY = value;
                }
                this.NotifyPropertyChanged(GeneratedCommand.YPropertyName);
            }
        }
        /// <summary>
        /// Y property name
        /// </summary>
        public static string YPropertyName
        {
            get { return "Y"; }
        }
        #endregion
        #region BinaryData
        /// <summary>
        /// BinaryData
        /// </summary>
        private Byte[] m_oBinaryData;
        /// <summary>
        /// BinaryData property
        /// </summary>
        public Byte[] BinaryData
        {
            get { return m_oBinaryData; }
            set
            {
                // This compares array references, not contents, so a different array with the same
                // bytes counts as a change. Either way the notification below is raised.
                if (m_oBinaryData != value)
                {
                    m_oBinaryData = value;
                }
                this.NotifyPropertyChanged(GeneratedCommand.BinaryDataPropertyName);
            }
        }
        /// <summary>
        /// BinaryData property name
        /// </summary>
        public static string BinaryDataPropertyName
        {
            get { return "BinaryData"; }
        }
        #endregion

        /// <summary>
        /// Copy from source object to this object and return this object.
        /// </summary>
        public override object Clone()
        {
            // Values are copied through the public setters, so building the copy raises one change
            // notification for each of the seven properties on the new object.
            GeneratedCommand oResult = new GeneratedCommand();

            #region Copy all propperties

            oResult.Key = this.Key;
            oResult.SubKey = this.SubKey;
            oResult.IsLocate = this.IsLocate;
            oResult.Rotation = this.Rotation;
            oResult.X = this.X;
            oResult.Y = this.Y;
            // Array.Clone gives the copy its own byte buffer, so writing to one command's bytes
            // does not show in the other. A null payload stays null.
            if (this.BinaryData != null)
            {
                oResult.BinaryData = this.BinaryData.Clone() as Byte[];
            }
            else
            {
                oResult.BinaryData = null;
            }
            #endregion

            return oResult;
        }
    }
}
