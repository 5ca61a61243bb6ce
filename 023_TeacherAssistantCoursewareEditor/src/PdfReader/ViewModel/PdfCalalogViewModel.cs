/*
 * Holds the catalog lists that a catalog view binds to, along with a go-page command and the
 * visibility of a loading tip, each raising change notification. The two-argument constructor also
 * sets the default collection view of CatalogViews to group entries by GroupTitle.
 */
using System.Collections.Generic;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using System.Windows.Data;
using System.Windows;
using TeacherAssistant.CoursewareEditor.BookReader.PdfReader.Model;
using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.BookReader.PdfReader.ViewModel
{
    public class PdfCalalogViewModel : ObservableObject
    {
        /// <summary>
        /// The loading tip starts hidden.
        /// </summary>
        Visibility _loadTipVis = Visibility.Collapsed;

        private List<Catalog> _catalogs;
        public List<Catalog> Catalogs
        {
            get { return _catalogs; }
            set
            {
                _catalogs = value;
                Notify("Catalogs");
            }
        }

        private List<CatalogView> _catalogViews;
        public List<CatalogView> CatalogViews
        {
            get { return _catalogViews; }
            set
            {
                _catalogViews = value;
                Notify("CatalogViews");
            }
        }

        public DelegateCommand<ListBox> GoPage { get; set; }

        /// <summary>
        /// 目录图片是否正在加载
        /// </summary>
        public Visibility LoadTipVis 
        {
            get
            {
                return _loadTipVis;
            }
            set
            {
                _loadTipVis = value;
                Notify("LoadTipVis");
            }
        }

        /// <summary>
        /// This constructor leaves both lists null until they are assigned.
        /// </summary>
        public PdfCalalogViewModel()
        {
            
        }

        public PdfCalalogViewModel(List<Catalog> catalogs, List<CatalogView> catalogViews)
        {
            Catalogs = catalogs;
            CatalogViews = catalogViews;
            // The default view belongs to this list instance, so a list assigned to CatalogViews
            // later gets its own view without this grouping.
            var view = CollectionViewSource.GetDefaultView(CatalogViews);
            // Clearing first stops a second construction over the same list from adding a
            // duplicate grouping level.
            view.GroupDescriptions.Clear();
            view.GroupDescriptions.Add(new PropertyGroupDescription("GroupTitle"));
        }
    }
}
