/*
 * Opens the project folder from the first argument and, if a fourth argument names a survey header
 * the project lacks, adds that header and a scenario for the well. It then calls
 * RTManager.AttachRTData with two callbacks. The select callback turns a SubscribeFieldKey into a
 * curve subscription and any other key into a table subscription. Each subscription's removal goes
 * into a shared list, which runs only after AttachRTData succeeds and the user presses Enter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using RTDataContract.Contract;
using RTDataManager;
using TGS.DataInterface.DataModel.Entity;
using TGSProjectManage;

namespace RTDataHost
{
    /// <summary>
    /// Does the host's part: opens a project, attaches a well to real-time data through the module's
    /// dialog, subscribes to every offered curve or record and prints what arrives.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// AttachRTData shows a WinForms dialog, and WinForms expects the thread that shows it to
        /// be in a single-threaded apartment.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            // Three arguments are required and the survey header id is an optional fourth. Exit
            // code 2 means wrong usage; both success and cancel return 0.
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: RTDataHost.exe <projectFolder> <wellCode> <wellName> [surveyHeaderId]");
                return 2;
            }
            TGSProject project = new TGSProject(args[0]);
            string wellCode = args[1];
            // Without a fourth argument the id stays empty, and the check below skips adding any
            // survey data.
            string surveyHeaderId = args.Length > 3 ? args[3] : "";
            // A header id that is not yet in the project is added together with a scenario that
            // uses it as its default header, both tied to the well code. An id already present is
            // left alone, so running again with the same id adds nothing twice.
            if (surveyHeaderId != "" && project.getEntityList<SurveyHeader>().All(h => h.survey_header_id != surveyHeaderId))
            {
                project.addEntityList(new List<SurveyHeader> { new SurveyHeader { survey_header_id = surveyHeaderId, wellbore_id = wellCode } });
                project.addEntityList(new List<SurveyScenario> { new SurveyScenario { wellbore_id = wellCode, def_survey_header_id = surveyHeaderId } });
            }

            // The select callback adds one removal per subscription, and the list is drained after
            // Enter. Each closure keeps the key copy and the returned id, because RemoveSubscribe
            // takes both.
            List<Action> unsubscribe = new List<Action>();
            SelectRTRecordHandler select = (key, record, guid, field) =>
            {
                SubscribeFieldKey fieldKey = key as SubscribeFieldKey;
                if (fieldKey != null)
                {
                    // The caller reuses its key object, so a copy is subscribed.
                    SubscribeFieldKey copy = new SubscribeFieldKey(fieldKey.Version, fieldKey.SessionID, fieldKey.WellCode) { RTTable = fieldKey.RTTable, RTCurve = fieldKey.RTCurve, RTType = fieldKey.RTType };
                    object id = RTManager.Instance.SubscribeRTCurve(copy, (k, d) =>
                        Console.WriteLine("curve {0}.{1} {2}..{3} step {4}: {5}", k.RTTable, k.RTCurve, d.StartDepth, d.EndDepth, d.Interval, string.Join(" ", d.Values)));
                    unsubscribe.Add(() => RTManager.Instance.RemoveSubscribe(copy, id));
                    Console.WriteLine("subscribed {0}.{1}", copy.RTTable, copy.RTCurve);
                }
                else
                {
                    SubscribeRecordKey copy = new SubscribeRecordKey(key.Version, key.SessionID, key.WellCode, key.RTTable, key.RTType);
                    // Record tables arrive whole: a row count is printed, then every row with its
                    // cells joined by spaces.
                    object id = RTManager.Instance.SubscribeRTTrajectory(copy, (k, t) =>
                    {
                        Console.WriteLine("table {0}: {1} rows", k.RTTable, t.Rows.Count);
                        foreach (DataRow row in t.Rows)
                        {
                            Console.WriteLine("  " + string.Join(" ", row.ItemArray));
                        }
                    });
                    unsubscribe.Add(() => RTManager.Instance.RemoveSubscribe(copy, id));
                    Console.WriteLine("subscribed {0}", copy.RTTable);
                }
            };
            // This handler only logs; it neither deletes nor unsubscribes anything.
            DeleteRTRecordTableHandler delete = (key, record) => Console.WriteLine("attaching table {0} of session {1}", record.Name, key.SessionID);

            // A false result is reported as cancelled and still exits with 0, so no subscriptions
            // are removed on that path.
            if (!RTManager.Instance.AttachRTData(project, wellCode, args[2], select, delete, project.GetTemplateManager(), surveyHeaderId))
            {
                Console.WriteLine("cancelled");
                return 0;
            }
            Console.WriteLine("receiving; press Enter to stop");
            Console.ReadLine();
            // Removals run in the order the subscriptions were made.
            unsubscribe.ForEach(a => a());
            return 0;
        }
    }
}
