/*
 * A WPF control base that draws a drop-target frame, a selection adorner with optional resize
 * handles, and a drag frame on its adorner layer, and tracks whether each one is attached. Each
 * Show method attaches its adorner to the layer on first use and then updates it. Each Hide method
 * detaches it and clears its flag, so the next Show attaches it again. The attachment flags also
 * widen the rectangle that hit tests and area selection use, so handles drawn outside the shape
 * still count. The three adorners exist only when the Canvas constructor is used. Mouse-permission
 * changes and resizes are passed on to the input-setting manager.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;

using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Print;
using TELRIVIA.MLV5.Common.Input;


namespace TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls
{
    /// <summary>
    /// HeaderFormDataと、処理及びアダナーを連携する共通モジュール
    /// </summary>
    public class HeaderSelectionShapeBase : LingualUserControl, IInputHeaderSelection , IShapeAdornerTarget
    {
        #region フィールド

        #region パブリック
        /// <summary>
        /// 編集中か否か
        /// </summary>
        public bool IsEditing = false;
        #endregion パブリック

        #region プライベート
        /// <summary>
        /// Canvas
        /// </summary>
        private Canvas m_oCanvas = null;

        /// <summary>
        /// マウス操作可能か
        /// </summary>
        private bool m_bCanMouseOperation = false;

        /// <summary>
        /// 選択シェイプアダナー追加済か
        /// </summary>
        private bool m_bAddSelectedAdorner = false;

        /// <summary>
        /// 選択シェイプアダナー
        /// </summary>
        private ShapeAdorner m_oSelectedAdorner = null;

        /// <summary>
        /// ドロップ可能アダナー追加済か
        /// </summary>
        private bool m_bAddDroppableAdorner = false;

        /// <summary>
        /// ドロップ可能アダナー
        /// </summary>
        private FrameAdorner m_oDroppableAdorner = null;

        /// <summary>
        /// 移動中アダナー追加済か
        /// </summary>
        private bool m_bAddMovingAdorner = false;


        /// <summary>
        /// Frame that shows where the control will land during a drag; it is placed by
        /// ShowMovingAdorner at the remapped drag offset.
        /// </summary>
        private FrameAdorner m_oMovingAdorner = null;
        #endregion プライベート

        #endregion フィールド

        #region プロパティ

        /// <summary>
        /// 図形の回転量
        /// </summary>
        public virtual EnumRotation ShapeRotation
        {
            // The base type reports no rotation, so an override is the only way the drag offset in
            // ShowMovingAdorner is remapped or a shape rotation reaches the selection adorner.
            get { return EnumRotation.Rotation0; }
        }

        #endregion プロパティ

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public HeaderSelectionShapeBase()
            : base()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public HeaderSelectionShapeBase(Canvas oCanvas)
            : base()
        {
            m_oCanvas = oCanvas;
            // All three adorners are created here and bound to this control; the parameterless
            // constructor leaves them null, so the Show methods need this constructor to have run.
            m_oDroppableAdorner = new FrameAdorner(this, EnumFrameAdorner.Droppable);

            m_oSelectedAdorner = new ShapeAdorner(this, false);

            m_oMovingAdorner = new FrameAdorner(this, EnumFrameAdorner.Moving);
        }

        #endregion コンストラクタ

        #region IInputHeaderSelection メンバ

        /// <summary>
        /// シェイプ図形のマウス操作が可能か
        /// </summary>
        public bool CanMouseOperation
        {
            get { return m_bCanMouseOperation; }
            set
            {
                // The value is stored before the refresh so that any redraw reads it; for example,
                // single-select ShowSelectedAdorner picks no resize handles while this is false.
                m_bCanMouseOperation = value;
                if (Manager.InputSetting != null)
                {
                    // 表示を更新
                    Manager.InputSetting.ShowSelection();
                }
            }
        }

        #endregion IInputHeaderSelection メンバ

        #region プロパティ

        /// <summary>
        /// シェイプアダナーのハンドルマウスオーバー中か
        /// </summary>
        public bool IsHandleMouseOver
        {
            get
            {
                // A detached selection adorner cannot have a hovered handle, so the adorner itself
                // is consulted only while attached.
                if (!m_bAddSelectedAdorner)
                {
                    return false;
                }

                return m_oSelectedAdorner.IsHandleMouseOver;
            }
        }

        #endregion プロパティ

        #region メソッド

        #region パブリック

        #region ドロップ可能アダナー表示処理

        /// <summary>
        /// ドロップ可能アダナー表示処理
        /// </summary>
        public void ShowDroppableAdorner(double nScale)
        {
            // The adorner is attached lazily, once. If no adorner layer is found among the
            // ancestors, the method returns without showing anything and without setting the flag,
            // so a later call tries again.
            if (!m_bAddDroppableAdorner)
            {
                // ドロップ可能アダナー追加
                AdornerLayer oLayer = AdornerLayer.GetAdornerLayer(this);
                if (oLayer != null)
                {
                    // The adorner layer takes hit tests meant for the control, so drop is enabled
                    // on the adorner as well to keep it a drop target.
                    oLayer.Add(m_oDroppableAdorner);

                    // An adorner must be enabled for hit testing.
                    m_oDroppableAdorner.AllowDrop = true;
                    m_bAddDroppableAdorner = true;
                }
                else
                {
                    return;
                }
            }

            // 回転に合わせてアダナーの回転を同期させる
            m_oDroppableAdorner.RenderTransform = this.RenderTransform;

            // 枠を表示する
            m_oDroppableAdorner.Show(new Rect(0, 0, this.Width, this.Height), nScale);
        }

        #endregion ドロップ可能アダナー表示処理

        #region ドロップ可能アダナー非表示処理

        /// <summary>
        /// ドロップ可能アダナー非表示処理
        /// </summary>
        public void HideDroppableAdorner()
        {
            // Does nothing when the frame is not attached. The flag is cleared even if the layer
            // can no longer be found, so a later Show starts with a fresh Add.
            if (m_bAddDroppableAdorner)
            {
                // ドロップ可能アダナー削除
                AdornerLayer oLayer = AdornerLayer.GetAdornerLayer(this);
                if (oLayer != null)
                {
                    oLayer.Remove(m_oDroppableAdorner);
                }

                m_bAddDroppableAdorner = false;
            }
        }

        #endregion ドロップ可能アダナー非表示処理

        #region 選択シェイプアダナー表示処理

        /// <summary>
        /// 選択シェイプアダナー表示処理
        /// </summary>
        public void ShowSelectedAdorner(double nScale, EnumRotation eRotation, bool bMultiSelect)
        {
            // 入力設定編集中は何もしない
            if (IsEditing)
            {
                // While editing, the adorner is neither attached nor updated; an adorner that is
                // already attached stays as it was.
                return;
            }

            // マルチセレクトの時
            if (bMultiSelect)
            {
                // With several shapes selected, no resize handles are drawn, whatever the value of
                // CanMouseOperation.
                ShowSelectedAdorner(nScale, eRotation, EnumResizeHandle.None);
            }
            else
            {
                // シングルセレクトの時

                // サイズ変更ハンドルの描画
                EnumResizeHandle eHandle = EnumResizeHandle.All;

                // マウス操作可能でない場合はハンドルを表示しない
                if (!CanMouseOperation)
                {
                    // With a single selection, all handles appear only while mouse operation is
                    // allowed; otherwise the frame is drawn without handles.
                    eHandle = EnumResizeHandle.None;
                }
                // 選択シェイプアダナー表示処理
                ShowSelectedAdorner(nScale, eRotation, eHandle);
            }
        }

        /// <summary>
        /// 選択シェイプアダナー表示処理
        /// </summary>
        public void ShowSelectedAdorner(double nScale, EnumRotation eRotation, EnumResizeHandle eHandle)
        {
            // The adorner is attached lazily, the first time a selection is shown.
            if (!m_bAddSelectedAdorner)
            {
                // 選択シェイプアダナー追加
                AdornerLayer oLayer = AdornerLayer.GetAdornerLayer(this);
                if (oLayer != null)
                {
                    oLayer.Add(m_oSelectedAdorner);
                }
                m_bAddSelectedAdorner = true;
            }

            // Both the document rotation passed in and this shape's own ShapeRotation are
            // converted, so the adorner receives them separately when its parameters are reset.
            var oRotationControl = Library.ConvertRotation(eRotation);
            var oRotationShape = Library.ConvertRotation(this.ShapeRotation);

            // ドキュメント回転、シェイプ自体の回転を入れて、回転をリセットする。
            m_oSelectedAdorner.UpdateParameter(nScale, oRotationControl, oRotationShape, eHandle);
        }

        #endregion 選択シェイプアダナー表示処理

        #region 選択シェイプアダナー非表示処理

        /// <summary>
        /// 選択シェイプアダナー非表示処理
        /// </summary>
        public void HideSelectedAdorner()
        {
            // Does nothing when the adorner is not attached; the flag is cleared even if no layer
            // is found.
            if (m_bAddSelectedAdorner)
            {
                // 選択シェイプアダナー削除
                AdornerLayer oLayer = AdornerLayer.GetAdornerLayer(this);
                if (oLayer != null)
                {
                    oLayer.Remove(m_oSelectedAdorner);
                }

                m_bAddSelectedAdorner = false;
            }
        }

        #endregion 選択シェイプアダナー非表示処理

        /// <summary>
        /// アダナーの回転を、回転方向に合わせる
        /// </summary>
        public void UpdateRotation(EnumRotation eRotation)
        {
            // Only an attached adorner is updated, and it receives only the converted document
            // rotation.
            if (m_bAddSelectedAdorner)
            {
                var oRotationControl = Library.ConvertRotation(eRotation);
                var oRotationShape = Library.ConvertRotation(this.ShapeRotation);

                m_oSelectedAdorner.UpdateShapeRotation(oRotationControl);
            }
        }

        #region 移動中アダナー表示処理

        /// <summary>
        /// 移動中アダナー表示処理
        /// </summary>
        public void ShowMovingAdorner(Vector oVector, double nScale)
        {
            // As with the drop frame, the adorner is attached once, and the method returns early
            // if no adorner layer is available.
            if (!m_bAddMovingAdorner)
            {
                // 移動中アダナー追加
                AdornerLayer oLayer = AdornerLayer.GetAdornerLayer(this);
                if (oLayer != null)
                {
                    oLayer.Add(m_oMovingAdorner);
                    m_bAddMovingAdorner = true;
                }
                else
                {
                    return;
                }
            }

            // Stays empty if ShapeRotation holds a value outside the four cases below.
            Rect oRect = Rect.Empty;

            // The canvas drag offset is remapped onto the control's own axes according to its
            // rotation. With a drag of (10, 4): Rotation90 gives (-4, 10), Rotation180 gives (-10,
            // -4), and Rotation270 gives (4, -10). The frame size is always the control's actual
            // size.
            switch (this.ShapeRotation)
            {
                case EnumRotation.Rotation0:
                    // Unrotated, the offset is used as it is, so (10, 4) places the frame at (10,
                    // 4).
                    oRect = new Rect(oVector.X, oVector.Y, this.ActualWidth, this.ActualHeight);
                    break;

                case EnumRotation.Rotation90:
                    // 回転した場合は逆
                    oRect = new Rect(-oVector.Y, oVector.X, this.ActualWidth, this.ActualHeight);
                    break;

                case EnumRotation.Rotation180:
                    // 回転した場合は逆
                    oRect = new Rect(-oVector.X, -oVector.Y, this.ActualWidth, this.ActualHeight);
                    break;

                case EnumRotation.Rotation270:
                    // 回転した場合は逆
                    oRect = new Rect(oVector.Y, -oVector.X, this.ActualWidth, this.ActualHeight);
                    break;
            }
            // 枠を表示する
            m_oMovingAdorner.Show(oRect, nScale);
        }

        #endregion 移動中アダナー表示処理

        #region 移動中アダナー非表示処理

        /// <summary>
        /// 移動中アダナー非表示処理
        /// </summary>
        public void HideMovingAdorner()
        {
            // Does nothing when the frame is not attached; the flag is cleared even if no layer is
            // found.
            if (m_bAddMovingAdorner)
            {
                // 移動中アダナー削除
                AdornerLayer oLayer = AdornerLayer.GetAdornerLayer(this);
                if (oLayer != null)
                {
                    oLayer.Remove(m_oMovingAdorner);
                }

                m_bAddMovingAdorner = false;
            }
        }

        #endregion 移動中アダナー非表示処理

        #region その他

        /// <summary>
        /// 矩形を取得する。
        /// </summary>
        /// <returns>矩形</returns>
        public virtual Rect GetRect()
        {
            // An empty rectangle makes GetRectEx return it unchanged, so IsHitTest and Within both
            // return false for shapes that do not override this.
            return Rect.Empty;
        }

        /// <summary>
        /// 矩形を取得する
        /// </summary>
        /// <param name="nScale">倍率</param>
        /// <returns>矩形</returns>
        public Rect GetRectEx(double nScale)
        {
            // The margin is 6 on screen and is converted to document units by dividing by the
            // zoom: a scale of 2 gives 3, and 0.5 gives 12. A zero or negative scale leaves 6,
            // which avoids dividing by zero.
            double nSize = 6.0;

            if (nScale > 0)
            {
                nSize /= nScale;
            }

            Rect oRect = GetRect();
            if (oRect.IsEmpty)
            {
                return oRect;
            }

            // The rectangle is widened on every side only while the selection or drag adorner is
            // attached. For example, (100, 50, 40, 20) at scale 2 becomes (97, 47, 46, 26).
            if (m_bAddSelectedAdorner ||
                m_bAddMovingAdorner)
            {
                oRect.X -= nSize;
                oRect.Y -= nSize;
                oRect.Width += nSize * 2;
                oRect.Height += nSize * 2;
            }

            return oRect;
        }

        /// <summary>
        /// 指定された座標がこのシェイプ図形の内部もしくは境界線上にあるか
        /// </summary>
        /// <param name="oPoint">図面座標</param>
        /// <param name="nScale">拡大率</param>
        public bool IsHitTest(Point oPoint, double nScale)
        {
            // Uses the widened rectangle, so a point on a visible handle just outside the shape
            // still hits.
            return GetRectEx(nScale).Contains(oPoint);
        }

        /// <summary>
        /// 指定された矩形に、このシェイプ図形全体が含まれるか
        /// </summary>
        /// <param name="oRect">図面座標</param>
        /// <param name="nScale">拡大率</param>
        public bool Within(Rect oRect, double nScale)
        {
            // The whole widened rectangle must lie inside oRect; an empty rectangle on either side
            // yields false.
            return oRect.Contains(GetRectEx(nScale));
        }

        #endregion その他

        #endregion パブリック

        #endregion メソッド

        #region HeaderFormData から参照されるプロパティ

        /// <summary>
        /// ピクセル単位のサイズ
        /// </summary>
        public Size PixelSize
        {
            // Uses the declared Width and Height, which are NaN in WPF when unset, unlike
            // PixelRect, which uses the rendered size.
            get { return new Size(this.Width, this.Height); }
        }

        /// <summary>
        /// ピクセル単位の矩形
        /// </summary>
        public Rect PixelRect
        {
            get
            {
                // Canvas.GetLeft and GetTop return NaN when no position was assigned, which leads
                // to the empty result below.
                double nX = Canvas.GetLeft(this);
                double nY = Canvas.GetTop(this);
                double nWidth = this.ActualWidth;
                double nHeight = this.ActualHeight;

                // NaN判定
                if (double.IsNaN(nX) ||
                    double.IsNaN(nY) ||
                    double.IsNaN(nWidth) ||
                    double.IsNaN(nHeight))
                {
                    return Rect.Empty;
                }

                return new Rect(nX, nY, nWidth, nHeight);
            }
        }

        /// <summary>
        /// リサイズ
        /// </summary>
        public void Resize(Rect oNewRect, EnumResizeHandle eHandle)
        {
            // Resizing is carried out by the input-setting manager, which receives the new
            // rectangle and this control.
            Manager.InputSetting.ResizeMouse(oNewRect, this);
        }

        #endregion HeaderFormData から参照されるプロパティ
    }
}
