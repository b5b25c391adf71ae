/*
 * Property panel for a two-dimension code item. The constructor creates the basic and attribute
 * sections. SetDetailContent makes sure the data's code settings match the chosen symbol type and
 * builds the matching detail section. Show subscribes to PropertyChanged on the data and on its
 * settings object, then passes the data to the sections. One handler sends every property change
 * to the basic section, the detail section and the attribute section, in that order. UpdatingData
 * and UpdatedData must be called as a pair: the first creates undo information, the second
 * registers it and clears it.
 */
using System.ComponentModel;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.TwoDimensionCode
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// パネル
    /// </summary>
    public class Panel : PanelBase
    {
        #region メンバー
        /// <summary>
        /// Data currently shown. Its PropertyChanged goes to MyData_PropertyChanged while the panel
        /// holds it.
        /// </summary>
        private Common.Design.Data.TwoDimensionCode m_oData = null;
        /// <summary>
        /// Settings object currently subscribed to, held separately so its handler can be removed
        /// when the data or its settings object is replaced.
        /// </summary>
        private Common.MLDataBase m_oTwoDimensionSettings = null;
        /// <summary>
        /// Undo information created by UpdatingData and waiting for UpdatedData; null when no
        /// change is pending.
        /// </summary>
        private Design.Manager.DesignUndoBufferInfo m_oUndoBufferReady = null;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Panel()
        {
            // Help is enabled with a fixed help id for this panel type.
            this.IsHelpEnabled = true;
            this.HelpId = "MLDesign_DataPanels_Design_TwoDimensionCode";
            // The basic and attribute sections are created once and keep this panel as their
            // parent. The detail section is created later by SetDetailContent.
            this.BasicContent = new SetBasic(this);
            this.BasicVisibility = System.Windows.Visibility.Visible;
            this.BasicExpanded = true;
            this.AttributeContent = new SetAttribute(this);
            this.AttributeVisibility = System.Windows.Visibility.Visible;
            this.AttributeExpanded = true;
        }
        #endregion

        #region プロパティー
        /// <summary>
        /// データ
        /// </summary>
        public Common.Design.Data.TwoDimensionCode Data
        {
            get
            {
                return m_oData;
            }
        }

        /// <summary>
        /// 基本項目パネル
        /// </summary>
        public SetBasic Basic
        {
            get
            {
                return this.BasicContent as SetBasic;
            }
        }

        /// <summary>
        /// 属性パネル
        /// </summary>
        public SetAttribute Attribute
        {
            get
            {
                return this.AttributeContent as SetAttribute;
            }
        }

        /// <summary>
        /// 取り消しデータ
        /// </summary>
        public Design.Manager.DesignUndoBufferInfo DesignUndoBufferInfo
        {
            get
            {
                return m_oUndoBufferReady;
            }
        }
        #endregion

        #region パブリック メソッド
        /// <summary>
        /// パネルを表示する
        /// </summary>
        /// <param name="oData">表示するデータ</param>
        /// <param name="bSetFocus">フォーカスを設定</param>
        public void Show(Common.Design.Data.TwoDimensionCode oData, bool bSetFocus)
        {
            // 前のデータが存在する場合は、イベント処理を解除
            if (m_oData != null)
            {
                // Removing the handlers from the old data and settings first stops their changes
                // from reaching this panel after the switch.
                m_oData.PropertyChanged -= MyData_PropertyChanged;
            }
            if (m_oTwoDimensionSettings != null)
            {
                m_oTwoDimensionSettings.PropertyChanged -= MyData_PropertyChanged;
            }

            m_oData = oData;
            // 新しいデータが存在する場合は、イベント処理を設定
            if (m_oData != null)
            {
                //「元に戻す」、「やり直す」の対応により、
                //データ設定パネルで行った変更はプロパティ機能で行った処理と同様になったため
                //イベント処理を該当のクラスに変更。
                m_oData.PropertyChanged += MyData_PropertyChanged;

                // The type is matched in this fixed order against seven settings types. Only these
                // get a subscription; for any other settings type, including MicroPDF, QR model 1,
                // Micro QR and Security QR, none is made here.
                if (m_oData.TwoDimensionCodeSettings is Common.Design.Data.MAXICodeSettings)
                {
                    m_oTwoDimensionSettings = m_oData.TwoDimensionCodeSettings as Common.Design.Data.MAXICodeSettings;
                    m_oTwoDimensionSettings.PropertyChanged += MyData_PropertyChanged;
                }
                else if (m_oData.TwoDimensionCodeSettings is Common.Design.Data.PDF417Settings)
                {
                    m_oTwoDimensionSettings = m_oData.TwoDimensionCodeSettings as Common.Design.Data.PDF417Settings;
                    m_oTwoDimensionSettings.PropertyChanged += MyData_PropertyChanged;
                }
                else if (m_oData.TwoDimensionCodeSettings is Common.Design.Data.DataMatrixECC200Settings)
                {
                    m_oTwoDimensionSettings = m_oData.TwoDimensionCodeSettings as Common.Design.Data.DataMatrixECC200Settings;
                    m_oTwoDimensionSettings.PropertyChanged += MyData_PropertyChanged;
                }
                else if (m_oData.TwoDimensionCodeSettings is Common.Design.Data.GS1DataMatrixSettings)
                {
                    m_oTwoDimensionSettings = m_oData.TwoDimensionCodeSettings as Common.Design.Data.GS1DataMatrixSettings;
                    m_oTwoDimensionSettings.PropertyChanged += MyData_PropertyChanged;
                }
                else if (m_oData.TwoDimensionCodeSettings is Common.Design.Data.QRModelTwoSettings)
                {
                    m_oTwoDimensionSettings = m_oData.TwoDimensionCodeSettings as Common.Design.Data.QRModelTwoSettings;
                    m_oTwoDimensionSettings.PropertyChanged += MyData_PropertyChanged;
                }
                else if (m_oData.TwoDimensionCodeSettings is Common.Design.Data.GS1QRSettings)
                {
                    m_oTwoDimensionSettings = m_oData.TwoDimensionCodeSettings as Common.Design.Data.GS1QRSettings;
                    m_oTwoDimensionSettings.PropertyChanged += MyData_PropertyChanged;
                }
                else if (m_oData.TwoDimensionCodeSettings is Common.Design.Data.RMQRSettings)
                {
                    m_oTwoDimensionSettings = m_oData.TwoDimensionCodeSettings as Common.Design.Data.RMQRSettings;
                    m_oTwoDimensionSettings.PropertyChanged += MyData_PropertyChanged;
                }

            }

            // The panel title comes from the data's display name.
            this.Title = m_oData.NameString;

            // Both sections get the same data object; their MyData setters refresh what they show.
            this.Basic.MyData = m_oData;
            this.Attribute.MyData = m_oData;

            if (bSetFocus)
            {
                // Focus goes only to the basic section, and only when the caller asks for it.
                this.Basic.SetFocus();
            }
        }

        /// <summary>
        /// タイプに応じてパネルを表示する
        /// </summary>
        /// <param name="eType">シンボルタイプ</param>
        public void SetDetailContent(Common.Printer.EnumSymbolTypes eType)
        {
            try
            {
                // Each case creates a new default settings object only when the current one fails
                // the `is` check for the required type. Choosing the same type again keeps the
                // settings already made.
                switch (eType)
                {
                    case Common.Printer.EnumSymbolTypes.Pdf417:

                        if (!(this.Data.TwoDimensionCodeSettings is Common.Design.Data.PDF417Settings))
                        {
                            // If replacing the settings makes the data raise PropertyChanged for
                            // TwoDimensionCodeSettings, MyData_PropertyChanged moves the settings
                            // subscription to the new object.
                            this.Data.TwoDimensionCodeSettings = new Common.Design.Data.PDF417Settings();
                        }

                        // Each call builds a new detail section, even when the symbol type has not
                        // changed.
                        this.DetailContent = new SetPdf417(this);

                        break;
                    case Common.Printer.EnumSymbolTypes.MicroPdf:

                        if (!(this.Data.TwoDimensionCodeSettings is Common.Design.Data.MicroPDFSettings))
                        {
                            this.Data.TwoDimensionCodeSettings = new Common.Design.Data.MicroPDFSettings();
                        }

                        this.DetailContent = new SetMicroPdf(this);

                        break;
                    case Common.Printer.EnumSymbolTypes.DataMatrix:

                        if (!(this.Data.TwoDimensionCodeSettings is Common.Design.Data.DataMatrixECC200Settings))
                        {
                            this.Data.TwoDimensionCodeSettings = new Common.Design.Data.DataMatrixECC200Settings();
                        }

                        this.DetailContent = new SetDataMatrix(this);

                        break;
                    case Common.Printer.EnumSymbolTypes.Gs1_DataMatrix:

                        if (!(this.Data.TwoDimensionCodeSettings is Common.Design.Data.GS1DataMatrixSettings))
                        {
                            this.Data.TwoDimensionCodeSettings = new Common.Design.Data.GS1DataMatrixSettings();
                        }

                        // DataMatrix and GS1 DataMatrix share the SetDataMatrix section. All QR
                        // variants, GS1 QR and rMQR share SetQR.
                        this.DetailContent = new SetDataMatrix(this);

                        break;
                    case Common.Printer.EnumSymbolTypes.QrCode_Model1:

                        if (!(this.Data.TwoDimensionCodeSettings is Common.Design.Data.QRModelOneSettings))
                        {
                            this.Data.TwoDimensionCodeSettings = new Common.Design.Data.QRModelOneSettings();
                        }

                        this.DetailContent = new SetQR(this);

                        break;
                    case Common.Printer.EnumSymbolTypes.QrCode_Model2:

                        if (!(this.Data.TwoDimensionCodeSettings is Common.Design.Data.QRModelTwoSettings))
                        {
                            this.Data.TwoDimensionCodeSettings = new Common.Design.Data.QRModelTwoSettings();
                        }

                        this.DetailContent = new SetQR(this);

                        break;
                    case Common.Printer.EnumSymbolTypes.MicroQr:

                        if (!(this.Data.TwoDimensionCodeSettings is Common.Design.Data.MicroQRSettings))
                        {
                            this.Data.TwoDimensionCodeSettings = new Common.Design.Data.MicroQRSettings();
                        }

                        this.DetailContent = new SetQR(this);

                        break;
                    case Common.Printer.EnumSymbolTypes.SecurityQr:

                        if (!(this.Data.TwoDimensionCodeSettings is Common.Design.Data.SecurityQRSettings))
                        {
                            // Security QR settings are the only ones built with an argument: the
                            // design manager's dot density.
                            this.Data.TwoDimensionCodeSettings = new Common.Design.Data.SecurityQRSettings(Manager.Design.DotDensity);
                        }

                        this.DetailContent = new SetQR(this);

                        break;
                    case Common.Printer.EnumSymbolTypes.MaxiCode:

                        if (!(this.Data.TwoDimensionCodeSettings is Common.Design.Data.MAXICodeSettings))
                        {
                            this.Data.TwoDimensionCodeSettings = new Common.Design.Data.MAXICodeSettings();
                        }

                        this.DetailContent = new SetMaxi(this);

                        break;
                    case Common.Printer.EnumSymbolTypes.Gs1_QrCode:
                        if (!(this.Data.TwoDimensionCodeSettings is Common.Design.Data.GS1QRSettings))
                        {
                            this.Data.TwoDimensionCodeSettings = new Common.Design.Data.GS1QRSettings();
                        }

                        this.DetailContent = new SetQR(this);

                        break;
                    case Common.Printer.EnumSymbolTypes.RmQr:
                        if (!(this.Data.TwoDimensionCodeSettings is Common.Design.Data.RMQRSettings))
                        {
                            this.Data.TwoDimensionCodeSettings = new Common.Design.Data.RMQRSettings();
                        }

                        this.DetailContent = new SetQR(this);

                        break;
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions are logged and not rethrown, so the caller goes on, and DetailContent
                // may still hold the earlier section.
                Manager.App.OutputExceptionLog(ex);
            }
        }

        /// <summary>
        /// 説明を表示する
        /// </summary>
        public override void ShowDescription()
        {
            // The default title and description come from the basic section's string resources.
            string sTitle = this.Basic.GetString("Default.DescriptionTitle");
            string sDescription = this.Basic.GetString("Default.DescriptionContent");

            this.ShowDescription(sTitle, sDescription);
        }

        /// <summary>
        /// データの変更開始
        /// </summary>
        /// <returns>取り消しデータ</returns>
        public Design.Manager.DesignUndoBufferInfo UpdatingData()
        {
            // When the panel is not loaded, nothing new is created and the current pending value
            // (often null) is returned.
            if (IsLoaded)
            {
                // 取り消し情報を作成
                m_oUndoBufferReady = Manager.Design.RegistSelectedObjectUndoReady();
            }

            return m_oUndoBufferReady;
        }

        /// <summary>
        /// データの変更終了
        /// </summary>
        public void UpdatedData()
        {
            if (IsLoaded && m_oUndoBufferReady != null)
            {
                // 取り消しデータを登録
                m_oUndoBufferReady.Regist();
                // Clearing after registering means that a second UpdatedData without a new
                // UpdatingData registers nothing.
                m_oUndoBufferReady = null;
            }
        }

        /// <summary>
        /// 設定変更イベント時
        /// </summary>
        /// <param name="sPropertyName">変更項目</param>
        /// <remarks>設定画面でＯＫした時に発生します</remarks>
        protected override void OnDesignSettingsChanged(string sPropertyName)
        {
            // Settings changes go only to the basic and attribute sections, not to the detail
            // section.
            this.Basic.OnDesignSettingsChanged(sPropertyName);
            this.Attribute.OnDesignSettingsChanged(sPropertyName);
        }
        #endregion

        #region イベント処理メソッド
        /// <summary>
        /// パネルロード処理
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベント情報</param>
        private void Panel_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            //「元に戻す」、「やり直す」の対応により、
            //データ設定パネルで行った変更はプロパティ機能で行った処理と同様になったが
            //変更自体はそのままであり、イベント処理を該当のクラスに変更する。
            if (m_oData != null)
            {
                // Loaded and Unloaded attach and detach only the data's handler; the settings
                // object's subscription is left as it is.
                m_oData.PropertyChanged += MyData_PropertyChanged;
            }
        }

        /// <summary>
        /// パネルアンロード処理
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベント情報</param>
        private void Panel_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            //「元に戻す」、「やり直す」の対応により、
            //データ設定パネルで行った変更はプロパティ機能で行った処理と同様になったが
            //変更自体はそのままであり、イベント処理を該当のクラスに変更する。
            if (m_oData != null)
            {
                // Detaching on unload keeps the data object from calling this panel while it is
                // off screen.
                m_oData.PropertyChanged -= MyData_PropertyChanged;
            }
        }

        /// <summary>
        /// 操作対象データのプロパティが変化した場合の処理を記述
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベント情報</param>
        private void MyData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // プロパティがコードタイプの場合
            if (e.PropertyName == "TwoDimensionCodeSettings")
            {
                //動作対象外となるプロパティの存在する可能性のあるインスタンスに置いては
                //以下の方法で動作対象のプロパティを確認する。
                if (m_oTwoDimensionSettings != null)
                {
                    // The handler on the old settings object is removed before the new one is
                    // looked up, because the data now points to a different settings instance.
                    m_oTwoDimensionSettings.PropertyChanged -= MyData_PropertyChanged;
                }

                //イベント処理の対象となるデータ項目が変更した場合は
                //変更前状態で設定された対象は一旦リムーブする。
                if (m_oData.TwoDimensionCodeSettings is Common.Design.Data.MAXICodeSettings)
                {
                    m_oTwoDimensionSettings = m_oData.TwoDimensionCodeSettings as Common.Design.Data.MAXICodeSettings;
                    m_oTwoDimensionSettings.PropertyChanged += MyData_PropertyChanged;
                }
                else if (m_oData.TwoDimensionCodeSettings is Common.Design.Data.PDF417Settings)
                {
                    m_oTwoDimensionSettings = m_oData.TwoDimensionCodeSettings as Common.Design.Data.PDF417Settings;
                    m_oTwoDimensionSettings.PropertyChanged += MyData_PropertyChanged;
                }
                else if (m_oData.TwoDimensionCodeSettings is Common.Design.Data.DataMatrixECC200Settings)
                {
                    m_oTwoDimensionSettings = m_oData.TwoDimensionCodeSettings as Common.Design.Data.DataMatrixECC200Settings;
                    m_oTwoDimensionSettings.PropertyChanged += MyData_PropertyChanged;
                }
                else if (m_oData.TwoDimensionCodeSettings is Common.Design.Data.GS1DataMatrixSettings)
                {
                    m_oTwoDimensionSettings = m_oData.TwoDimensionCodeSettings as Common.Design.Data.GS1DataMatrixSettings;
                    m_oTwoDimensionSettings.PropertyChanged += MyData_PropertyChanged;
                }
                else if (m_oData.TwoDimensionCodeSettings is Common.Design.Data.QRModelTwoSettings)
                {
                    m_oTwoDimensionSettings = m_oData.TwoDimensionCodeSettings as Common.Design.Data.QRModelTwoSettings;
                    m_oTwoDimensionSettings.PropertyChanged += MyData_PropertyChanged;
                }
                else if (m_oData.TwoDimensionCodeSettings is Common.Design.Data.GS1QRSettings)
                {
                    m_oTwoDimensionSettings = m_oData.TwoDimensionCodeSettings as Common.Design.Data.GS1QRSettings;
                    m_oTwoDimensionSettings.PropertyChanged += MyData_PropertyChanged;
                }
                else if (m_oData.TwoDimensionCodeSettings is Common.Design.Data.RMQRSettings)
                {
                    m_oTwoDimensionSettings = m_oData.TwoDimensionCodeSettings as Common.Design.Data.RMQRSettings;
                    m_oTwoDimensionSettings.PropertyChanged += MyData_PropertyChanged;
                }

            }

            //操作対象となるプロパティのデータを取得して反映処理を行う。
            this.Basic.OnDataPropertyChanged(e.PropertyName);
            // The detail section gets the change only if it is SetMaxi, SetPdf417, SetDataMatrix
            // or SetQR, checked in that order; any other section type is skipped.
            if (this.DetailContent as SetMaxi != null)
            {
                (this.DetailContent as SetMaxi).OnDataPropertyChanged(e.PropertyName);
            }
            else if (this.DetailContent as SetPdf417 != null)
            {
                (this.DetailContent as SetPdf417).OnDataPropertyChanged(e.PropertyName);
            }
            else if (this.DetailContent as SetDataMatrix != null)
            {
                (this.DetailContent as SetDataMatrix).OnDataPropertyChanged(e.PropertyName);
            }
            else if (this.DetailContent as SetQR != null)
            {
                (this.DetailContent as SetQR).OnDataPropertyChanged(e.PropertyName);
            }
            
            // The attribute section is notified last, after the basic and detail sections have
            // updated.
            this.Attribute.OnDataPropertyChanged(e.PropertyName);
        }
        #endregion
    }
}
