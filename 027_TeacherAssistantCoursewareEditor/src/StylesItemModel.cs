/*
 * Holds the visual style of one item (size, border, brushes, opacity, text and font) as bindable
 * properties that raise change notifications through Notify. Only DOpacity, BorderBrush and
 * BackgroundBrush pass their old and new values to the inherited PushRevocation before assigning,
 * so only those three can produce undo entries. The other notifying setters just store and notify.
 * StyleFontFamily and IsChangedFontFamily neither notify nor record.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace TeacherAssistant.CoursewareEditor.Model
{
  /// <summary>
    /// 样式基类
    /// </summary>
  public class StylesItemModel : ModelObject
  {   
        public double DOpacity
        {
            get { return _dOpacity; }
            set
            {
                // PushRevocation must run before the field is assigned so it still sees the old
                // value; swapping the two lines would record equal old and new values and push
                // nothing. With text comparison, 1 to 0.5 pushes one entry, while 0.5 to 0.5
                // pushes none.
                PushRevocation(this, this._dOpacity, value, "DOpacity");
                _dOpacity = value;
                Notify("DOpacity");
            }
        }

        private double _gridWidth;

        private double _gridHeight;

        private double _borderWidth;

        private double _borderHeight;

        private SolidColorBrush _borderBrush;

        /// <summary>
        /// Default background is white with alpha 1 out of 255, so it is nearly but not fully
        /// transparent, and it starts non-null.
        /// </summary>
        private SolidColorBrush _backgroundBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(Convert.ToByte(1), Convert.ToByte(255), Convert.ToByte(255), Convert.ToByte(255)));
 
        private SolidColorBrush _textBrush;

        private double _borderThickness;

        private string _itemText;

        private FontModel _itemStylesFontModel;

        /// <summary>
        /// Opacity starts at 1, fully opaque.
        /// </summary>
        private double _dOpacity = 1;

        private FontFamily _styleFontFamily;

        private bool _isChangedFontFamily = false;

        public double GridWidth
        {
            get { return _gridWidth; }
            set
            {
                _gridWidth = value;
                Notify("GridWidth");
            } 
        }

        public double GridHeight
        {
            get { return _gridHeight; }
            set
            {
                _gridHeight = value;
                Notify("GridHeight");
            }
        }

        public double BorderWidth
        {
            get { return _borderWidth; }
            set
            {
                _borderWidth = value;
                Notify("BorderWidth");
            }
        }
  
        public double BorderHeight
        {
            get { return _borderHeight; }
            set
            {
                _borderHeight = value;
                Notify("BorderHeight");
            }
        }

        public SolidColorBrush BorderBrush
        {
            get { return _borderBrush; }
            set
            {
                // A null on either side still records here, since PushRevocation only skips when
                // both values are null.
                PushRevocation(this, this._borderBrush, value, "BorderBrush");
                _borderBrush = value;
                Notify("BorderBrush");
            }
        }

        public SolidColorBrush BackgroundBrush
        {
            get { return _backgroundBrush; }
            set 
            {
                // Setting null skips PushRevocation, so clearing the brush leaves no undo entry;
                // setting a brush over a null one still records, with a null old value.
                if (value!=null)
                {
                    PushRevocation(this, this._backgroundBrush, value, "BackgroundBrush");
                }
               
                _backgroundBrush = value;
                Notify("BackgroundBrush");
            }
        }

        public SolidColorBrush TextBrush
        {
            get { return _textBrush; }
            set 
            {
                _textBrush = value;
                Notify("TextBrush");
            }
        }

        public double BorderThickness
        {
            get { return _borderThickness; }
            set
            {
                _borderThickness = value;
                Notify("BorderThickness");
            }
        }
    
        public string ItemText
        {
            get { return _itemText; }
            set
            {
                _itemText = value;
                Notify("ItemText");
            }
        }

        public FontModel ItemStylesFontModel
        {
            get { return _itemStylesFontModel; }
            set
            {
                _itemStylesFontModel = value;
                Notify("ItemStylesFontModel");
            }
        }

        /// <summary>
        /// Unlike the properties above, this setter does not call Notify, so bindings are not told
        /// when it changes.
        /// </summary>
        public FontFamily StyleFontFamily
        {
            get { return _styleFontFamily; }
            set { _styleFontFamily = value; }
        }

        public bool IsChangedFontFamily
        {
            get { return _isChangedFontFamily; }
            set { _isChangedFontFamily = value; }
        }
    }
}
