using System.Collections.Generic;

namespace teacherAssistant.Apis {
    public class BaseApi {

        public string getUrl(string uri) {
            return "https://www.edu-cloud.example/api" + uri;
        }

        public Dictionary<string, string> getHeader(bool widthTicket = true) {
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("sid", Config.sid);
            if (widthTicket && Config.ticket != "") {
                headers.Add("ticket", Config.ticket);
            }
            return headers;

        }


    }
}
