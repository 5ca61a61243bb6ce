/*
 * Defines a classification entry that reuses the image-and-text item model and adds an `Index` and
 * an `IsRight` flag, both serialized as XML elements. Cloning, title styling and the image-add
 * event are layered on top of the base model.
 */
namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity
{
    using System;
    using System.Windows;
    using System.Windows.Media;
    using System.Xml.Serialization;

    [XmlType("ClassificationItemModel")]
    public class ClassificationItemModel : ImageContentViewModel, ICloneable
    {
        private int _index;
        private bool _isRight;

        public event EventHandler<EventArgs> AddImageContentEvent;

        /// <summary>
        /// `MemberwiseClone` copies every field by reference, including the style models, the
        /// content and description documents and the event's subscribers. Assigning
        /// `TitleDocumentString` serializes this title to XAML and parses it back into the clone,
        /// so the clone gets its own title document unless parsing yields null.
        /// </summary>
        public object Clone()
        {
            ClassificationItemModel model = (ClassificationItemModel) base.MemberwiseClone();
            model.TitleDocumentString = this.TitleDocumentString;
            return model;
        }

        /// <summary>
        /// Raises the event with the given sender but always a new `EventArgs`; the incoming `e` is
        /// not passed on. Nothing happens when there are no subscribers.
        /// </summary>
        public void DoAddImageContentEvent(object sender, EventArgs e)
        {
            if (this.AddImageContentEvent != null)
            {
                this.AddImageContentEvent(sender, new EventArgs());
            }
        }

        /// <summary>
        /// The base constructor calls this override before the base body runs. Setting a size-16
        /// title style first makes the base null check skip its size-24 default, and that style
        /// becomes the recorded title default.
        /// </summary>
        protected override void InitField()
        {
            if (base.TitleTextStyle == null)
            {
                base.TitleTextStyle = new TextStyleModel { 
                    TextVerticalAlignment = VerticalAlignment.Center,
                    FontAlign = TextAlignment.Center,
                    FontFamily = new FontFamily("微软雅黑"),
                    FontSize = 0x10
                };
            }
            base.InitField();
        }

        [XmlElement]
        public int Index
        {
            get
            {
                return this._index;
            }
            set
            {
                this._index = value;
            }
        }

        [XmlElement]
        public bool IsRight
        {
            get
            {
                return this._isRight;
            }
            set
            {
                this._isRight = value;
                // Only `IsRight` raises change notification; `Index` changes are silent.
                base.Notify("IsRight");
            }
        }
    }
}
