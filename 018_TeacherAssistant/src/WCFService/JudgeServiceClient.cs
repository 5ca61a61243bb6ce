namespace TeacherAssistant.WCFService
{
    using System.ServiceModel;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using WcfJudgeService;

    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class JudgeServiceClient : ClientBase<IJudgeService>, IJudgeService
    {

        public JudgeServiceClient()
        {
        }

        public JudgeServiceClient(string endpointConfigurationName)
            : base(endpointConfigurationName)
        {
        }

        public JudgeServiceClient(string endpointConfigurationName, string remoteAddress)
            : base(endpointConfigurationName, remoteAddress)
        {
        }

        public JudgeServiceClient(string endpointConfigurationName, EndpointAddress remoteAddress)
            : base(endpointConfigurationName, remoteAddress)
        {
        }

        public JudgeServiceClient(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public string IsInstalled()
        {
            return base.Channel.IsInstalled();
        }

        public void SaveUserData(string param)
        {
            base.Channel.SaveUserData(param);
        }

        public string QueryUserData()
        {
            return base.Channel.QueryUserData();
        }

        public string CheckAndStartProgram(string xml)
        {
            return base.Channel.CheckAndStartProgram(xml);
        }
    }
}
