/*
 * Bindable holder for a resource's preview details. Each setter stores its value and then calls
 * Notify with the property name as a literal string, so a renamed property needs its string
 * changed too, or bindings stop updating.
 */
using System.Collections.Generic;
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.Model.CallResource
{
    public class ResourcePreviewModel : ObservableObject
    {
        private string _provider;
        private string _toolsType;
        private string _fileFormat;
        private string _updateTime;
        private string _fileSize;
        private string _fileDiscrip;

        private List<string> _listFileImage;

        public string Provider
        {
            set
            {
                _provider = value;
                base.Notify("Provider");
            }
            get { return _provider; }
        }

        public string ToolsType
        {
            set
            {
                _toolsType = value;
                base.Notify("ToolsType");
            }
            get { return _toolsType; }
        }

        public string FileFormat
        {
            set
            {
                _fileFormat = value;
                base.Notify("FileFormat");
            }
            get { return _fileFormat; }
        }

        public string UpdateTime
        {
            set
            {
                _updateTime = value;
                base.Notify("UpdateTime");
            }
            get { return _updateTime; }
        }

        public string FileSize
        {
            set
            {
                _fileSize = value;
                base.Notify("FileSize");
            }
            get { return _fileSize; }
        }

        public string FileDiscrip
        {
            set
            {
                _fileDiscrip = value;
                base.Notify("FileDiscrip");
            }
            get { return _fileDiscrip; }
        }

        public List<string> ListFileImage
        {
            set
            {
                _listFileImage = value;
                base.Notify("ListFileImage");
            }
            // Created on first read, so the getter never returns null. Adding items to the
            // returned list raises no notification; only assigning a new list through the setter
            // does.
            get
            {
                // The setter accepts null. The next read then replaces it with a fresh empty list,
                // and that replacement is not announced.
                if (_listFileImage == null)
                {
                    _listFileImage = new List<string>();
                }
                return _listFileImage;
            }
        }
    }
}
