/*
 * Display settings that hold one sheet rotation, defaulting to Rotation0. Clone builds a new
 * instance and copies that rotation, and DesignSettings.Clone uses it for FrontDisplaySettings.
 */
using System;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;

namespace TELRIVIA.MLV5.IMConvert.File.Data
{
    [Serializable]
    public class DisplaySettings : MLDataBase
    {
        #region Constructor
        public DisplaySettings()
            : base()
        {
            SheetRotation = EnumRotation.Rotation0;
        }
        #endregion

        #region Public Property
        public EnumRotation SheetRotation
        {
            get; set;
        }
        #endregion

        #region Function
        /// <summary>
        /// オブジェクトの複製を生成する。
        /// </summary>
        /// <returns>複製生成されたオブジェクト</returns>
        public override object Clone()
        {
            DisplaySettings clone = new DisplaySettings();

            clone.SheetRotation = this.SheetRotation;
            
            return clone;
        }
        #endregion
    }
}
