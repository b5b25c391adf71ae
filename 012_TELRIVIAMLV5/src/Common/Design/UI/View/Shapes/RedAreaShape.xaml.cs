/*
 * A WPF view for a red enclosure area that spans the sheet horizontally and can only be resized in
 * height. UpdateAreaRect derives the horizontal extent from HeadBlock and the sheet width, and
 * writes the result back into the view model data. Show then hides or shows the border and draws
 * it in a zoom-scaled thickness. It also sets the error tooltip in edit mode and makes every other
 * area shape redraw. The constructor, data changes, refresh requests and printer changes all run
 * UpdateAreaRect and then Show, while GetIntersectRedArea passes on the color that Show last
 * computed.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Media;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
 /// <summary>
 /// 赤囲いオブジェクトのViewクラスを表わします。
 /// </summary>
 public partial class RedAreaShape
 {
  #region 定数定義 ////////////////////////////////////////////////////////////

  /// <summary>
  /// Show divides this thickness by ZoomScale, so the border keeps the same on-screen width at any
  /// zoom.
  /// </summary>
  private class Const
  {
   /// <summary>
   /// 枠線の太さ(ミリ)
   /// </summary>
   public const double BorderThickness = 2;
  }

  #endregion

  #region メンバー変数定義 ////////////////////////////////////////////////////

  /// <summary>
  /// 表示のみロックオブジェクト
  /// </summary>
  private static object m_oLockObject = new object();

  /// <summary>
  /// 要素の色を格納する変数
  /// </summary>
  Color m_oColor = new Color();

  #endregion

  /// <summary>
  /// コンストラクタ
  /// </summary>
  /// <param name="oViewModel">ViewModel</param>
  /// <param name="oRedAreaViewModel">赤囲いObjectのviewModel</param>
  public RedAreaShape(RedAreaViewModelBase oRedAreaViewModel, DesignViewModelBase oViewModel)
   : base(EnumShapeType.RedArea, oRedAreaViewModel, oViewModel, AreaShapeBase.EnumEffectType.None)
  {
   // The lock is static, so only one instance at a time runs InitializeComponent.
   lock (m_oLockObject)
   {
    InitializeComponent();
   }
   // UpdateAreaRect and Show read Dpm, sheet settings and AreaShapes from m_oViewModel, so it has
   // to be assigned before they are called.
   m_oViewModel = oViewModel;
   // The horizontal position and width come from HeadBlock and not from the user, so moving in X,
   // rotating and dropping variables are turned off, and only the height can be resized.
   CanDropVariable = false;
   CanMoveX = false;
   CanRotate = false;
   ResizeHandle = EnumResizeHandle.Height; //高さのみの変更付加
   UpdateAreaRect();
   Show();
  }

  /// <summary>
  /// 赤囲いObjectのViewModelを取得します。
  /// </summary>
  public RedAreaViewModelBase ViewModel
  {
   // This is null when the DataContext is not a RedAreaViewModelBase, and IsEnableObject and Show
   // dereference it without a check.
   get { return this.DataContext as RedAreaViewModelBase; }
  }

  /// <summary>
  /// デザイン可能な場合はTrueを返します。
  /// </summary>
  public override bool IsEnableObject
  {
   get
   {
    return this.ViewModel.IsEditMode || this.ViewModel.MyData.CanPreview;
   }
  }

  #region プロパティ変更イベント通知処理 //////////////////////////////////////

  /// <summary>
  /// プロパティ変更時に発生します。
  /// </summary>
  protected override void Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
  {
   base.Data_PropertyChanged(sender, e);

   switch (e.PropertyName)
   {
    // A CanMouseOperation change returns without redrawing, a HeadBlock change recomputes the
    // rectangle first, and every other property change only redraws.
    case "CanMouseOperation":
     return;
    case "HeadBlock":
     UpdateAreaRect();
     break;
   }
   this.Show();
  }

  #endregion

  #region 配置が完了したときのイベント処理 ////////////////////////////////////

  /// <summary>
  /// 配置完了時に発生します。
  /// </summary>
  /// <param name="bCreatingNew">新規にオブジェクトを作成している場合はTrue</param>
  protected override void OnPlaced(bool bCreatingNew)
  {
   this.Show();
  }

  #endregion

  #region 外部から描画要求が来たときの処理 ////////////////////////////////////

  /// <summary>
  /// 描画を更新します。
  /// </summary>
  public override void OnRefresh()
  {
   UpdateAreaRect();
   Show();
  }

  #endregion

  #region プリンター切り替え時の処理 //////////////////////////////////////////

  /// <summary>
  /// プリンターが切り替わったときに呼ばれます。
  /// </summary>
  protected override void OnPrinterChanged()
  {
   // The rectangle depends on Dpm, so it is recomputed only when a printer is set, while the base
   // handler runs in either case.
   if (m_oViewModel != null && m_oViewModel.Printer != null)
   {
    UpdateAreaRect();
    Show();
   }

   base.OnPrinterChanged();
  }

  #endregion

  #region ヒントデータ処理 ////////////////////////////////////////////////////

  #region GetIntersectRedArea /////////////////////////////////////////////////

  /// <summary>
  /// 赤囲い内の矩形を取得する
  /// </summary>
  public override bool GetIntersectRedArea(IntRect oBaseRect, out IntRect oIntersectRect, out Color oColor)
  {
   // m_oColor is the border color that Show last stored.
   oColor = m_oColor;
   oIntersectRect = IntRect.Intersect(oBaseRect, this.DotRect);
   // Returns true only when the given rectangle overlaps this shape's dot rectangle.
   return (oIntersectRect.IsEmpty == false);
  }

  #endregion

  #endregion

  #region IDisposable メンバー ////////////////////////////////////////////////
  /// <summary>
  /// リソース破棄
  /// </summary>
  public override void Dispose()
  {
   base.Dispose();
  }
  #endregion

  #region ////////// private メソッド //////////////////////////////////////////

  #region Showメソッド

  /// <summary>
  /// Showメソッド
  /// </summary>
  private void Show()
  {
   try
   {
    // The border is collapsed first, so every early return below leaves it hidden.
    this.brdShape.Visibility = Visibility.Collapsed;

    if (ViewModel.MyData.IsBeginingInit)
    {
     return;
    }
    if (!this.IsPlaced)
    {
     return;
    }
    this.Visibility = Visibility.Visible;
    if (IsEnableObject == false)
    {
     // When the object is disabled and the border has never been given a thickness, the control
     // stays visible with a hidden border; otherwise the control collapses, but colors and
     // overlays are still updated.
     if (this.brdShape.BorderThickness == new Thickness())
     {
      return;
     }
     this.Visibility = Visibility.Collapsed;
    }

    if (this.ViewModel.IsEditMode)
    {
     this.brdShape.Visibility = Visibility.Visible;
    }

    bool bError = false;
    // Errors are checked only in edit mode; outside it, a multiple layout hides the shape and
    // returns before any overlay is redrawn.
    if (this.ViewModel.IsEditMode)
    {
     //Errorチェック
     bError = CheckError();
    }
    else if (m_oViewModel.Settings.MultipleSettings.IsMultiple)
    {
     //多面の場合は異常配置の赤囲いを非表示にする為、表示しない
     this.Visibility = Visibility.Collapsed;
     return;
    }

    //色取得
    Color oFill;
    Color oBorder;
    Color oHatchLight;
    Color oHatchDark;
    bool bShowHatch;
    this.GetColor(bError, this.ViewModel.MyData.HasGlobalDataReference, out oFill, out oBorder, out oHatchLight, out oHatchDark, out bShowHatch);

    double dZoomScale = ZoomScale;
    double dHairWidth = Const.BorderThickness;
    // For example, zoom 2 gives a thickness of 1, and a zoom of zero or less keeps 2.
    if (dZoomScale > 0)
    {
     dHairWidth /= dZoomScale;
    }
    this.brdShape.BorderThickness = new Thickness(dHairWidth);

    // The fill color keeps its alpha, green and blue, but red is forced to 255, e.g.
    // (A128,R0,G10,B20) becomes (A128,R255,G10,B20).
    this.m_oColor = Color.FromArgb(oFill.A, 255, oFill.G, oFill.B);
    this.brdShape.BorderBrush = new SolidColorBrush(m_oColor);

    //他のObject上に赤囲いを表示
    foreach (AreaShapeBase oShape in m_oViewModel.AreaShapes)
    {
     if (oShape.ShapeType != EnumShapeType.RedArea)
     {
      if (oShape.ObjectData.ObjectType == EnumObjectType.Reverse)
      {
       oShape.OnRefresh();
      }
      else
      {
       oShape.ShowOverlay(false, false);
      }
     }
    }
   }
   #region Exception

   catch (Exception ex)
   {
    // Exceptions are swallowed, so a failure can leave visibility and brushes partly updated.
    string sMsg = ex.Message.ToString();
    sMsg = string.Empty;
   }

   #endregion
  }
  #endregion

  #region UpdateAreaRectメソッド
  /// <summary>
  /// 赤囲いObjectの座標を更新します。
  /// </summary>
  private void UpdateAreaRect()
  {
   // Y and Height always come from the data. With a 100 mm sheet, BothSides spans MmToDot(100),
   // LeftSide spans MmToDot(50), and RightSide starts at MmToDot(50) and ends at MmToDot(100). Any
   // other HeadBlock value leaves AreaShapeRect unchanged.
   switch (ViewModel.MyData.HeadBlock)
   {
    case EnumHeadBlock.BothSides:
     {
      this.ViewModel.MyData.AreaShapeRect = new IntRect(0, this.ViewModel.MyData.Y, Library.MmToDot(m_oViewModel.Dpm, this.m_oViewModel.Settings.SheetSettings.SheetWidth), this.ViewModel.MyData.Height);
      break;
     }
    case EnumHeadBlock.LeftSide:
     {
      this.ViewModel.MyData.AreaShapeRect = new IntRect(0, this.ViewModel.MyData.Y, Library.MmToDot(m_oViewModel.Dpm, this.m_oViewModel.Settings.SheetSettings.SheetWidth / 2), this.ViewModel.MyData.Height);
      break;
     }
    case EnumHeadBlock.RightSide:
     {
      IntPoint oPosition = new IntPoint(Library.MmToDot(m_oViewModel.Dpm, this.m_oViewModel.Settings.SheetSettings.SheetWidth / 2), this.ViewModel.MyData.Y);
      IntSize oSize = new IntSize(Library.MmToDot(m_oViewModel.Dpm, this.m_oViewModel.Settings.SheetSettings.SheetWidth) - oPosition.X, this.ViewModel.MyData.Height);
      this.ViewModel.MyData.AreaShapeRect = new IntRect(oPosition, oSize);
      break;
     }
   }
  }
  #endregion

  #region CheckErrorメソッド

  /// <summary>
  /// CheckErrorメソッド
  /// </summary>
  private bool CheckError()
  {
   // Both checks always run and their messages are gathered, so the tooltip can show the
   // print-area error and the print-condition error together.
   UniqueList<string> oErrList = new UniqueList<string>();
   string sError;

   if (CheckRectInPrintArea(out sError) == false)
   {
    oErrList.AddItem(sError);
   }

   if (ViewModel.CheckPrintCondition(out sError) == false)
   {
    oErrList.AddItem(sError);
   }

   // With no errors the tooltip is cleared; otherwise it is built from the joined list.
   if (oErrList.Count <= 0)
   {
    this.ViewModel.ToolTip = null;
    return false;
   }
   this.ViewModel.ToolTip = CreateErrorTip(oErrList.ToString());
   return true;
  }

  #endregion

  #region CheckRectInPrintArea

  /// <summary>
  /// 印刷領域内にあるかチェックを行う
  /// </summary>
  protected override bool CheckRectInPrintArea(out string sError)
  {
   // A multiple layout counts as an error wherever the area is placed.
   if (m_oViewModel.Settings.MultipleSettings.IsMultiple)
   {
    sError = GetString("ErrorTip.MultipleAndRedArea");
    return false;
   }

   int iWidth = Library.MmToDot(m_oViewModel.Dpm, this.m_oViewModel.Settings.SheetSettings.SheetWidth);
   int iHeight = Library.MmToDot(m_oViewModel.Dpm, this.m_oViewModel.Settings.SheetSettings.SheetHeight);
   IntRect oSheetRect = new IntRect(0, 0, iWidth, iHeight);

   IntRect oRect = this.DotRect;

   // Only the vertical extent is tested, at x = 0, because the horizontal extent is always derived
   // from the sheet width.
   if (oSheetRect.Contains(0, oRect.Top) && oSheetRect.Contains(0, oRect.Bottom))
   {
    sError = string.Empty;
    return true;
   }
   else
   {
    sError = GetString("ErrorTip.OutsideOfPrintArea");
    return false;
   }
  }

  #endregion

  #endregion
 }
}
