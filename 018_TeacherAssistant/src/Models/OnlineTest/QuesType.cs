/*
 * Pairs a question type id with its name; the parameterless constructor lets serializers and
 * object initializers build it, and the two-argument one fills both backing fields at once.
 */
using System;

namespace TeacherAssistant.Models.OnlineTest
{
    [Serializable]
    public class QuesType
    {
        private string questypeId;

        public string QuestypeId
        {
            get { return questypeId; }
            set { questypeId = value; }
        }
        private string questypeName;

        public string QuestypeName
        {
            get { return questypeName; }
            set { questypeName = value; }
        }

        public QuesType() { }

        public QuesType(string questypeId, string questypeName)
        {
            this.questypeId = questypeId;
            this.questypeName = questypeName;
        }
    }
}
