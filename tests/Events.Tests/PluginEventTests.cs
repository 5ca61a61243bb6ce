using System;
using System.Collections.Generic;
using Quanevel.Common.Data.Interface;
using Quanevel.Common.Events;
using TeacherAssistant.Plugins;
using TeacherAssistant.Plugins.Interface;
using TeacherAssistant.Plugins.Interface.Events;
using Xunit;

namespace Events.Tests
{
    public class PluginEventTests
    {
        private class Host : IPluginHost
        {
            public IEventFacade EventFacade { get; } = new EventFacade();
            public IUser User { get { return null; } }
        }

        private readonly List<string> received = new List<string>();

        private void OnGeneral(EventParameter p)
        {
            received.Add(p.EventName + ":" + p.Parameter);
        }

        [Fact]
        public void PluginPublishesThroughContextAndHostReceives()
        {
            var host = new Host();
            host.EventFacade.GetEvent<GeneralPluginsEvent>().Subscribe(OnGeneral);
            PluginContext.Current = host;
            Assert.Throws<InvalidOperationException>(() => PluginContext.Current = new Host());

            PluginContext.Current.EventFacade.GetEvent<GeneralPluginsEvent>().Publish(new EventParameter("Refresh", "Homework"));
            Assert.Equal(new[] { "Refresh:Homework" }, received);
        }

        [Fact]
        public void PublishFuncVetoesAndUnsubscribeStopsDelivery()
        {
            var facade = new EventFacade();
            var evt = facade.GetEvent<GeneralPluginsEvent>();
            evt.Subscribe(OnGeneral);
            evt.PublishFunc = e => false;
            evt.Publish(new EventParameter("Vetoed"));
            Assert.Empty(received);

            evt.PublishFunc = e => e is GeneralPluginsEvent;
            evt.Publish(new EventParameter("Allowed"));
            evt.Unsubscribe(OnGeneral);
            evt.Publish(new EventParameter("AfterUnsubscribe"));
            Assert.Equal(new[] { "Allowed:" }, received);
        }
    }
}
