/*
 * A validation rule for a DevExpress editor that accepts text of the form IP:port, optionally
 * after a prefix ending in '/' or '\'. On success it clears the error type and raises
 * ValidateIPAndPort with the parsed address and port; on failure it sets ErrorText and returns
 * false.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using TGS.DataInterface.DataModel;
using DevExpress.XtraEditors.DXErrorProvider;

namespace RTDataManager.UI
{
    public class IPPortValidationRule : ValidationRule
    {
        public event Action<IPAddress, int> ValidateIPAndPort;

        public override bool Validate(Control control, object value)
        {
            string str = Convert.ToString(value).Trim();
            int index = str.IndexOf('/');
            if (index != -1)
            {
                index++;
            }
            else
            {
                index = str.IndexOf('\\');
                if (index != -1)
                    index++;
            }
            if (index == -1)
                index = 0;
            // Set before any check so that every failure path below reports a critical error; only
            // success resets it to None.
            this.ErrorType = ErrorType.Critical;
            // The first ':' after the prefix separates IP and port, so an IPv6 address will be split
            // at its first colon and fail the IP check.
            int colon = str.IndexOf(':', index);
            if (colon == -1)
            {
                this.ErrorType = ErrorType.Critical;
                this.ErrorText = "地址格式错误！";
                return false;
            }
            IPAddress ip = null;
            if (!IPAddress.TryParse(str.Substring(index, colon - index), out ip))
            {
                this.ErrorText = "IP格式错误！";
                return false;
            }
            int port;
            // A port must be a number from 1 to 65535.
            if (!int.TryParse(str.Substring(colon + 1), out port) || port <= IPEndPoint.MinPort || port > IPEndPoint.MaxPort)
            {
                this.ErrorText = "端口格式错误！";
                return false;
            }
            this.ErrorType = ErrorType.None;
            ValidateIPAndPort?.Invoke(ip, port);
            return true;
        }
    }
}
