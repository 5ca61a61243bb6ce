/*
 * A text shape placed on a Canvas that, unlike ShapeTextBox, has no focus handling. It applies its
 * own packaged style and caps its text at 50 characters. On double-click it passes itself to
 * BrushNoteNew.InsertTextAction when that callback is set. DeleteComm removes it from a Canvas
 * parent.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MireRa.Windows.Input;

namespace TeacherAssistant.Marking.View
{
    public class ShapeTextBoxReadOnly : TTextBox, IShape , INotifyPropertyChanged
    {
        #region 角度
        private double _angle;
        public double Angle
        {
            get { return _angle; }
            set
            {
                if (_angle == value) return;
                _angle = value;
                NotifyPropChanged("Angle");
            }
        }
        #endregion

        #region 是否选中
        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value) return;
                _isSelected = value;
                NotifyPropChanged("IsSelected");
            }
        }
        #endregion

        public ICommand DeleteComm
        {
            get
            {
                return new RelayCommand(Delete);
            }
        }

        private void Delete()
        {
            // Does nothing when the parent is not a Canvas, for example before the box has been
            // added to one.
            if (this.Parent is Canvas tParent) tParent.Children.Remove(this);
        }

        public ShapeTextBoxReadOnly()
        {

            ResourceDictionary tbxStyle = Application.LoadComponent(new Uri(@"/TeacherAssistant.Marking;component/BrushNote/ShapeTextBoxReadOnlyStyle.xaml", UriKind.Relative)) as ResourceDictionary;
            // The style is applied only when the dictionary holds a Style under that key;
            // otherwise the default style stays.
            if (tbxStyle["TbxShapetyle"] is Style tStyle) this.SetValue(StyleProperty, tStyle);

            DataContext = this;
            this.TextChanged += TTextBox_TextChanged;
            this.MouseDoubleClick += ShapeTextBoxReadOnly_MouseDoubleClick;
        }

        private void TTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Length 51 or more is cut to 50 and the caret moved to the end; the second
            // TextChanged from the reassignment sees 50 and stops.
            if (this.Text.Length >= 51)
            {
                this.Text = this.Text.Substring(0, 50);
                this.Select(50, 0);
                e.Handled = true;

                MsgPrompt.ShowPrompt("文本不能超50个字哦", this);
            }
        }

        private void ShapeTextBoxReadOnly_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The null check makes a double-click do nothing until a handler is registered.
            if (BrushNoteNew.InsertTextAction != null)
            {
                BrushNoteNew.InsertTextAction(this);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
