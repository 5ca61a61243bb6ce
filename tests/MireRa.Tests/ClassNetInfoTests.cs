using System.Collections.Generic;
using System.IO;
using MireRa.Net.Modules;
using ProtoBuf;
using Xunit;

namespace MireRa.Tests
{
    public class ClassNetInfoTests
    {
        [Fact]
        public void ProtobufRoundTrip()
        {
            var info = new ClassNetInfo { Ssid = "Classroom", QRCode = "qr", IsWifiConnected = true };
            using (var stream = new MemoryStream())
            {
                Serializer.Serialize(stream, info);
                stream.Position = 0;
                var copy = Serializer.Deserialize<ClassNetInfo>(stream);
                Assert.Equal("Classroom", copy.Ssid);
                Assert.Equal("qr", copy.QRCode);
                Assert.True(copy.IsWifiConnected);
            }
        }

        [Fact]
        public void DisconnectingClearsSsidAfterNotifyingTheDisconnect()
        {
            var info = new ClassNetInfo { IsWifiConnected = true, Ssid = "Classroom" };
            var events = new List<string>();
            info.PropertyChanged += (s, e) => events.Add(e.PropertyName + "=" + info.Ssid);
            info.IsWifiConnected = false;
            Assert.Equal(string.Empty, info.Ssid);
            Assert.Equal(new[] { "IsWifiConnected=Classroom", "Ssid=" }, events);
        }
    }
}
