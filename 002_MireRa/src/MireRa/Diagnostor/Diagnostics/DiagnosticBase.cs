using System.Windows.Input;
using MireRa.ComponentModel;
using MireRa.Diagnostor.Models;

namespace MireRa.Diagnostor.Diagnostics
{
    /// <summary>
    /// 检测项基类：检测结果及其修复命令
    /// </summary>
    internal abstract class DiagnosticBase : ObservableObject, IDiagnostic
    {
        private string currently;
        private string required;
        private string warning;
        private bool isSelected;
        private Status status;

        protected DiagnosticBase(string name, int order, Category category, Product product)
        {
            Name = name;
            Order = order;
            Category = category;
            Product = product;
            // 检测未通过（失败、待修复、有解决办法或建议、修复失败）时才可执行
            Command = new DelegateCommand(OnCommand, () => Status >= Status.检测失败 && Status != Status.正在修复);
        }

        public int Order { get; }

        public string Name { get; }

        public string Currently
        {
            get => currently;
            protected set { currently = value; OnPropertyChanged(nameof(Currently)); }
        }

        public string Required
        {
            get => required;
            protected set { required = value; OnPropertyChanged(nameof(Required)); }
        }

        public string Warning
        {
            get => warning;
            protected set { warning = value; OnPropertyChanged(nameof(Warning)); }
        }

        public bool IsSelected
        {
            get => isSelected;
            set { isSelected = value; OnPropertyChanged(nameof(IsSelected)); }
        }

        public Status Status
        {
            get => status;
            set { status = value; OnPropertyChanged(nameof(Status)); }
        }

        public Category Category { get; }

        public Product Product { get; }

        public ICommand Command { get; }

        public abstract void DetectionAsync();

        /// <summary>
        /// 修复或给出解决办法
        /// </summary>
        protected abstract void OnCommand();
    }
}
