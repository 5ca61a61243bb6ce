// Stand-in for TinCan (TinCanAPI .NET): the xAPI statement parts ManagexAPI fills in, written out as xAPI JSON.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace TinCan
{
    public class LanguageMap : Dictionary<string, string>
    {
        public JObject ToJObject()
        {
            return JObject.FromObject(this);
        }
    }

    public class AgentAccount
    {
        public Uri homePage;
        public string name;

        public AgentAccount(Uri homePage, string name)
        {
            this.homePage = homePage;
            this.name = name;
        }
    }

    public class Agent
    {
        public string mbox;
        public AgentAccount account;

        public JObject ToJObject()
        {
            var result = new JObject { { "objectType", "Agent" } };
            if (mbox != null) result.Add("mbox", mbox);
            if (account != null) result.Add("account", new JObject { { "homePage", account.homePage.ToString() }, { "name", account.name } });
            return result;
        }
    }

    public class Verb
    {
        public Uri id;
        public LanguageMap display;

        public JObject ToJObject()
        {
            var result = new JObject { { "id", id.ToString() } };
            if (display != null) result.Add("display", display.ToJObject());
            return result;
        }
    }

    public interface StatementTarget
    {
        JObject ToJObject();
    }

    public class ActivityDefinition
    {
        public LanguageMap name;
        public Uri type;
    }

    public class Activity : StatementTarget
    {
        public string id;
        public ActivityDefinition definition;

        public JObject ToJObject()
        {
            var result = new JObject { { "objectType", "Activity" }, { "id", id } };
            if (definition != null)
            {
                var def = new JObject();
                if (definition.name != null) def.Add("name", definition.name.ToJObject());
                if (definition.type != null) def.Add("type", definition.type.ToString());
                result.Add("definition", def);
            }
            return result;
        }
    }

    public class Extensions
    {
        private readonly JObject map;

        public Extensions(JObject obj)
        {
            map = obj;
        }

        public JObject ToJObject()
        {
            return map;
        }
    }

    public class Context
    {
        public Extensions extensions;
    }

    public class Statement
    {
        public Agent actor;
        public Verb verb;
        public StatementTarget target;
        public Context context;

        public JObject ToJObject()
        {
            var result = new JObject { { "actor", actor.ToJObject() }, { "verb", verb.ToJObject() }, { "object", target.ToJObject() } };
            if (context != null && context.extensions != null) result.Add("context", new JObject { { "extensions", context.extensions.ToJObject() } });
            return result;
        }
    }
}
