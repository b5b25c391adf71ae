/*
 * Stores how a variable's value is entered (InputType) and a graphic value setting (GraphicType),
 * each raising a change notice only when it changes. The default GraphicType depends on the file
 * open when the object is built, and Clone copies both values over that default.
 */
using TELRIVIA.MLV5.Common.App;
using System;

namespace TELRIVIA.MLV5.Common.Variable.Data
{
    /// <summary>
    /// 入力設定の設定値データクラス
    /// </summary>
    [Serializable]
    public class InputSettings : MLDataBase
    {
        #region Fields
        private EnumVariableInputType m_eInputType;
        private EnumGraphicType m_eGraphicType;
        #endregion

        #region Constructor
        public InputSettings()
        {
            // With no file loaded, or with any file type other than Global, GraphicType keeps the
            // enum's default value.
            if (Manager.File != null)
            {
                if (Manager.File.FileType == EnumFileType.Global)
                {
                    // グローバルライブラリなら初期値はグラフィック値に設定
                    this.m_eGraphicType = EnumGraphicType.Graphic;
                }
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// 入力方法
        /// </summary>
        public EnumVariableInputType InputType
        {
            get
            {
                return m_eInputType;
            }
            set
            {
                if (value != m_eInputType)
                {
                    m_eInputType = value;
                    NotifyPropertyChanged("InputType");
                }
            }
        }
        /// <summary>
        /// グラフィック値
        /// </summary>
        public EnumGraphicType GraphicType
        {
            get
            {
                return m_eGraphicType;
            }
            set
            {
                if (value != m_eGraphicType)
                {
                    m_eGraphicType = value;
                    NotifyPropertyChanged("GraphicType");
                }
            }
        }
        #endregion

        #region IMLData メンバ

        /// <summary>
        ///     クローンを作成する
        /// </summary>
        /// <returns>クローン</returns>
        public override object Clone()
        {
            // The constructor runs again for the copy and may pick its own file-based default. The
            // initializer then overwrites both properties, so the copy matches the source.
            InputSettings oClone = new InputSettings()
            {
                GraphicType = this.GraphicType,
                InputType = this.InputType
            };

            return oClone;
        }
        #endregion
    }
}
