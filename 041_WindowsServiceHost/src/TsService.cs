/*
 * Windows service that, on start, opens a WCF host for JudgeService, starts the silent update
 * timer and clears old logs. Each step sits in its own try block, so a failure is logged and the
 * later steps still run. On stop only the host is closed.
 */
using System;
using System.ComponentModel;
using System.ServiceModel;
using System.ServiceProcess;
using WcfJudgeService;

namespace WindowsServiceHost
{
    public class TSService : ServiceBase
    {
        private IContainer components;

        public TSService()
        {
            InitializeComponent();
        }

        protected override void OnStart(string[] args)
        {
            try
            {
               host.Open();
               Log.LogInfo("成功打开服务！");
            }
            catch (Exception e)
            {
                Log.LogError(e, "打开服务发生异常");
            }

            try
            {
                var main = new SilentUpdate.SlientUpdateMain();
                main.StartTimer();
                Log.LogInfo("成功打开静默升级！");
            }
            catch (Exception e)
            {
                Log.LogError(e, "打开静默升级异常");
            }

            try
            {
                Quanevel.Common.LogManager.ClearOldLog();
            }
            catch (Exception e)
            {
                Log.LogError(e, "清理日志信息异常");
            }
        }

        protected override void OnStop()
        {
            try
            {
                host.Close();
                Log.LogInfo("成功关闭服务！");
            }
            catch (Exception e)
            {
                Log.LogError(e, "关闭服务发生异常");
            }
        }
        /// <summary>
        /// The field initializer runs before the constructor body, so the host exists before
        /// OnStart is called.
        /// </summary>
        ServiceHost host = new ServiceHost(typeof(JudgeService));

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            this.ServiceName = "TSService";
        }
    }
}
