/*
 * Names a notification target by object ID and target type, raising change notifications on both;
 * Clone builds a copy through the two-argument constructor.
 */
using System.Xml.Serialization;


#region プロジェクト固有機能
using TELRIVIA.MLV5.Common.Input.Data.InputData;
#endregion

namespace TELRIVIA.MLV5.Common.Input.Data.InputData
{
    /// <summary>通知情報を表すクラス</summary>
    public class NotifyingInfo : MLDataBase
    {
        #region メンバ変数

        /// <summary>通知対象のタイプ</summary>
        private EnumNotifyingTargetType m_eTargetType = EnumNotifyingTargetType.EditDisplay;

        /// <summary>通知対象のオブジェクトID</summary>
        private string m_sTargetObjectID = string.Empty;

        #endregion

        #region コンストラクタ

        /// <summary>通知情報のインスタンスを初期化する。</summary>
        /// <param name="TargetObjectID">通知対象のオブジェクトID</param>
        /// <param name="TargetType">通知対象のタイプ</param>
        public NotifyingInfo(string TargetObjectID, EnumNotifyingTargetType TargetType)
        {
            // Assigned through the properties, so the equality guards apply: passing the default
            // EditDisplay type or an empty ID raises no notification for that property.
            this.TargetObjectID = TargetObjectID;
            this.TargetType = TargetType;
        }

        #endregion

        #region プロパティ

        /// <summary>通知対象のタイプの取得/設定を行う</summary>
        public EnumNotifyingTargetType TargetType
        {
            get { return this.m_eTargetType; }
            set
            {
                if (this.m_eTargetType == value) { return; }
                this.m_eTargetType = value;
                this.NotifyPropertyChanged("TargetType");
            }
        }

        /// <summary>通知対象のオブジェクトIDの取得/設定を行う</summary>
        public string TargetObjectID
        {
            get { return this.m_sTargetObjectID; }
            set
            {
                // String == compares by value, so assigning an equal string held in a different
                // instance is ignored.
                if (this.m_sTargetObjectID == value) { return; }
                this.m_sTargetObjectID = value;
                this.NotifyPropertyChanged("TargetObjectID");
            }
        }

        #endregion

        #region メソッド

        /// <summary>通知情報のクローンを作成する</summary>
        /// <returns>クローン</returns>
        public override object Clone()
        {
            return new NotifyingInfo(this.TargetObjectID, this.TargetType);
        }

        #endregion

    }

}
