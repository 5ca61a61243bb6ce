/*
 * An editable text shape placed on a Canvas and coordinated through static callbacks on
 * BrushNoteNew. On construction it applies a style from a packaged resource dictionary; once
 * loaded it takes focus and starts listening for focus loss. Losing focus or pressing Return calls
 * BrushNoteNew.ClearTextbox, unless the shared Flag asks to skip one focus loss. Text is capped at
 * 50 characters, and commands delete the box or toggle an open state reported through OpenClose.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MireRa.Windows.Input;

namespace TeacherAssistant.Marking.View
{
    public class ShapeTextBox : TTextBox,IShape, INotifyPropertyChanged
    {
        /// <summary>
        /// Static and shared by every instance: when set to true, the next LostFocus on any
        /// ShapeTextBox skips ClearText once and resets the flag.
        /// </summary>
        public static bool Flag = false;

        public double? OldLeft = null;
        public double? OldTop = null;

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
                // A new RelayCommand is created on each read.
                return new RelayCommand(Delete);
            }
        }

        private void Delete()
        {
            // Detached before removal so that any focus loss while the box is being removed does
            // not trigger ClearText.
            this.LostFocus -= ShapeTextBox_LostFocus;
            if (this.Parent is Canvas tParent) tParent.Children.Remove(this);
            BrushNoteNew.OpenClose(false, this);
            isOpen = false;
        }

        public ICommand SelectTextComm
        {
            get
            {
                return new RelayCommand(SelectText);
            }
        }

        private bool isOpen = false;

        private void SelectText()
        {
            if (BrushNoteNew.OpenClose is null) return;

            // Toggles the state, so the first call reports true and the next reports false; Delete
            // resets it to false.
            isOpen = !isOpen;
            BrushNoteNew.OpenClose(isOpen, this);
        }

        public ShapeTextBox()
        {
            ResourceDictionary tbxStyle = Application.LoadComponent(new Uri(@"/TeacherAssistant.Marking;component/BrushNote/ShapeTextBoxStyle.xaml", UriKind.Relative)) as ResourceDictionary;
            if (tbxStyle["TbxShapetyle"] is Style tStyle) this.SetValue(StyleProperty, tStyle);


            DataContext = this;
            this.Loaded += ShapeTextBox_Loaded;
            this.KeyDown += TTextBox_KeyDown;
            this.TextChanged += TTextBox_TextChanged;
        }

        private void ShapeTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (Flag is true)
            {
                Flag = false;
                return;
            }
            ClearText();
        }

        private void TTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {

            // For example, pasting text that brings the length to 60 keeps the first 50 characters
            // and puts the caret at the end; the reassignment raises TextChanged again, but at
            // length 50 it passes.
            if (this.Text.Length >= 51)
            {
                this.Text = this.Text.Substring(0, 50);
                this.Select(50, 0);
                e.Handled = true;

                MsgPrompt.ShowPrompt("文本不能超50个字哦", this);
            }
        }

        private void TTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ClearText();
            }
        }

        private void ShapeTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            // LostFocus is attached only after load and then focus is taken, so a later click
            // elsewhere ends the edit.
            this.LostFocus += ShapeTextBox_LostFocus;
            this.Focus();
        }



        private void Com_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Text = (sender as ComboBoxItem).Content.ToString();
            ClearText();
        }


        private void ClearText()
        {
            if (BrushNoteNew.ClearTextbox != null)
            {
                BrushNoteNew.ClearTextbox();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
