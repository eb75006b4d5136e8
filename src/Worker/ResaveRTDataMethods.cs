using OSTDataWrapper.SurveyCalc;
using OSTWrapper;
using RTDataContract.Config;
using RTDataManager.Connect;
using RTDataManager.Worker;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using TGS.Config;
using TGS.Config.UnitSystem;
using TGS.DataInterface.DataModel;
using TGS.DataInterface.DataModel.Entity;
using TGS.ModuleInterface.EventCenter;
using TGS.Utility;

namespace RTDataManager.Worker
{
	public static class ResaveRTDataMethods
	{
		/// <summary>
		/// Index 0 rounds up and index 1 rounds down. A tolerance of 1e-8 keeps values that already
		/// sit on a grid line, such as 3.0000000001, from jumping a whole step.
		/// </summary>
		public static readonly Func<double, double>[] SCOPE_CALC = new Func<double, double>[2] {
			(double v) => Math.Ceiling(v - 1E-08),
			(double v) => Math.Floor(v + 1E-08)
		};

		/// <summary>
		/// Picked by ToNo(orderASC). Index 0 tests v1 &gt; v2 and index 1 tests v1 &lt; v2, so
		/// "before" follows the configured sort direction.
		/// </summary>
		public static readonly Func<double, double, bool>[] LESS_COMPARER = new Func<double, double, bool>[2] {
			(double v1, double v2) => v1 - v2 > double.Epsilon,
			(double v1, double v2) => double.Epsilon < v2 - v1
		};

		public static bool ResampleTimeTrajectory(ResaveInfo info)
		{
			SurveyCalcManager.Instance().CurrentCaculator = SurveyCalcManager.Instance().Caculators[0];
			double value = -1.0;
			// A record seen for the first time starts at cursor -1, so every depth read from the
			// data counts as new, depth 0 included.
			if (!info.LastCursor.TryGetValue(info.RecordInfo.Name, out value))
			{
				value = -1.0;
				info.LastCursor.Add(info.RecordInfo.Name, value);
			}
			double num;
			DataTable wildData = RTConnectHelper.Instance.GetWildData(new RTDataContract.Contract.SubscribeRecordKey(info.Version, info.SessionID, info.WellCode, info.RecordInfo.Name, RTDataContract.Contract.RTDataType.WLogData), value, out num);
			// A cursor that did not move means nothing new has arrived. Returning false leaves the
			// stored stations and the cursor unchanged.
			if (Math.Abs(value - num) < 1E-06 || wildData == null || wildData.Rows.Count == 0)
			{
				return false;
			}
			OSTProjectWrapper oSTProjectWrapper = new OSTProjectWrapper(info.Project);
			DatumReferenceManager instance = DatumReferenceManager.Instance;
			StdUnitConverter instance2 = StdUnitConverter.Instance();
			string columnName = "md";
			string columnName2 = "incl";
			string columnName3 = "azi";
			// WITS version V0 feeds name the depth, inclination and azimuth channels differently
			// from later versions.
			if (info.Version == RTDataContract.Contract.WitsVersion.V0)
			{
				columnName = "DMEA";
				columnName2 = "SINC";
				columnName3 = "SAZC";
			}
			SurveyHeader surveyHeader = oSTProjectWrapper.GetSurveyHeader(info.SurveyHeaderId);
			int ordinal = wildData.Columns.IndexOf(columnName);
			int ordinal2 = wildData.Columns.IndexOf(columnName2);
			int ordinal3 = wildData.Columns.IndexOf(columnName3);
			List<SurveyStation> surveyStations = oSTProjectWrapper.GetSurveyStations(info.SurveyHeaderId);
			List<PlanResult> data = FromSurveyStation(oSTProjectWrapper.GetAllTargets(), surveyStations, instance, instance2);
			// The new readings are appended to the stations already computed, so the whole
			// trajectory is recalculated from the stored survey each time.
			IList<PlanResult> surveyResults = GetSurveyResults(GetRepeatData(wildData, ordinal, ref value), data, ordinal, ordinal2, ordinal3);
			List<SurveyStation> list = new List<SurveyStation>();
			double ns = 0.0;
			double ew = 0.0;
			double ns2 = 0.0;
			double ew2 = 0.0;
			for (int i = 0; i < surveyResults.Count; i++)
			{
				PlanResult planResult = surveyResults[i];
				SurveyStation surveyStation = new SurveyStation {
					Build = instance2.ConvertToDBValByAlgoMeasure(instance2.Build, planResult.PlanBuild),
					DLS = instance2.ConvertToDBValByAlgoMeasure(instance2.DogLeg, planResult.PlanDogleg),
					turn_rate = instance2.ConvertToDBValByAlgoMeasure(instance2.Turn, planResult.PlanTurn),
					Incl = instance2.ConvertToDBValByAlgoMeasure(instance2.INC, planResult.PlanINC),
					MD = instance2.ConvertToDBValByAlgoMeasure(instance2.DEPTH, planResult.PlanMD),
					GTF = instance2.ConvertToDBValByAlgoMeasure(instance2.TFace, planResult.PlanTFace),
					TVD = instance2.ConvertToDBValByAlgoMeasure(instance2.TVD, planResult.PlanTVD),
					vertical_sect = planResult.PlanVSec,
					station_type = ((i != 0) ? 0 : 1),
					survey_header_id = surveyHeader.survey_header_id,
					survey_id = Guid.NewGuid().ToString(),
					plan_method = 30
				};
				double gridNorthDegree = instance2.ConvertToVisualMeasure(instance2.AZIM, planResult.PlanAZI);
				surveyStation.Azim = instance.ValueToDb(DatumKind.Azimuth, gridNorthDegree);
				double gridFaceDeg = instance2.ConvertToVisualMeasure(instance2.TFace, planResult.PlanTFace);
				surveyStation.GTF = instance.ValueToDb(DatumKind.Face, gridFaceDeg);
				// ns and ew are reused from one station to the next. Each call overwrites them, so
				// no value carries over between stations.
				DatumReferenceManager.Instance.GridNorthToTrueNorth(planResult.PlanNS, planResult.PlanEW, ref ns, ref ew);
				DatumReferenceManager.Instance.CoordVisualOffset(ns, ew, ref ns, ref ew);
				DatumReferenceManager.Instance.CoordDbOffset(ns, ew, ref ns2, ref ew2);
				surveyStation.NS = ns2;
				surveyStation.EW = ew2;
				surveyStation.Tvdss = surveyStation.TVD * -1.0;
				list.Add(surveyStation);
			}
			// All stations under the header are deleted and then written again from the full
			// recomputed list. This must run before addEntityList, or the stations would be stored
			// twice.
			oSTProjectWrapper.ProjectInstance().deleteEntity<SurveyStation>($"survey_header_id='{surveyHeader.survey_header_id}'");
			info.Project.addEntityList(list);
			oSTProjectWrapper.UpdateSurveyHeader(surveyHeader, list);
			SurveyScenario actualSurveyScenario = oSTProjectWrapper.GetActualSurveyScenario(surveyHeader.wellbore_id);
			oSTProjectWrapper.RebuildSurveyProgram(surveyHeader, actualSurveyScenario.def_survey_header_id);
			oSTProjectWrapper.SaveActualDesignData(actualSurveyScenario.def_survey_header_id);
			EventHelper.Instance.Invoke(EventKeyDefine.PROCESS_RESAVE_SURVEYSTATION, surveyHeader.survey_header_id);
			// The cursor is advanced only after everything has been saved. A failure earlier in
			// the method therefore leaves it where it was, and the same data is read again next
			// time.
			info.LastCursor[info.RecordInfo.Name] = value;
			return true;
		}

		/// <summary>
		/// Keeps only rows whose depth is strictly greater than every depth seen so far, starting
		/// from the cursor, so duplicated or backward readings are dropped. maxValue returns the
		/// largest depth kept. For example, with the cursor at 100, depths 99, 101, 101 and 103
		/// keep only 101 and 103 and set the cursor to 103.
		/// </summary>
		private static DataTable GetRepeatData(DataTable dt, int mdIndex, ref double maxValue)
		{
			DataTable dataTable = dt.Clone();
			List<double> list = new List<double>();
			list.Add(maxValue);
			List<double> list2 = list;
			object[] values = new object[dt.Columns.Count];
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				double num = double.Parse(dt.Rows[i][mdIndex].ToString());
				if (!list2.Any() || !(list2.Max() >= num))
				{
					dt.Rows[i].ItemArray.CopyTo(values, 0);
					list2.Add(num);
					dataTable.Rows.Add(values);
				}
			}
			if (list2.Any())
			{
				maxValue = list2.Max();
			}
			return dataTable;
		}

		public static List<PlanResult> FromSurveyStation(List<ProjectTarget> targets, List<SurveyStation> data, DatumReferenceManager datumManager, StdUnitConverter unitConverter)
		{
			List<PlanResult> list = new List<PlanResult>();
			for (int i = 0; i < data.Count; i++)
			{
				PlanResult item = StationToIndexData(data[i], datumManager, unitConverter);
				list.Add(item);
			}
			return list;
		}

		/// <summary>
		/// Converts a stored station back into calculator units. True-north azimuth, tool face and
		/// coordinates are turned to grid north, which mirrors the conversion done when saving.
		/// </summary>
		public static PlanResult StationToIndexData(SurveyStation data, DatumReferenceManager datumManager, StdUnitConverter unitConverter)
		{
			double value = datumManager.AzimTureToGrid(data.Azim);
			double value2 = datumManager.TfTureToGrid(data.GTF);
			double ns = unitConverter.ConvertToAlgoMeasure(unitConverter.NS, data.NS);
			double ew = unitConverter.ConvertToAlgoMeasure(unitConverter.EW, data.EW);
			datumManager.TrueNorthToGridNorth(ns, ew, ref ns, ref ew);
			return new PlanResult {
				PlanAZI = unitConverter.ConvertToAlgoMeasure(unitConverter.AZIM, value),
				PlanBuild = unitConverter.ConvertToAlgoMeasure(unitConverter.Build, data.Build),
				PlanDogleg = unitConverter.ConvertToAlgoMeasure(unitConverter.DogLeg, data.DLS),
				PlanTurn = unitConverter.ConvertToAlgoMeasure(unitConverter.Turn, data.turn_rate),
				Flag = (short)data.plan_method,
				PlanINC = unitConverter.ConvertToAlgoMeasure(unitConverter.INC, data.Incl),
				PlanMD = unitConverter.ConvertToAlgoMeasure(unitConverter.DEPTH, data.MD),
				PlanTFace = unitConverter.ConvertToAlgoMeasure(unitConverter.TFace, value2),
				PlanTVD = unitConverter.ConvertToAlgoMeasure(unitConverter.TVD, data.TVD),
				PlanNS = ns,
				PlanEW = ew
			};
		}

		/// <summary>
		/// Each row's depth, inclination and azimuth are converted into calculator units and then
		/// appended one survey at a time, so rows must arrive in depth order.
		/// </summary>
		private static IList<PlanResult> GetSurveyResults(DataTable dt, List<PlanResult> prs, int mdIndex, int incIndex, int aziIndex)
		{
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				double num = double.Parse(dt.Rows[i][mdIndex].ToString());
				double num2 = double.Parse(dt.Rows[i][incIndex].ToString());
				double num3 = double.Parse(dt.Rows[i][aziIndex].ToString());
				num = DatumReferenceManager.Instance.ValueToDb(DatumKind.Depth, num);
				num = StdUnitConverter.Instance().ConvertToAlgoValByDBValue(StdUnitConverter.Instance().DEPTH, num);
				num2 = StdUnitConverter.Instance().ConvertToAlgoMeasure(StdUnitConverter.Instance().INC, num2);
				num3 = DatumReferenceManager.Instance.AzimToAlgo(num3);
				prs = (SurveyCalcManager.Instance().AddNewSurvey(prs, num, num2, num3, true) as List<PlanResult>);
			}
			return prs;
		}

		public static bool ResampleTimeLog(ResaveInfo info)
		{
			TGSTableIndex table = MakeTableIndex(info.WellCode, info.RecordInfo.Name);
			TGSColumnIndex timeField = MakeColIndex(info.WellCode, info.RecordInfo.Name, info.RecordInfo.DynamicField);
			// When the depth comes from another table, time is mapped to depth through that table
			// instead of using a depth column from this record.
			if (!string.IsNullOrEmpty(info.RecordInfo.DepthTable) && info.RecordInfo.Name != info.RecordInfo.DepthTable)
			{
				return ResampleTimeLogFormOther(info, table, timeField);
			}
			ICurveList wellDataCurve = info.Project.getWellDataCurve(info.WellCode, info.TargetTable);
			if (wellDataCurve == null)
			{
				return false;
			}
			foreach (string sampleField in info.RecordInfo.Resample.SampleFields)
			{
				FieldInfo fieldInfo = info.RecordInfo[sampleField];
				if (fieldInfo != null && fieldInfo.IsNeedReceive)
				{
					// Each field reads its own batch from its own cursor, so column values are cached per field.
					Dictionary<string, double[]> dictionary = new Dictionary<string, double[]>();
					string relyField = fieldInfo.RelyField;
					TGSColumnIndex timeField2 = MakeColIndex(info.WellCode, info.RecordInfo.Name, relyField);
					double value = 0.0;
					if (!info.LastCursor.TryGetValue(sampleField, out value))
					{
						info.LastCursor.Add(sampleField, value);
					}
					TGSColumnIndex timeField3 = MakeColIndex(info.WellCode, info.RecordInfo.Name, fieldInfo.Name);
					List<TGSColumnIndex> list = new List<TGSColumnIndex> {
						timeField,
						timeField3,
						timeField2
					};
					DataTable dynamicData = RTConnectHelper.Instance.GetDynamicData(info.SessionID, table, timeField, list, value, double.MaxValue);
					// Needs at least two rows to interpolate. A batch with fewer rows leaves the
					// cursor unchanged and is retried on the next pass.
					if (dynamicData != null && dynamicData.Rows.Count >= 2 && dynamicData.Columns.Contains(timeField.Name))
					{
						FieldInfo relyInfo = info.RecordInfo.Fields.FirstOrDefault((FieldInfo d) => d.Name == fieldInfo.RelyField);
						LogHelper.Instance.InfoFormat("准备另存实时曲线数据：{0}", sampleField);
						double[] vals;
						if (GetColValues(dynamicData, relyField, dictionary, out double[] vals2) && GetColValues(dynamicData, sampleField, dictionary, out vals))
						{
							ICurve iCurve = ResampleCurve(info, vals2, vals, sampleField, relyField, wellDataCurve, relyInfo, fieldInfo);
							if (iCurve != null)
							{
								iCurve.setWellName(info.WellCode);
								info.Project.OnCurveChangedEvent(iCurve.copy());
								// The cursor moves to the time of the last row fetched, and only
								// after the curve has been written.
								info.LastCursor[sampleField] = GetDataTableLastTime(dynamicData, timeField.Name);
							}
						}
					}
				}
			}
			info.Project.saveWellDataCurve(info.WellCode, info.TargetTable, false);
			return true;
		}

		public static bool ResampleTimeLogFormOther(ResaveInfo info, TGSTableIndex table, TGSColumnIndex timeField)
		{
			ICurveList wellDataCurve = info.Project.getWellDataCurve(info.WellCode, info.TargetTable);
			if (wellDataCurve == null)
			{
				return false;
			}
			foreach (string sampleField in info.RecordInfo.Resample.SampleFields)
			{
				FieldInfo fieldInfo = info.RecordInfo[sampleField];
				if (fieldInfo != null && fieldInfo.IsNeedReceive)
				{
					_ = fieldInfo.RelyField;
					double value = 0.0;
					if (!info.LastCursor.TryGetValue(sampleField, out value))
					{
						info.LastCursor.Add(sampleField, value);
					}
					TGSColumnIndex timeField2 = MakeColIndex(info.WellCode, info.RecordInfo.Name, fieldInfo.Name);
					List<TGSColumnIndex> list = new List<TGSColumnIndex> {
						timeField,
						timeField2
					};
					DataTable dynamicData = RTConnectHelper.Instance.GetDynamicData(info.SessionID, table, timeField, list, value, double.MaxValue);
					if (dynamicData != null && dynamicData.Rows.Count >= 2 && dynamicData.Columns.Contains(timeField.Name))
					{
						Dictionary<string, double[]> dictionary = new Dictionary<string, double[]>();
						if (!GetColValues(dynamicData, timeField.Name, dictionary, out double[] vals))
						{
							return false;
						}
						// On success, value is advanced to the last time that could be mapped to a
						// depth. Times past the end of the depth table are kept for the next pass.
						if (!GetDepthByTime(info, fieldInfo, vals, ref value, out Dictionary<int, double> newDepths))
						{
							return false;
						}
						FieldInfo relyInfo = info.RecordInfo.Fields.FirstOrDefault((FieldInfo d) => d.Name == fieldInfo.RelyField);
						LogHelper.Instance.InfoFormat("准备另存实时曲线数据：{0}", sampleField);
						double[] array;
						ICurve iCurve;
						if (GetColValues(dynamicData, sampleField, dictionary, out array))
						{
							Dictionary<double, double> dictionary2 = new Dictionary<double, double>();
							foreach (KeyValuePair<int, double> item in newDepths)
							{
								// When several times map to the same depth, only the first value
								// is kept. Indices beyond the sample array are skipped.
								if (!dictionary2.ContainsKey(item.Value) && item.Key < array.Length)
								{
									dictionary2.Add(item.Value, array[item.Key]);
								}
							}
							iCurve = ResampleCurveByTime(info, dictionary2, sampleField, wellDataCurve, relyInfo, fieldInfo);
							if (iCurve != null)
							{
								iCurve.setWellName(info.WellCode);
								info.Project.OnCurveChangedEvent(iCurve.copy());
								info.LastCursor[sampleField] = value;
							}
						}
					}
				}
			}
			info.Project.saveWellDataCurve(info.WellCode, info.TargetTable, false);
			return true;
		}

		/// <summary>
		/// Maps each source time to a depth by linear interpolation in the reference time-depth
		/// table. Times earlier than the table are skipped. At the first time that lies after the
		/// last table entry, the method stops and returns what it has so far. For example, with
		/// times 10 and 20 at depths 1000 and1010, time 15 maps to depth 1005.
		/// </summary>
		public static bool GetDepthByTime(ResaveInfo info, FieldInfo curveInfo, double[] sourceTimeList, ref double lastCursor, out Dictionary<int, double> newDepths)
		{
			newDepths = new Dictionary<int, double>();
			TGSTableIndex tGSTableIndex = RTManager.Instance.GetWellCodeTables(info.WellCode).FirstOrDefault((TGSTableIndex d) => d.TableName == info.RecordInfo.DepthTable);
			if (tGSTableIndex == null)
			{
				return false;
			}
			TGSColumnIndex dynamicField = RTManager.Instance.GetTableCols(tGSTableIndex).FirstOrDefault((TGSColumnIndex d) => d.Name == curveInfo.RelyField);
			List<double> vals = new List<double>();
			List<double> vals2 = new List<double>();
			if (!RTManager.Instance.GetDynamicData(dynamicField, vals, vals2, sourceTimeList.Min(), sourceTimeList.Max()))
			{
				return false;
			}
			Dictionary<int, double> dictionary = new Dictionary<int, double>();
			for (int i = 0; i < sourceTimeList.Length; i++)
			{
				double time = sourceTimeList[i];
				if (!(time < vals.Min()))
				{
					if (vals.Any((double d) => Math.Abs(d - time) < double.Epsilon))
					{
						int index = vals.FindIndex((double d) => Math.Abs(d - time) < double.Epsilon);
						dictionary.Add(i, vals2[index]);
						continue;
					}
					int num = vals.FindLastIndex((double d) => d < time);
					int num2 = vals.FindIndex((double d) => d > time);
					if (num2 < 0)
					{
						newDepths = dictionary;
						if (newDepths.Any())
						{
							lastCursor = sourceTimeList[newDepths.Last().Key];
						}
						return newDepths.Any();
					}
					// num is the last table entry before the time and num2 the first entry after
					// it; the value is the fraction of the way between them.
					double num3 = (time - vals[num]) / (vals[num2] - vals[num]);
					double value = vals2[num] + (vals2[num2] - vals2[num]) * num3;
					dictionary.Add(i, value);
				}
			}
			newDepths = dictionary;
			if (newDepths.Any())
			{
				lastCursor = sourceTimeList[newDepths.Last().Key];
			}
			return newDepths.Any();
		}

		private static double GetDataTableLastTime(DataTable dt, string name)
		{
			double result = 0.0;
			if (double.TryParse(Convert.ToString(dt.Rows[dt.Rows.Count - 1][name]), out result))
			{
				return result;
			}
			return 0.0;
		}

		private static ICurve ResampleCurve(ResaveInfo info, double[] relys, double[] vals, string curveName, string relyField, ICurveList curves, FieldInfo relyInfo, FieldInfo fieldInfo)
		{
			ICurve curve = curves.getCurve(curveName, -1);
			List<Tuple<double, double>> allPinDatas = null;
			if (curve != null)
			{
				if (relys == null)
				{
					return null;
				}
				// An interval of 0 on an existing curve is treated as unset and replaced with the
				// configured interval.
				if (curve.getInterval() == 0.0)
				{
					curve.setInterval(info.RecordInfo.Resample.SampleInterval);
				}
				double num = relys.Max();
				double num2 = relys.Min();
				// An existing curve re-reads only the rely range covered by this batch. A new
				// curve loads the whole history.
				allPinDatas = GetRangePinDatas(info, relyField, curveName, num2, num, relyInfo, fieldInfo);
			}
			else
			{
				curve = curves.newCurve();
				curve.setCurveName(curveName);
				curve.setInterval(info.RecordInfo.Resample.SampleInterval);
				allPinDatas = GetAllPinDatas(info, relyField, curveName, relyInfo, fieldInfo);
			}
			// Interpolation needs at least two pins; with fewer, the curve is left untouched.
			if (allPinDatas == null || allPinDatas.Count < 2)
			{
				return null;
			}
			ResampleValues(curve, allPinDatas, info.RecordInfo.Resample.OrderAsc);
			curve.setUnit(fieldInfo.SysUnit);
			curves.setCurveData(curve, true);
			return curve;
		}

		private static ICurve ResampleCurveByTime(ResaveInfo info, Dictionary<double, double> relyAndCurve, string curveName, ICurveList curves, FieldInfo relyInfo, FieldInfo fieldInfo)
		{
			ICurve curve = curves.getCurve(curveName, -1);
			List<Tuple<double, double>> list = null;
			if (curve != null)
			{
				if (curve.getInterval() == 0.0)
				{
					curve.setInterval(info.RecordInfo.Resample.SampleInterval);
				}
				list = GetDtPinDatas(relyAndCurve, relyInfo, fieldInfo);
			}
			else
			{
				curve = curves.newCurve();
				curve.setCurveName(curveName);
				curve.setInterval(info.RecordInfo.Resample.SampleInterval);
				list = GetDtPinDatas(relyAndCurve, relyInfo, fieldInfo);
			}
			if (list == null || list.Count < 2)
			{
				return null;
			}
			double firstPin = list.First().Item1;
			// If every pin lies within one sample interval of the first, the span is too short to
			// resample and nothing is written.
			if (list.All((Tuple<double, double> d) => Math.Abs(d.Item1 - firstPin) < info.RecordInfo.Resample.SampleInterval))
			{
				return null;
			}
			ResampleValues(curve, list, info.RecordInfo.Resample.OrderAsc);
			curve.setUnit(fieldInfo.SysUnit);
			curves.setCurveData(curve, true);
			return curve;
		}

		private static void ResampleValues(ICurve curve, List<Tuple<double, double>> pins, bool orderASC)
		{
			double interval = curve.getInterval();
			int num = ToNo(orderASC);
			int num2 = ToNo(!orderASC);
			double[] data = curve.getData(0u);
			double curveBeg = curve.getStartDepth();
			double curveEnd = curve.getStopDepth();
			// The first pin is snapped outward onto the interval grid: down for ascending order
			// and up for descending. The last pin is snapped the opposite way, so the grid covers
			// every pin.
			double num3 = CalcIntervalValue(pins.First().Item1, interval, SCOPE_CALC[ToNo(orderASC)]);
			double d = CalcIntervalValue(pins.Last().Item1, interval, SCOPE_CALC[ToNo(!orderASC)]);
			// Number of samples from the snapped first pin to the snapped last pin, counting both
			// ends. Example: 100 to 102 at interval 0.5 gives 5.
			int val = (int)Math.Round((d - num3) / interval) + 1;
			int num4 = 0;
			if (data != null && data.Length != 0)
			{
				if (LESS_COMPARER[num](num3, curveBeg))
				{
					// When the new range starts before the stored curve, the old samples are
					// shifted right by whole steps; the offset is in bytes, so each step is 8
					// bytes for a double. Example: start 100, old start 102, interval 0.5 gives 4
					// steps and a 32-byte offset.
					int val2 = (int)Math.Round(Math.Abs(num3 - curveEnd) / interval) + 1;
					double[] array = new double[Math.Max(val, val2)];
					int destinationOffset = (int)Math.Round(Math.Abs((curveBeg - num3) / interval)) * 8;
					Buffer.BlockCopy(data, 0, array, destinationOffset, Buffer.ByteLength(data));
					data = array;
					curveBeg = num3;
					if (LESS_COMPARER[num2](d, curveEnd))
					{
						curveEnd = d;
					}
				}
				else
				{
					num4 = (int)Math.Round(Math.Abs((num3 - curveBeg) / interval));
					if (LESS_COMPARER[num2](d, curveEnd))
					{
						Array.Resize(ref data, val + num4);
						curveEnd = d;
					}
				}
			}
			else
			{
				data = new double[val];
				curveBeg = num3;
				curveEnd = d;
			}
			double sInterval = Math.Abs(interval) * ((num3 < d) ? 1 : (-1));
			// Only the slots from num4 onward are recomputed, so samples before the new range keep
			// their stored values. Each slot is written by a single iteration, which lets the loop
			// run in parallel.
			Parallel.For(num4, val + num4, delegate(int pos)
			{
				data[pos] = CalcStubValue(pins, curveBeg + (double)pos * sInterval, orderASC);
			});
			curve.setData(data);
			curve.setStartDepth(curveBeg);
			curve.setStopDepth(curveEnd);
		}

		private static double CalcStubValue(List<Tuple<double, double>> pins, double stub, bool orderASC)
		{
			// Finds the first pin past the stub in sort order. A stub beyond the last pin
			// extrapolates from the last two pins, and one before the first pin uses the first
			// two, so there must be at least 2 pins.
			int num = pins.FindIndex((Tuple<double, double> p) => LESS_COMPARER[ToNo(orderASC)](stub, p.Item1));
			int index;
			if (num == -1)
			{
				num = pins.Count - 1;
				index = pins.Count - 2;
			}
			else if (num == 0)
			{
				index = num;
				num++;
			}
			else
			{
				index = num - 1;
			}
			return pins[index].Item2 + (pins[num].Item2 - pins[index].Item2) * (stub - pins[index].Item1) / (pins[num].Item1 - pins[index].Item1);
		}

		private static bool GetColValues(DataTable dt, string colName, Dictionary<string, double[]> container, out double[] vals)
		{
			if (!container.TryGetValue(colName, out vals))
			{
				if (!dt.Columns.Contains(colName))
				{
					return false;
				}
				vals = ConvertDataTableToValues(dt, colName);
				container.Add(colName, vals);
			}
			return true;
		}

		private static double[] ConvertDataTableToValues(DataTable dt, string colName)
		{
			double[] array = new double[dt.Rows.Count];
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				if (double.TryParse(Convert.ToString(dt.Rows[i][colName]), out double result))
				{
					array[i] = result;
				}
				else
				{
					array[i] = double.NaN;
				}
			}
			return array;
		}

		private static List<Tuple<double, double>> GetRangePinDatas(ResaveInfo info, string relyName, string colName, double start, double end, FieldInfo relyInfo, FieldInfo fieldInfo)
		{
			TGSTableIndex tGSTableIndex = MakeTableIndex(info.WellCode, info.RecordInfo.Name);
			List<TGSColumnIndex> dynamicField = new List<TGSColumnIndex> {
				MakeColIndex(info.WellCode, tGSTableIndex.TableName, relyName),
				MakeColIndex(info.WellCode, tGSTableIndex.TableName, colName)
			};
			return GetDtPinDatas(RTConnectHelper.Instance.GetContainRangeData(info.SessionID, tGSTableIndex, dynamicField[0], info.RecordInfo.Resample.OrderAsc, dynamicField, start, end), relyName, colName, relyInfo, fieldInfo);
		}

		private static List<Tuple<double, double>> GetAllPinDatas(ResaveInfo info, string relyName, string colName, FieldInfo relyInfo, FieldInfo fieldInfo)
		{
			TGSTableIndex tGSTableIndex = MakeTableIndex(info.WellCode, info.RecordInfo.Name);
			List<TGSColumnIndex> dynamicField = new List<TGSColumnIndex> {
				MakeColIndex(info.WellCode, tGSTableIndex.TableName, relyName),
				MakeColIndex(info.WellCode, tGSTableIndex.TableName, colName)
			};
			return GetDtPinDatas(RTConnectHelper.Instance.GetDynamicData(info.SessionID, tGSTableIndex, dynamicField[0], dynamicField, double.MinValue, double.MaxValue), relyName, colName, relyInfo, fieldInfo);
		}

		private static List<Tuple<double, double>> GetDtPinDatas(DataTable dt, string relyName, string colName, FieldInfo relyInfo, FieldInfo info)
		{
			double num = 1.0;
			double num2 = 1.0;
			if (relyInfo != null)
			{
				num = relyInfo.Coefficient;
			}
			if (info != null)
			{
				num2 = info.Coefficient;
			}
			List<Tuple<double, double>> list = new List<Tuple<double, double>>(dt.Rows.Count);
			int num3 = 0;
			string text = null;
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				try
				{
					// Values that cannot be parsed, and values at or below -999, become the null
					// value -999.25 and are not scaled by the coefficient.
					if (!double.TryParse(dt.Rows[i][colName].ToString(), out double result))
					{
						result = -999.25;
					}
					else if (result <= -999.0)
					{
						result = -999.25;
					}
					else
					{
						result *= num2;
					}
					double num4 = Convert.ToDouble(dt.Rows[i][relyName]);
					// The zero offset is applied only when its size is more than 0.001, and it is
					// added before the rely coefficient scales the value.
					if (info != null && Math.Abs(info.ZeroLength) > 0.001)
					{
						num4 += info.ZeroLength;
					}
					Tuple<double, double> item = new Tuple<double, double>(num4 * num, result);
					// Consecutive pins with the same rely value are dropped, so interpolation
					// never divides by zero between neighbours.
					if (!list.Any() || item.Item1 != list.Last().Item1)
					{
						list.Add(item);
					}
				}
				catch (Exception ex)
				{
					num3++;
					text = ex.Message;
				}
			}
			if (num3 > 0)
			{
				LogHelper.Instance.ErrorFormat("转换原始数据失败: {0}\r\n{1}", num3, text);
			}
			return list;
		}

		private static List<Tuple<double, double>> GetDtPinDatas(Dictionary<double, double> relyAndCurve, FieldInfo relyInfo, FieldInfo info)
		{
			double num = 1.0;
			double num2 = 1.0;
			if (relyInfo != null)
			{
				num = relyInfo.Coefficient;
			}
			if (info != null)
			{
				num2 = info.Coefficient;
			}
			List<Tuple<double, double>> list = new List<Tuple<double, double>>(relyAndCurve.Count);
			int num3 = 0;
			string text = null;
			foreach (KeyValuePair<double, double> item in relyAndCurve)
			{
				try
				{
					double num4 = item.Value;
					if (num4 <= -999.0)
					{
						num4 = -999.25;
					}
					else
					{
						num4 *= num2;
					}
					Tuple<double, double> item2 = new Tuple<double, double>(item.Key * num, num4);
					if (!list.Any() || item2.Item1 != list.Last().Item1)
					{
						list.Add(item2);
					}
				}
				catch (Exception ex)
				{
					num3++;
					text = ex.Message;
				}
			}
			if (num3 > 0)
			{
				LogHelper.Instance.ErrorFormat("转换原始数据失败: {0}\r\n{1}", num3, text);
			}
			return list;
		}

		private static TGSTableIndex MakeTableIndex(string wellCode, string tableName)
		{
			return new TGSTableIndex {
				WellName = wellCode,
				TableName = tableName,
				TableAlias = tableName
			};
		}

		private static TGSColumnIndex MakeColIndex(string wellCode, string tableName, string colName)
		{
			return new TGSColumnIndex {
				WellName = wellCode,
				TableName = tableName,
				TableAlias = tableName,
				Name = colName,
				NameAlias = colName
			};
		}

		private static double CalcIntervalValue(double curValue, double interval, Func<double, double> func)
		{
			// An interval that is zero or negative turns off snapping and returns the value as it
			// is.
			if (interval < double.Epsilon)
			{
				return curValue;
			}
			return func(curValue / interval) * interval;
		}

		private static int ToNo(bool orderASC)
		{
			return Convert.ToInt32(orderASC);
		}
	}
}
