/*
 * Holds the current design (print) settings and derives printer, unit and density values from them
 * for the rest of the program. Assigning Settings moves the PropertyChanged subscription from the
 * old settings object to the new one, then raises SettingsChanged. It also raises PrinterChanged
 * when the printer model differs, or when either the old or the new value is null. Later edits to
 * PrinterModel or PrinterDpm on the attached settings also raise PrinterChanged. Printer,
 * PrinterInfo, DotDensity and HasBack look up Manager.Printer by the settings' model on every
 * read, and fall back to null, 8 or false.
 */
using System;
using System.ComponentModel;

namespace TELRIVIA.MLV5.Common.Design
{
    public class ManagerBase : CommonManagerBase
    {
        /// <summary>
        /// Null until a subclass assigns Settings; the getters below treat null as no design being
        /// loaded.
        /// </summary>
        private Data.DesignSettings m_oDesignSettings = null;

        //[개발자 참조] 인쇄설정 변경 완료
        public event EventHandler SettingsChanged;
        //[개발자 참조] 프린터가 변경됨 (현재 화면 & 데이터도 리셋 해야함)
        public event EventHandler PrinterChanged;

        public bool HasSettings => m_oDesignSettings != null;

        //[개발자 주석] 인쇄설정
        public Data.DesignSettings Settings
        {
            get => m_oDesignSettings;
            protected set
            {
                // Assigning the same instance again does nothing, so no events fire.
                if (m_oDesignSettings != value)
                {
                    //[개발자 주석] 프린터 모델이 변경되었는가
                    bool bPrinterChanged = true;
                    if (m_oDesignSettings != null && value != null)
                        bPrinterChanged = m_oDesignSettings.PrinterModel != value.PrinterModel;

                    // Detaching first keeps edits to a replaced settings object from raising
                    // PrinterChanged here.
                    if (m_oDesignSettings != null)
                        m_oDesignSettings.PropertyChanged -= DesignSettings_PropertyChanged;

                    //[개발자 주석] 신규 설정
                    m_oDesignSettings = value;
                    if (m_oDesignSettings != null)
                        m_oDesignSettings.PropertyChanged += DesignSettings_PropertyChanged;

                    //[개발자 주석] 설정 변경됨
                    SettingsChanged?.Invoke(this, new System.EventArgs());

                    // Raised after SettingsChanged, so PrinterChanged listeners already see the
                    // new settings.
                    if (bPrinterChanged) NotifyPrinterChanged();
                }
            }
        }
        public EnumCoordinateUnit CoordinateUnit => m_oDesignSettings == null ? EnumCoordinateUnit.Mm : m_oDesignSettings.CoordinateUnit;
        public string CoordinateUnitString => GetCoordinateUnitString(CoordinateUnit);

        //[개발자 주석] 바인딩을 위한 프로퍼티 처리
        public Printer.Printer Printer
        {
            get
            {
                try
                {
                    // Any exception during the lookup is swallowed and null is returned.
                    if (Manager.Printer.HasPrinters && m_oDesignSettings != null)
                        return Manager.Printer.Printers[m_oDesignSettings.PrinterModel];
                }
                catch { }

                return null;
            }
        }
        public Printer.PrinterInfo PrinterInfo
        {
            get
            {
                try
                {
                    return Printer?.PrinterInfo;
                }
                catch { }

                return null;
            }
        }
        /// <summary>
        /// Dots per millimetre; 8 is used when no printer info can be resolved.
        /// </summary>
        public double DotDensity => PrinterInfo == null ? 8d : PrinterInfo.Device.Dpm;

        //[개발자 주석] 양면 출력 지원여부
        public bool IsDoubleSheet => HasFront & HasBack;
        //[개발자 주석] 전면 인쇄여부
        public bool HasFront => m_oDesignSettings != null;
        //[개발자 주석] 후면 인쇄여부
        public bool HasBack
        {
            get
            {
                try
                {
                    // Comparing with true turns a null PrinterInfo into false.
                    return PrinterInfo?.Device.BothSide == true;
                }
                catch { }
                return false;
            }
        }
        /// <summary>
        /// 인쇄할 내용이 있는가
        /// </summary>
        public bool HasDesignObjects
        {
            get
            {
                // Back objects count only when the resolved printer prints both sides.
                if (Settings.FrontSettings.DesignObjects.Count > 0 || (HasBack && Settings.BackSettings.DesignObjects.Count > 0))
                    return true;

                return false;
            }
        }

        #region 좌표 단위 문자열
        public string GetCoordinateUnitString(EnumCoordinateUnit eUnit)
        {
            switch (eUnit)
            {
                case EnumCoordinateUnit.Dot:
                    return GetBaseString("CoordinateUnit.Dot");
                case EnumCoordinateUnit.Mm:
                    return GetBaseString("CoordinateUnit.Mm");
                case EnumCoordinateUnit.Inch:
                    return GetBaseString("CoordinateUnit.Inch");
                default: return string.Empty;
            }
        }
        #endregion

        #region Event
        public ManagerBase() : base("Common/Design/String.xaml")
        {
            // Each new instance replaces the one registered in Manager.Design.
            Manager.Design = this;
        }
        private void NotifyPrinterChanged() => PrinterChanged?.Invoke(this, new System.EventArgs());

        private void DesignSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these two property names count as a printer change; other edits are ignored
            // here.
            switch (e.PropertyName)
            {
                case "PrinterModel":
                case "PrinterDpm":
                    NotifyPrinterChanged();
                    break;
            }
        }
        #endregion
    }
}
