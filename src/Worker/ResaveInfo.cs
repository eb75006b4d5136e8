/*
 * Carries what a resave rule needs: the WITS version and record used to choose a rule, plus
 * session, well, project, target table, survey header and the per-record cursor.
 */
using System;
using System.Collections.Generic;
using RTDataContract.Contract;
using RTDataContract.Config;
using TGSProjectManage;

namespace RTDataManager.Worker
{
    public class ResaveSurpportParam
    {
        public WitsVersion Version;
        public WitsRecordInfo RecordInfo;
    }

    public class ResaveInfo : ResaveSurpportParam
    {
        public string SessionID;

        public string WellCode;

        public Dictionary<string, double> LastCursor;

        public TGSProject Project;

        public string TargetTable;

        public string SurveyHeaderId;
    }
}
