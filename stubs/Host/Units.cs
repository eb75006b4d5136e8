// Stand-in for the host platform's unit library and its datum and unit-system converters.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DotNetUtilites.UnitConversion
{
    public class UnitType
    {
        public string alias;
    }

    public class UnitSubType
    {
        public UnitType unitType;
    }

    /// <summary>
    /// A unit: its code and its factor to the base unit of its type.
    /// </summary>
    public class Unit
    {
        public string code;
        public UnitSubType subType;
        public double factor;
    }

    /// <summary>
    /// A small unit table: length, angle, speed, force, pressure and rotation.
    /// </summary>
    public class UnitManager
    {
        private static readonly UnitManager _instance = new UnitManager();
        private readonly List<Unit> _units = new List<Unit>();

        private UnitManager()
        {
            Add("长度", "m", 1, "ft", 0.3048, "km", 1000, "cm", 0.01, "in", 0.0254);
            Add("角度", "dega", 1, "rad", 180 / Math.PI);
            Add("速度", "m/h", 1, "ft/h", 0.3048, "m/min", 60, "m/s", 3600);
            Add("力", "kN", 1, "N", 0.001, "klbf", 4.4482216, "tf", 9.80665);
            Add("压力", "kPa", 1, "MPa", 1000, "bar", 100, "psi", 6.894757);
            Add("转速", "rpm", 1, "rad/s", 30 / Math.PI);
        }

        private void Add(string type, params object[] codesAndFactors)
        {
            UnitSubType sub = new UnitSubType { unitType = new UnitType { alias = type } };
            for (int i = 0; i < codesAndFactors.Length; i += 2)
            {
                _units.Add(new Unit { code = (string)codesAndFactors[i], factor = Convert.ToDouble(codesAndFactors[i + 1]), subType = sub });
            }
        }

        public static UnitManager getInstance()
        {
            return _instance;
        }

        public List<Unit> GetAllUnits()
        {
            return _units;
        }

        private Unit Find(string code)
        {
            return _units.FirstOrDefault(u => string.Equals(u.code, code, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The type of a unit, or null when the unit is unknown.
        /// </summary>
        public string GetUnitTypeByUnit(string code)
        {
            return Find(code)?.subType.unitType.alias;
        }

        /// <summary>
        /// The unit's code as the table spells it, or the text itself when the unit is unknown.
        /// </summary>
        public string GetStandardUnit(string code)
        {
            return Find(code)?.code ?? code;
        }

        /// <summary>
        /// The factor that converts a value in unit from into unit to; 1 when either is unknown or
        /// not of the given type.
        /// </summary>
        public double GetConvertCoefficient(string type, string from, string to)
        {
            Unit f = Find(from);
            Unit t = Find(to);
            if (f == null || t == null || f.subType.unitType.alias != type || t.subType.unitType.alias != type)
            {
                return 1.0;
            }
            return f.factor / t.factor;
        }
    }
}

namespace TGS.Config.UnitSystem
{
    /// <summary>
    /// Converts between stored, displayed and calculator values; all are meters and degrees here.
    /// </summary>
    public class StdUnitConverter
    {
        private static readonly StdUnitConverter _instance = new StdUnitConverter();

        public static StdUnitConverter Instance()
        {
            return _instance;
        }

        public string DEPTH { get { return "DEPTH"; } }
        public string TVD { get { return "TVD"; } }
        public string INC { get { return "INC"; } }
        public string AZIM { get { return "AZIM"; } }
        public string TFace { get { return "TFace"; } }
        public string DogLeg { get { return "DogLeg"; } }
        public string Build { get { return "Build"; } }
        public string Turn { get { return "Turn"; } }
        public string NS { get { return "NS"; } }
        public string EW { get { return "EW"; } }

        public double ConvertToDBValByAlgoMeasure(string measure, double value) { return value; }
        public double ConvertToVisualMeasure(string measure, double value) { return value; }
        public double ConvertToAlgoMeasure(string measure, double value) { return value; }
        public double ConvertToAlgoValByDBValue(string measure, double value) { return value; }
    }
}

namespace TGS.Config
{
    public enum DatumKind
    {
        Depth,
        Azimuth,
        Face
    }

    /// <summary>
    /// Datum and north reference of the project; no datum offset and no north correction here.
    /// </summary>
    public class DatumReferenceManager
    {
        public static DatumReferenceManager Instance { get; } = new DatumReferenceManager();

        public double ValueToDb(DatumKind kind, double value) { return value; }
        public double AzimToAlgo(double value) { return value; }
        public double AzimTureToGrid(double value) { return value; }
        public double TfTureToGrid(double value) { return value; }

        public void GridNorthToTrueNorth(double ns, double ew, ref double outNs, ref double outEw) { outNs = ns; outEw = ew; }
        public void TrueNorthToGridNorth(double ns, double ew, ref double outNs, ref double outEw) { outNs = ns; outEw = ew; }
        public void CoordVisualOffset(double ns, double ew, ref double outNs, ref double outEw) { outNs = ns; outEw = ew; }
        public void CoordDbOffset(double ns, double ew, ref double outNs, ref double outEw) { outNs = ns; outEw = ew; }
    }
}
