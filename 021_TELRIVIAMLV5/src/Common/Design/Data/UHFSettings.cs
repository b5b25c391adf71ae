/*
 * Holds the settings of a UHF item: whether EPC and USER data are pasted text or taken from a
 * variable, the communication band and IC chip, input format, user start block, data protection
 * locks, access and kill passwords, and a paper transport flag. Each setter stores and notifies
 * only on change; the ICChip and lock setters also notify the computed IsEnableEPC, IsEnableUSER
 * and IsEnableAccessPassword, which are derived from those fields and kept out of XML.
 * VariableChanged rebroadcasts the variable-related names without changing data, and Clone builds
 * a copy with cloned VariableNumber objects.
 */
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using System;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public class UHFSettings : MLDataBase
    {
        private EnumDataType m_eDataTypeUHF;
        private EnumCommunicationBand m_eCommunicationBand;
        private EnumICChip m_eICChip;
        private string m_sPasteDataEPC;
        private string m_sPasteDataUSER;
        private EnumVariableReference m_eVariableReferenceEPC;
        /// <summary>
        /// Both VariableNumber fields are created in the constructor, so a fresh instance never
        /// holds a null number; a null can come only through a setter, and Clone keeps it null.
        /// </summary>
        private VariableNumber m_oVariableNumberEPC;
        private EnumVariableReference m_eVariableReferenceUSER;
        private VariableNumber m_oVariableNumberUSER;
        /// <summary>
        /// Starts from Const.IsRemoveTrailingSpaces.Default, which is true.
        /// </summary>
        private bool m_bIsRemoveTrailingSpaces;
        private EnumInputFormat m_eInputFormat;
        /// <summary>
        /// Starts at 0; the setter does not check any range.
        /// </summary>
        private int m_nUserStartBlock;
        private bool m_bICTagDataProtection;
        private EnumDataProtectionLock m_eDataProtectionLockEPC;
        private EnumDataProtectionLock m_eDataProtectionLockUSER;
        /// <summary>
        /// Starts from Const.Password.Default, like the kill password; the setters store any string
        /// as given.
        /// </summary>
        private string m_sAccessPassword;
        private EnumDataProtectionLock m_eDataProtectionLock;
        private bool m_bICTagDisablePassword;
        private string m_sKillPassword;
        private EnumKillCodeLock m_eKillCodeLock;
        private bool m_bDisablePaperTransport;
        private string m_sDisableTooltip;
        private bool m_bIsMonzaR6;
        private bool m_bIsDisableUSER;


        #region 定数
        public class Const
        {
            internal struct IsRemoveTrailingSpaces
            {
                internal const Boolean Default = true;
            }

            public struct Password
            {
                /// <summary>
                /// MinLength and ManLength are both 8; no code in this class checks a password
                /// against them.
                /// </summary>
                public const Int32 MinLength = 8;
                public const Int32 ManLength = 8;
                public const String Default = "00000000";
            }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// Gives every field an explicit start value: both data areas start as empty pasted text
        /// with local variable references, no IC chip is selected, and all three protection locks
        /// start at Mask.
        /// </summary>
        public UHFSettings()
        {
            m_eDataTypeUHF = EnumDataType.Paste;
            m_sPasteDataEPC = String.Empty;
            m_eVariableReferenceEPC = EnumVariableReference.Local;
            m_oVariableNumberEPC = new VariableNumber();
            m_sPasteDataUSER = String.Empty;
            m_eVariableReferenceUSER = EnumVariableReference.Local;
            m_oVariableNumberUSER = new VariableNumber();
            m_eCommunicationBand = EnumCommunicationBand.UHF;
            m_eICChip = EnumICChip.None;
            m_bIsRemoveTrailingSpaces = UHFSettings.Const.IsRemoveTrailingSpaces.Default;
            m_eInputFormat = EnumInputFormat.ASCII;
            m_nUserStartBlock = 0;
            m_bICTagDataProtection = false;
            m_eDataProtectionLockEPC = EnumDataProtectionLock.Mask;
            m_eDataProtectionLockUSER = EnumDataProtectionLock.Mask;
            m_sAccessPassword = UHFSettings.Const.Password.Default;
            m_eDataProtectionLock = EnumDataProtectionLock.Mask;
            m_bICTagDisablePassword = false;
            m_sKillPassword = UHFSettings.Const.Password.Default;
            m_eKillCodeLock = EnumKillCodeLock.PasswordLock;
            m_bDisablePaperTransport = false;
            m_sDisableTooltip = String.Empty;
            m_bIsMonzaR6 = false;
            m_bIsDisableUSER = false;
        }
        #endregion

        #region プロパティ

        public EnumDataType DataTypeUHF
        {
            get
            {
                return m_eDataTypeUHF;
            }
            set
            {
                if (value != m_eDataTypeUHF)
                {
                    m_eDataTypeUHF= value;
                    NotifyPropertyChanged("DataTypeUHF");
                }
            }
        }

        public String PasteDataEPC
        {
            get
            {
                return m_sPasteDataEPC;
            }
            set
            {
                if (value != m_sPasteDataEPC)
                {
                    m_sPasteDataEPC = value;
                    NotifyPropertyChanged("PasteDataEPC");
                }
            }
        }

        public EnumVariableReference VariableReferenceEPC
        {
            get
            {
                return m_eVariableReferenceEPC;
            }
            set
            {
                if (value != m_eVariableReferenceEPC)
                {
                    m_eVariableReferenceEPC = value;
                    NotifyPropertyChanged("VariableReferenceEPC");
                }
            }
        }

        public VariableNumber VariableNumberEPC
        {
            get
            {
                return m_oVariableNumberEPC;
            }
            set
            {
                // Compares references, so assigning a different instance with equal content still
                // notifies, while edits made inside the current instance raise nothing here;
                // VariableChanged can re-raise these names on demand.
                if (!ReferenceEquals(value, m_oVariableNumberEPC))
                {
                    m_oVariableNumberEPC = value;
                    NotifyPropertyChanged("VariableNumberEPC");
                    // VariableNameEPC is raised alongside so bindings on that name re-read when
                    // the number object is replaced.
                    NotifyPropertyChanged("VariableNameEPC");
                }
            }
        }

        public String PasteDataUSER
        {
            get
            {
                return m_sPasteDataUSER;
            }
            set
            {
                if (value != m_sPasteDataUSER)
                {
                    m_sPasteDataUSER = value;
                    NotifyPropertyChanged("PasteDataUSER");
                }
            }
        }

        public EnumVariableReference VariableReferenceUSER
        {
            get
            {
                return m_eVariableReferenceUSER;
            }
            set
            {
                if (value != m_eVariableReferenceUSER)
                {
                    m_eVariableReferenceUSER = value;
                    NotifyPropertyChanged("VariableReferenceUSER");
                }
            }
        }

        public VariableNumber VariableNumberUSER
        {
            get
            {
                return m_oVariableNumberUSER;
            }
            set
            {
                // Same reference rule as VariableNumberEPC, with VariableNameUSER raised
                // alongside.
                if (!ReferenceEquals(value, m_oVariableNumberUSER))
                {
                    m_oVariableNumberUSER = value;
                    NotifyPropertyChanged("VariableNumberUSER");
                    NotifyPropertyChanged("VariableNameUSER");
                }
            }
        }

        public EnumCommunicationBand CommunicationBand
        {
            get
            {
                return m_eCommunicationBand;
            }
            set
            {
                if (value != m_eCommunicationBand)
                {
                    m_eCommunicationBand = value;
                    NotifyPropertyChanged("CommunicationBand");
                }
            }
        }

        public EnumICChip ICChip
        {
            get
            {
                return m_eICChip;
            }
            set
            {
                if (value != m_eICChip)
                {
                    m_eICChip = value;
                    // IsEnableEPC and IsEnableUSER are computed from m_eICChip and have no
                    // setters, so their notifications have to come from here or listeners keep
                    // stale values.
                    NotifyPropertyChanged("ICChip");
                    NotifyPropertyChanged("IsEnableEPC");
                    NotifyPropertyChanged("IsEnableUSER");
                }
            }
        }

        public Boolean IsRemoveTrailingSpaces
        {
            get
            {
                return m_bIsRemoveTrailingSpaces;
            }
            set
            {
                if (value != m_bIsRemoveTrailingSpaces)
                {
                    m_bIsRemoveTrailingSpaces = value;
                    NotifyPropertyChanged("IsRemoveTrailingSpaces");
                }
            }
        }

        public EnumInputFormat InputFormat
        {
            get
            {
                return m_eInputFormat;
            }
            set
            {
                if (value != m_eInputFormat)
                {
                    m_eInputFormat = value;
                    NotifyPropertyChanged("InputFormat");
                }
            }
        }

        public Int32 UserStartBlock
        {
            get
            {
                return m_nUserStartBlock;
            }
            set
            {
                if (value != m_nUserStartBlock)
                {
                    m_nUserStartBlock = value;
                    NotifyPropertyChanged("UserStartBlock");
                }
            }
        }

        public Boolean ICTagDataProtection
        {
            get
            {
                return m_bICTagDataProtection;
            }
            set
            {
                if (value != m_bICTagDataProtection)
                {
                    m_bICTagDataProtection = value;
                    NotifyPropertyChanged("ICTagDataProtection");
                    NotifyPropertyChanged("IsEnableAccessPassword");
                }
            }
        }

        public EnumDataProtectionLock DataProtectionLockEPC
        {
            get
            {
                return m_eDataProtectionLockEPC;
            }
            set
            {
                if (value != m_eDataProtectionLockEPC)
                {
                    // IsEnableAccessPassword reads this lock, so its change is announced as well;
                    // the USER lock setter does the same.
                    m_eDataProtectionLockEPC = value;
                    NotifyPropertyChanged("DataProtectionLockEPC");
                    NotifyPropertyChanged("IsEnableAccessPassword");
                }
            }
        }

        public EnumDataProtectionLock DataProtectionLockUSER
        {
            get
            {
                return m_eDataProtectionLockUSER;
            }
            set
            {
                if (value != m_eDataProtectionLockUSER)
                {
                    m_eDataProtectionLockUSER = value;
                    NotifyPropertyChanged("DataProtectionLockUSER");
                    NotifyPropertyChanged("IsEnableAccessPassword");
                }
            }
        }

        public String AccessPassword
        {
            get
            {
                return m_sAccessPassword;
            }
            set
            {
                if (value != m_sAccessPassword)
                {
                    m_sAccessPassword = value;
                    NotifyPropertyChanged("AccessPassword");
                }
            }
        }

        public EnumDataProtectionLock DataProtectionLock
        {
            get
            {
                return m_eDataProtectionLock;
            }
            set
            {
                if (value != m_eDataProtectionLock)
                {
                    m_eDataProtectionLock = value;
                    NotifyPropertyChanged("DataProtectionLock");
                }
            }
        }

        public Boolean ICTagDisablePassword
        {
            get
            {
                return m_bICTagDisablePassword;
            }
            set
            {
                if (value != m_bICTagDisablePassword)
                {
                    m_bICTagDisablePassword = value;
                    NotifyPropertyChanged("ICTagDisablePassword");
                }
            }
        }

        public String KillPassword
        {
            get
            {
                return m_sKillPassword;
            }
            set
            {
                if (value != m_sKillPassword)
                {
                    m_sKillPassword = value;
                    NotifyPropertyChanged("KillPassword");
                }
            }
        }

        public EnumKillCodeLock KillCodeLock
        {
            get
            {
                return m_eKillCodeLock;
            }
            set
            {
                if (value != m_eKillCodeLock)
                {
                    m_eKillCodeLock = value;
                    NotifyPropertyChanged("KillCodeLock");
                }
            }
        }

        public Boolean DisablePaperTransport
        {
            get
            {
                return m_bDisablePaperTransport;
            }
            set
            {
                if (value != m_bDisablePaperTransport)
                {
                    m_bDisablePaperTransport = value;
                    NotifyPropertyChanged("DisablePaperTransport");
                }
            }
        }

        /// <summary>
        /// Not serialized because it is derived from the EPC and USER locks. Example: EPC at Mask
        /// and USER at PasswordLock gives true; both at Mask gives false.
        /// </summary>
        [XmlIgnore]
        public Boolean IsEnableAccessPassword
        {
            get
            {
                Boolean bResult = false;

                if (m_eDataProtectionLockEPC == EnumDataProtectionLock.PasswordLock
                    || m_eDataProtectionLockUSER == EnumDataProtectionLock.PasswordLock)
                {
                    bResult = true;
                }

                return bResult;
            }
        }

        /// <summary>
        /// True for None, M730, M750 and EPCGen2_Tag; any other chip value falls through the switch
        /// and gives false.
        /// </summary>
        [XmlIgnore]
        public Boolean IsEnableEPC
        {
            get
            {
                Boolean bResult = false;

                switch (m_eICChip)
                {
                    case EnumICChip.None:
                    case EnumICChip.M730:
                    case EnumICChip.M750:
                    case EnumICChip.EPCGen2_Tag:
                        bResult = true;
                        break;
                }

                return bResult;
            }
        }

        /// <summary>
        /// True only for None and M750, so M730 and EPCGen2_Tag enable the EPC area but not the
        /// USER area.
        /// </summary>
        [XmlIgnore]
        public Boolean IsEnableUSER
        {
            get
            {
                Boolean bResult = false;

                switch (m_eICChip)
                {
                    case EnumICChip.None:
                    case EnumICChip.M750:
                        bResult = true;
                        break;
                }

                return bResult;
            }
        }
        #endregion

        #region メソッド

        /// <summary>
        /// Changes no field; it raises the number, name and reference names of both data areas plus
        /// DataString, so anything bound to them re-reads the current values.
        /// </summary>
        public void VariableChanged()
        {
            NotifyPropertyChanged("VariableNumberEPC");
            NotifyPropertyChanged("VariableNameEPC");
            NotifyPropertyChanged("VariableReferenceEPC");
            NotifyPropertyChanged("VariableNumberUSER");
            NotifyPropertyChanged("VariableNameUSER");
            NotifyPropertyChanged("VariableReferenceUSER");
            NotifyPropertyChanged("DataString");
        }

        // MLDataBase メンバ
        // 戻り値：オブジェクトのコピー
        public override Object Clone()
        {
            // The constructor fills every field first, so any field not written below keeps its
            // constructor default on the copy.
            UHFSettings clone = new UHFSettings();
            clone.m_eDataTypeUHF = this.DataTypeUHF;
            // Values set through properties raise notifications on the copy only when they differ
            // from the constructor defaults.
            clone.PasteDataEPC = this.PasteDataEPC;
            clone.PasteDataUSER = this.PasteDataUSER;
            clone.VariableReferenceEPC = this.VariableReferenceEPC;
            // The copy gets the result of VariableNumber.Clone rather than the same reference; a
            // null source number stays null.
            if (this.VariableNumberEPC != null)
                clone.m_oVariableNumberEPC = this.VariableNumberEPC.Clone() as VariableNumber;
            else
                clone.m_oVariableNumberEPC = null;
            clone.VariableReferenceUSER = this.VariableReferenceUSER;
            if (this.VariableNumberUSER != null)
                clone.m_oVariableNumberUSER = this.VariableNumberUSER.Clone() as VariableNumber;
            else
                clone.m_oVariableNumberUSER = null;
            clone.CommunicationBand = this.CommunicationBand;
            // Goes through the setter, so the copy raises ICChip and both IsEnable notifications
            // only when the chip differs from the constructor's None.
            clone.ICChip = this.ICChip;
            clone.IsRemoveTrailingSpaces = this.IsRemoveTrailingSpaces;
            clone.InputFormat = this.InputFormat;
            // From here on, fields are written directly, so none of these values raises a
            // notification on the copy, IsEnableAccessPassword included.
            clone.m_nUserStartBlock = this.UserStartBlock;
            clone.m_bICTagDataProtection = this.ICTagDataProtection;
            clone.m_eDataProtectionLockEPC = this.DataProtectionLockEPC;
            clone.m_eDataProtectionLockUSER = this.DataProtectionLockUSER;
            clone.m_sAccessPassword = this.AccessPassword;
            clone.m_eDataProtectionLock = this.DataProtectionLock;
            clone.m_bICTagDisablePassword = this.ICTagDisablePassword;
            clone.m_sKillPassword = this.KillPassword;
            clone.m_eKillCodeLock = this.KillCodeLock;
            clone.m_bDisablePaperTransport = this.DisablePaperTransport;

            return clone;
        }

        #endregion
    }
}
