// Stand-in for the host platform's data model: table/column references, depth curves and survey entities.
using System;
using System.Collections.Generic;
using System.Linq;

namespace TGS.DataInterface.DataModel
{
    /// <summary>
    /// Reference to a table of one well.
    /// </summary>
    [Serializable]
    public class TGSTableIndex
    {
        public string WellName { get; set; }
        public string TableName { get; set; }
        public string TableAlias { get; set; }
    }

    /// <summary>
    /// Reference to a column of one well table.
    /// </summary>
    [Serializable]
    public class TGSColumnIndex : TGSTableIndex
    {
        public string Name { get; set; }
        public string NameAlias { get; set; }
    }

    /// <summary>
    /// A depth-indexed curve: samples every interval from start to stop depth.
    /// </summary>
    public interface ICurve
    {
        void setCurveName(string name);
        void setWellName(string wellName);
        void setUnit(string unit);
        double getInterval();
        void setInterval(double interval);
        double getStartDepth();
        void setStartDepth(double depth);
        double getStopDepth();
        void setStopDepth(double depth);
        int getVersion();
        double[] getData(uint index);
        void setData(double[] data);
        ICurve copy();
    }

    /// <summary>
    /// The curves of one well table.
    /// </summary>
    public interface ICurveList
    {
        ICurve getCurve(string name, int version = -1);
        ICurve newCurve();
        void setCurveData(ICurve curve, bool replace);
    }

    /// <summary>
    /// A curve as the project stores it.
    /// </summary>
    public class Curve : ICurve
    {
        public string Name;
        public string WellName;
        public string Unit;
        public double Interval;
        public double StartDepth;
        public double StopDepth;
        public int Version;
        public double[] Data;

        public void setCurveName(string name) { Name = name; }
        public void setWellName(string wellName) { WellName = wellName; }
        public void setUnit(string unit) { Unit = unit; }
        public double getInterval() { return Interval; }
        public void setInterval(double interval) { Interval = interval; }
        public double getStartDepth() { return StartDepth; }
        public void setStartDepth(double depth) { StartDepth = depth; }
        public double getStopDepth() { return StopDepth; }
        public void setStopDepth(double depth) { StopDepth = depth; }
        public int getVersion() { return Version; }
        public double[] getData(uint index) { return Data; }
        public void setData(double[] data) { Data = data; }

        public ICurve copy()
        {
            Curve c = (Curve)MemberwiseClone();
            c.Data = Data == null ? null : (double[])Data.Clone();
            return c;
        }
    }

    /// <summary>
    /// The curves of one well table as the project stores them.
    /// </summary>
    public class CurveList : ICurveList
    {
        public List<Curve> Curves = new List<Curve>();

        public ICurve getCurve(string name, int version = -1)
        {
            lock (Curves)
            {
                return Curves.FirstOrDefault(c => c.Name == name);
            }
        }

        public ICurve newCurve()
        {
            return new Curve();
        }

        /// <summary>
        /// Stores the curve, replacing the one of the same name; each store raises its version.
        /// </summary>
        public void setCurveData(ICurve curve, bool replace)
        {
            Curve c = (Curve)curve;
            lock (Curves)
            {
                Curve old = Curves.FirstOrDefault(d => d.Name == c.Name);
                if (old != null && !replace)
                {
                    return;
                }
                if (old != null && !ReferenceEquals(old, c))
                {
                    Curves.Remove(old);
                }
                c.Version++;
                if (!Curves.Contains(c))
                {
                    Curves.Add(c);
                }
            }
        }
    }
}

namespace TGS.DataInterface.DataModel.Entity
{
    /// <summary>
    /// Header of one survey (a set of stations of a wellbore).
    /// </summary>
    public class SurveyHeader
    {
        public string survey_header_id;
        public string wellbore_id;
    }

    /// <summary>
    /// One survey station, angles in degrees and lengths in meters.
    /// </summary>
    public class SurveyStation
    {
        public string survey_id;
        public string survey_header_id;
        public int station_type;
        public int plan_method;
        public double MD;
        public double Incl;
        public double Azim;
        public double TVD;
        public double Tvdss;
        public double NS;
        public double EW;
        public double DLS;
        public double Build;
        public double turn_rate;
        public double GTF;
        public double vertical_sect;
    }

    /// <summary>
    /// The survey scenario of a wellbore; the actual one points at its definitive survey.
    /// </summary>
    public class SurveyScenario
    {
        public string wellbore_id;
        public string def_survey_header_id;
    }

    /// <summary>
    /// A drilling target of the project.
    /// </summary>
    public class ProjectTarget
    {
    }
}
