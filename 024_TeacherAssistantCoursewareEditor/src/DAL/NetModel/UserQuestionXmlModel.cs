/*
 * Parses the account protection response into one UserQuestionModel. It reads the status code and
 * message from the first result element, then walks every result element for the question list,
 * the user's current question, and the bound email and phone.
 */
using System.Collections.Generic;
using TeacherAssistant.CoursewareEditor.Model.NetAPIModel;
using System.Xml.Linq;
using System.Linq;
using TeacherAssistant.CoursewareEditor.DAL.Logic;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    public class UserQuestionXmlModel : ModelBase
    {
        public UserQuestionXmlModel()
        {
            NameSpace = "netbk/accountProtect";
        }

        private UserQuestionModel _questionModel=new UserQuestionModel();

        public UserQuestionModel QuestionModel
        {
            get { return _questionModel; }
            set { _questionModel = value; }
        }
        #region ModelBase 成员

        public override void Init(string result)
        {
            // If the document has no result element, or the first one lacks a code or message
            // child, the direct Value reads below throw a NullReferenceException before any other
            // field is set.
            XDocument dc = XDocument.Parse(result);
            //解析节点
            IEnumerable<XElement> resultfather = dc.Descendants(XName.Get("result"));

            //请求返回的码
            QuestionModel.RequestCode = resultfather.FirstOrDefault().Element("code").Value;

            //请求返回的信息
            QuestionModel.RequestMessage = resultfather.FirstOrDefault().Element("message").Value;


            // Properties are assigned once per result element, so when there are several result
            // elements the later values replace the earlier ones, and QuestionList is created anew
            // each time.
            foreach (XElement element in resultfather)
            {
                //密保列表
                XElement questionList = element.Element("questionlist");
                if (questionList!=null)
                {
                    //密保问题数量
                    QuestionModel.QuestionCount = GetAttributeValue(questionList, "count");
                    //密保问题集合
                    IEnumerable<XElement> questions = questionList.Elements(XName.Get("question"));
                    //密保问题集合
                    QuestionModel.QuestionList = new List<string>();

                    foreach (XElement xElement in questions)
                    {
                        QuestionModel.QuestionList.Add(GetAttributeValue(xElement, "name"));

                    }
                }

                //用户当前密保问题
                XElement userQuestion = element.Element("userpdquestion");
                if (userQuestion != null)
                {
                    //密保问题是否存在,修改状态参数，0：不修改；1：修改密保问题
                    QuestionModel.IsExists = GetAttributeValue(userQuestion, XName.Get("exist")) == "0";
                    //密保问题ID
                    QuestionModel.QuestionId = GetElementValue(userQuestion, "id");
                    //密保问题答案
                    QuestionModel.QuestionAnswer = GetElementValue(userQuestion, "answer");
                }

                //邮箱地址,可能没有绑定
                if (GetElementValue(element, "email")!=null)
                {
                    // Email and phone are assigned only when their element is present, so a value
                    // set earlier on QuestionModel is kept when a later result omits them.
                    QuestionModel.ProtectEmail = GetElementValue(element, "email");
                }

                //手机,可能没有绑定
                if (GetElementValue(element, "phonenumber") != null)
                {
                    QuestionModel.ProtectPhone = GetElementValue(element, "phonenumber");
                }
            }
        }

        #endregion
    }
}
