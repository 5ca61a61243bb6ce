namespace teacherAssistant.GuideModal
{
    /// <summary>
    /// The guide step that asks the teacher to join the classroom's Wi-Fi and connect the classroom app
    /// (completed by SocketServer when that client is gone).
    /// </summary>
    public class ConnectWifiForClass
    {
    }
}
