/*
 * Collects the input-type variables that a print design actually uses, split into local and global
 * sets. Each constructor first gathers variable numbers into two lists, taken from the design's
 * front and back sides and from any referred header and tail files. It then resolves each number
 * through AddVariableItem, which follows variable links and keeps input items without duplicates.
 * The parameterless constructor reads the design held by Manager. The other works from a given
 * MLFile, takes the back side from the printer's device info, loads the global file from disk, and
 * reports through bHasGlobal whether that succeeded.
 */
using System;
using System.Collections.Generic;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Variable.Data;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.InputSetting.UI;
using TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls;
using TELRIVIA.MLV5.Common.Printer;
using System.Windows;
using InputSettings = TELRIVIA.MLV5.Common.Input.Data.InputSettings;

namespace TELRIVIA.MLV5.Common.InputSetting
{
    public class TargetInputItems
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TargetInputItems()
        {
            // Field initializers have already run, so all four collections start empty before
            // gathering.
            m_oDesignLocalNumbers.Clear();
            m_oDesignGlobalNumbers.Clear();
            m_oLocalVariables.Clear();
            m_oGlobalVariables.Clear();

            //印字設計で使用している変数番号
            if (Manager.Design.HasFront == true)
            {
                // Whether a number can repeat depends on AddVariableNumbers; a repeat is harmless
                // because AddVariableItem skips variables already collected.
                Manager.Design.Settings.FrontSettings.DesignObjects.AddVariableNumbers(m_oDesignLocalNumbers, m_oDesignGlobalNumbers);
            }
            if (Manager.Design.HasBack == true)
            {
                Manager.Design.Settings.BackSettings.DesignObjects.AddVariableNumbers(m_oDesignLocalNumbers, m_oDesignGlobalNumbers);
            }
            // Header and tail numbers go into the same two lists as the main design, so a variable
            // used only on a header or tail page is still collected.
            InputSettings oInputSettings = Manager.Input.GetInputSettings();
            if (oInputSettings != null)
            {
                //ヘッダー指定ファイルに存在する変数番号
                if (oInputSettings.PrintOperationSettings.HeaderTailSettings.HasHeaderOutput == true)
                {
                    // A null referred file, or a null at any level down to DesignObjects, just
                    // skips that part, so a partial file contributes what it has.
                    MLFile oMLFile = Manager.File.GetReferFile(oInputSettings.PrintOperationSettings.HeaderTailSettings.HeaderFileName);
                    if (oMLFile != null)
                    {
                        if (oMLFile.DesignSettings != null)
                        {
                            if (oMLFile.DesignSettings.FrontSettings != null)
                            {
                                if (oMLFile.DesignSettings.FrontSettings.DesignObjects != null)
                                {
                                    oMLFile.DesignSettings.FrontSettings.DesignObjects.AddVariableNumbers(m_oDesignLocalNumbers, m_oDesignGlobalNumbers);
                                }
                            }
                            // The referred file's back side is read only when that file is marked
                            // PrinterBothSide, whereas the main design uses
                            // Manager.Design.HasBack.
                            if (oMLFile.DesignSettings.PrinterBothSide == true)
                            {
                                if (oMLFile.DesignSettings.BackSettings != null)
                                {
                                    if (oMLFile.DesignSettings.BackSettings.DesignObjects != null)
                                    {
                                        oMLFile.DesignSettings.BackSettings.DesignObjects.AddVariableNumbers(m_oDesignLocalNumbers, m_oDesignGlobalNumbers);
                                    }
                                }
                            }
                        }
                    }
                }

                //テール指定ファイルに存在する変数番号
                if (oInputSettings.PrintOperationSettings.HeaderTailSettings.HasTailOutput == true)
                {
                    // The tail file goes through the same null checks and both-side rule as the
                    // header file above.
                    MLFile oMLFile = Manager.File.GetReferFile(oInputSettings.PrintOperationSettings.HeaderTailSettings.TailFileName);
                    if (oMLFile != null)
                    {
                        if (oMLFile.DesignSettings != null)
                        {
                            if (oMLFile.DesignSettings.FrontSettings != null)
                            {
                                if (oMLFile.DesignSettings.FrontSettings.DesignObjects != null)
                                {
                                    oMLFile.DesignSettings.FrontSettings.DesignObjects.AddVariableNumbers(m_oDesignLocalNumbers, m_oDesignGlobalNumbers);
                                }
                            }
                            if (oMLFile.DesignSettings.PrinterBothSide == true)
                            {
                                if (oMLFile.DesignSettings.BackSettings != null)
                                {
                                    if (oMLFile.DesignSettings.BackSettings.DesignObjects != null)
                                    {
                                        oMLFile.DesignSettings.BackSettings.DesignObjects.AddVariableNumbers(m_oDesignLocalNumbers, m_oDesignGlobalNumbers);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //このファイルに存在する変数情報
            if (Manager.Variable.HasVariables == true)
            {
				ArrayOfVariable oVariables = Manager.Variable.GetVariables();
				// Only local numbers resolve against this file's variables; with HasVariables
				// false, LocalVariables stays empty even if the design used local numbers.
				foreach( VariableNumber oNumber in m_oDesignLocalNumbers )
				{
					AddVariableItem( oNumber, oVariables, m_oLocalVariables );
				}
            }

            //共通ファイルに存在する変数情報
            if (Manager.File.HasGlobal == true)
            {
                // Global numbers resolve against the global file held by Manager.File; without
                // one, GlobalVariables stays empty.
                ArrayOfVariable oGlobalVariables = Manager.File.GlobalFile.Variables;
                foreach (VariableNumber oNumber in m_oDesignGlobalNumbers)
                {
                    AddVariableItem(oNumber, oGlobalVariables, m_oGlobalVariables);
                }
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TargetInputItems(MLFile oThisMLFile, string sThisMLFileBasePath, ref bool bHasGlobal)
        {
            m_oDesignLocalNumbers.Clear();
            m_oDesignGlobalNumbers.Clear();
            m_oLocalVariables.Clear();
            m_oGlobalVariables.Clear();

            // A blank base path is rejected as well as null, because it is needed below to resolve
            // the global file's location.
            if (oThisMLFile == null)
            {
                throw new ArgumentNullException("oThisMLFile");
            }
            if (string.IsNullOrWhiteSpace(sThisMLFileBasePath) == true)
            {
                throw new ArgumentNullException("sThisMLFileBasePath");
            }

            // The front only requires DesignSettings; the back depends on the printer resolved
            // next.
            bool bHasFront = (oThisMLFile.DesignSettings != null);
            bool bHasBack = false;
            // Any exception while looking up the printer or its info is caught and treated as
            // single-sided, so the front-side variables are still collected.
            try
            {
                Printer.Printer oPrinter = null;
                if (Manager.Printer.HasPrinters == true && oThisMLFile.DesignSettings != null)
                {
                    // The printer is chosen by the design's PrinterModel, and both-side printing
                    // comes from that device's capability rather than the file's own
                    // PrinterBothSide.
                    oPrinter = Manager.Printer.Printers[oThisMLFile.DesignSettings.PrinterModel];
                }
                PrinterInfo oDeviceInfo = null;
                if (oPrinter != null)
                {
                    oDeviceInfo = oPrinter.PrinterInfo;
                }
                // Example: with no printers registered, oPrinter stays null, so oDeviceInfo is
                // null and bHasBack is false.
                bHasBack = (oDeviceInfo != null && oDeviceInfo.Device.BothSide == true);
            }
            catch
            {
                bHasBack = false;
            }


            //印字設計で使用している変数番号
            if (bHasFront == true)
            {
                oThisMLFile.DesignSettings.FrontSettings.DesignObjects.AddVariableNumbers(m_oDesignLocalNumbers, m_oDesignGlobalNumbers);
            }
            if (bHasBack == true)
            {
                oThisMLFile.DesignSettings.BackSettings.DesignObjects.AddVariableNumbers(m_oDesignLocalNumbers, m_oDesignGlobalNumbers);
            }
            // Header and tail files are still resolved through Manager.File.GetReferFile, exactly
            // as in the parameterless constructor.
            InputSettings oInputSettings = oThisMLFile.InputSettings;
            if (oInputSettings != null)
            {
                //ヘッダー指定ファイルに存在する変数番号
                if (oInputSettings.PrintOperationSettings.HeaderTailSettings.HasHeaderOutput == true)
                {
                    MLFile oMLFile = Manager.File.GetReferFile(oInputSettings.PrintOperationSettings.HeaderTailSettings.HeaderFileName);
                    if (oMLFile != null)
                    {
                        if (oMLFile.DesignSettings != null)
                        {
                            if (oMLFile.DesignSettings.FrontSettings != null)
                            {
                                if (oMLFile.DesignSettings.FrontSettings.DesignObjects != null)
                                {
                                    oMLFile.DesignSettings.FrontSettings.DesignObjects.AddVariableNumbers(m_oDesignLocalNumbers, m_oDesignGlobalNumbers);
                                }
                            }
                            if (oMLFile.DesignSettings.PrinterBothSide == true)
                            {
                                if (oMLFile.DesignSettings.BackSettings != null)
                                {
                                    if (oMLFile.DesignSettings.BackSettings.DesignObjects != null)
                                    {
                                        oMLFile.DesignSettings.BackSettings.DesignObjects.AddVariableNumbers(m_oDesignLocalNumbers, m_oDesignGlobalNumbers);
                                    }
                                }
                            }
                        }
                    }
                }

                //テール指定ファイルに存在する変数番号
                if (oInputSettings.PrintOperationSettings.HeaderTailSettings.HasTailOutput == true)
                {
                    MLFile oMLFile = Manager.File.GetReferFile(oInputSettings.PrintOperationSettings.HeaderTailSettings.TailFileName);
                    if (oMLFile != null)
                    {
                        if (oMLFile.DesignSettings != null)
                        {
                            if (oMLFile.DesignSettings.FrontSettings != null)
                            {
                                if (oMLFile.DesignSettings.FrontSettings.DesignObjects != null)
                                {
                                    oMLFile.DesignSettings.FrontSettings.DesignObjects.AddVariableNumbers(m_oDesignLocalNumbers, m_oDesignGlobalNumbers);
                                }
                            }
                            if (oMLFile.DesignSettings.PrinterBothSide == true)
                            {
                                if (oMLFile.DesignSettings.BackSettings != null)
                                {
                                    if (oMLFile.DesignSettings.BackSettings.DesignObjects != null)
                                    {
                                        oMLFile.DesignSettings.BackSettings.DesignObjects.AddVariableNumbers(m_oDesignLocalNumbers, m_oDesignGlobalNumbers);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //このファイルに存在する変数情報
            if (oThisMLFile.Variables != null && oThisMLFile.Variables.Count > 0)
            {
                // Local numbers resolve against the given file's own variables; a null or empty
                // collection leaves LocalVariables empty.
                ArrayOfVariable oVariables = oThisMLFile.Variables;
                foreach (VariableNumber oNumber in m_oDesignLocalNumbers)
                {
                    AddVariableItem(oNumber, oVariables, m_oLocalVariables);
                }
            }

            //共通ファイルに存在する変数情報
            bHasGlobal = true;
            // bHasGlobal starts true and each failed step below sets it false; the later steps
            // still run, and any exception they raise is caught and reported the same way.
            MLFile oThisMLGlobalFile = null;
            try
            {
                // The global file's location stored in the design is resolved against
                // sThisMLFileBasePath.
                string sGlobalMLFileFullPath = Manager.File.GetAbsoluteFilePath(oThisMLFile.DesignSettings.GlobalInformationFile, sThisMLFileBasePath);
                if (string.IsNullOrEmpty(sGlobalMLFileFullPath))
                {
                    bHasGlobal = false;
                }
                if (!System.IO.File.Exists(sGlobalMLFileFullPath))
                {
                    bHasGlobal = false;
                }
                string sError = string.Empty;
                // The file is opened in Refer mode and then loaded from the returned stream;
                // sError receives the messages of each call.
                System.IO.FileStream oFileStream = File.Library.OpenMLFile(sGlobalMLFileFullPath, File.EnumOpenMode.Refer, out sError);
                if (oFileStream == null)
                {
                    bHasGlobal = false;
                }
                oThisMLGlobalFile = File.Library.LoadMLFile(oFileStream, out sError);
                if (oThisMLGlobalFile == null)
                {
                    bHasGlobal = false;
                }
            }
            catch
            {
                bHasGlobal = false;
            }
            // Global variables are taken only when a file was loaded and no step failed; otherwise
            // GlobalVariables stays empty and the caller sees bHasGlobal false.
            if (bHasGlobal == true && oThisMLGlobalFile != null)
            {
                ArrayOfVariable oGlobalVariables = oThisMLGlobalFile.Variables;
                foreach (VariableNumber oNumber in m_oDesignGlobalNumbers)
                {
                    AddVariableItem(oNumber, oGlobalVariables, m_oGlobalVariables);
                }
            }
        }

        #endregion

        #region プロパティ・メンバ変数

		/// <summary>
		/// 使用しているローカル変数を取得します。
		/// </summary>
		public ArrayOfVariable LocalVariables
		{
            // Returns the instance's own collection rather than a copy, so changes made by callers
            // are visible here.
            get { return m_oLocalVariables; }
        }

		/// <summary>
		/// 使用しているグローバル変数を取得します。
		/// </summary>
		public ArrayOfVariable GlobalVariables
		{
            get { return m_oGlobalVariables; }
        }

		#endregion

		//プライベート関数
		private void	AddVariableItem( VariableNumber oVariableNumber, ArrayOfVariable oVariables, ArrayOfVariable oInputVariables )
		{
			// GetVariable finds the item for the number; GetReferVariable then fills the fresh
			// list by following its variable links within oVariables.
			VariableItem					oVariableItem		= oVariables.GetVariable( oVariableNumber );
			List< VariableItem >			oReferVariablelist	= new List<VariableItem>();
			ArrayOfVariable.GetReferVariable( 0, oVariableItem, oVariables, oReferVariablelist, -1, -1 );		//可変リンクの参照変数を取得
			foreach( VariableItem oReferVariableItem in oReferVariablelist )
			{
				// Only input items are kept, and Contains stops a variable reached from several
				// numbers or links from being added twice; e.g. two design numbers linking to one
				// input variable add it once.
				if( oReferVariableItem.IsInputItem == true )
				{
					if( oInputVariables.Contains( oReferVariableItem ) == false )
					{
						oInputVariables.Add( oReferVariableItem );
					}
				}
			}
		}

        #region メンバ変数

        //印字設計で使用している変数番号リスト ローカル
        private List<VariableNumber> m_oDesignLocalNumbers = new List<VariableNumber>();

        //印字設計で使用している変数番号リスト グローバル
        private List<VariableNumber> m_oDesignGlobalNumbers = new List<VariableNumber>();

        //ローカル変数
        private ArrayOfVariable m_oLocalVariables = new ArrayOfVariable();

        //グローバル変数
        private ArrayOfVariable m_oGlobalVariables = new ArrayOfVariable();

        #endregion
    }
}
