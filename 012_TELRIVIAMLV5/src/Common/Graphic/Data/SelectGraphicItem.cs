/*
 * Carries the state of an image selection: which kind of panel asked for the image, the chosen
 * image, and whether an image is created together with a new item. The selection is held as object
 * and may be a registered Graphic or a PresetGraphic. The typed accessors cast it with as and
 * yield null on a mismatch, and IsValidSelectedGraphic uses them to check the selection against
 * the call type. Setters notify listeners through the base class only when the value changes, and
 * Clone deep-copies either image kind.
 */
using System;

namespace TELRIVIA.MLV5.Common.Graphic.Data
{
    /// <summary>
    /// SelectGraphicクラスで使用する項目
    /// </summary>
    public class SelectGraphicItem : MLDataBase
    {
        #region　フィールド
        /// <summary>
        /// 画像を呼び出すパネルの種類
        /// </summary>
        private Design.EnumCallType m_eCallType;

        /// <summary>
        /// 選択した画像
        /// </summary>
        private object m_oSelectedGraphic;

        /// <summary>
        /// 新規作成する
        /// </summary>
        /// <remarks>
        /// trueの時は新規作成時の画像を表示する
        /// </remarks>
        private bool m_bIsCreateIsNew;
        #endregion

        #region　コンストラクタ
        /// <summary>
        /// 既定値で生成
        /// </summary>
        /// <remarks>
        /// XMLシリアライズで使用
        /// </remarks>
        public SelectGraphicItem()
        {

        }

        /// <summary>
        /// 指定したパラメータをフィールドにセットして生成
        /// </summary>
        /// <param name="CallType">画像を呼び出すパネルの種類</param>
        /// <param name="SelectedGraphic">選択した画像</param>
        /// <param name="IsCreateIsNew">新規作成と同時に画像を作成するか</param>
        public SelectGraphicItem(Design.EnumCallType CallType, object SelectedGraphic, bool IsCreateIsNew)
        {
            // This goes through the property setters, so notifications fire for values that differ
            // from the defaults, although no listener can be attached yet.
            this.CallType = CallType;
            this.SelectedGraphic = SelectedGraphic;
            this.IsCreateIsNew = IsCreateIsNew;
        }
        #endregion

        #region パブリック メソッド
        /// <summary>
        /// クローンを作って返します。
        /// </summary>
        /// <returns>クローン</returns>
        public override object Clone()
        {
            SelectGraphicItem oClone = new SelectGraphicItem();
            oClone.CallType = this.CallType;
            oClone.IsCreateIsNew = this.IsCreateIsNew;
            // Each known image kind is cloned with its own Clone, so the copy shares no image
            // object with the original.
            if (this.SelectedGraphic is Graphic)
            {
                oClone.SelectedGraphic = (SelectedGraphic as Graphic).Clone();
            }
            else if (this.SelectedGraphic is App.Data.PresetGraphic)
            {
                oClone.SelectedGraphic = (SelectedGraphic as App.Data.PresetGraphic).Clone();
            }
            else
            {
                // Any other object, or no selection at all, leaves the clone without a selection.
                oClone.SelectedGraphic = null;
            }
            return oClone;
        }
        #endregion

        #region パブリック プロパティ
        /// <summary>
        /// 画像を呼び出すパネルの種類
        /// </summary>
        public Design.EnumCallType CallType
        {
            get { return m_eCallType; }
            set
            {
                if (value != m_eCallType)
                {
                    m_eCallType = value;
                    base.NotifyPropertyChanged("CallType");
                }
            }
        }

        /// <summary>
        /// 選択した画像
        /// </summary>
        public object SelectedGraphic
        {
            get { return m_oSelectedGraphic; }
            set
            {
                // The comparison on object is by reference, so assigning a different but equal
                // image still counts as a change.
                if (m_oSelectedGraphic != value)
                {
                    m_oSelectedGraphic = value;
                    base.NotifyPropertyChanged("SelectedGraphic");
                }
            }
        }

        /// <summary>
        /// 選択画像がパネルの種類に対して使用できるか
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool IsValidSelectedGraphic
        {
            get
            {
                // An empty selection is never valid, whatever the call type.
                if (this.SelectedGraphic == null)
                {
                    return false;
                }
                switch (this.CallType)
                {
                    // A preset panel accepts only a PresetGraphic; a registered Graphic selected
                    // here makes the result false.
                    case Common.Design.EnumCallType.Preset:
                        return this.SelectedPresetGraphic != null;
                    case Common.Design.EnumCallType.Local:
                    // Local and Global share one rule: the selection must be a registered Graphic.
                    case Common.Design.EnumCallType.Global:
                        return this.SelectedRegisterdGraphic != null;
                    default:
                        // Any call type not listed here is rejected with an exception instead of
                        // returning true or false.
                        throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// 取得した選択の登録済み画像
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Graphic SelectedRegisterdGraphic
        {
            // Returns null both when nothing is selected and when the selection is a
            // PresetGraphic.
            get { return this.SelectedGraphic as Graphic; }
        }

        /// <summary>
        /// 取得した選択のプリセット画像
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public App.Data.PresetGraphic SelectedPresetGraphic
        {
            get { return this.SelectedGraphic as App.Data.PresetGraphic; }
        }

        /// <summary>
        /// 新規作成と同時に画像を作成するか
        /// </summary>
        public bool IsCreateIsNew
        {
            get { return m_bIsCreateIsNew; }
            set
            {
                if (value != m_bIsCreateIsNew)
                {
                    m_bIsCreateIsNew = value;
                    base.NotifyPropertyChanged("IsCreateIsNew");
                }
            }
        }
        #endregion
    }
}
