/*
 * Plain data models for a task and reward feature, filled from JSON through Newtonsoft.Json
 * attributes that map lowercase keys such as "taskid" or "credit" onto properties. MyTaskInfo
 * pairs one task's server fields with state flags and commands for a view. Its flags and
 * CompleteNum raise PropertyChanged, and only when the value really changes. The other properties
 * only store the value, so a bound view will not see a later change to them. TotalScore nests a
 * MyScore object read from "today_reward".
 */
using Newtonsoft.Json;
using Quanevel.Common.Business.ViewModel;
using Quanevel.Common.Utility.Commands;

namespace TeacherAssistant.Modules.Login
{
    /// <summary>
    /// One task entry: the JsonProperty members are read from the response, while the commands,
    /// flags, IconPath, Description and TaskType carry no explicit JSON key.
    /// </summary>
    public class MyTaskInfo : ViewModelBase
    {
        /// <summary>
        /// The setter raises no change notification, so a view that is already bound keeps the old
        /// command if this is replaced later.
        /// </summary>
        private DelegateCommand doTaskCommand;
        public DelegateCommand DoTaskCommand
        {
            get
            {
                return this.doTaskCommand;
            }
            set
            {
                doTaskCommand = value;
            }
        }
        /// <summary>
        /// The command's parameter type is MyTaskInfo, so it can be handed the very item it acts
        /// on.
        /// </summary>
        private DelegateCommand<MyTaskInfo> getScoreCommand;
        public DelegateCommand<MyTaskInfo> GetScoreCommand
        {
            get
            {
                return this.getScoreCommand;
            }
            set
            {
                getScoreCommand = value;
            }
        }
        /// <summary>
        /// The setter compares before assigning, so PropertyChanged fires only on a real change;
        /// for example, setting false while already false raises nothing.
        /// </summary>
        private bool isGetScoreFail = false;
        public bool IsGetScoreFail
        {
            get
            {
                return isGetScoreFail;
            }
            set
            {
                if (value != isGetScoreFail)
                {
                    isGetScoreFail = value;
                    this.RaisePropertyChanged(r => r.IsGetScoreFail);
                }
            }
        }
        /// <summary>
        /// Uses the same guard: equal values are ignored and only a real change notifies the view.
        /// </summary>
        private bool isGetScoreIng = false;
        public bool IsGetScoreIng
        {
            get
            {
                return isGetScoreIng;
            }
            set
            {
                if (value != isGetScoreIng)
                {
                    isGetScoreIng = value;
                    this.RaisePropertyChanged(r => r.IsGetScoreIng);
                }
            }
        }
        private string iconPath;
        public string IconPath
        {
            get
            {
                return this.iconPath;
            }
            set
            {
                iconPath = value;
            }
        }
        /// <summary>
        /// Starts false while IsToDoTask starts true, so a new item begins in the to-do state until
        /// code flips these flags.
        /// </summary>
        private bool _isToGetScore = false;
        public bool IsToGetScore
        {
            get
            {
                return _isToGetScore;
            }
            set
            {
                if (_isToGetScore != value)
                {
                    _isToGetScore = value;
                    this.RaisePropertyChanged(r => r.IsToGetScore);
                }
            }
        }
        /// <summary>
        /// Defaults to true; the setter notifies only when the value differs.
        /// </summary>
        private bool _isToDoTask = true;
        public bool IsToDoTask
        {
            get
            {
                return _isToDoTask;
            }
            set
            {
                if (_isToDoTask != value)
                {
                    _isToDoTask = value;
                    this.RaisePropertyChanged(r => r.IsToDoTask);
                }
            }
        }
        /// <summary>
        /// Defaults to false and notifies only on a real change.
        /// </summary>
        private bool _isTaskCompleted = false;
        public bool IsTaskCompleted
        {
            get
            {
                return _isTaskCompleted;
            }
            set
            {
                if (_isTaskCompleted != value)
                {
                    _isTaskCompleted = value;
                    this.RaisePropertyChanged(r => r.IsTaskCompleted);
                }
            }
        }
        /// <summary>
        /// Plain setter without notification; the value must be in place before the view reads it.
        /// </summary>
        private bool isToScoreShop;
        public bool IsToScoreShop
        {
            get
            {
                return this.isToScoreShop;
            }
            set
            {
                isToScoreShop = value;
            }
        }
        /// <summary>
        /// Description and TaskType have no JsonProperty attribute, so no explicit key is declared
        /// for them.
        /// </summary>
        private string description;
        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                description = value;
            }
        }
        private string taskType;
        public string TaskType
        {
            get
            {
                return this.taskType;
            }
            set
            {
                taskType = value;
            }
        }
        private string taskId;
        /// <summary>
        /// Maps the JSON key "taskid" to TaskId.
        /// </summary>
        [JsonProperty("taskid")]
        public string TaskId
        {
            get
            {
                return this.taskId;
            }
            set
            {
                taskId = value;
            }
        }
        private string taskName;
        [JsonProperty("name")]
        public string TaskName
        {
            get
            {
                return this.taskName;
            }
            set
            {
                taskName = value;
            }
        }
        private string cycle;
        [JsonProperty("cycle")]
        public string Cycle
        {
            get
            {
                return this.cycle;
            }
            set
            {
                cycle = value;
            }
        }
        /// <summary>
        /// Starts as an empty string rather than null, so setting "" on a new item counts as no
        /// change and raises nothing.
        /// </summary>
        private string completenum = string.Empty;
        /// <summary>
        /// Kept as text; the setter notifies the view so a new completion count can refresh while
        /// shown.
        /// </summary>
        [JsonProperty("completenum")]
        public string CompleteNum
        {
            get
            {
                return completenum;
            }
            set
            {
                if (value != completenum)
                {
                    completenum = value;
                    this.RaisePropertyChanged(r => r.CompleteNum);
                }
            }
        }
        /// <summary>
        /// The JSON key "runnumber" is stored in the field shopUrl and read back through RunNumber.
        /// </summary>
        private string shopUrl;
        [JsonProperty("runnumber")]
        public string RunNumber
        {
            get
            {
                return this.shopUrl;
            }
            set
            {
                shopUrl = value;
            }
        }
        private string experience;
        [JsonProperty("experience")]
        public string Experience
        {
            get
            {
                return this.experience;
            }
            set
            {
                experience = value;
            }
        }
        private string score;
        /// <summary>
        /// Here "credit" is read as a string, while MyScore reads the same key as an int.
        /// </summary>
        [JsonProperty("credit")]
        public string Score
        {
            get
            {
                return this.score;
            }
            set
            {
                score = value;
            }
        }
        private string status;
        /// <summary>
        /// Status and Message hold the task's status and text exactly as the JSON delivers them,
        /// with no parsing.
        /// </summary>
        [JsonProperty("status")]
        public string Status
        {
            get
            {
                return this.status;
            }
            set
            {
                status = value;
            }
        }
        private string message;
        [JsonProperty("message")]
        public string Message
        {
            get
            {
                return this.message;
            }
            set
            {
                message = value;
            }
        }

    }
    /// <summary>
    /// Score and experience as integers; Newtonsoft converts JSON numbers or numeric strings, and
    /// non-numeric text makes deserialization fail.
    /// </summary>
    public class MyScore : ViewModelBase
    {
        private int score;
        /// <summary>
        /// Maps "credit" into an int; a missing key leaves 0.
        /// </summary>
        [JsonProperty("credit")]
        public int Score
        {
            get
            {
                return this.score;
            }
            set
            {
                score = value;
            }
        }
        private int experience;
        [JsonProperty("experience")]
        public int Experience
        {
            get
            {
                return this.experience;
            }
            set
            {
                experience = value;
            }
        }
    }
    /// <summary>
    /// A reward response: the result text, a message, and experience and credit amounts, each
    /// paired with a *_language text field.
    /// </summary>
    public class Reward : ViewModelBase
    {
        private string result;
        /// <summary>
        /// Kept as raw text; nothing in this class interprets its value.
        /// </summary>
        [JsonProperty("result")]
        public string Result
        {
            get
            {
                return this.result;
            }
            set
            {
                result = value;
            }
        }

        private string message;
        [JsonProperty("message")]
        public string Message
        {
            get
            {
                return this.message;
            }
            set
            {
                message = value;
            }
        }
        private string experience;
        [JsonProperty("experience")]
        public string Experience
        {
            get
            {
                return this.experience;
            }
            set
            {
                experience = value;
            }
        }
        private string experience_language;
        /// <summary>
        /// Maps "experience_language" next to the plain "experience" amount.
        /// </summary>
        [JsonProperty("experience_language")]
        public string Experience_Language
        {
            get
            {
                return this.experience_language;
            }
            set
            {
                experience_language = value;
            }
        }
        private string credit;
        /// <summary>
        /// Credit stays a string here, unlike the int in MyScore.
        /// </summary>
        [JsonProperty("credit")]
        public string Credit
        {
            get
            {
                return this.credit;
            }
            set
            {
                credit = value;
            }
        }
        private string credit_language;
        [JsonProperty("credit_language")]
        public string Credit_language
        {
            get
            {
                return this.credit_language;
            }
            set
            {
                credit_language = value;
            }
        }
    }
    /// <summary>
    /// 我的积分 今日积分信息
    /// </summary>
    public class TotalScore : ViewModelBase
    {
        /// <summary>
        /// Filled from the nested "today_reward" object; if that key is absent the setter is never
        /// called and MyScore stays null, so readers must check it.
        /// </summary>
        private MyScore myScore;
        [JsonProperty("today_reward")]
        public MyScore MyScore
        {
            get
            {
                return this.myScore;
            }
            set
            {
                myScore = value;
            }
        }
        /// <summary>
        /// Today's counts arrive as strings and are stored without parsing.
        /// </summary>
        private string today_Count;
        [JsonProperty("today_count")]
        public string Today_Count
        {
            get
            {
                return this.today_Count;
            }
            set
            {
                today_Count = value;
            }
        }
        private string today_Un_Count;
        [JsonProperty("today_un_count")]
        public string Today_Un_Count
        {
            get
            {
                return this.today_Un_Count;
            }
            set
            {
                today_Un_Count = value;
            }
        }
        /// <summary>
        /// Today's experience and credit totals are also kept as text.
        /// </summary>
        private string today_Experience;
        [JsonProperty("today_experience")]
        public string Today_Experience
        {
            get
            {
                return this.today_Experience;
            }
            set
            {
                today_Experience = value;
            }
        }
        private string today_Credit;
        [JsonProperty("today_credit")]
        public string Today_Credit
        {
            get
            {
                return this.today_Credit;
            }
            set
            {
                today_Credit = value;
            }
        }
        /// <summary>
        /// The mytask_* keys hold the experience and credit values for the task list, again as
        /// strings.
        /// </summary>
        private string myTask_Experience;
        [JsonProperty("mytask_experience")]
        public string MyTask_Experience
        {
            get
            {
                return this.myTask_Experience;
            }
            set
            {
                myTask_Experience = value;
            }
        }
        private string myTask_Credit;
        [JsonProperty("mytask_credit")]
        public string MyTask_Credit
        {
            get
            {
                return this.myTask_Credit;
            }
            set
            {
                myTask_Credit = value;
            }
        }
    }
}
