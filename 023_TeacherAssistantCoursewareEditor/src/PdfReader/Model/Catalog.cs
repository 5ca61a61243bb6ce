/*
 * Defines bindable catalog entries and a converter for page ranges. Catalog holds a title, a
 * thumbnail image, a page number and a display page number, and each setter raises change
 * notification through ObservableObject's Notify with the property name. CatalogView adds a group
 * title and a command that takes a ListBox. FromToToPageConvert joins two PageComboxItem values
 * into a "from-to" string for a multi-binding and works in one direction only.
 */
using System;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Windows.Data;
using System.Windows.Controls;
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.BookReader.PdfReader.Model
{
    public class Catalog:ObservableObject
    {
        private string _title;
        private BitmapSource _image;
        private int _no;
        private string _showNo;
        public string Title 
        {
            get { return _title; }
            set
            {
                _title = value;
                // The string passed to Notify must match the property name exactly, or bound
                // controls will not refresh.
                Notify("Title");
            }
        }
        public BitmapSource Image 
        {
            get { return _image; }
            set
            {
                _image = value;
                Notify("Image");
            }
        }
        public int No 
        {
            get { return _no; }
            set
            {
                _no = value;
                Notify("No");
            }
        }
        public string ShowNo
        {
            get { return _showNo; }
            set
            {
                _showNo = value;
                Notify("ShowNo");
            }
        }
    }
    public class CatalogView :Catalog
    {
        private string _groupTitle;
        public string GroupTitle
        {
            get { return _groupTitle; }
            set
            {
                _groupTitle = value;
                // GroupTitle is the property PdfCalalogViewModel groups the catalog list view by,
                // so changing its name breaks that grouping.
                Notify("GroupTitle");
            }
        }
        private DelegateCommand<ListBox> _goPage;
        public DelegateCommand<ListBox> GoPage 
        {
            get { return _goPage; }
            set
            {
                _goPage = value;
                Notify("GoPage");
            }
        }
    }
    /// <summary>
    /// where pageno&gt;=from pageno and pageno&lt;=to pageno
    /// </summary>
    public class FromToToPageConvert : IMultiValueConverter
    {
        /// <summary>
        /// values needs at least two elements; indexing a shorter array throws.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //将选中的目录转化
            if (values[0] is PageComboxItem && values[1] is PageComboxItem)
            {
                // Both values must be PageComboxItem; any other value falls through to null.
                PageComboxItem from = values[0] as PageComboxItem;
                PageComboxItem to = values[1] as PageComboxItem;
                // Uses No rather than ShowNo, e.g. items numbered 3 and 7 give "3-7".
                return string.Format("{0}-{1}", from.No, to.No);
            }
            return null;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // The range text cannot be written back, because ConvertBack throws.
            throw new NotImplementedException();
        }
    }
}
