/*
 * Label model with a count whose displayed text is capped at "999". The Count string and the
 * ContInt number are kept in step with each other. LabelItem copies an existing label and adds UI
 * state for its button.
 */
using System;
using Newtonsoft.Json;
using Quanevel.Common.Business.ViewModel;

namespace TeacherAssistant.Models.Comments
{
    /// <summary>
    /// 标签
    /// </summary>
    [Serializable]
   public class LabelEntity : NotifyBase
    {
        /// <summary>
        /// 标签Id
        /// </summary>
        [JsonProperty("labelId")]
        public string LabelId { get; set; }

        /// <summary>
        /// 标签名
        /// </summary>
        [JsonProperty("labelName")]
        public string LabelName { get; set; }

        /// <summary>
        /// 标签等次
        /// </summary>
        [JsonProperty("labelLevel")]
        public string LabelLevel { get; set; }

        /// <summary>
        /// 个数
        /// </summary>
        [JsonProperty("count")]
        public string Count
        {
            // Capped only for display: with ContInt at 1500 this returns "999" while ContInt keeps
            // 1500.
            get { return ContInt > 999? "999" : _Count; }
            set
            {
                _Count = value;
                // Non-numeric text throws FormatException, while null gives 0. The ContInt setter
                // then overwrites _Count with the normalized number, so "05" is stored as "5".
                ContInt = Convert.ToInt32(value);
            }
        }

        private string _Count = string.Empty;
        private int _ContInt = 0;
        public int ContInt
        {
            get { return _ContInt; }
            set
            {
                _ContInt = value;
                _Count = value.ToString();
                // Raising Count here means setting either property refreshes bound views.
                this.RaisePropertyChanged(r => r.Count);
            }
        }

        public bool IsRight
        {
            get
            {
                // Only the exact string "1" is true; null or "01" is false.
                return LabelLevel == "1";
            }
        }
    }

    /// <summary>
    /// 标签item类
    /// </summary>
    public class LabelItem : LabelEntity
    {
        private string _startSbStr = "0";

        public string StartSbStr
        {
            get { return _startSbStr; }
            set { _startSbStr = value;
                this.RaisePropertyChanged(r=>r.StartSbStr);
            }
        }

        private bool _isBtnCanClick = true;

        public bool IsBtnCanClick
        {
            get { return _isBtnCanClick; }
            set { _isBtnCanClick = value; this.RaisePropertyChanged(r=>r.IsBtnCanClick);}
        }

        /// <summary>
        /// Goes through the Count setter using the source's already-capped text, so a source count
        /// of 1500 arrives here as 999 in both Count and ContInt.
        /// </summary>
        public LabelItem(LabelEntity item)
        {
            Count = item.Count;
            LabelId = item.LabelId;
            LabelName = item.LabelName;
            LabelLevel = item.LabelLevel;
          
        }
    }
}
