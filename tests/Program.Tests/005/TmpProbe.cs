using System; using System.ServiceModel; using Xunit;
namespace Program.Tests {
public class TmpProbe {
  [Fact] public void Probe() {
    var sw = System.Diagnostics.Stopwatch.StartNew(); var t = "";
    var b = new BasicHttpBinding(); t += "binding " + sw.ElapsedMilliseconds + " ";
    var h = new ServiceHost(typeof(Test005Service), new Uri("http://127.0.0.1:18799/p")); t += "host " + sw.ElapsedMilliseconds + " ";
    h.AddServiceEndpoint(typeof(ITest005), b, ""); t += "ep " + sw.ElapsedMilliseconds + " ";
    h.Open(); t += "open " + sw.ElapsedMilliseconds + " ";
    var c = new ChannelFactory<ITest005>(b, new EndpointAddress("http://127.0.0.1:18799/p")); t += "cf " + sw.ElapsedMilliseconds + " ";
    var ch = c.CreateChannel(); t += "ch " + sw.ElapsedMilliseconds + " ";
    try { ch.Fail("x"); } catch (FaultException) {} t += "call " + sw.ElapsedMilliseconds + " ";
    try { ch.Fail("x"); } catch (FaultException) {} t += "call2 " + sw.ElapsedMilliseconds + " ";
    h.Close();
    Assert.Equal("", t);
  }
}}
