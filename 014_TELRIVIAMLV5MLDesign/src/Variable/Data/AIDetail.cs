/*
 * Builds a checkable list of AI entries for bulk replacement. Each entry pairs an AIInfo with a
 * copy of the matching AI setting from the application's common settings. ArrayOfAIDetail.Create
 * passes each info to AIDetail.Create, which looks up the setting by AINumber, lets the info's
 * non-empty DisplayFormat and CheckFormat override it, and marks the entry checked. AIDetail also
 * exposes display strings built from both objects; they are computed on each read and left out of
 * XML serialization. Both classes copy their contents element by element through Clone.
 */
using System;
using System.Text;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App.Data;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.MLDesign.Variable.Data
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// 一括置換用AI情報リスト
    /// </summary>
    [Serializable]
    public class ArrayOfAIDetail : MLDataCollectionBase<AIDetail>
    {
        /// <summary>
        /// 複製処理
        /// </summary>
        /// <returns>複製されたオブジェクト</returns>
        public override object Clone()
        {
            // Nulls are carried over as nulls, so the copy keeps the same count and positions as
            // the source list.
            var ret = new ArrayOfAIDetail();
            foreach( var ai in this )
            {
                if( ai == null )
                {
                    ret.Add( null );
                    continue;
                }

                ret.Add( ai.Clone() as AIDetail );
            }

            return ret;
        }

        /// <summary>
        /// 規定しているAIデータ情報から作成する
        /// </summary>
        /// <param name="Infos">AIデータ情報リスト</param>
        /// <returns>一括置換用AI情報リスト</returns>
        public static ArrayOfAIDetail Create( ArrayOfAIInfo Infos )
        {
            // Unlike Clone, this drops null infos and infos for which AIDetail.Create returns null
            // because no common setting exists for that AI number, so the result can be shorter
            // than Infos.
            var ret = new ArrayOfAIDetail();
            foreach( var info in Infos )
            {
                if( info == null )
                {
                    continue;
                }

                var ready_info = AIDetail.Create( info );
                if( ready_info == null )
                {
                    continue;
                }

                ret.Add( ready_info );
            }

            return ret;
        }
    }

    /// <summary>
    /// 一括置換用AI情報
    /// </summary>
    [Serializable]
    public class AIDetail : MLDataBase
    {
        #region Const

        /// <summary>
        /// Resource keys for the localized type and length texts, resolved through
        /// Manager.Variable.GetString.
        /// </summary>
        private class Const
        {
            public struct ResourceKeys
            {
                public struct AIDetail
                {
                    public const string TypeFix = "AIDetail.TypeFix";
                    public const string TypeVariable = "AIDetail.TypeVariable";
                    public const string LengthFix = "AIDetail.LengthFix";
                    public const string LengthVariable = "AIDetail.LengthVariable";
                }
            }
        }

        #endregion

        #region Field

        /// <summary>
        /// 使用するかのフラグ
        /// </summary>
        private bool m_bIsCheck;

        /// <summary>
        /// AIデータ情報
        /// </summary>
        private AIInfo m_oAIInfo;

        /// <summary>
        /// AIデータ設定情報
        /// </summary>
        private AISettingInfo m_oAISettingInfo;

        #endregion

        #region プロパティ

        /// <summary>
        /// 使用するかのフラグ
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return m_bIsCheck;
            }
            set
            {
                // Change notification is raised only when the value actually differs, so assigning
                // the same flag again causes no refresh; the other setters follow the same rule.
                if( value != this.m_bIsCheck )
                {
                    this.m_bIsCheck = value;
                    NotifyPropertyChanged( "IsChecked" );
                }
            }
        }

        /// <summary>
        /// AIデータ情報
        /// </summary>
        public AIInfo AIInfo
        {
            get
            {
                return this.m_oAIInfo;
            }
            set
            {
                if( value != this.m_oAIInfo )
                {
                    this.m_oAIInfo = value;
                    NotifyPropertyChanged( "AIInfo" );
                }
            }
        }

        /// <summary>
        /// AIデータ設定情報
        /// </summary>
        public AISettingInfo AISettingInfo
        {
            get
            {
                return this.m_oAISettingInfo;
            }
            set
            {
                if( value != this.m_oAISettingInfo )
                {
                    this.m_oAISettingInfo = value;
                    NotifyPropertyChanged( "AISettingInfo" );
                }
            }
        }

        /// <summary>
        /// 表示AI名称
        /// </summary>
       [XmlIgnore]
        public string AIText
        {
            get
            {
                // Needs both AISettingInfo and AIInfo to be set; for example, AINumber 3 and
                // AIDataName "Lot" give "(3)Lot".
                return string.Format( "({0}){1}", AISettingInfo.AINumber, AIInfo.AIDataName );
            }
        }

        /// <summary>
        /// 表示種別名称
        /// </summary>
        [XmlIgnore]
        public string TypeText
        {
            get
            {
                // Equal minimum and maximum lengths mean a fixed-length AI; for example, 6 and 6
                // select the fixed text, while 1 and 20 select the variable text.
                if( AISettingInfo.MinLength == AISettingInfo.MaxLength )
                {
                    return Manager.Variable.GetString( Const.ResourceKeys.AIDetail.TypeFix );
                }

                return Manager.Variable.GetString( Const.ResourceKeys.AIDetail.TypeVariable );
            }
        }

        /// <summary>
        /// 表示長さ
        /// </summary>
        [XmlIgnore]
        public string LengthText
        {
            get
            {
                // Both branches pass MaxLength into the chosen template, so for lengths 1 to 20
                // the variable template receives 20; only the template differs.
                if( AISettingInfo.MinLength == AISettingInfo.MaxLength )
                {
                    return string.Format( Manager.Variable.GetString( Const.ResourceKeys.AIDetail.LengthFix ), AISettingInfo.MaxLength );
                }

                return string.Format( Manager.Variable.GetString( Const.ResourceKeys.AIDetail.LengthVariable ), AISettingInfo.MaxLength );
            }
        }

        #endregion
        
        #region Method

        /// <summary>
        /// 複製処理
        /// </summary>
        /// <returns>複製されたオブジェクト</returns>
        public override object Clone()
        {
            AIDetail ret = new AIDetail();

            ret.IsChecked = this.IsChecked;

            if( AIInfo != null )
            {
                ret.AIInfo = AIInfo.Clone() as AIInfo;
            }
            else
            {
                ret.AISettingInfo = null;
            }

            // A missing setting stays null in the copy; otherwise the copy holds the object
            // returned by AISettingInfo.Clone, not the original reference.
            if( AISettingInfo != null )
            {
                ret.AISettingInfo = AISettingInfo.Clone() as AISettingInfo;
            }
            else
            {
                ret.AISettingInfo = null;
            }

            return ret;
        }

        /// <summary>
        /// 規定しているAIデータ情報から作成する
        /// </summary>
        /// <param name="oAIInfo">AIデータ情報</param>
        /// <returns>一括置換用AI情報</returns>
        public static AIDetail Create( AIInfo oAIInfo )
        {
            AIDetail ret = null;

            // Looks up the shared setting for this AI number; if none is found the method returns
            // null, and ArrayOfAIDetail.Create skips the entry.
            var setting = Manager.App.CommonSettings.AISettingInfos.GetAISettingInfo( oAIInfo.AINumber );
            if( setting != null )
            {
                // The format overrides below are applied to the object returned by Clone, not to
                // the entry held in the common settings list.
                setting = setting.Clone() as AISettingInfo;
                
                // Only non-empty formats from the AIInfo override the setting; a null or empty
                // format keeps the setting's own value.
                if( !string.IsNullOrEmpty( oAIInfo.DisplayFormat ) )
                {
                    setting.DisplayFormat = oAIInfo.DisplayFormat;
                }

                if( !string.IsNullOrEmpty( oAIInfo.CheckFormat ) )
                {
                    setting.CheckFormat = oAIInfo.CheckFormat;
                }

                // New entries start with IsChecked true, so every created detail is marked for use
                // by default.
                ret = new AIDetail()
                      {
                          IsChecked = true,
                          AIInfo = oAIInfo,
                          AISettingInfo = setting
                      };
            }

            return ret;
        }

        #endregion
    }
}
