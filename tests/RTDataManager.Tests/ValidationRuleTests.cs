/*
 * Checks that IPPortValidationRule accepts a "host/ip:port" string, hands the parsed address and
 * port to its ValidateIPAndPort handler, and sets one of three error texts depending on which part
 * fails.
 */
using System.Net;
using DevExpress.XtraEditors.DXErrorProvider;
using RTDataManager.UI;
using Xunit;

namespace RTDataManager.Tests
{
    public class ValidationRuleTests
    {
        [Fact]
        public void IpPortCheckParsesAddressAndReportsEachError()
        {
            IPPortValidationRule rule = new IPPortValidationRule();
            IPAddress ip = null;
            int port = 0;
            // The handler is the only way the test can see the parsed values, so it copies them
            // into locals before the first Validate call.
            rule.ValidateIPAndPort += (i, p) => { ip = i; port = p; };

            // A leading "host/" segment and a trailing space are both accepted, and the address
            // still parses as loopback with port 17001.
            Assert.True(rule.Validate(null, "host/127.0.0.1:17001 "));
            Assert.Equal(IPAddress.Loopback, ip);
            Assert.Equal(17001, port);
            Assert.Equal(ErrorType.None, rule.ErrorType);

            // A missing port, an empty remainder after "tcp:/" and a trailing path all get the
            // same address-format text.
            Assert.False(rule.Validate(null, "127.0.0.1"));
            Assert.Equal("地址格式错误！", rule.ErrorText);
            Assert.False(rule.Validate(null, "tcp:/"));
            Assert.Equal("地址格式错误！", rule.ErrorText);
            Assert.False(rule.Validate(null, "127.0.0.1:17401/x"));
            Assert.Equal("地址格式错误！", rule.ErrorText);
            // A scheme prefix and an out-of-range octet such as 300 get the IP text instead.
            Assert.False(rule.Validate(null, "tcp://127.0.0.1:17401"));
            Assert.Equal("IP格式错误！", rule.ErrorText);
            Assert.False(rule.Validate(null, "300.1.1.1:80"));
            Assert.Equal("IP格式错误！", rule.ErrorText);
            Assert.False(rule.Validate(null, "127.0.0.1:port"));
            Assert.Equal("端口格式错误！", rule.ErrorText);
            // ErrorType is None after a pass and Critical after a failure.
            Assert.Equal(ErrorType.Critical, rule.ErrorType);
        }
    }
}
