/*
 * Holds a document string, a text style, an image name and two flags for one item, plus a second
 * ImageText in BackContent that can carry its own values; each setter stores the value and then
 * calls Notify with its property's name, except BackContent.
 */
using TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.ViewModel.Entity;
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TeachingTemplate.View
{
    public class ImageText : ObservableObject
    {
        private string _contentDocumentString;
        private TextStyleModel _contentTextStyle;
        /// <summary>
        /// These four fields are public, so assigning them directly skips the Notify call that the
        /// matching property setter makes.
        /// </summary>
        public string _contentImageName;
        public bool _showImage;
        public bool _canFlop;
        public ImageText _backContent;

        public string ContentDocumentString
        {
            get { return _contentDocumentString; }
            set
            {
                _contentDocumentString = value;
                // The string passed must match the property name exactly.
                Notify("ContentDocumentString");
            }
        }
    
    	public TextStyleModel ContentTextStyle
    	{
    		get { return _contentTextStyle; }
    		set { 
    			_contentTextStyle = value;
    			Notify("ContentTextStyle");
    		}
    	}
    	public string ContentImageName
    	{
    		get { return _contentImageName; }
    		set { 
    			_contentImageName = value;
    			Notify("ContentImageName");
    		}
    	}
    	public bool ShowImage
    	{
    		get { return _showImage; }
    		set { 
    			_showImage = value;
    			Notify("ShowImage");
    		}
    	}
    	public bool CanFlop
    	{
    		get { return _canFlop; }
    		set { 
    			_canFlop = value;
    			Notify("CanFlop");
    		}
    	}
    	
    	public ImageText BackContent
    	{
    		get { return _backContent; }
    		// Unlike the other setters, this one calls no Notify, so replacing BackContent sends
    		// no change notice.
    		set { _backContent = value; }
    	}
    }
}
