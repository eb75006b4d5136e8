/*
 * Holds the process-wide IPCNetRemotingClient, created and initialized under a lock on first
 * access, so the receiver is started and remoting registered before any caller gets the client.
 * Reset runs the client's own reset under the same lock, so it cannot overlap with that first
 * creation.
 */
namespace RTDataManager.Connect
{
    public static class RTConnectHelper
    {
        private static object _lockObject = new object();
        private static IPCNetRemotingClient _instance = null;
        public static IPCNetRemotingClient Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lockObject)
                    {
                        if (_instance == null)
                        {
                            // Init runs before the field is assigned, so other threads never see a
                            // client that has not been initialized.
                            _instance = CreateInstance();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// 重置NetRemoting
        /// </summary>
        /// <returns></returns>
        public static bool Reset()
        {
            // Goes through Instance, so a reset before its first use creates the client first.
            lock (_lockObject)
            {
                return Instance.Reset();
            }
        }

        private static IPCNetRemotingClient CreateInstance()
        {
            IPCNetRemotingClient client = new IPCNetRemotingClient();
            client.Init();
            return client;
        }
    }
}
