/*
 * SplitPanel whose left side is a TeachingSelectorControl, created at construction outside the
 * designer. The tree's SelectedItem is pushed one way into SelectedChapter on the panel's
 * DataContext, and on Loaded the tree is asked to select its last chapter. An attached IsCacheTree
 * property, set on any element, copies its value to IsCacheTreeControl on every TreeSplitPanel
 * found under that element.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Quanevel.Common.Business;

namespace TeacherAssistant.Controls
{
    /// <summary>
    /// TeachingSelectorControl 封装成一个分割面板
    /// </summary>
    public class TreeSplitPanel : SplitPanel, IDisposable
    {
        public TreeSplitPanel()
        {
            // Defaults to true here, before Init runs.
            IsCacheTreeControl = true;
            this.Loaded += new RoutedEventHandler(TreeSplitPanel_Loaded);
            // Init runs in the constructor, so TreeCtl exists before XAML sets properties or the
            // template is applied.
            Init();
        }

        void TreeSplitPanel_Loaded(object sender, RoutedEventArgs e)
        {
            // In the designer Init leaves TreeCtl null, so this check keeps Loaded from touching
            // it there.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                TreeCtl.SelectLastChapter();
            }
        }

        private void Init()
        {
            TreeCtl = null;

            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                TreeCtl = new TeachingSelectorControl();
                LeftContent = TreeCtl;
                // OneWayToSource: the tree writes its selection into SelectedChapter on the
                // inherited DataContext and never reads it back.
                TreeCtl.SetBinding(TeachingSelectorControl.SelectedItemProperty, new System.Windows.Data.Binding("SelectedChapter") { Mode = System.Windows.Data.BindingMode.OneWayToSource });
            }
        }

        /// <summary>
        /// 是否缓存树控件
        /// </summary>
        public bool IsCacheTreeControl
        {
            get { return (bool)GetValue(IsCacheTreeControlProperty); }
            set { SetValue(IsCacheTreeControlProperty, value); }
        }

        public static readonly DependencyProperty IsCacheTreeControlProperty =
            DependencyProperty.Register("IsCacheTreeControl", typeof(bool), typeof(TreeSplitPanel), new PropertyMetadata((sender, ee) =>
            {
            }));

        /// <summary>
        /// The setter is private; only Init and Dispose assign it.
        /// </summary>
        public TeachingSelectorControl TreeCtl { get; private set; }
        public void Dispose()
        {
            // Only drops the reference; the tree control itself is not disposed.
            TreeCtl = null;
        }

        //是否缓存 Tree附加属性
        public static readonly DependencyProperty IsCacheTreeProperty = DependencyProperty.RegisterAttached("IsCacheTree", typeof(bool?), typeof(TreeSplitPanel), new UIPropertyMetadata(null, (o, e) =>
        {
            var fe = o as FrameworkElement;
            // A null value, such as a cleared property, is ignored, so panels keep their current
            // setting.
            if (fe != null && e.NewValue != null)
            {
                var sps = new List<TreeSplitPanel>();
                // Panels are searched through the logical tree only when the value changes, so
                // panels added under the element afterward are not updated.
                LogicalTreeHelperEx.FindChilds(fe, sps, obj => obj is TreeSplitPanel);
                foreach (var sp in sps)
                    sp.IsCacheTreeControl = (bool)e.NewValue;
            }
        }));

        public static bool? GetIsCacheTree(DependencyObject obj)
        {
            return (bool?)obj.GetValue(IsCacheTreeProperty);
        }

        public static void SetIsCacheTree(DependencyObject obj, bool? value)
        {
            obj.SetValue(IsCacheTreeProperty, value);
        }
    }
}
