// Stand-in for the courseware editor's back end: the data it answers from (users with their products, coursewares).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace EditorServer
{
    public class EditorStore
    {
        public List<User> Users { get; set; } = new List<User>();
        public List<Courseware> Coursewares { get; set; } = new List<Courseware>();

        public static EditorStore Load(string file)
        {
            return JsonConvert.DeserializeObject<EditorStore>(File.ReadAllText(file));
        }

        public User FindUser(string account)
        {
            return Users.FirstOrDefault(u => u.Account == account);
        }

        public class User
        {
            public string Personid { get; set; }
            public string Account { get; set; }
            public string Password { get; set; }
            public string Name { get; set; }
            public string Phone { get; set; }
            public string Email { get; set; }
            public List<Item> Products { get; set; } = new List<Item>();
        }

        public class Item
        {
            public string Id { get; set; }
            public string Name { get; set; }
        }

        public class Courseware
        {
            public string Personid { get; set; }
            public string Id { get; set; }
            public string Name { get; set; }
            public string Author { get; set; }
            public string Describe { get; set; }
            public string Size { get; set; }
            public string Updated { get; set; }
            public string Grade { get; set; }
            public string Version { get; set; }
            public string Chapter { get; set; }
        }
    }
}
