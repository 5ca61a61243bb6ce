/*
 * Holds a user's profile and the outcome of a request, on an ObservableObject base. Every property
 * setter stores its value and then calls Notify with the property's own name, so each change is
 * announced through the base class. There is no equality check, so assigning the same value still
 * notifies. CreateTime and UseTime are DateTime values, while LastTime, LoginCount, Birthday and
 * the rest are kept as text.
 */
using System;
using TeacherAssistant.CoursewareEditor.CommonUtils;

namespace TeacherAssistant.CoursewareEditor.Model.NetAPIModel
{
    public class UserInfoModel:ObservableObject
    {
        /// <summary>
        /// String fields start null and bool fields start false, and nothing here fills in
        /// defaults.
        /// </summary>
        private string personid;
        private string accountname;
        private string username;
        private string areaCode;
        private string area;
        private string sex;
        private string birthday;
        private string email;
        private string telephone;
        /// <summary>
        /// DateTime fields hold DateTime.MinValue until set, and only that value marks them as
        /// unset.
        /// </summary>
        private DateTime createTime;
        private DateTime useTime;
        private string lastTime;
        private string lastArea;
        private string loginCount;
        private string orgName;
        private bool emailIsUesed;
        private bool phoneIsUsed;
        private bool userNameIsUpdate;
        /// <summary>
        /// 用户id
        /// </summary>
        public string Personid
        {
            get { return personid; }
            // The string passed to Notify must match the property name exactly, so renaming
            // Personid without changing it leaves the notification naming the old property.
            set
            {
                personid = value;
                this.Notify("Personid");
            }
        }
        /// <summary>
        /// 用户账户名
        /// </summary>
        public string AccountName
        {
            get { return accountname; }
            set
            {
                accountname = value;
                this.Notify("AccountName");
            }
        }
        /// <summary>
        /// 用户姓名
        /// </summary>
        public string UserName
        {
            get { return username; }
            set
            {
                username = value;
                this.Notify("UserName");
            }
        }
        /// <summary>
        /// 区域编号
        /// </summary>
        public string AreaCode
        {
            get { return areaCode; }
            set
            {
                areaCode = value;
                this.Notify("AreaCode");
            }
        }
        /// <summary>
        /// 用户所在区域
        /// </summary>
        public string Area
        {
            get { return area; }
            set
            {
                area = value;
                this.Notify("Area");
            }
        }
        /// <summary>
        /// 用户性别
        /// </summary>
        public string Sex
        {
            get { return sex; }
            set
            {
                sex = value;
                this.Notify("Sex");
            }
        }
        /// <summary>
        /// 用户生日
        /// </summary>
        public string Birthday
        {
            // Birthday is plain text, with no date parsing or format check.
            get { return birthday; }
            set
            {
                birthday = value;
                this.Notify("Birthday");
            }
        }
        /// <summary>
        /// 用户邮箱
        /// </summary>
        public string Email
        {
            get { return email; }
            set
            {
                email = value;
                this.Notify("Email");
            }
        }
        /// <summary>
        /// 用户手机号码
        /// </summary>
        public string Telephone
        {
            get { return telephone; }
            set
            {
                telephone = value;
                this.Notify("Telephone");
            }
        }
        /// <summary>
        /// 注册时间
        /// </summary>
        public DateTime CreateTime
        {
            get { return createTime; }
            // Notify runs after the field is written, so a handler that reads CreateTime gets the
            // new value.
            set
            {
                createTime = value;
                this.Notify("CreateTime");
            }
        }
        /// <summary>
        /// 用户交互时间
        /// </summary>
        public DateTime UseTime
        {
            get { return useTime; }
            set
            {
                useTime = value;
                this.Notify("UseTime");
            }
        }
        /// <summary>
        /// 上次登录时间
        /// </summary>
        public string LastTime
        {
            // LastTime is text, not a DateTime like CreateTime and UseTime, so it is returned as
            // assigned without formatting.
            get { return lastTime; }
            set
            {
                lastTime = value;
                this.Notify("LastTime");
            }
        }
        /// <summary>
        /// 上次登录地区
        /// </summary>
        public string LastArea
        {
            get { return lastArea; }
            set
            {
                lastArea = value;
                this.Notify("LastArea");
            }
        }
        /// <summary>
        /// 登入累计次数
        /// </summary>
        public string LoginCount
        {
            // LoginCount is a string, so any counting or comparison must parse it first.
            get { return loginCount; }
            set
            {
                loginCount = value;
                this.Notify("LoginCount");
            }
        }
        /// <summary>
        /// 机构名称
        /// </summary>
        public string OrgName
        {
            // This OrgName notifies on change, unlike the plain OrgName auto-properties on the
            // preview and shared courseware models.
            get { return orgName; }
            set
            {
                orgName = value;
                this.Notify("OrgName");
            }
        }
        /// <summary>
        /// 邮箱是否已占用
        /// </summary>
        public bool EmailIsUesed
        {
            // The Notify string repeats the property's spelling EmailIsUesed exactly.
            get { return emailIsUesed; }
            set
            {
                emailIsUesed = value;
                this.Notify("EmailIsUesed");
            }
        }
        /// <summary>
        /// 手机号码是否已占用
        /// </summary>
        public bool PhoneIsUsed
        {
            // PhoneIsUsed and EmailIsUesed both read false until assigned.
            get { return phoneIsUsed; }
            set
            {
                phoneIsUsed = value;
                this.Notify("PhoneIsUsed");
            }
        }
        /// <summary>
        /// 用户名是否已更改
        /// </summary>
        public bool UserNameIsUpdate
        {
            get { return userNameIsUpdate; }
            set
            {
                userNameIsUpdate = value;
                this.Notify("UserNameIsUpdate");
            }
        }

        /// <summary>
        /// RequestCode and RequestMessage sit beside the profile fields and follow the same
        /// store-then-Notify pattern, and nothing here links their values to the other properties.
        /// </summary>
        private string _requestCode;

        public string RequestCode
        {
            get { return _requestCode; }
            // Notifies on every assignment, including a repeat of the current text.
            set {
                _requestCode = value;
                this.Notify("RequestCode");
            }
        }


        private string _requestMessage;

        public string RequestMessage
        {
            // Null is accepted, stored and announced like any other value.
            get { return _requestMessage; }
            set {
                _requestMessage = value;
                this.Notify("RequestMessage");
            }
        }
    }
}
