/*
 * Gathers the settings of one design: the printer model and value, the label sheet, multiple
 * layout, print details, front design objects, front display settings and the coordinate unit. The
 * constructor gives every nested settings object a new default instance. Clone deep-copies each
 * one through its own Clone, so a cloned design shares no nested settings object with its source.
 */
using System;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.IMConvert.File.Data
{
    [Serializable]
    public class DesignSettings : MLDataBase
    {
        #region Public Property

        public string PrinterModel
        {
            get; set;
        }
        public double PrinterDpm
        {
            get; set;
        }
        public SheetSettings SheetSettings //ラベル物理情報
        {
            get; set;
        }
        public MultipleSettings MultipleSettings //多面取設定
        {
            get; set;
        }
        public PrintDetailSettings PrintDetailSettings //印字設定
        {
            get; set;
        }

        public DesignObjectSettings FrontSettings //表面設計情報
        {
            get; set;
        }

        public EnumCoordinateUnit CoordinateUnit //座標単位
        {
            get; set;
        }

        public DisplaySettings FrontDisplaySettings //表面表示設定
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
            // The new instance already holds default nested objects from the constructor. Each one
            // is replaced below by a clone or by null, so the copy repeats the source's nulls
            // instead of keeping those defaults.
            DesignSettings clone = new DesignSettings();

            clone.PrinterModel = this.PrinterModel;
            clone.PrinterDpm = this.PrinterDpm;
            if (SheetSettings != null)
            {
                clone.SheetSettings = SheetSettings.Clone() as SheetSettings;
            }
            else
            {
                clone.SheetSettings = null;
            }
            if (MultipleSettings != null)
            {
                clone.MultipleSettings = MultipleSettings.Clone() as MultipleSettings;
            }
            else
            {
                clone.MultipleSettings = null;
            }
            if (PrintDetailSettings != null)
            {
                clone.PrintDetailSettings = PrintDetailSettings.Clone() as PrintDetailSettings;
            }
            else
            {
                clone.PrintDetailSettings = null;
            }
            if (FrontSettings != null)
            {
                // FrontSettings.Clone copies the design object list element by element, so the
                // clone's design objects are separate instances.
                clone.FrontSettings = FrontSettings.Clone() as DesignObjectSettings;
            }
            else
            {
                clone.FrontSettings = null;
            }
            clone.CoordinateUnit = this.CoordinateUnit;
            
            if (FrontDisplaySettings != null)
            {
                clone.FrontDisplaySettings = FrontDisplaySettings.Clone() as DisplaySettings;
            }
            else
            {
                clone.FrontDisplaySettings = null;
            }

            return clone;
        }
        #endregion

        #region Constructor
        /// <summary>
        /// A newly built design has no null nested settings, with PrinterDpm at 8 and coordinates
        /// in Dot. The nested settings become null only by explicit assignment or by cloning a
        /// source that held null.
        /// </summary>
        public DesignSettings()
            : base()
        {
            PrinterModel = string.Empty;
            PrinterDpm = 8;
            SheetSettings = new SheetSettings();
            MultipleSettings = new MultipleSettings();
            PrintDetailSettings = new PrintDetailSettings();
            FrontSettings = new DesignObjectSettings();
            CoordinateUnit = EnumCoordinateUnit.Dot;
            FrontDisplaySettings = new DisplaySettings();
        }
        #endregion

    }
}
