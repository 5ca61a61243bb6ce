/*
 * Holds the display state of an online resource for WPF binding and picks the control that shows
 * it. OnlineOperate calls Notify with the property name when its observable properties change. The
 * two converters read its Operate value and return a new view control whose DataContext is the
 * same object, each converter using its own set of controls.
 */
using System;
using TeacherAssistant.CoursewareEditor.CommonUtils;
using System.Windows.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace TeacherAssistant.CoursewareEditor.BookStore.Model
{
    public class OnlineOperate : ObservableObject
    {
        #region Fields

        private string _fileName;
        private OnLineOperateEnum _operate;
        private double _percentage;
        private string _speed;
        private string _url;

        #endregion Fields

        #region Constructors

        public OnlineOperate()
        {
            // Starts in Normal, so both converters first show their normal control.
            Operate = OnLineOperateEnum.Normal;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// 类型是学币或者交出的父id
        /// </summary>
        public string ParentId { get; set; }


        public OnLineOperateEnum Operate
        {
            get
            {
                return _operate;
            }

            set
            {
                // Notifies only on a real change, like Percentage and Speed; FileName and Url
                // notify on every assignment, even of an equal value.
                if (_operate != value)
                {
                    _operate = value;
                    Notify("Operate");
                }
            }
        }

        public string FileName
        {
            get
            {
                return _fileName;
            }

            set
            {
                _fileName = value;
                Notify("FileName");
            }
        }

        public string Url
        {
            get
            {
                return _url;
            }

            set
            {
                _url = value;
                Notify("Url");
            }
        }

        public double Percentage
        {
            get
            {
                return _percentage;
            }

            set
            {
                if (_percentage != value)
                {
                    _percentage = value;
                    Notify("Percentage");
                }
            }
        }

        public string Speed
        {
            get
            {
                return _speed;
            }

            set
            {
                if (_speed != value)
                {
                    _speed = value;
                    Notify("Speed");
                }
            }
        }

        /// <summary>
        /// 下载完成存储的路径
        /// </summary>
        public string SavePath { get; set; }

        #endregion Properties
    }
    class OperateToLoadingJiaoCaiCovertor : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not an OnlineOperate, including null, yields null.
            OnlineOperate op = value as OnlineOperate;
            if (op != null)
            {
                // Each call builds a fresh control bound to the operation; Loaded and any other
                // unlisted value fall through to null, so no control is returned for them.
                switch (op.Operate)
                {
                    case OnLineOperateEnum.Normal:
                        return new View.LoadingInfo() { DataContext = op };
                    case OnLineOperateEnum.Loading:
                        return new View.LoadingAtJiaoCai() { DataContext = op };
                    case OnLineOperateEnum.Pause:
                        return new View.PauseAtJiaoCai() { DataContext = op };
                    case OnLineOperateEnum.Error:
                        return new View.LoadingErrorAtJiaoCai() { DataContext = op };
                    case OnLineOperateEnum.Update:
                        return new View.LoadingUpdateAtJiaoCai() { DataContext = op };
                    default:
                        break;
                }
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings work with this converter; writing a value back throws.
            throw new NotImplementedException();
        }

        #endregion
    }
    class OperateToSourceCovertor : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            OnlineOperate op = value as OnlineOperate;
            if (op != null)
            {
                // Unlike the converter above, this one also maps Loaded; other unlisted values
                // still give null.
                switch (op.Operate)
                {
                    case OnLineOperateEnum.Normal:
                        return new View.OnLineNormalControl() { DataContext = op };
                    case OnLineOperateEnum.Loading:
                        return new View.OnLineLoadingControl() { DataContext = op };
                    case OnLineOperateEnum.Loaded:
                        return new View.OnLineLoadedControl() { DataContext = op };
                    case OnLineOperateEnum.Pause:
                        return new View.OnlinePauseControl() { DataContext = op };
                    case OnLineOperateEnum.Update:
                        return new View.OnLineUpdateControl() { DataContext = op };
                    case OnLineOperateEnum.Error:
                        return new View.OnLineErrorControl() { DataContext = op };
                    default:
                        break;
                }
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion

    }
}
