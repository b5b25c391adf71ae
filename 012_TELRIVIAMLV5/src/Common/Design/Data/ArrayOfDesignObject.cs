using System;
using System.Collections.Generic;
using System.Linq;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// デザインオブジェクトの一覧
    /// The design objects of one side of a layout, in stacking order: the first item is drawn at
    /// the bottom and the last on top. The same class holds a selection of objects. On a variable
    /// label an object may be placed relative to a text above it (UnderlyingObject names that
    /// text, DistanceFromObject is the gap below it); the relative-position methods here follow
    /// those links through the list.
    /// </summary>
    [Serializable]
    public class ArrayOfDesignObject : MLDataCollectionBase<DesignObject>
    {
        #region Copy
        /// <summary>
        /// オブジェクトの複製を生成する。Each item keeps its concrete type through its own Clone.
        /// </summary>
        public override object Clone()
        {
            ArrayOfDesignObject oClone = new ArrayOfDesignObject();
            foreach (DesignObject oObject in this)
            {
                // Null items are kept as null so positions match the original; a Clone that is not
                // a DesignObject also becomes null.
                oClone.Add((oObject != null) ? oObject.Clone() as DesignObject : null);
            }
            return oClone;
        }
        #endregion

        #region Properties
        /// <summary>オブジェクトがあるかどうか</summary>
        public bool HasObject
        {
            get { return this.Count > 0; }
        }

        /// <summary>主オブジェクト (選択の先頭)</summary>
        public DesignObject MainObject
        {
            // The same item as BottomObject: for a selection it is the first selected, for a side
            // it is the bottom-most.
            get { return this.FirstOrDefault(); }
        }

        /// <summary>最前面のオブジェクト</summary>
        public DesignObject TopObject
        {
            get { return this.LastOrDefault(); }
        }

        /// <summary>最背面のオブジェクト</summary>
        public DesignObject BottomObject
        {
            get { return this.FirstOrDefault(); }
        }

        /// <summary>ラベル上に配置したオブジェクトがあるかどうか</summary>
        public bool HasInsideObject
        {
            // PlaceOnSheet false means the object lies outside the label.
            get { return this.Any(oObject => oObject != null && oObject.PlaceOnSheet); }
        }

        /// <summary>ラベルの外に置いたオブジェクトがあるかどうか</summary>
        public bool HasOutsideObject
        {
            get { return this.Any(oObject => oObject != null && !oObject.PlaceOnSheet); }
        }
        #endregion

        #region Range
        /// <summary>
        /// オブジェクトをまとめて加える（bCollectionChangedEvent が true で複数なら、変更通知を止めて最後に一度だけ通知する）
        /// </summary>
        public void Add(ArrayOfDesignObject oObjects, bool bCollectionChangedEvent)
        {
            if (oObjects == null)
                return;
            // Notifications are held back only for more than one item with the flag set; otherwise
            // each Add raises its own.
            bool bChangeControlAtOnce = oObjects.Count > 1 && bCollectionChangedEvent;
            try
            {
                if (bChangeControlAtOnce)
                    this.DisableCollectionChangedEvent();
                // ToList takes a snapshot, so adding a list to itself does not change it during
                // enumeration.
                foreach (DesignObject oObject in oObjects.ToList())
                    base.Add(oObject);
            }
            finally
            {
                // Re-enabled in finally, so an Add that throws cannot leave notifications switched
                // off.
                if (bChangeControlAtOnce)
                    this.EnableCollectionChangedEvent(true);
            }
        }

        /// <summary>オブジェクトをまとめて取り除く（後ろから一つずつ）</summary>
        public void Remove(ArrayOfDesignObject oObjects)
        {
            if (oObjects == null)
                return;
            foreach (DesignObject oObject in oObjects.Reverse().ToList())
                base.Remove(oObject);
        }

        /// <summary>各オブジェクトの位置（無いものは -1）</summary>
        public List<int> IndexOf(ArrayOfDesignObject oObjects)
        {
            return oObjects == null ? new List<int>() : oObjects.Select(oObject => base.IndexOf(oObject)).ToList();
        }
        #endregion

        #region Lookup
        /// <summary>種別ごとのオブジェクト数</summary>
        public int GetCount(EnumObjectType eObjectType)
        {
            return this.Count(oObject => oObject != null && oObject.ObjectType == eObjectType);
        }

        /// <summary>種別が一致する最初のオブジェクト (無ければ null)</summary>
        public DesignObject GetFirstDesignObject(EnumObjectType eObjectType)
        {
            return this.FirstOrDefault(oObject => oObject != null && oObject.ObjectType == eObjectType);
        }

        /// <summary>名前が一致するオブジェクトがあるかどうか (大文字小文字は区別しない)</summary>
        public bool ContainsName(string sName)
        {
            return this.Any(oObject => oObject != null && oObject.EqualsName(sName));
        }

        /// <summary>参照している変数の番号を一覧に加える (重複は加えない)</summary>
        public void AddVariableNumbers(List<VariableNumber> oLocalNumbers, List<VariableNumber> oGlobalNumbers)
        {
            // Null items are skipped; Contains uses VariableNumber equality to drop duplicates.
            foreach (DesignObject oObject in this.Where(oItem => oItem != null))
            {
                foreach (VariableNumber oNumber in oObject.GetLocalVariableNumbers())
                {
                    if (!oLocalNumbers.Contains(oNumber))
                    {
                        oLocalNumbers.Add(oNumber);
                    }
                }
                foreach (VariableNumber oNumber in oObject.GetGlobalVariableNumbers())
                {
                    if (!oGlobalNumbers.Contains(oNumber))
                    {
                        oGlobalNumbers.Add(oNumber);
                    }
                }
            }
        }

        /// <summary>グローバル変数を参照するオブジェクトがあるかどうか</summary>
        public bool HasGlobalVariable()
        {
            return this.Any(oObject => oObject != null && oObject.GetGlobalVariableNumbers().Count > 0);
        }

        /// <summary>グローバル画像を参照するオブジェクトがあるかどうか</summary>
        public bool HasGlobalGraphic()
        {
            return this.Any(oObject => oObject != null && oObject.GetGlobalGraphicCallNames().Any());
        }

        /// <summary>全オブジェクトの変数情報を変更する</summary>
        public void UpdateVariableSetting(ArrayOfVariable oLocal, ArrayOfVariable oGlobal)
        {
            foreach (DesignObject oObject in this.Where(oItem => oItem != null))
            {
                oObject.UpdateVariableSetting(oLocal, oGlobal);
            }
        }
        #endregion

        #region Pregenerated commands
        /// <summary>事前生成ARMコマンドを持つオブジェクトがあるかどうか</summary>
        public bool IsExistsPregeneratedCommands()
        {
            return this.Any(oObject => oObject != null && oObject.IsExistsPregeneratedCommands());
        }

        /// <summary>全オブジェクトの事前生成ARMコマンドをクリアする</summary>
        public void ClearPregeneratedCommand()
        {
            foreach (DesignObject oObject in this.Where(oItem => oItem != null))
            {
                oObject.ClearPregeneratedCommand();
            }
        }
        #endregion

        #region Relative position
        /// <summary>
        /// 基準オブジェクトを取得する: the object named by the object's UnderlyingObject, or null.
        /// </summary>
        public DesignObject GetUnderlyingObject(DesignObject oObject)
        {
            if (oObject == null || string.IsNullOrEmpty(oObject.UnderlyingObject))
            {
                return null;
            }
            // The object itself is excluded so a self-reference is never its own base. Names match
            // case-sensitively here, unlike CheckCircularUnderlying, and the first match in
            // stacking order wins.
            return this.FirstOrDefault(oItem => oItem != null && !ReferenceEquals(oItem, oObject) && oItem.Name == oObject.UnderlyingObject);
        }

        /// <summary>
        /// 指定したオブジェクトを基準にしているオブジェクトを取得する (直接のもののみ)。
        /// </summary>
        public List<DesignObject> GetAsUnderlyingObjects(string sName)
        {
            // An empty name returns nothing, so objects without a base are not treated as based on
            // an unnamed object.
            if (string.IsNullOrEmpty(sName))
            {
                return new List<DesignObject>();
            }
            return this.Where(oItem => oItem != null && oItem.UnderlyingObject == sName).ToList();
        }

        /// <summary>
        /// 指定したオブジェクトを直接・間接に基準にしている全オブジェクトを取得する。
        /// </summary>
        public List<DesignObject> GetAllRelativeRelationObjects(string sName)
        {
            List<DesignObject> oResult = new List<DesignObject>();
            // Breadth-first; visited names stop loops, with null names stored as empty. With A
            // based on B and B based on A, asking for A returns B and then A itself.
            HashSet<string> oVisited = new HashSet<string>() { sName ?? string.Empty };
            Queue<string> oNames = new Queue<string>();
            oNames.Enqueue(sName);
            while (oNames.Count > 0)
            {
                foreach (DesignObject oObject in this.GetAsUnderlyingObjects(oNames.Dequeue()))
                {
                    // Lists an object once even when several names lead to it.
                    if (oResult.Contains(oObject))
                    {
                        continue;
                    }
                    oResult.Add(oObject);
                    if (oVisited.Add(oObject.Name ?? string.Empty))
                    {
                        oNames.Enqueue(oObject.Name);
                    }
                }
            }
            return oResult;
        }

        /// <summary>
        /// 基準オブジェクトにできるオブジェクトを取得する (対象のオブジェクト自身を除く)。
        /// </summary>
        public List<DesignObject> GetCanSetAsUnderlyingObjects(List<DesignObject> oSetObjects)
        {
            // A null oSetObjects excludes nothing.
            return this.Where(oItem => oItem != null &&
                                       (oSetObjects == null || !oSetObjects.Contains(oItem)) &&
                                       oItem.CheckCanSetAsUnderlyingObject()).ToList();
        }

        /// <summary>
        /// 基準の連鎖が循環するかどうか: follows the underlying objects from oUnderlyingObject and
        /// reports whether a name in oNames comes up again.
        /// </summary>
        public bool CheckCircularUnderlying(DesignObject oUnderlyingObject, List<string> oNames)
        {
            DesignObject oCurrent = oUnderlyingObject;
            // Works on a copy so the caller's list is unchanged; names compare ignoring case. With
            // oNames ["C"], A→B→(none) gives false and A→B→C gives true. A loop that never reaches
            // oNames is still caught, because walked names are added.
            List<string> oSeen = new List<string>(oNames);
            while (oCurrent != null)
            {
                if (oSeen.Any(sName => string.Compare(sName, oCurrent.Name, true) == 0))
                {
                    return true;
                }
                oSeen.Add(oCurrent.Name);
                oCurrent = this.GetUnderlyingObject(oCurrent);
            }
            return false;
        }

        /// <summary>全オブジェクトの相対位置の設定をリセットする</summary>
        public void InitRelativeSettings()
        {
            foreach (DesignObject oObject in this.Where(oItem => oItem != null))
            {
                oObject.InitRelativeSettings();
            }
        }

        /// <summary>指定したオブジェクトを基準にしているオブジェクトの相対位置の設定をリセットする</summary>
        public void InitOthersRelativeSettings(DesignObject oObject)
        {
            if (oObject == null)
            {
                return;
            }
            // Only direct dependents are reset, not the whole chain.
            foreach (DesignObject oRelative in this.GetAsUnderlyingObjects(oObject.Name))
            {
                oRelative.InitRelativeSettings();
            }
        }

        /// <summary>
        /// 相対位置の設定をコピーする: every object here takes the relative settings of the object
        /// with its name in oSource.
        /// </summary>
        public void SetCopyRelativePosSettings(ArrayOfDesignObject oSource)
        {
            if (oSource == null)
            {
                return;
            }
            foreach (DesignObject oObject in this.Where(oItem => oItem != null))
            {
                // Exact name match, first found. The same instance is skipped because copying onto
                // itself changes nothing.
                DesignObject oFrom = oSource.FirstOrDefault(oItem => oItem != null && oItem.Name == oObject.Name);
                if (oFrom != null && !ReferenceEquals(oFrom, oObject))
                {
                    oObject.SetCopyRelativePosSettings(oFrom);
                }
            }
        }

        /// <summary>
        /// 指定したオブジェクトを基準にしているオブジェクトの位置を計算し直す (連鎖の下まで)。
        /// </summary>
        public void CalculateRelativePosition(DesignObject oObject, bool bPreviewPrint)
        {
            this.CalculateRelativePosition(oObject, bPreviewPrint, new HashSet<DesignObject>());
        }

        private void CalculateRelativePosition(DesignObject oObject, bool bPreviewPrint, HashSet<DesignObject> oDone)
        {
            // oDone stops loops, and each object is positioned at most once per call.
            if (oObject == null || !oDone.Add(oObject))
            {
                return;
            }
            foreach (DesignObject oRelative in this.GetAsUnderlyingObjects(oObject.Name))
            {
                // The child is positioned before its own dependents, so each level uses its base's
                // updated Y.
                oRelative.SetRelativeYDot(oObject, bPreviewPrint);
                this.CalculateRelativePosition(oRelative, bPreviewPrint, oDone);
            }
        }

        /// <summary>
        /// 全オブジェクトの相対位置を計算し直す: starts from every object that has no underlying
        /// object in the list and works down each chain.
        /// </summary>
        public void OptimizeAllRelativePosition(bool bPreviewPrint)
        {
            HashSet<DesignObject> oDone = new HashSet<DesignObject>();
            // Roots are objects whose base is not found in this list, including a base named but
            // absent. Objects that only form a loop have no root and are not recalculated.
            foreach (DesignObject oRoot in this.Where(oItem => oItem != null && this.GetUnderlyingObject(oItem) == null).ToList())
            {
                this.CalculateRelativePosition(oRoot, bPreviewPrint, oDone);
            }
        }

        /// <summary>
        /// 使用している下端の座標 (ドット): the lowest bottom edge of the objects on the label. In a
        /// preview print a text that prints nothing takes no room.
        /// </summary>
        public decimal GetBottomObjectY(bool bPreviewPrint)
        {
            // Starts at 0, so an empty list or one with only outside objects returns 0.
            decimal nBottom = 0;
            foreach (DesignObject oObject in this.Where(oItem => oItem != null && oItem.PlaceOnSheet))
            {
                if (bPreviewPrint)
                {
                    Text oText = oObject as Text;
                    // In a preview, paste text with no text and variable text with no preview data
                    // take no room.
                    if (oText != null &&
                        ((oText.DataType == EnumDataType.Paste && string.IsNullOrEmpty(oText.PasteText)) ||
                         (oText.DataType == EnumDataType.Variable && string.IsNullOrEmpty(oText.PreviewObjectData))))
                    {
                        continue;
                    }
                }
                // Bottom edge is Y plus AreaShapeHeight, for example 100 + 40 = 140.
                nBottom = Math.Max(nBottom, oObject.Y + oObject.AreaShapeHeight);
            }
            return nBottom;
        }
        #endregion

        #region Stacking order
        /// <summary>最前面へ移動できるかどうか</summary>
        public bool CanBringToTop(ArrayOfDesignObject oObjects)
        {
            // To the top and one step forward share the same test.
            return this.CanMoveUp(oObjects);
        }

        /// <summary>前面へ移動できるかどうか</summary>
        public bool CanBringToFront(ArrayOfDesignObject oObjects)
        {
            return this.CanMoveUp(oObjects);
        }

        /// <summary>最背面へ移動できるかどうか</summary>
        public bool CanSendToBottom(ArrayOfDesignObject oObjects)
        {
            return this.CanMoveDown(oObjects);
        }

        /// <summary>背面へ移動できるかどうか</summary>
        public bool CanSendToBack(ArrayOfDesignObject oObjects)
        {
            return this.CanMoveDown(oObjects);
        }

        /// <summary>
        /// 最前面へ移動する。戻り値が false のときは、基準オブジェクトより背面に来た相対位置オブジェクトの
        /// 名前を sErrorName に返す (順番は変更したまま)。
        /// </summary>
        public bool BringToTop(ArrayOfDesignObject oObjects, out string sErrorName)
        {
            foreach (DesignObject oObject in this.GetMembers(oObjects))
            {
                // Members move one by one in stacking order, which keeps their order: [A,B,C,D]
                // with B and C gives [A,D,B,C].
                this.Move(this.IndexOf(oObject), this.Count - 1);
            }
            // The order is already changed; a false result does not undo it.
            return this.CheckRelativeOrder(out sErrorName);
        }

        /// <summary>前面へ一つ移動する。</summary>
        public bool BringToFront(ArrayOfDesignObject oObjects, out string sErrorName)
        {
            List<DesignObject> oMembers = this.GetMembers(oObjects);
            // Walks from the top down, so adjacent members move as a block: [A,B,C] with A and B
            // gives [C,A,B].
            for (int nIndex = this.Count - 2; nIndex >= 0; nIndex--)
            {
                if (oMembers.Contains(this[nIndex]) && !oMembers.Contains(this[nIndex + 1]))
                {
                    this.Move(nIndex, nIndex + 1);
                }
            }
            return this.CheckRelativeOrder(out sErrorName);
        }

        /// <summary>最背面へ移動する。</summary>
        public bool SendToBottom(ArrayOfDesignObject oObjects, out string sErrorName)
        {
            List<DesignObject> oMembers = this.GetMembers(oObjects);
            // Moves members to index 0 from the top member down, which keeps their order:
            // [A,B,C,D] with B and D gives [B,D,A,C].
            for (int nTarget = oMembers.Count - 1; nTarget >= 0; nTarget--)
            {
                this.Move(this.IndexOf(oMembers[nTarget]), 0);
            }
            return this.CheckRelativeOrder(out sErrorName);
        }

        /// <summary>背面へ一つ移動する。</summary>
        public bool SendToBack(ArrayOfDesignObject oObjects, out string sErrorName)
        {
            List<DesignObject> oMembers = this.GetMembers(oObjects);
            // The mirror of BringToFront, walking from the bottom up.
            for (int nIndex = 1; nIndex < this.Count; nIndex++)
            {
                if (oMembers.Contains(this[nIndex]) && !oMembers.Contains(this[nIndex - 1]))
                {
                    this.Move(nIndex, nIndex - 1);
                }
            }
            return this.CheckRelativeOrder(out sErrorName);
        }

        /// <summary>The given objects that stand in this list, in stacking order.</summary>
        private List<DesignObject> GetMembers(ArrayOfDesignObject oObjects)
        {
            if (oObjects == null)
            {
                return new List<DesignObject>();
            }
            // The order comes from this list, not from oObjects; objects not in this list are
            // dropped.
            return this.Where(oItem => oObjects.Contains(oItem)).ToList();
        }

        private bool CanMoveUp(ArrayOfDesignObject oObjects)
        {
            List<DesignObject> oMembers = this.GetMembers(oObjects);
            // Some object of the set has an object outside the set above it.
            return oMembers.Any(oObject => this.Skip(this.IndexOf(oObject) + 1).Any(oAbove => !oMembers.Contains(oAbove)));
        }

        private bool CanMoveDown(ArrayOfDesignObject oObjects)
        {
            List<DesignObject> oMembers = this.GetMembers(oObjects);
            // Some member has an object outside the set below it.
            return oMembers.Any(oObject => this.Take(this.IndexOf(oObject)).Any(oBelow => !oMembers.Contains(oBelow)));
        }

        /// <summary>
        /// A relative object is laid out after its underlying object, so it must stand above it in
        /// the list.
        /// </summary>
        private bool CheckRelativeOrder(out string sErrorName)
        {
            // Stays empty when the order is valid.
            sErrorName = string.Empty;
            foreach (DesignObject oObject in this.Where(oItem => oItem != null))
            {
                DesignObject oUnderlying = this.GetUnderlyingObject(oObject);
                // Reports the first offender in stacking order; the name is the relative object's,
                // not its base's.
                if (oUnderlying != null && this.IndexOf(oObject) < this.IndexOf(oUnderlying))
                {
                    sErrorName = oObject.Name;
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}
