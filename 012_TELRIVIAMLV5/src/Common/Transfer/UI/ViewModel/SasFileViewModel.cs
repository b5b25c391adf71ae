using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using TELRIVIA.MLV5.Common.Transfer.Sas;

namespace TELRIVIA.MLV5.Common.Transfer.UI.ViewModel
{
    /// <summary>
    /// サーバーのフォルダ・ファイルツリーの1ノード（SasDialog のツリー、ファイル管理サービスの一覧）
    /// </summary>
    [DataContract(IsReference = true)]
    public class SasFileViewModel : INotifyPropertyChanged
    {
        private bool m_bIsExpanded;
        private bool m_bIsSelected;

        /// <summary>
        /// field: targets the event's backing field, so the handlers held there are never
        /// serialized with the node.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string sPropertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(sPropertyName));
        }

        /// <summary>
        /// DataContractSerializer does not run initializers, so a node keeps the Guid stored with
        /// it; only nodes built in code get a new one.
        /// </summary>
        [DataMember]
        public Guid Guid { get; set; } = Guid.NewGuid();

        /// <summary>表示名（フォルダ名またはファイル名）</summary>
        [DataMember]
        public string DisplayName { get; set; }

        /// <summary>"/A/B/" 形式のフォルダパス（ファイルの場合はキャッシュ上の相対パス）</summary>
        [DataMember]
        public string FullDirectory { get; set; }

        /// <summary>ファイルの場合のサーバー上の情報</summary>
        [DataMember]
        public SasFile SasFile { get; set; }

        [DataMember]
        public bool IsFile { get; set; }

        /// <summary>システムが作成したフォルダ（Design, Public）</summary>
        [DataMember]
        public bool IsSystemFolder { get; set; }

        [DataMember]
        public bool Cached { get; set; }

        [DataMember]
        public FileSyncStatus FileSyncStatus { get; set; }

        /// <summary>
        /// Parent points back up the tree. IsReference = true lets the serializer write this cycle
        /// as references instead of failing.
        /// </summary>
        [DataMember]
        public SasFileViewModel Parent { get; set; }

        [DataMember]
        public List<SasFileViewModel> Directories { get; set; }

        /// <summary>
        /// IsExpanded and IsSelected are not DataMembers, so they are lost on serialization. They
        /// notify only on a real change.
        /// </summary>
        public bool IsExpanded
        {
            get { return m_bIsExpanded; }
            set { if (m_bIsExpanded != value) { m_bIsExpanded = value; NotifyPropertyChanged("IsExpanded"); } }
        }

        public bool IsSelected
        {
            get { return m_bIsSelected; }
            set { if (m_bIsSelected != value) { m_bIsSelected = value; NotifyPropertyChanged("IsSelected"); } }
        }
    }
}
