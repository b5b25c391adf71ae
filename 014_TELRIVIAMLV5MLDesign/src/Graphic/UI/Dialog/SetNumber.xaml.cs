using System.Collections.Generic;
using System.Linq;
using System.Windows;
using TELRIVIA.MLV5.Common.Graphic.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Graphic.UI.Dialog
{
    /// <summary>
    /// 登録図形の番号を付け直すダイアログ。図形の写しを編集し、番号が変わった図形を名前ごとに返す。
    /// </summary>
    public partial class SetNumber : ThemedWindowBase
    {
        private readonly ArrayOfGraphic m_oGraphics;
        private readonly Dictionary<string, int> m_oOldNumbers;

        public SetNumber(ArrayOfGraphic oGraphics)
        {
            InitializeComponent();
            m_oGraphics = oGraphics;
            // Old numbers are captured before the grid edits the graphics in place. Duplicate
            // names make ToDictionary throw.
            m_oOldNumbers = oGraphics.Cast<Common.Graphic.Data.Graphic>().ToDictionary(o => o.Name, o => o.Number);
            grdNumbers.ItemsSource = oGraphics;
        }

        /// <summary>番号が変わった図形の名前と新しい番号</summary>
        public SortedList<string, int> GetNewNumbers()
        {
            SortedList<string, int> oNewNumbers = new SortedList<string, int>();
            foreach (Common.Graphic.Data.Graphic oGraphic in m_oGraphics)
            {
                // Only graphics whose number changed are returned, sorted by name.
                if (m_oOldNumbers[oGraphic.Name] != oGraphic.Number) { oNewNumbers.Add(oGraphic.Name, oGraphic.Number); }
            }
            return oNewNumbers;
        }

        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            Title = GetString("Window.Title");
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // The pending cell edit is committed first so it counts in the duplicate check.
            grdNumbers.CommitEdit();
            // Only the first duplicated number found is reported.
            var oDuplicated = m_oGraphics.Cast<Common.Graphic.Data.Graphic>().GroupBy(o => o.Number).FirstOrDefault(g => g.Count() > 1);
            if (oDuplicated != null)
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_NumberDuplicated", oDuplicated.Key), MessageBoxButton.OK);
                return;
            }
            DialogResult = true;
        }
    }
}
