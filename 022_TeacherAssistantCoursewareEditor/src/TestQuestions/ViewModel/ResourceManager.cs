/*
 * Keeps a count per string key: AddResource raises it by one, starting at 1 for a new key.
 * RemoveResource lowers it and drops the key once it reaches zero. A shared instance is exposed
 * through Instance, though the public constructor also allows separate counters.
 */
using System.Collections.Generic;

namespace TeacherAssistant.CoursewareEditor.BasicElements.TestQuestions.ViewModel
{
    public class ResourceManager
    {
        private static ResourceManager instance = new ResourceManager();
        public static ResourceManager Instance
        {
            get { return instance; }
        }

        public ResourceManager()
        {
            ResDic = new Dictionary<string,int>();
        }

        public Dictionary<string, int> ResDic
        {
            get;
            set;
        }

        public void AddResource(string str)
        {
            if (ResDic.ContainsKey(str))
            {
                int count = ResDic[str];
                count++;
                ResDic[str] = count;
            }
            else
            {
                ResDic.Add(str, 1);
            }
        }

        public void RemoveResource(string str)
        {
            if (ResDic.ContainsKey(str))
            {
                int count = ResDic[str];

                count--;
                // Removing an absent key does nothing; for example, two adds then three removes
                // leaves the key gone after the second remove.
                if (count <= 0)
                {
                    ResDic.Remove(str);
                }
                else
                {
                    ResDic[str] = count;
                }
                
            }
        }
    }
}
