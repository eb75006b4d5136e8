// Stand-in for the host platform's survey wrappers: the survey calculator and the project's survey entities.
using System;
using System.Collections.Generic;
using System.Linq;
using TGS.DataInterface.DataModel.Entity;
using TGSProjectManage;

namespace OSTDataWrapper.SurveyCalc
{
    /// <summary>
    /// One computed station: depth in meters, angles in degrees, rates in degrees per 30 m.
    /// </summary>
    public class PlanResult
    {
        public double PlanMD;
        public double PlanINC;
        public double PlanAZI;
        public double PlanTVD;
        public double PlanNS;
        public double PlanEW;
        public double PlanVSec;
        public double PlanDogleg;
        public double PlanBuild;
        public double PlanTurn;
        public double PlanTFace;
        public short Flag;
    }

    public class SurveyCalculator
    {
        public string Name;
    }

    /// <summary>
    /// Survey calculation by the minimum-curvature method.
    /// </summary>
    public class SurveyCalcManager
    {
        private const double RATE_LENGTH = 30.0;
        private static readonly SurveyCalcManager _instance = new SurveyCalcManager();

        public List<SurveyCalculator> Caculators { get; } = new List<SurveyCalculator> { new SurveyCalculator { Name = "最小曲率法" } };

        public SurveyCalculator CurrentCaculator { get; set; }

        public static SurveyCalcManager Instance()
        {
            return _instance;
        }

        /// <summary>
        /// Appends the station at md, inc, azi computed from the last one (from the surface when
        /// there is none); the vertical section is taken along north.
        /// </summary>
        public List<PlanResult> AddNewSurvey(List<PlanResult> results, double md, double inc, double azi, bool append)
        {
            PlanResult last = results.LastOrDefault() ?? new PlanResult();
            double i1 = ToRad(last.PlanINC), a1 = ToRad(last.PlanAZI), i2 = ToRad(inc), a2 = ToRad(azi);
            double dmd = md - last.PlanMD;
            double cosDl = Math.Cos(i2 - i1) - Math.Sin(i1) * Math.Sin(i2) * (1 - Math.Cos(a2 - a1));
            double dl = Math.Acos(Math.Max(-1.0, Math.Min(1.0, cosDl)));
            double rf = dl > 1e-9 ? 2 / dl * Math.Tan(dl / 2) : 1.0;
            double turn = azi - last.PlanAZI;
            turn = turn > 180 ? turn - 360 : (turn < -180 ? turn + 360 : turn);
            double tface = ToDeg(Math.Atan2(Math.Sin(a2 - a1) * Math.Sin(i2), Math.Cos(i1) * Math.Sin(i2) * Math.Cos(a2 - a1) - Math.Sin(i1) * Math.Cos(i2)));
            PlanResult r = new PlanResult
            {
                PlanMD = md,
                PlanINC = inc,
                PlanAZI = azi,
                PlanNS = last.PlanNS + dmd / 2 * (Math.Sin(i1) * Math.Cos(a1) + Math.Sin(i2) * Math.Cos(a2)) * rf,
                PlanEW = last.PlanEW + dmd / 2 * (Math.Sin(i1) * Math.Sin(a1) + Math.Sin(i2) * Math.Sin(a2)) * rf,
                PlanTVD = last.PlanTVD + dmd / 2 * (Math.Cos(i1) + Math.Cos(i2)) * rf,
                PlanDogleg = dmd > 0 ? ToDeg(dl) * RATE_LENGTH / dmd : 0,
                PlanBuild = dmd > 0 ? (inc - last.PlanINC) * RATE_LENGTH / dmd : 0,
                PlanTurn = dmd > 0 ? turn * RATE_LENGTH / dmd : 0,
                PlanTFace = (tface + 360) % 360
            };
            r.PlanVSec = r.PlanNS;
            results.Add(r);
            return results;
        }

        private static double ToRad(double deg)
        {
            return deg * Math.PI / 180;
        }

        private static double ToDeg(double rad)
        {
            return rad * 180 / Math.PI;
        }
    }
}

namespace OSTWrapper
{
    /// <summary>
    /// Survey access over the project's entities.
    /// </summary>
    public class OSTProjectWrapper
    {
        private readonly TGSProject _project;

        public OSTProjectWrapper(TGSProject project)
        {
            _project = project;
        }

        public TGSProject ProjectInstance()
        {
            return _project;
        }

        public SurveyHeader GetSurveyHeader(string surveyHeaderId)
        {
            return _project.getEntityList<SurveyHeader>().FirstOrDefault(h => h.survey_header_id == surveyHeaderId);
        }

        public List<SurveyStation> GetSurveyStations(string surveyHeaderId)
        {
            return _project.getEntityList<SurveyStation>().Where(s => s.survey_header_id == surveyHeaderId).OrderBy(s => s.MD).ToList();
        }

        public List<ProjectTarget> GetAllTargets()
        {
            return _project.getEntityList<ProjectTarget>();
        }

        public SurveyScenario GetActualSurveyScenario(string wellboreId)
        {
            return _project.getEntityList<SurveyScenario>().FirstOrDefault(s => s.wellbore_id == wellboreId);
        }

        public void UpdateSurveyHeader(SurveyHeader header, List<SurveyStation> stations)
        {
            _project.SaveEntities<SurveyHeader>();
        }

        public void RebuildSurveyProgram(SurveyHeader header, string defSurveyHeaderId)
        {
            _project.SaveEntities<SurveyScenario>();
        }

        public void SaveActualDesignData(string defSurveyHeaderId)
        {
            _project.SaveEntities<SurveyStation>();
        }
    }
}
