/*
 * Lets the user choose a product and the diagnostics to run, then saves the choice and restarts
 * the app. Setting Product ticks the checks that match it and records their type names as the
 * preset. OK requires the ticked checks to cover every category present. The window is its own
 * DataContext, so change events drive the bindings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace MireRa.Diagnostor
{
    internal sealed partial class PreferenceDialog : Window, INotifyPropertyChanged
    {

        private Models.Product product;


        public Models.Product Product
        {
            get { return product; }
            set
            {
                if (product != value)
                {
                    product = value;
                    OnPropertyChanged(nameof(OK));
                    OnProductChanged();
                    OnPropertyChanged(nameof(Product));
                }
            }
        }

        public ICollectionView Diagnostics => CollectionViewSource.GetDefaultView(App.Diagnostics).ResetGroupDescriptions(new ComponentModel.DiagnosticGroupDescription());

        public ICommand OK => new DelegateCommand(OnOK);


        /// <summary>用于表示选项集是否已更改。</summary>
        private readonly List<string> preset = new List<string>();


        /// <summary>
        /// Callers go through Show. IsLoaded is still false when Product is set here, so
        /// OnProductChanged puts back the saved selection instead of the preset ticks.
        /// </summary>
        private PreferenceDialog(Window owner)
        {
            InitializeComponent();

            Owner = owner;
            DataContext = this;

            Product = Properties.Settings.Default.Product;
        }

        private void OnProductChanged()
        {
            var product = Product;

            preset.Clear();

            // An item counts only when its Product flags hold every bit of the chosen product: for
            // product A|B, an item of A alone gives A, not A|B, and is left out, while an item of
            // A|B|C is kept.
            foreach (var item in App.Diagnostics)
                if ((item.IsSelected = (item.Product & product) == product))
                    preset.Add(item.GetType().FullName);

            // Only during construction does the saved selection override the ticks; later product
            // changes keep the preset ticks.
            if (!IsLoaded)
            {
                var selected = App.SelectedDiagnostics;

                foreach (var item in App.Diagnostics)
                    item.IsSelected = selected.Contains(item);
            }
        }

        private void OnOK()
        {
            try
            {
                var category = Models.Category.未分类;
                var selected = new List<string>();

                foreach (var item in App.Diagnostics)
                    if (item.IsSelected)
                    {
                        category |= item.Category;
                        selected.Add(item.GetType().FullName);
                    }

                // Every category that has checks needs one selected (the present checks all fall under 基础环境与组件).
                if (category == App.Diagnostics.Aggregate(Models.Category.未分类, (all, item) => all | item.Category))
                {
                    // Both lists follow App.Diagnostics order, so equal choices compare equal;
                    // null is saved when the preset was kept.
                    App.SaveSelectedDiagnostics(Product, selected.SequenceEqual(preset) ? null : selected);
                    App.Restart();
                }
                else
                    MessageBox.Show(this, "操作失败，每个类别至少要选择一个检测项！".PadRight(64), "操作失败 - Diagnostor", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (Exception ex)
            {
                // The dialog stays open after a logged failure.
                Logger.Log<Logger.Default>.Error("保存设置时产生异常：", ex);
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        internal static void Show()
        {
            var windows=Application.Current.Windows;

            // Any dialog already open is closed first; the owner is the first MainWindow, if any.
            windows.OfType<PreferenceDialog>().FirstOrDefault()?.Close();
            new PreferenceDialog(windows.OfType<MainWindow>().FirstOrDefault()).ShowDialog();
        }

        #region INotifyPropertyChanged 成员

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

    }
}
