/*
 * LayoutData wraps a native CLayoutData structure and exposes its layout settings as read-only
 * properties, reading each value from native memory on every access. Scalar and string properties
 * convert one native field per call. SmallLabelSettings, LayoutObjects and InputObjects hand out
 * wrapper objects for native child objects and cache them by native pointer, so repeated calls
 * return the same wrapper while the native object is unchanged. Each of these getters also
 * disposes cached wrappers whose native object no longer appears. Dispose(true) disposes every
 * cached child wrapper before the base wrapper releases its own state.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;

namespace Telrivia.MultiLabelist.LayoutFile {

    /// <summary>
    /// デザイン情報を格納するクラスです。
    /// </summary>
    public class LayoutData : ObjectWrapper {

        /// <summary>
        /// Cached wrapper for the native small-label object. It is reused while the native pointer
        /// stays the same, and disposed when that pointer changes or when this object is disposed
        /// with true.
        /// </summary>
        private SmallLabel _smallLabelSettings;
        /// <summary>
        /// One flat cache of every layout wrapper handed out by LayoutObjects, across all five
        /// lists. Entries are matched by native pointer and pruned on each call to that getter, so
        /// no null entries are stored here.
        /// </summary>
        private List<LayoutObject> _layoutObjects;
        /// <summary>
        /// Flat cache of input wrappers handed out by InputObjects, matched by native pointer and
        /// pruned on each call in the same way as _layoutObjects.
        /// </summary>
        private List<InputObject> _inputObjects;

        /// <summary>
        /// The base class takes the native pointer. The three caches start as null and are filled
        /// lazily by their getters, so construction itself reads no native data.
        /// </summary>
        internal unsafe LayoutData(CLayoutData* pLayoutData)
            : base((CObject*)pLayoutData) {

            // Stays false until every step has finished, so the finally block can tell a completed
            // construction from one that threw part-way.
            bool fDone = false;
            try {
                this._smallLabelSettings = null;
                this._layoutObjects = null;
                this._inputObjects = null;

                fDone = true;

            } finally {
                // If any step before fDone threw, the base wrapper is disposed here so the native
                // pointer is not left held by an object the caller never receives.
                if (!fDone) {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Runs only on the Dispose(true) path. Each cache is emptied child-first, and every field
        /// is set to null so a second call finds nothing left to dispose.
        /// </summary>
        private void DisposeManagedResources() {

            #region 管理オブジェクトの解放
            if (this._smallLabelSettings != null) {
                this._smallLabelSettings.Dispose();
                this._smallLabelSettings = null;
            }
            if (this._layoutObjects != null) {
                // Every cached layout wrapper is disposed, whichever of the five lists it came
                // from. Null entries are skipped.
                foreach (LayoutObject layoutObject in this._layoutObjects) {
                    if (layoutObject != null) {
                        layoutObject.Dispose();
                    }
                }
                if (this._layoutObjects is IDisposable) {
                    (this._layoutObjects as IDisposable).Dispose();
                }
                this._layoutObjects = null;
            }
            if (this._inputObjects != null) {
                // Each cached input wrapper is disposed in the same way as the layout wrappers
                // above.
                foreach (InputObject inputObject in this._inputObjects) {
                    if (inputObject != null) {
                        inputObject.Dispose();
                    }
                }
                if (this._inputObjects is IDisposable) {
                    (this._inputObjects as IDisposable).Dispose();
                }
                this._inputObjects = null;
            }
            #endregion

        }

        /// <summary>
        /// Called only on the Dispose(false) path. Its body is empty, so that path releases nothing
        /// beyond what base.Dispose(false) does.
        /// </summary>
        private void DisposeUnmanagedResources() {
        }

        /// <summary>
        /// プリンタ番号を取得します。
        /// </summary>
        public uint PrinterNo {
            get {
                unsafe {
                    // Each scalar getter follows this pattern. It takes the typed pointer, throws
                    // NullReferenceException when the wrapper holds no pointer, and reads the
                    // field straight from native memory. Nothing is cached, so a change on the
                    // native side shows up on the next read.
                    CLayoutData* __self = this.Pointer; if (__self == null) { throw new NullReferenceException(); }

                    return (uint)__self->m_nPrinterNo;
                }
            }
        }
        /// <summary>
        /// シートタイプを取得します
        /// </summary>
        public SheetTypes SheetType {
            get {
                unsafe {
                    CLayoutData* __self = this.Pointer; if (__self == null) { throw new NullReferenceException(); }

                    // The C# enum cast does not validate. A native value with no matching
                    // SheetTypes member comes through as that raw number.
                    return (SheetTypes)__self->m_nSheetType;
                }
            }
        }
        /// <summary>
        /// シートのタイプを取得します。
        /// </summary>
        public SheetPurposes SheetPurpose {
            get {
                unsafe {
                    CLayoutData* __self = this.Pointer; if (__self == null) { throw new NullReferenceException(); }

                    return (SheetPurposes)__self->m_nSheetPurpose;
                }
            }
        }
        /// <summary>
        /// レイアウト面積を拡大するかを取得します。
        /// </summary>
        public bool AreaExpanded {
            get {
                unsafe {
                    CLayoutData* __self = this.Pointer; if (__self == null) { throw new NullReferenceException(); }

                    // The native flag is passed to Convert.ToBoolean rather than compared here, so
                    // the mapping from stored value to true or false depends on that helper.
                    return Convert.ToBoolean(__self->m_bAreaExpanded);
                }
            }
        }
        /// <summary>
        /// ラベル間隔（Y方向）を取得します。
        /// </summary>
        public double LabelGapY {
            get {
                unsafe {
                    CLayoutData* __self = this.Pointer; if (__self == null) { throw new NullReferenceException(); }

                    return __self->m_fLabelGapY;
                }
            }
        }
        /// <summary>
        /// ラベル間隔（X方向）を取得します。
        /// </summary>
        public double LabelGapXR {
            get {
                unsafe {
                    CLayoutData* __self = this.Pointer; if (__self == null) { throw new NullReferenceException(); }

                    // LabelGapXR and LabelGapXL have the same summary but read two separate native
                    // fields, m_fLabelGapXR and m_fLabelGapXL. Keep them distinct when changing
                    // either one.
                    return __self->m_fLabelGapXR;
                }
            }
        }
        /// <summary>
        /// ラベル間隔（X方向）を取得します。
        /// </summary>
        public double LabelGapXL {
            get {
                unsafe {
                    CLayoutData* __self = this.Pointer; if (__self == null) { throw new NullReferenceException(); }

                    return __self->m_fLabelGapXL;
                }
            }
        }
        /// <summary>
        /// カット位置を取得します。
        /// </summary>
        public double CutPosition {
            get {
                unsafe {
                    CLayoutData* __self = this.Pointer; if (__self == null) { throw new NullReferenceException(); }

                    return __self->m_fCutPosition;
                }
            }
        }
        /// <summary>
        /// 印刷方向を取得します。
        /// </summary>
        public PrintDirections PrintDirection {
            get {
                unsafe {
                    CLayoutData* __self = this.Pointer; if (__self == null) { throw new NullReferenceException(); }

                    return (PrintDirections)__self->m_nPrintDirection;
                }
            }
        }
        /// <summary>
        /// オフセット（Y方向）を取得します。
        /// </summary>
        public double OffsetY {
            get {
                unsafe {
                    CLayoutData* __self = this.Pointer; if (__self == null) { throw new NullReferenceException(); }

                    return __self->m_fOffsetY;
                }
            }
        }
        /// <summary>
        /// オフセット（X方向）を取得します。
        /// </summary>
        public double OffsetX {
            get {
                unsafe {
                    CLayoutData* __self = this.Pointer; if (__self == null) { throw new NullReferenceException(); }

                    return __self->m_fOffsetX;
                }
            }
        }
        /// <summary>
        /// 小ラベルかどうかを取得します。
        /// </summary>
        public bool IsSmallLabel {
            get {
                unsafe {
                    CLayoutData* __self = this.Pointer; if (__self == null) { throw new NullReferenceException(); }

                    return Convert.ToBoolean(__self->m_bIsSmallLabel);
                }
            }
        }
        /// <summary>
        /// 小ラベルの設定情報を取得します。
        /// </summary>
        public SmallLabel SmallLabelSettings {
            get {
                unsafe {
                    // Unlike the scalar getters, this one returns a cached wrapper, so the same
                    // SmallLabel instance comes back while the native pointer m_lpSmallLabel is
                    // unchanged.
                    CLayoutData* lpthis = this.Pointer;
                    if (lpthis == null) { throw new NullReferenceException(); }

                    CSmallLabel* p = lpthis->m_lpSmallLabel;
                    // The native object now points at a different small label, or at none. The old
                    // wrapper is disposed and dropped so it is not returned for memory it no
                    // longer describes.
                    if (this._smallLabelSettings != null && (IntPtr)this._smallLabelSettings.Pointer != (IntPtr)p) {
                        /* ポインタのチェック */
                        if (this._smallLabelSettings != null) {
                            this._smallLabelSettings.Dispose();
                        }
                        this._smallLabelSettings = null;
                    }
                    // A wrapper is created only for a non-null native pointer. When m_lpSmallLabel
                    // is null the getter returns null. For example, if the pointer goes from P1 to
                    // null, the P1 wrapper is disposed and null is returned.
                    if (this._smallLabelSettings == null && p != null) {
                        this._smallLabelSettings = new SmallLabel(p);
                    }
                    return this._smallLabelSettings;
                }
            }
        }
        /// <summary>
        /// 頭シートを印刷するかどうかを取得します。
        /// </summary>
        public bool HeadSheetPrint {
            get {
                unsafe {
                    CLayoutData* __self = this.Pointer; if (__self == null) { throw new NullReferenceException(); }

                    return Convert.ToBoolean(__self->m_bHeadSheetPrint);
                }
            }
        }
        /// <summary>
        /// 頭シートのレイアウト名称を取得します。
        /// </summary>
        public string HeadSheetLayoutName {
            get {
                unsafe {
                    CLayoutData* lpthis = this.Pointer; if (lpthis == null) { throw new NullReferenceException(); }

                    // The address of the native string member is marshalled to managed text and
                    // then passed through Convert.ToString, so the result is a managed copy
                    // independent of later native changes.
                    string result = Convert.ToString(NativeMethods.MarshalClassTCStringFrom(&lpthis->m_sHeadSheetLayoutName));
                    // Keeps this wrapper reachable until the native string has been read, so it
                    // cannot be collected while its raw pointer is still in use within this
                    // getter.
                    GC.KeepAlive(this);
                    return result;
                }
            }
        }
        /// <summary>
        /// 尻シートを印刷するかどうかを取得します。
        /// </summary>
        public bool TailSheetPrint {
            get {
                unsafe {
                    CLayoutData* __self = this.Pointer; if (__self == null) { throw new NullReferenceException(); }

                    return Convert.ToBoolean(__self->m_bTailSheetPrint);
                }
            }
        }
        /// <summary>
        /// 尻シートのレイアウト名称を取得します。
        /// </summary>
        public string TailSheetLayoutName {
            get {
                unsafe {
                    CLayoutData* lpthis = this.Pointer; if (lpthis == null) { throw new NullReferenceException(); }

                    string result = Convert.ToString(NativeMethods.MarshalClassTCStringFrom(&lpthis->m_sTailSheetLayoutName));
                    GC.KeepAlive(this);
                    return result;
                }
            }
        }
        /// <summary>
        /// 関連レイアウトがあるかどうかを取得します。
        /// </summary>
        public bool IsRelatedLayout {
            get {
                unsafe {
                    CLayoutData* __self = this.Pointer; if (__self == null) { throw new NullReferenceException(); }

                    return Convert.ToBoolean(__self->m_bIsRelatedLayout);
                }
            }
        }
        /// <summary>
        /// 関連レイアウトのレイアウト名称数を取得します。
        /// </summary>
        public int RelatedLayoutCount {
            get {
                unsafe {
                    CLayoutData* __self = this.Pointer; if (__self == null) { throw new NullReferenceException(); }

                    // This is read from its own native field. RelatedLayoutNames takes its count
                    // from m_sRelatedLayoutNames.size(), so the two values come from different
                    // places.
                    return __self->m_nRelatedLayoutCount;
                }
            }
        }
        /// <summary>
        /// 関連レイアウトのレイアウト名称を取得します。
        /// </summary>
        public IList<string> RelatedLayoutNames {
            get {
                unsafe {
                    CLayoutData* lpthis = this.Pointer; if (lpthis == null) { throw new NullReferenceException(); }

                    // A new list is built on every call, and nothing is cached. Changing the
                    // returned list does not affect the native names.
                    List<string> list = new List<string>();

                    // The loop count comes from size(). Before each element is read, the index is
                    // checked against the array's len field, and an out-of-range index goes to
                    // AfxThrowInvalidArgException instead of reading pl[i].
                    int n = lpthis->m_sRelatedLayoutNames.size();
                    for (int i = 0; i < n; i++) {
                        if (i < 0 || i >= lpthis->m_sRelatedLayoutNames.len) {
                            NativeMethods.AfxThrowInvalidArgException();
                        }

                        // Each element is marshalled from its address in the native array, in
                        // array order. For example, a native array holding two names yields a
                        // two-item list in the same order.
                        list.Add(Convert.ToString(NativeMethods.MarshalClassTCStringFrom(&lpthis->m_sRelatedLayoutNames.pl[i])));
                    }

                    GC.KeepAlive(this);
                    return list;
                }
            }
        }
        /// <summary>
        /// Ａ１以外のサイズかを取得します。
        /// </summary>
        public bool NotA1 {
            get {
                unsafe {
                    CLayoutData* __self = this.Pointer; if (__self == null) { throw new NullReferenceException(); }

                    return Convert.ToBoolean(__self->m_bNotA1);
                }
            }
        }
        /// <summary>
        /// 備考を取得します。
        /// </summary>
        public string Special {
            get {
                unsafe {
                    CLayoutData* lpthis = this.Pointer; if (lpthis == null) { throw new NullReferenceException(); }

                    string result = Convert.ToString(NativeMethods.MarshalClassTCStringFrom(&lpthis->m_sSpecial));
                    GC.KeepAlive(this);
                    return result;
                }
            }
        }
        /// <summary>
        /// 表示回転角度を取得します。
        /// </summary>
        public RotationTypes ViewRotation {
            get {
                unsafe {
                    CLayoutData* __self = this.Pointer; if (__self == null) { throw new NullReferenceException(); }

                    return (RotationTypes)__self->m_nViewRotation;
                }
            }
        }
        /// <summary>
        /// 送り方向逆転を行なうかどうかを取得します。
        /// </summary>
        public bool DirectionReverse {
            get {
                unsafe {
                    CLayoutData* __self = this.Pointer; if (__self == null) { throw new NullReferenceException(); }

                    return Convert.ToBoolean(__self->m_bDirectionReverse);
                }
            }
        }
        /// <summary>
        /// ズームモードを取得します。
        /// </summary>
        public ZoomModes ZoomMode {
            get {
                unsafe {
                    CLayoutData* __self = this.Pointer; if (__self == null) { throw new NullReferenceException(); }

                    return (ZoomModes)__self->m_nZoomMode;
                }
            }
        }
        /// <summary>
        /// ズームポイントを取得します。
        /// </summary>
        public uint ZoomPoint {
            get {
                unsafe {
                    CLayoutData* __self = this.Pointer; if (__self == null) { throw new NullReferenceException(); }

                    return (uint)__self->m_nZoomPoint;
                }
            }
        }
        /// <summary>
        /// グリッド線を表示するかどうかを取得します。
        /// </summary>
        public bool GridVisible {
            get {
                unsafe {
                    CLayoutData* __self = this.Pointer; if (__self == null) { throw new NullReferenceException(); }

                    return Convert.ToBoolean(__self->m_bGridVisible);
                }
            }
        }
        /// <summary>
        /// グリッド線の間隔（Ｘ方向）を取得します。
        /// </summary>
        public double GridIntervalX {
            get {
                unsafe {
                    CLayoutData* __self = this.Pointer; if (__self == null) { throw new NullReferenceException(); }

                    return __self->m_fGridIntervalX;
                }
            }
        }
        /// <summary>
        /// グリッド線の間隔（Ｙ方向）を取得します。
        /// </summary>
        public double GridIntervalY {
            get {
                unsafe {
                    CLayoutData* __self = this.Pointer; if (__self == null) { throw new NullReferenceException(); }

                    return __self->m_fGridIntervalY;
                }
            }
        }
        /// <summary>
        /// 入力設定画面のグリッド送りを取得します。
        /// </summary>
        public InputGridIntervals InputGridInterval {
            get {
                unsafe {
                    CLayoutData* __self = this.Pointer; if (__self == null) { throw new NullReferenceException(); }

                    return (InputGridIntervals)__self->m_nInputGridInterval;
                }
            }
        }
        /// <summary>
        /// ハッチングの高さを取得します。
        /// </summary>
        public int HatchingHeight {
            get {
                unsafe {
                    CLayoutData* __self = this.Pointer; if (__self == null) { throw new NullReferenceException(); }

                    return __self->m_nHatchingHeight;
                }
            }
        }
        /// <summary>
        /// 貼りきり線の印字位置を取得します。
        /// </summary>
        public int PerforationLocation {
            get {
                unsafe {
                    CLayoutData* __self = this.Pointer; if (__self == null) { throw new NullReferenceException(); }

                    return __self->m_nPerforationLocation;
                }
            }
        }
        /// <summary>
        /// 取得内容の摘要を取得します。
        /// </summary>
        public string DataSourceName {
            get {
                unsafe {
                    CLayoutData* lpthis = this.Pointer; if (lpthis == null) { throw new NullReferenceException(); }

                    string result = Convert.ToString(NativeMethods.MarshalClassTCStringFrom(&lpthis->m_sDataSourceName));
                    GC.KeepAlive(this);
                    return result;
                }
            }
        }
        /// <summary>
        /// データベース接続条件の比較演算子を取得します。
        /// </summary>
        public ComparisonOperators ComparisonOperator {
            get {
                unsafe {
                    CLayoutData* lpthis = this.Pointer; if (lpthis == null) { throw new NullReferenceException(); }

                    // The operator is stored natively as text. It is parsed with atoi and the
                    // number is cast to the enum without validation, so a stored "2" gives
                    // (ComparisonOperators)2.
                    int result = NativeMethods.atoi(NativeMethods.MarshalClassTCStringFrom(&lpthis->m_sComparisonOperator));
                    GC.KeepAlive(this);
                    return (ComparisonOperators)result;
                }
            }
        }
        /// <summary>
        /// データベース接続条件の論理演算子を取得します。
        /// </summary>
        public LogicalOperators LogicalOperator {
            get {
                unsafe {
                    CLayoutData* lpthis = this.Pointer; if (lpthis == null) { throw new NullReferenceException(); }

                    // Same text-to-number path as ComparisonOperator, applied to the logical
                    // operator string.
                    int result = NativeMethods.atoi(NativeMethods.MarshalClassTCStringFrom(&lpthis->m_sLogicalOperator));
                    GC.KeepAlive(this);
                    return (LogicalOperators)result;
                }
            }
        }
        /// <summary>
        /// ＯＤＢＣ接続で使用する抽出対象テーブル名を取得します。
        /// </summary>
        public string OdbcTableName {
            get {
                unsafe {
                    CLayoutData* lpthis = this.Pointer; if (lpthis == null) { throw new NullReferenceException(); }

                    string result = Convert.ToString(NativeMethods.MarshalClassTCStringFrom(&lpthis->m_sOdbcTableName));
                    GC.KeepAlive(this);
                    return result;
                }
            }
        }
        /// <summary>
        /// ＯＤＢＣＱＬを取得します。
        /// </summary>
        public string OdbcSqlText {
            get {
                unsafe {
                    CLayoutData* lpthis = this.Pointer; if (lpthis == null) { throw new NullReferenceException(); }

                    string result = Convert.ToString(NativeMethods.MarshalClassTCStringFrom(&lpthis->m_sOdbcSqlText));
                    GC.KeepAlive(this);
                    return result;
                }
            }
        }
        /// <summary>
        /// メモリーカード機能を使用するかどうかを取得します。
        /// </summary>
        public bool MemoryCardUse {
            get {
                unsafe {
                    CLayoutData* __self = this.Pointer; if (__self == null) { throw new NullReferenceException(); }

                    return Convert.ToBoolean(__self->m_bMemoryCardUse);
                }
            }
        }
        /// <summary>
        /// メモリーカードスロット番号を取得します。
        /// </summary>
        public uint MemoryCardSlotNo {
            get {
                unsafe {
                    CLayoutData* __self = this.Pointer; if (__self == null) { throw new NullReferenceException(); }

                    return (uint)__self->m_nMemoryCardSlotNo;
                }
            }
        }
        /// <summary>
        /// メモリー１～４の登録機能を取得します。
        /// </summary>
        public uint MemoryNo {
            get {
                unsafe {
                    CLayoutData* __self = this.Pointer; if (__self == null) { throw new NullReferenceException(); }

                    return (uint)__self->m_nMemoryNo;
                }
            }
        }
        /// <summary>
        /// 印刷面を取得します。
        /// </summary>
        public IList<LayoutObject>[] LayoutObjects {
            get {
                unsafe {
                    CLayoutData* lpthis = this.Pointer; if (lpthis == null) { throw new NullReferenceException(); }

                    // The cache is created on first use. It is kept across calls so that a native
                    // object already wrapped keeps the same LayoutObject instance.
                    if (this._layoutObjects == null) {
                        this._layoutObjects = new List<LayoutObject>();
                    }

                    // The result always has exactly five slots, one for each native list read
                    // below. Each slot is filled with a list, which may be empty.
                    IList<LayoutObject>[] layoutObjectsArray = new IList<LayoutObject>[5];
                    int index = 0;
                    // Starts at the first CPtrList member. The loop then moves the pointer forward
                    // one CPtrList at a time, so the code treats the five lists as consecutive in
                    // the native structure.
                    CPtrList* m_pLayoutObjects = &lpthis->m_pLayoutObjects;
                    while (true) {
                        List<LayoutObject> layoutObjectList = new List<LayoutObject>();

                        // A list with a null head pointer yields an empty managed list for that
                        // slot.
                        CObList.CNode* pPos = m_pLayoutObjects->m_pNodeHead;
                        if (pPos != null) {
                            do {
                                CObList.CNode* pTmpPos = pPos;
                                if (pPos == null) {
                                    /*  Null pointer reference detected. */
                                    NativeMethods.AfxThrowInvalidArgException();
                                    break;
                                }
                                // The next node is taken before the current node's data is used,
                                // and the loop ends when pNext is null.
                                pPos = pPos->pNext;

                                LayoutObject layoutObject;

                                // A node whose data is null adds a null entry instead of being
                                // skipped, so index i in the managed list matches position i in
                                // the native list.
                                CObject* pObject = pTmpPos->data;
                                if (pObject != null) {
                                    layoutObject = null;
                                    // Linear search of the shared cache by native address. A match
                                    // reuses the existing wrapper, so callers holding a wrapper
                                    // from an earlier call still see the same instance.
                                    foreach (LayoutObject layoutObjectCached in this._layoutObjects) {
                                        if (layoutObjectCached != null && (IntPtr)layoutObjectCached.Pointer == (IntPtr)pObject) {
                                            layoutObject = layoutObjectCached;
                                            break;
                                        }
                                    }
                                    if (layoutObject == null) {
                                        // CreateLayoutObject returns null for a native type it
                                        // does not recognise. That null still goes into the slot's
                                        // list, but it is not cached.
                                        layoutObject = CreateLayoutObject(pObject);
                                        if (layoutObject != null) {
                                            this._layoutObjects.Add(layoutObject);
                                        }
                                    }
                                } else {
                                    layoutObject = null;
                                }
                                layoutObjectList.Add(layoutObject);
                            } while (pPos != null);
                        }
                        layoutObjectsArray[index] = layoutObjectList;

                        index++;
                        // Pointer arithmetic steps to the next CPtrList in memory. After the fifth
                        // list index reaches 5 and the loop stops.
                        m_pLayoutObjects++;
                        if (index >= 5) {
                            break;
                        }
                    }

                    // Pruning pass. Any cached wrapper that appears in none of the five new lists
                    // is collected here. For example, if the cache holds wrappers for A, B and C
                    // but the native lists now hold only A and C, B is removed and disposed.
                    List<LayoutObject> unusedList = new List<LayoutObject>();
                    foreach (LayoutObject item in this._layoutObjects) {
                        bool found = false;
                        for (int i = 0; i < 5; i++) {
                            foreach (LayoutObject layoutObject in layoutObjectsArray[i]) {
                                // Matching is by reference. Each cached wrapper is the very
                                // instance placed into the lists above, so identity is enough.
                                if (item == layoutObject) {
                                    found = true;
                                    break;
                                }
                            }
                            if (found) {
                                break;
                            }
                        }
                        if (!found) {
                            unusedList.Add(item);
                        }
                    }
                    // Stale wrappers are gathered first and removed afterwards, because removing
                    // them during the foreach over _layoutObjects would invalidate that
                    // enumeration.
                    foreach (var item in unusedList) {
                        this._layoutObjects.Remove(item);
                        if (item != null) {
                            item.Dispose();
                        }
                    }

                    GC.KeepAlive(this);
                    // A new array of new lists is returned on each call. The wrappers inside are
                    // shared with the cache, so a later call may dispose one the caller still
                    // holds if its native object has gone.
                    return layoutObjectsArray;
                }
            }
        }
        /// <summary>
        /// 入力設定を取得します。
        /// </summary>
        public IList<InputObject> InputObjects {
            get {
                unsafe {
                    CLayoutData* lpthis = this.Pointer; if (lpthis == null) { throw new NullReferenceException(); }

                    // Same caching scheme as LayoutObjects, but for a single native list,
                    // m_pInputObject.
                    if (this._inputObjects == null) {
                        this._inputObjects = new List<InputObject>();
                    }

                    List<InputObject> result = new List<InputObject>();
                    // A null head yields an empty result list.
                    CObList.CNode* pPos = lpthis->m_pInputObject.m_pNodeHead;
                    if (pPos != null) {
                        do {
                            CObList.CNode* pTmpPos = pPos;
                            if (pPos == null) {
                                /*  Null pointer reference detected. */
                                NativeMethods.AfxThrowInvalidArgException();
                                break;
                            }
                            pPos = pPos->pNext;

                            InputObject inputObject;

                            // Null node data becomes a null entry, so result positions follow the
                            // native list order.
                            CObject* pObject = pTmpPos->data;
                            if (pObject != null) {
                                inputObject = null;
                                // Reuses a cached wrapper for the same native address, keeping
                                // wrapper identity across calls.
                                foreach (InputObject inputObjectCached in this._inputObjects) {
                                    if (inputObjectCached != null && (IntPtr)inputObjectCached.Pointer == (IntPtr)pObject) {
                                        inputObject = inputObjectCached;
                                        break;
                                    }
                                }
                                if (inputObject == null) {
                                    // An unrecognised native input type gives null. That null is
                                    // added to the result but never cached.
                                    inputObject = CreateInputObject(pObject);
                                    if (inputObject != null) {
                                        this._inputObjects.Add(inputObject);
                                    }
                                }
                            } else {
                                inputObject = null;
                            }
                            result.Add(inputObject);
                        } while (pPos != null);
                    }

                    // Cached input wrappers that no longer appear in result are collected, then
                    // removed and disposed below. The two-step form avoids changing _inputObjects
                    // while enumerating it.
                    List<InputObject> unusedList = new List<InputObject>();
                    foreach (InputObject item in this._inputObjects) {
                        bool found = false;
                        foreach (InputObject inputObject in result) {
                            if (item == inputObject) {
                                found = true;
                                break;
                            }
                        }
                        if (!found) {
                            unusedList.Add(item);
                        }
                    }
                    foreach (var item in unusedList) {
                        this._inputObjects.Remove(item);
                        if (item != null) {
                            item.Dispose();
                        }
                    }

                    GC.KeepAlive(this);
                    // The returned list is new on each call, but its elements are the cached
                    // wrappers that a later call may dispose.
                    return result;
                }
            }
        }

        /// <summary>
        /// 用紙サイズを取得します。
        /// </summary>
        public System.Drawing.Size SheetSize {
            get {
                unsafe {
                    CLayoutData* __self = this.Pointer; if (__self == null) { throw new NullReferenceException(); }

                    // The address of the native size member is handed to Convert.ToSize, which
                    // builds the returned System.Drawing.Size value.
                    return Convert.ToSize(&__self->m_SheetSize);
                }
            }
        }

        internal unsafe CLayoutData* Pointer {
            get {
                // Reinterprets the base class's untyped CObject pointer as CLayoutData. It is
                // valid because the constructor received a CLayoutData pointer.
                return (CLayoutData*)base.Pointer;
            }
        }

        /// <summary>
        /// Picks the wrapper type with a chain of IsKindOf checks in a fixed order, and the first
        /// match wins. MFC's IsKindOf also matches derived classes, so moving a check can change
        /// which wrapper a derived native object gets. It returns null when no check matches.
        /// </summary>
        protected unsafe static LayoutObject CreateLayoutObject(CObject* pObject) {
            LayoutObject result = null;

            if (result == null) {
                // Each block runs only while result is still null, so at most one wrapper is
                // created per call.
                if (NativeMethods.IsKindOf(pObject, CLayoutString.GetThisClass()) != 0) {
                    result = new LayoutString((CLayoutString*)pObject);
                }
            }
            if (result == null) {
                if (NativeMethods.IsKindOf(pObject, CLayoutBarcode.GetThisClass()) != 0) {
                    result = new LayoutBarcode((CLayoutBarcode*)pObject);
                }
            }
            if (result == null) {
                if (NativeMethods.IsKindOf(pObject, CLayoutGraphic.GetThisClass()) != 0) {
                    result = new LayoutGraphic((CLayoutGraphic*)pObject);
                }
            }
            if (result == null) {
                if (NativeMethods.IsKindOf(pObject, CLayoutLine.GetThisClass()) != 0) {
                    result = new LayoutLine((CLayoutLine*)pObject);
                }
            }
            if (result == null) {
                if (NativeMethods.IsKindOf(pObject, CLayoutBox.GetThisClass()) != 0) {
                    result = new LayoutBox((CLayoutBox*)pObject);
                }
            }
            if (result == null) {
                if (NativeMethods.IsKindOf(pObject, CLayoutZukei.GetThisClass()) != 0) {
                    // The native CLayoutZukei class maps to the LayoutFigure wrapper.
                    result = new LayoutFigure((CLayoutZukei*)pObject);
                }
            }
            if (result == null) {
                if (NativeMethods.IsKindOf(pObject, CLayoutReverse.GetThisClass()) != 0) {
                    result = new LayoutReverse((CLayoutReverse*)pObject);
                }
            }
            if (result == null) {
                if (NativeMethods.IsKindOf(pObject, CLayoutRed.GetThisClass()) != 0) {
                    result = new LayoutRed((CLayoutRed*)pObject);
                }
            }
            if (result == null) {
                if (NativeMethods.IsKindOf(pObject, CLayoutCommand.GetThisClass()) != 0) {
                    result = new LayoutCommand((CLayoutCommand*)pObject);
                }
            }

            // Null here means the native object matched none of the nine known layout classes. The
            // callers above put it into the returned list but leave it out of the cache.
            return result;
        }

        /// <summary>
        /// Public counterpart of CreateLayoutObject for input objects. It checks five native input
        /// classes in order, the first match wins, and it returns null when none match.
        /// </summary>
        public unsafe static InputObject CreateInputObject(CObject* pObject) {
            InputObject result = null;

            if (result == null) {
                if (NativeMethods.IsKindOf(pObject, CInputEdit.GetThisClass()) != 0) {
                    result = new InputEdit((CInputEdit*)pObject);
                }
            }
            if (result == null) {
                if (NativeMethods.IsKindOf(pObject, CInputFont.GetThisClass()) != 0) {
                    result = new InputFont((CInputFont*)pObject);
                }
            }
            if (result == null) {
                if (NativeMethods.IsKindOf(pObject, CInputLine.GetThisClass()) != 0) {
                    result = new InputLine((CInputLine*)pObject);
                }
            }
            if (result == null) {
                if (NativeMethods.IsKindOf(pObject, CInputGraphic.GetThisClass()) != 0) {
                    result = new InputGraphic((CInputGraphic*)pObject);
                }
            }
            if (result == null) {
                if (NativeMethods.IsKindOf(pObject, CInputCommand.GetThisClass()) != 0) {
                    result = new InputCommand((CInputCommand*)pObject);
                }
            }

            // The caller puts a null result into InputObjects' result list but does not cache it.
            return result;
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool A_0) {
            // True means an explicit dispose. Cached child wrappers are disposed first, and the
            // finally block makes sure the base wrapper is released even if a child's Dispose
            // throws.
            if (A_0) {
                try {
                    this.DisposeManagedResources();
                } finally {
                    // The base call comes after the children, so the native parent is released
                    // only once its child wrappers have been dealt with.
                    base.Dispose(true);
                }
            } else {
                try {
                    // The false path never touches the cached child wrappers. It runs only the
                    // empty unmanaged hook and then base.Dispose(false).
                    this.DisposeUnmanagedResources();
                } finally {
                    base.Dispose(false);
                }
            }
        }
    }
}
