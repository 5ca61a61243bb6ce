/*
 * Plain holder for one difficulty level: a name, an id, a MinDegree to MaxDegree range of degree
 * values, a sort position and a total. Each value sits in a private field behind a pass-through
 * property with no checks, so nothing here keeps MinDegree at or below MaxDegree.
 */
using System;

namespace TeacherAssistant.Models.OnlineTest
{
    [Serializable]
    public class Difficulty
    {
        private string create_time;

        public string Create_time
        {
            get { return create_time; }
            set { create_time = value; }
        }
        private string diffic_name;

        public string Diffic_name
        {
            get { return diffic_name; }
            set { diffic_name = value; }
        }
        private string id;

        public string Id
        {
            get { return id; }
            set { id = value; }
        }
        private double maxDegree;

        public double MaxDegree
        {
            get { return maxDegree; }
            set { maxDegree = value; }
        }
        private double minDegree;

        public double MinDegree
        {
            get { return minDegree; }
            set { minDegree = value; }
        }
        private int sort_num;

        public int Sort_num
        {
            get { return sort_num; }
            set { sort_num = value; }
        }
        private int total;

        public int Total
        {
            get { return total; }
            set { total = value; }
        }
    }
}
