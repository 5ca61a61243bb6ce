/*
 * Fills the single UserInfoModel held in InfoModel from a user-info XML response. Init copies the
 * status code and message from the first result element. It then walks the result, body and
 * eduuserinfo elements, overwriting the same model's fields for each eduuserinfo found, so the
 * last one wins.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace TeacherAssistant.CoursewareEditor.DAL.NetModel
{
    class UserInfoXmlModel : ModelBase
    {
        /// <summary>
        /// Init mutates this instance in place. When a response has no eduuserinfo element, the
        /// profile fields keep their earlier values.
        /// </summary>
        private Model.NetAPIModel.UserInfoModel _infoModel = new Model.NetAPIModel.UserInfoModel();

        public UserInfoXmlModel()
        {
            NameSpace = "netbk/queryUserInfo";
        }

        public Model.NetAPIModel.UserInfoModel InfoModel
        {
            get { return _infoModel; }
            set { _infoModel = value; }
        }


        public override void Init(string result)
        {
            XDocument doc = XDocument.Parse(result);
            var result_adress = doc.Descendants(XName.Get("result"));
            // A response without a result element, or one lacking code or message children, throws
            // NullReferenceException here.
            InfoModel.RequestCode = result_adress.FirstOrDefault().Element(XName.Get("code")).Value;
            InfoModel.RequestMessage = result_adress.FirstOrDefault().Element(XName.Get("message")).Value;
            foreach (var body in result_adress)
            {
                var eduuserinfo = body.Descendants(XName.Get("body"));
                foreach (var info in eduuserinfo)
                {
                    // views is taken from body, not info, so each eduuserinfo is visited once for
                    // every body element beneath the result.
                    var views = body.Descendants(XName.Get("eduuserinfo"));
                    foreach (var view in views)
                    {
                        InfoModel.Personid = this.GetElementValue(view, "person_id");
                        InfoModel.AccountName = GetElementValue(view, "user_name");
                        InfoModel.AreaCode = GetElementValue(view, "area_code");
                        InfoModel.Birthday = GetElementValue(view, "birthday");
                        // When GetElementDateTimeValue yields null, the current time is used
                        // instead.
                        InfoModel.CreateTime = this.GetElementDateTimeValue(view, "create_time") ?? DateTime.Now;
                        InfoModel.Email = GetElementValue(view, "email");
                        InfoModel.Sex = GetElementValue(view, "gender");
                        // A gender of 1, or an empty value, maps to 男; any other value, such as 2,
                        // maps to 女.
                        InfoModel.Sex = string.IsNullOrEmpty(InfoModel.Sex) ? "男" : InfoModel.Sex == "1" ? "男" : "女";
                        // Formatted with the d short-date pattern of the current culture.
                        InfoModel.LastTime = (this.GetElementDateTimeValue(view, "last_time") ?? DateTime.Now).ToString("d");
                        InfoModel.LastArea = GetElementValue(view, "last_place_name");
                        InfoModel.LoginCount = GetElementValue(view, "login_counts");
                        InfoModel.OrgName = GetElementValue(view, "org_name");
                        InfoModel.Telephone = GetElementValue(view, "phone_number");
                        InfoModel.UseTime = this.GetElementDateTimeValue(view, "use_time") ?? DateTime.Now;
                        InfoModel.UserName = GetElementValue(view, "real_name");
                        InfoModel.Area = GetElementValue(view, "area_name");
                        // Both flags are true only for the exact text 0, while UserNameIsUpdate is
                        // true for any other text.
                        InfoModel.EmailIsUesed = GetElementValue(view, "emailIsused") == "0";
                        InfoModel.PhoneIsUsed = GetElementValue(view, "phoneIsused") == "0";
                        InfoModel.UserNameIsUpdate = GetElementValue(view, "userNameIsupdate") != "0";
                    }
                }
            }

        }
    }
}
