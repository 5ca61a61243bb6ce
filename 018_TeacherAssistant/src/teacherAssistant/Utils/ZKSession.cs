/*
 * Holds a session's fields as get/set properties with no validation. ToDict packs them, plus a
 * caller-supplied command, into a string dictionary keyed by lowercase names. SourceIp is stored
 * but left out of that dictionary.
 */
using System.Collections.Generic;

namespace teacherAssistant.Utils
{
    class ZKSession
    {
        private string id;
        private string path;
        private string ipp;
        /// <summary>
        /// As a ushort, status ranges over 0 to 65535 and defaults to 0.
        /// </summary>
        private ushort status;
        private string ip;
        private string sourceIp;
        private string port;

        public string Id
        {
            get
            {
                return id;
            }

            set
            {
                id = value;
            }
        }

        public string Path
        {
            get
            {
                return path;
            }

            set
            {
                path = value;
            }
        }

        public string Ipp
        {
            get
            {
                return ipp;
            }

            set
            {
                ipp = value;
            }
        }

        public string Ip
        {
            get
            {
                return ip;
            }

            set
            {
                ip = value;
            }
        }

        public ushort Status
        {
            get
            {
                return status;
            }

            set
            {
                status = value;
            }
        }

        public string Port
        {
            get
            {
                return port;
            }

            set
            {
                port = value;
            }
        }

        public string SourceIp
        {
            get
            {
                return sourceIp;
            }

            set
            {
                sourceIp = value;
            }
        }

        public Dictionary<string, string> ToDict(string cmd)
        {
            // Keys are fixed and distinct, so the initializer cannot hit a duplicate. Unset string
            // fields appear as null values, and status is converted with ToString, giving "0" when
            // never set.
            return new Dictionary<string, string>() { { "cmd", cmd }, { "id", id }, { "path", path }, { "ipp", ipp }, { "ip", ip }, { "port", port }, { "status", status.ToString() } };
        }

    }
}
