/*
 * Holds a single action string, read and written through SocketAction with no checks.
 */
namespace teacherAssistant.Utils
{
    class SocketTracker
    {
        private string socketAction;

        public string SocketAction
        {
            get
            {
                return socketAction;
            }

            set
            {
                socketAction = value;
            }
        }


    }
}
