/*
 * Plays "fly-in" animations on the main window's canvasSB overlay. Each public Start method builds
 * a ContentPresenter holding an icon or image, places it at a start point on the canvas, and
 * passes it to buttonAnimationForTab. That method adds the presenter, runs a 1.5-second storyboard
 * that scales, moves and rotates it toward a target, then removes it. When a tab target is given,
 * buttonAnimationAddOne then fades a small image in and out above that tab. All calls go through
 * the single static instance and share the mWindow field, which each animation overwrites and its
 * completion handler reads later.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using TeacherAssistant.Models;
using Quanevel.Common.Controls;
using Quanevel.Common.Controls.ResourceIcon;

namespace TeacherAssistant.Core.Utility
{
    /// <summary>
    /// 课堂列表MainWindow动画
    /// </summary>
    public class MainWindowSbUtility
    {
        /// <summary>
        /// 课堂列表主窗口 实例
        /// </summary>
        MainWindow mWindow = null;

        /// <summary>
        /// 单个实例
        /// </summary>
        private static MainWindowSbUtility instance = new MainWindowSbUtility();
        /// <summary>
        /// 获取MainWindow SB动画单个实例
        /// </summary>
        public static MainWindowSbUtility Instance
        {
            // The static initializer creates the instance eagerly, so every caller gets the same
            // object.
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// 用资源管理器图标里控件控件传入子集控件创建一个商品View然后图标飞入Tab
        /// </summary>
        /// <param name="sourceControl">被复制的资源管理器图标里的控件</param>
        /// <param name="flyEnum">AnimationFlyEnum枚举</param>
        /// <param name="horizontalSet">微调位置</param>
        public void StartSbBySize64(object sourceControl,AnimationFlyEnum flyEnum,double horizontalSet=0)
        {
            double tfX = 0;
            double tfY = 0;
            Point pFather;
            double left = 0;
            double top = 0;
            ContentPresenter gridA = new ContentPresenter();
            gridA.HorizontalAlignment = HorizontalAlignment.Left;
            gridA.VerticalAlignment = VerticalAlignment.Top;
            gridA.RenderTransformOrigin = new Point(0.5, 0.5);
            // The order of the transforms matters. The storyboard paths address Children[0] as
            // ScaleTransform and Children[2] as RotateTransform, so reordering or removing entries
            // breaks those animations.
            gridA.RenderTransform = new TransformGroup
            {
                Children =
                    new TransformCollection() {   
                               new ScaleTransform(), 
                               new SkewTransform(),    
                               new RotateTransform(), 
                               new TranslateTransform()
                           }
            };
            if (sourceControl is UIElement)
            {
                // Mapping the window origin into the source gives the negated position of the
                // source. For a source at (200,100) this returns (-200,-100), so left becomes 199
                // and top becomes 99.
                pFather = Application.Current.MainWindow.TranslatePoint(new System.Windows.Point(0, 0), sourceControl as UIElement);
                left = Math.Abs(pFather.X + 1);
                top = Math.Abs(pFather.Y + 1);
                // The start is skipped when both coordinates round to 1. This happens when the
                // source sits at the window origin, where the translated point is (0,0) and
                // abs(0+1)=1, or at (2,2), where the translated point is (-2,-2) and abs(-2+1)=1.
                if (left == 1 & top == 1) return;
            }
            ResourceIconControl icon = (sourceControl as ResourceIconControl).CopyControl();
            // The copied icon is given a fixed 64x64 box, unlike the image-based starts, which
            // size to their content.
            gridA.Width = 64;
            gridA.Height = 64;
            gridA.SetValue(Canvas.TopProperty, top);
            gridA.SetValue(Canvas.LeftProperty, left);
            gridA.Content = icon;
            // Target X is the tab column plus the offset. For example, Tab2 with horizontalSet 10
            // gives 460. Target Y is always 135.
            tfX = GetXByEnum(flyEnum)+horizontalSet;
            tfY = 135d;
            // The scale peaks at 1.2 at 0.5s and shrinks to 0.2 by 1s, so the copy arrives small.
            buttonAnimationForTab(gridA, tfX, tfY, flyEnum,1.2,0.2,horizontalSet);
        }

        /// <summary>
        /// 币图标样式。用鼠标图标控件传入子集控件创建一个商品View然后图标飞入Tab
        /// </summary>
        /// <param name="sourceControl">被复制的资源管理器图标里的图片控件</param>
        /// <param name="flyEnum">AnimationFlyEnum枚举</param>
        /// <param name="horizontalSet">微调位置</param>
        public void StartSbBySize80_50(object sourceControl, ImageSource imgSource, AnimationFlyEnum flyEnum, double horizontalSet = 0)
        {
            double tfX = 0;
            double tfY = 0;
            Point pFather;
            double left = 0;
            double top = 0;
            ContentPresenter gridA = new ContentPresenter();
            gridA.HorizontalAlignment = HorizontalAlignment.Left;
            gridA.VerticalAlignment = VerticalAlignment.Top;
            gridA.RenderTransformOrigin = new Point(0.5, 0.5);
            gridA.RenderTransform = new TransformGroup
            {
                Children =
                    new TransformCollection() {   
                               new ScaleTransform(), 
                               new SkewTransform(),    
                               new RotateTransform(), 
                               new TranslateTransform()
                           }
            };
            if (sourceControl is UIElement)
            {
                pFather = Application.Current.MainWindow.TranslatePoint(new System.Windows.Point(0, 0), sourceControl as UIElement);
                left = Math.Abs(pFather.X + 1);
                top = Math.Abs(pFather.Y + 1);
                // This is the same origin check as in StartSbBySize64. It leaves the method before
                // any image is created.
                if (left == 1 & top == 1) return;
            }
            // The content is a new Image showing imgSource at its natural pixel size. No width or
            // height is set on the presenter, so its size follows the image.
            var icon = new Image();
            icon.Stretch = System.Windows.Media.Stretch.None;
            icon.Source = imgSource;
            gridA.Content = icon;
            gridA.SetValue(Canvas.TopProperty, top);
            gridA.SetValue(Canvas.LeftProperty, left);
            tfX = GetXByEnum(flyEnum)+horizontalSet;
            tfY = 135d;
            buttonAnimationForTab(gridA, tfX, tfY, flyEnum,1.2,0.2,horizontalSet);
        }

        /// <summary>
        /// 币图标样式。用鼠标图标控件传入子集控件创建一个商品View然后图标飞入Tab
        /// </summary>
        /// <param name="p">起始点</param>
        /// <param name="flyEnum">AnimationFlyEnum枚举</param>
        /// <param name="horizontalSet">微调位置</param>
        public void StartSbByPoint(Point p,ImageSource imgSource, AnimationFlyEnum flyEnum,double horizontalSet=0,Action ac=null)
        {
            double tfX = 0;
            double tfY = 0;
            ContentPresenter gridA = new ContentPresenter();
            gridA.HorizontalAlignment = HorizontalAlignment.Left;
            gridA.VerticalAlignment = VerticalAlignment.Top;
            gridA.RenderTransformOrigin = new Point(0.5, 0.5);
            gridA.RenderTransform = new TransformGroup
            {
                Children =
                    new TransformCollection() {   
                               new ScaleTransform(), 
                               new SkewTransform(),    
                               new RotateTransform(), 
                               new TranslateTransform()
                           }
            };

            // A start point of exactly (0,0) is treated as "no position" and nothing is shown. The
            // presenter built above is simply discarded.
            if (p.X == 0 & p.Y == 0) return;
            var icon = new Image();
            icon.Stretch = System.Windows.Media.Stretch.None;
            icon.Source = imgSource;
            gridA.Content = icon;
            gridA.SetValue(Canvas.TopProperty, p.Y);
            gridA.SetValue(Canvas.LeftProperty, p.X);
            tfX = GetXByEnum(flyEnum)+horizontalSet;
            tfY =135d;
            // This start uses a larger peak (1.3) and a larger final scale (0.8) than the
            // control-based starts. ac is passed through and runs after the overlay is removed.
            buttonAnimationForTab(gridA, tfX, tfY, flyEnum,1.3,0.8,horizontalSet,ac);
        }

        /// <summary>
        /// 动画效果,用鼠标图标控件传入子集控件创建一个商品View然后图标飞入浏览器
        /// </summary>
        /// <param name="p">p起始点</param>
        /// <param name="imgSource">图片资源</param>
        public void StartSbByMouseToPoint(Point p, ImageSource imgSource,double horizontalSet = 0,double offsetX=0,double offsetY=0,Action ac=null,double zoomNum=0.9,double narrowNum=0.8)
        {
            //定义动画坐标
            double tfX = 0;
            double tfY = 0;
            ContentPresenter gridA = new ContentPresenter();
            gridA.HorizontalAlignment = HorizontalAlignment.Left;
            gridA.VerticalAlignment = VerticalAlignment.Top;
            gridA.RenderTransformOrigin = new Point(0.5, 0.5);
            //初始化缩放动画
            gridA.RenderTransform = new TransformGroup
            {
                Children =
                    new TransformCollection() {   
                               new ScaleTransform(), 
                               new SkewTransform(),    
                               new RotateTransform(), 
                               new TranslateTransform()
                           }
            };
            // Here the (0,0) check applies to p, which is the target of the flight, not its start.
            if (p.X == 0 & p.Y == 0) return;
            //获取mouse指针位置
            MainWindow.POINT lpPoint = new MainWindow.POINT();
            // GetCursorPos fills lpPoint with the cursor's screen position. The next step converts
            // it to window-relative coordinates.
            MainWindow.GetCursorPos(out lpPoint);
            //获取参照主窗口的坐标位置
            Point point = new Point(lpPoint.X - Application.Current.MainWindow.Left + offsetX, lpPoint.Y - Application.Current.MainWindow.Top + offsetY);
            //根据mouse指针位置添加一个动态图片
            var icon = new Image();
            icon.Stretch = System.Windows.Media.Stretch.None;
            icon.Source = imgSource;
            gridA.Content = icon;
            // The start is the cursor position minus the window's Left/Top plus the offsets. For
            // example, cursor (500,400), window at (100,50) and zero offsets give (400,350).
            gridA.SetValue(Canvas.TopProperty, point.Y);
            gridA.SetValue(Canvas.LeftProperty, point.X);
            //设置动态图片两个位置属性
            tfX = p.X;
            tfY = p.Y;
            // Passing AnimationFlyEnum.None means no tab image follows. zoomNum and narrowNum
            // default to 0.9 and 0.8, so the image barely shrinks.
            buttonAnimationForTab(gridA, tfX, tfY, AnimationFlyEnum.None,zoomNum,narrowNum,horizontalSet,ac);
        }

        /// <summary>
        /// 根据枚举返回 Tab1 330 Tab2 450 Tab3 570 Tab4 690
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private double GetXByEnum(AnimationFlyEnum e)
        {
            if (e == AnimationFlyEnum.Tab1)
                return 330;
            else if (e == AnimationFlyEnum.Tab2)
                return 450;
            else if (e == AnimationFlyEnum.Tab3)
                return 570;
            else if (e == AnimationFlyEnum.Tab4)
                return 690;
            // Any value other than Tab1–Tab4, including None, falls back to Tab1's 330.
            return 330;
        }

        /// <summary>
        /// 放大缩小平移动画,已默认存到banner
        /// </summary>
        /// <param name="gridA">传入控件</param>
        /// <param name="ttfX">终点X坐标</param>
        /// <param name="ttfY">终点Y坐标</param>
        /// <param name="aEnum">是否按Tab位置特殊需添加添加枚举</param>
        /// <param name="zoomNum">放大缩小动画初始化时</param>
        /// <param name="narrowNum">放大缩小动画完成时</param>
        /// <param name="horSet">X微调</param>
        private void buttonAnimationForTab(ContentPresenter gridA, double ttfX, double ttfY, AnimationFlyEnum aEnum,double zoomNum=1.2,double narrowNum=0.2,double horSet=0,Action ac=null)
        {
            // Any exception while building or starting the storyboard is discarded, so callers get
            // no signal. The presenter may already be on the canvas at that point.
            try
            {
                // Nothing is shown unless the application's main window is a MainWindow, because
                // only that type exposes canvasSB.
                MainWindow mWindow = Application.Current.MainWindow as MainWindow;
                if (mWindow == null) return;
                // The field is overwritten on every call. Completion handlers read this.mWindow
                // when they run, not the value captured here.
                this.mWindow = mWindow;//mWindow主窗口实例
                this.mWindow.canvasSB.Children.Add(gridA);//将传入控件放到canvasSB下方
                #region 放大缩小
                // All timelines run on one clock. The scale reaches zoomNum at 0.5s and narrowNum
                // at 1s. The position and angle hold until 0.5s and then move by 1.5s. The pivot
                // shifts from the center to the top-left by 1s. The storyboard therefore completes
                // at 1.5s.
                Storyboard animationTab = new Storyboard();
                //放大缩小X轴参数设置 
                DoubleAnimationUsingKeyFrames daX = new DoubleAnimationUsingKeyFrames();
                Storyboard.SetTarget(daX, gridA);
                Storyboard.SetTargetProperty(daX,
                    new System.Windows.PropertyPath(
                        "(UIElement.RenderTransform).(TransformGroup.Children)[0].(ScaleTransform.ScaleX)"));
                EasingDoubleKeyFrame edk1 = new EasingDoubleKeyFrame();
                edk1.KeyTime = TimeSpan.FromSeconds(.5);
                edk1.Value = zoomNum;
                daX.KeyFrames.Add(edk1);
                EasingDoubleKeyFrame edk2 = new EasingDoubleKeyFrame();
                edk2.KeyTime = TimeSpan.FromSeconds(1);
                edk2.Value = narrowNum;
                daX.KeyFrames.Add(edk2);
                animationTab.Children.Add(daX);

                //放大缩小Y轴参数设置 
                DoubleAnimationUsingKeyFrames daY = new DoubleAnimationUsingKeyFrames();
                Storyboard.SetTarget(daY, gridA);
                Storyboard.SetTargetProperty(daY,
                    new System.Windows.PropertyPath(
                        "(UIElement.RenderTransform).(TransformGroup.Children)[0].(ScaleTransform.ScaleY)"));
                EasingDoubleKeyFrame edk3 = new EasingDoubleKeyFrame();
                edk3.KeyTime = TimeSpan.FromSeconds(.5);
                edk3.Value = zoomNum;
                daY.KeyFrames.Add(edk3);
                EasingDoubleKeyFrame edk4 = new EasingDoubleKeyFrame();
                edk4.KeyTime = TimeSpan.FromSeconds(1);
                edk4.Value = narrowNum;
                daY.KeyFrames.Add(edk4);
                animationTab.Children.Add(daY);
                #endregion
                #region  平移
                //平移X轴参数设置 
                DoubleAnimationUsingKeyFrames doublekeyframX = new DoubleAnimationUsingKeyFrames();
                Storyboard.SetTarget(doublekeyframX, gridA);
                Storyboard.SetTargetProperty(doublekeyframX, new System.Windows.PropertyPath(Canvas.LeftProperty));
                EasingDoubleKeyFrame easedoubkeyframX = new EasingDoubleKeyFrame();
                easedoubkeyframX.KeyTime = TimeSpan.FromSeconds(.5);
                // The first key frame repeats the current Canvas.Left, so the element holds still
                // for the first half second. Callers must set Canvas.Left and Canvas.Top before
                // calling, or the cast of an unset value to double fails.
                easedoubkeyframX.Value = (double)gridA.GetValue(Canvas.LeftProperty);
                doublekeyframX.KeyFrames.Add(easedoubkeyframX);
                EasingDoubleKeyFrame easedoubkeyframX2 = new EasingDoubleKeyFrame();
                easedoubkeyframX2.KeyTime = TimeSpan.FromSeconds(1.5);
                easedoubkeyframX2.Value = ttfX;
                doublekeyframX.KeyFrames.Add(easedoubkeyframX2);
                animationTab.Children.Add(doublekeyframX);

                //平移Y轴参数设置 
                DoubleAnimationUsingKeyFrames doublekeyframY = new DoubleAnimationUsingKeyFrames();
                Storyboard.SetTarget(doublekeyframY, gridA);
                Storyboard.SetTargetProperty(doublekeyframY, new System.Windows.PropertyPath(Canvas.TopProperty));
                EasingDoubleKeyFrame easedoubkeyframY = new EasingDoubleKeyFrame();
                easedoubkeyframY.KeyTime = TimeSpan.FromSeconds(.5);
                easedoubkeyframY.Value = (double)gridA.GetValue(Canvas.TopProperty);
                doublekeyframY.KeyFrames.Add(easedoubkeyframY);
                EasingDoubleKeyFrame easedoubkeyframY2 = new EasingDoubleKeyFrame();
                easedoubkeyframY2.KeyTime = TimeSpan.FromSeconds(1.5);
                easedoubkeyframY2.Value = ttfY;
                doublekeyframY.KeyFrames.Add(easedoubkeyframY2);
                animationTab.Children.Add(doublekeyframY);
                #endregion
                #region 旋转动画
                //旋转动画参数
                DoubleAnimationUsingKeyFrames DoublekeyframRota = new DoubleAnimationUsingKeyFrames();
                Storyboard.SetTarget(DoublekeyframRota, gridA);
                Storyboard.SetTargetProperty(DoublekeyframRota,
                    new System.Windows.PropertyPath(
                        "(UIElement.RenderTransform).(TransformGroup.Children)[2].(RotateTransform.Angle)"));

                EasingDoubleKeyFrame edblRoal = new EasingDoubleKeyFrame();
                edblRoal.KeyTime = TimeSpan.FromSeconds(.5);
                edblRoal.Value = 0;
                DoublekeyframRota.KeyFrames.Add(edblRoal);

                EasingDoubleKeyFrame edblRoal2 = new EasingDoubleKeyFrame();
                edblRoal2.KeyTime = TimeSpan.FromSeconds(1.5);
                // The element turns half a revolution while it travels.
                edblRoal2.Value = 180;
                DoublekeyframRota.KeyFrames.Add(edblRoal2);
                animationTab.Children.Add(DoublekeyframRota);
                #endregion
                #region 坐标
                //坐标动画参数
                PointAnimationUsingKeyFrames pointkeyframRota = new PointAnimationUsingKeyFrames();
                Storyboard.SetTarget(pointkeyframRota, gridA);
                // Moving RenderTransformOrigin to (0,0) changes the pivot of the scale and
                // rotation while they run. The shrinking element therefore collapses toward its
                // top-left corner instead of its center.
                Storyboard.SetTargetProperty(pointkeyframRota, new System.Windows.PropertyPath("(UIElement.RenderTransformOrigin)"));
                EasingPointKeyFrame EasPoi = new EasingPointKeyFrame();
                EasPoi.KeyTime = TimeSpan.FromSeconds(.5);
                EasPoi.Value = new Point(0.5, 0.5);
                pointkeyframRota.KeyFrames.Add(EasPoi);

                EasingPointKeyFrame EasPo2 = new EasingPointKeyFrame();
                EasPo2.KeyTime = TimeSpan.FromSeconds(1);
                EasPo2.Value = new Point(0,0);
                pointkeyframRota.KeyFrames.Add(EasPo2);
                animationTab.Children.Add(pointkeyframRota);
                #endregion 
                // Stop releases the animated values before the element is collapsed and removed
                // from the canvas. The tab image plays only for a real tab, and ac runs last,
                // after cleanup.
                animationTab.Completed += delegate(object o, EventArgs e)
                {
                    animationTab.Stop();
                    gridA.Visibility = System.Windows.Visibility.Collapsed;
                    this.mWindow.canvasSB.Children.Remove(gridA);
                    if (aEnum != AnimationFlyEnum.None)
                        this.buttonAnimationAddOne(aEnum,horSet);
                    if (ac != null) ac();//如果绑定了完成后调用代理 就执行
                };
                animationTab.Begin();
            }
            catch
            {
            }
        }

        /// <summary>
        /// 在Tab上-的那个图片动画
        /// </summary>
        /// <param name="aEnum"></param>
        private void buttonAnimationAddOne(AnimationFlyEnum aEnum,double horSet=0)
        {
            MainWindow mWindow;
            mWindow = Application.Current.MainWindow as MainWindow;
            if (mWindow == null) return;
            this.mWindow = mWindow;
            var ATabImage = new TImage();
            ATabImage.HorizontalAlignment = HorizontalAlignment.Left;
            ATabImage.VerticalAlignment = VerticalAlignment.Top;
            ATabImage.RenderTransformOrigin = new Point(0, 0);
            ATabImage.RenderTransform = new TransformGroup
            {
                Children =
                    new TransformCollection() {   
                               new ScaleTransform(), 
                               new SkewTransform(),    
                               new RotateTransform(), 
                               new TranslateTransform()
                           }
            };
            // The image sits at a fixed top of 125, 20 units left of the tab column. For example,
            // Tab3 with horSet 0 gives left 550.
            ATabImage.SetValue(Canvas.TopProperty, 125d);
            ATabImage.SetValue(Canvas.LeftProperty, this.GetXByEnum(aEnum) - 20 + horSet);
            ATabImage.Stretch = Stretch.None;
            ATabImage.Source = new BitmapImage(new Uri("../../Images/ImgMain/Add1.png", UriKind.Relative));
            this.mWindow.canvasSB.Children.Add(ATabImage);
            Storyboard animationTab = new Storyboard();
            DoubleAnimationUsingKeyFrames daOp = new DoubleAnimationUsingKeyFrames();
            Storyboard.SetTarget(daOp, ATabImage);
            Storyboard.SetTargetProperty(daOp, new System.Windows.PropertyPath(UIElement.OpacityProperty));
            EasingDoubleKeyFrame edkOp1 = new EasingDoubleKeyFrame();
            // Opacity starts from its default of 1 and stays at 1 until 1.0s, then fades to 0 by
            // 1.5s. The image is removed when the storyboard completes.
            edkOp1.KeyTime = TimeSpan.FromSeconds(.5 + 0.5);
            edkOp1.Value = 1;
            daOp.KeyFrames.Add(edkOp1);
            EasingDoubleKeyFrame edkOp2 = new EasingDoubleKeyFrame();
            edkOp2.KeyTime = TimeSpan.FromSeconds(1 + 0.5);
            edkOp2.Value = 0;
            daOp.KeyFrames.Add(edkOp2);
            animationTab.Children.Add(daOp);
            animationTab.Completed += delegate(object o, EventArgs e)
            {
                // This cleanup mirrors the flight animation: stop, collapse, then remove the image
                // from the canvas.
                animationTab.Stop();
                ATabImage.Visibility = System.Windows.Visibility.Collapsed;
                this.mWindow.canvasSB.Children.Remove(ATabImage);
            };
            animationTab.Begin();
        }
    }
}
