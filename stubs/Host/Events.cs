// Stand-in for the host platform's event center, frame, message prompt and module interop data.
using System.Collections.Generic;
using DevExpress.XtraEditors;
using TGS.Utility;

namespace TGS.ModuleInterface.EventCenter
{
    /// <summary>
    /// Ids of the events modules raise to each other.
    /// </summary>
    public enum InterActionEventID
    {
        ImportRT = 1,
        AddCurve = 2
    }

    public static class EventKeyDefine
    {
        public const int PROCESS_RESAVE_SURVEYSTATION = 100;
    }

    /// <summary>
    /// Host event center; this stand-in logs each event.
    /// </summary>
    public class EventHelper
    {
        public static EventHelper Instance { get; } = new EventHelper();

        public void Invoke(int eventId, object arg)
        {
            LogHelper.Instance.InfoFormat("event {0}: {1}", eventId, arg);
        }
    }
}

namespace TGS.ModuleInterface.UI.FrameEnvironment
{
    /// <summary>
    /// Host main frame; this stand-in logs the progress messages.
    /// </summary>
    public static class UIFrame
    {
        public static void StartProgress(string title, string message)
        {
            LogHelper.Instance.InfoFormat("{0}: {1}", title, message);
        }

        public static void EndProgress(string message)
        {
            LogHelper.Instance.Info(message);
        }
    }
}

namespace TGS.Controls.MessageForm
{
    /// <summary>
    /// Host message prompt, shown as a message box.
    /// </summary>
    public static class MessagePrompt
    {
        public static void Message(string message, object owner, string title)
        {
            XtraMessageBox.Show(message, title);
        }
    }
}

namespace ModuleInteropData
{
    /// <summary>
    /// Curves added to a well table, sent with the AddCurve event.
    /// </summary>
    public class NewCurveArgs
    {
        public string WellCode;
        public string TableName;
        public List<NewLogData> NewLogDatas = new List<NewLogData>();

        public NewCurveArgs(string wellCode, string tableName)
        {
            WellCode = wellCode;
            TableName = tableName;
        }
    }

    public class NewLogData
    {
        public string CurveName;
        public int Version;
        public string TemplateName;

        public NewLogData(string curveName, int version)
        {
            CurveName = curveName;
            Version = version;
        }
    }
}
