/*
 * Holds one graphic object's name, group id and starting position for a group adjustment. Every
 * property is a plain get and set over a private field with no checks. The constructor fills all
 * four, so each value stays exactly as the caller gave it until it is set again.
 */
namespace TELRIVIA.MLV5.MLDesign.Design.Data
{
    /// <summary>
    /// 複数のグラフィックオブジェクトによるグループ変更を行うためのクラス
    ///  グラフィックオブジェクト調整画面での調整は、以下の二点において必要であるため
    ///   ・調整前のグラフィックオブジェクトを覚えておく（調整をキャンセルする場合に必要となる）
    ///   ・調整を行んだグラフィックオブジェクトを特定する必要がある
    /// </summary>
    public class MultiObjectPositionData
    {
        private string m_sObjectName;
        /// <summary>
        /// 調整対象となるグラフィックオブジェクトの名前
        /// </summary>
        public string ObjectName
        {
            get
            {
                return this.m_sObjectName;
            }
            set
            {
                this.m_sObjectName = value;
            }
        }
        
        /// <summary>
        /// The group id is stored as given; nothing here checks that it names an existing group.
        /// </summary>
        private int m_nGroupId;
        /// <summary>
        /// グラフィックオブジェクトが所属するグループのID
        /// </summary>
        public int GroupId
        {
            get
            {
                return this.m_nGroupId;
            }
            set
            {
                this.m_nGroupId = value;
            }
        }
        /// <summary>
        /// X and Y are the position before adjusting. Restoring on cancel depends on these values,
        /// so overwriting them during the adjustment would lose the position to restore.
        /// </summary>
        private int m_nX;
        /// <summary>
        /// 調整前のＸ座標
        /// </summary>
        public int X
        {
            get
            {
                return this.m_nX;
            }
            set
            {
                this.m_nX = value;
            }
        }

        private int m_nY;
        /// <summary>
        /// 調整前のＹ座標
        /// </summary>
        public int Y
        {
            get
            {
                return this.m_nY;
            }
            set
            {
                this.m_nY = value;
            }
        }
        /// <summary>
        /// インスタンスを初期化する
        /// </summary>
        /// <param name="sObjectName">調整対象のグラフィックオブジェクトの名前</param>
        /// <param name="nGroupId">グラフィックオブジェクトに紐つくグループのＩＤ</param>
        /// <param name="nX">調整前のＸ座標</param>
        /// <param name="nY">調整前のＹ座標</param>
        public MultiObjectPositionData(string sObjectName, int nGroupId, int nX, int nY)
        {
            this.m_sObjectName = sObjectName;
            this.m_nGroupId = nGroupId;
            this.m_nX = nX;
            this.m_nY = nY;
        }
    }
}
