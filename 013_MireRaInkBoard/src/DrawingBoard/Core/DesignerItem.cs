using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace MireRa.DrawingBoard.Core
{
    /// <summary>
    /// 画布上的一个元素；位置和大小跟随 <see cref="ItemArrangementModel"/>
    /// </summary>
    public class DesignerItem : ContentControl
    {
        public static readonly DependencyProperty ItemArrangementModelProperty =
            DependencyProperty.Register(nameof(ItemArrangementModel), typeof(ArrangementModel), typeof(DesignerItem), new PropertyMetadata(null));

        public ArrangementModel ItemArrangementModel
        {
            get { return (ArrangementModel)GetValue(ItemArrangementModelProperty); }
            set { SetValue(ItemArrangementModelProperty, value); }
        }

        /// <summary>
        /// 白板整体平移缩放时置为 true，表示这次手势变化已由白板处理
        /// </summary>
        public bool IsManipulationDeltaHandled { get; set; }

        public DesignerItem()
        {
            ItemArrangementModel = new ArrangementModel();
            SetBinding(Canvas.LeftProperty, new Binding("ItemArrangementModel.LocationX") { Source = this });
            SetBinding(Canvas.TopProperty, new Binding("ItemArrangementModel.LocationY") { Source = this });
            SetBinding(WidthProperty, new Binding("ItemArrangementModel.Width") { Source = this });
            SetBinding(HeightProperty, new Binding("ItemArrangementModel.Height") { Source = this });
        }
    }
}
