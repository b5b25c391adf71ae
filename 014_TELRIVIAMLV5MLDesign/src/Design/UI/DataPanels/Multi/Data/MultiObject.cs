using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.MLDesign.Design.Data;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Multi.Data
{
    /// <summary>
    /// 複数選択したオブジェクトをデータパネルに出すためのデータ。選択の共通値(印字位置、色)を持ち、
    /// 色の変更はすべてのオブジェクトに移す。
    /// </summary>
    public class MultiObject : INotifyPropertyChanged
    {
        private ArrayOfDesignObject m_oDesignObjects;
        private ObjectColorSettings m_oMultiColor;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>選択したオブジェクト</summary>
        public ArrayOfDesignObject DesignObjects
        {
            get { return m_oDesignObjects; }
            set
            {
                m_oDesignObjects = value;
                // The print position is rebuilt from the new selection. The print condition is
                // cleared so a condition chosen for the previous selection is not applied to this
                // one.
                PrintPositionData = CreatePrintPositionData(value);
                MultiPrintConditionSettings = null;
                // The shared color is a clone. Edits to it reach the objects only through
                // MultiColor_PropertyChanged, never by changing an object's own instance.
                SetMultiColor(CreateMultiColor(value));
                Notify(nameof(DesignObjects));
            }
        }

        /// <summary>複数オブジェクトの位置データ</summary>
        public List<MultiObjectPositionData> MultiObjectPositionData { get; set; }

        /// <summary>グループ内のオブジェクトを複数選択しているか</summary>
        public bool MultiSelectGrpSubObjects { get; set; }

        /// <summary>選択の共通の印字位置</summary>
        public PrintPositionData PrintPositionData { get; private set; }

        /// <summary>選択の共通の印字条件(印字条件ダイアログで決めたもの。未設定は null)</summary>
        public PrintConditionSettings MultiPrintConditionSettings { get; set; }

        /// <summary>選択の共通の印字状態(混在のときは null)</summary>
        public EnumPrintMode? MultiCondition
        {
            get
            {
                List<DesignObject> oList = m_oDesignObjects == null ? new List<DesignObject>() : m_oDesignObjects.Cast<DesignObject>().ToList();
                // A null or empty selection gives null, the same as mixed modes.
                if (oList.Count == 0 || oList.Any(o => o.PrintMode != oList[0].PrintMode)) { return null; }
                return oList[0].PrintMode;
            }
        }

        /// <summary>選択の文字色(テキストを含むとき)または線色</summary>
        public ObjectColorSettings MultiColor
        {
            get { return m_oMultiColor; }
        }

        /// <summary>すべてのオブジェクトの図形を作り直す</summary>
        public void UpdateShape()
        {
            if (m_oDesignObjects == null) { return; }
            foreach (DesignObject oObject in m_oDesignObjects)
            {
                oObject.UpdateShape();
            }
        }

        private static PrintPositionData CreatePrintPositionData(ArrayOfDesignObject oObjects)
        {
            PrintPositionData oData = new PrintPositionData();
            List<DesignObject> oList = oObjects == null ? new List<DesignObject>() : oObjects.Cast<DesignObject>().ToList();
            if (oList.Count == 0) { return oData; }
            DesignObject oFirst = oList[0];
            // Each field holds the shared value, or null when any object differs. For example, X
            // of 10, 10, 12 gives null, and Y of 5, 5, 5 gives 5. An empty selection returns
            // default data.
            oData.X = oList.All(o => o.X == oFirst.X) ? oFirst.X : (int?)null;
            oData.Y = oList.All(o => o.Y == oFirst.Y) ? oFirst.Y : (int?)null;
            oData.UnderlyingObject = oList.All(o => o.UnderlyingObject == oFirst.UnderlyingObject) ? oFirst.UnderlyingObject : null;
            oData.DistanceFromObject = oList.All(o => o.DistanceFromObject == oFirst.DistanceFromObject) ? oFirst.DistanceFromObject : (int?)null;
            return oData;
        }

        /// <summary>テキストは文字色、そのほかは線色がそのオブジェクトの色</summary>
        private static string ColorPropertyName(DesignObject oObject)
        {
            // ForeGroundColor is checked first, so an object with both properties counts by its
            // text color. The lookup is by property name: renaming either property drops those
            // objects from the color sync.
            if (oObject.GetType().GetProperty("ForeGroundColor") != null) { return "ForeGroundColor"; }
            if (oObject.GetType().GetProperty("LineColor") != null) { return "LineColor"; }
            return null;
        }

        private static ObjectColorSettings CreateMultiColor(ArrayOfDesignObject oObjects)
        {
            if (oObjects != null)
            {
                // The first object with a non-null color decides the shared color. Without one,
                // new default settings are used.
                foreach (DesignObject oObject in oObjects)
                {
                    string sName = ColorPropertyName(oObject);
                    if (sName != null)
                    {
                        ObjectColorSettings oColor = oObject.GetType().GetProperty(sName).GetValue(oObject) as ObjectColorSettings;
                        if (oColor != null) { return oColor.Clone() as ObjectColorSettings; }
                    }
                }
            }
            return new ObjectColorSettings();
        }

        private void SetMultiColor(ObjectColorSettings oColor)
        {
            // The old color is detached so it no longer writes to the objects once replaced.
            if (m_oMultiColor != null) { m_oMultiColor.PropertyChanged -= MultiColor_PropertyChanged; }
            m_oMultiColor = oColor;
            m_oMultiColor.PropertyChanged += MultiColor_PropertyChanged;
            Notify(nameof(MultiColor));
        }

        private void MultiColor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (m_oDesignObjects == null) { return; }
            foreach (DesignObject oObject in m_oDesignObjects)
            {
                string sName = ColorPropertyName(oObject);
                if (sName != null)
                {
                    // Any change on MultiColor rewrites the whole color on every object. Each
                    // object gets its own clone, so no two objects share one instance.
                    oObject.GetType().GetProperty(sName).SetValue(oObject, m_oMultiColor.Clone());
                }
            }
            Notify(nameof(MultiColor));
        }

        private void Notify(string sPropertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(sPropertyName));
        }
    }
}
