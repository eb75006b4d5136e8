/*
 * Copies real-time drilling data into the project as survey stations and as evenly sampled log
 * curves. ResampleTimeTrajectory reads new survey rows, keeps those deeper than the last saved
 * depth, recalculates them together with the stored stations and replaces the wellbore's station
 * rows. ResampleTimeLog and ResampleTimeLogFormOther read each sampled field's rows, pair each
 * value with its depth, and ResampleValues interpolates those pairs onto the curve's fixed
 * interval grid. Depth comes either from a column of the same table or, through GetDepthByTime,
 * from a separate time-to-depth table. Progress is kept in info.LastCursor, keyed by record name
 * for surveys and by field name for curves, and is advanced only after a pass has stored its
 * result.
 */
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
		/// Grid snapping functions picked by ToNo: index 0 rounds up and index 1 rounds down. The
		/// 1E-08 tolerance keeps a value that is already on the grid from moving a whole step
		/// because of floating error. For example, a quotient of 20.9999999999 still floors to 21.
		/// </summary>
		public static readonly Func<double, double>[] SCOPE_CALC = new Func<double, double>[2] {
			(double v) => Math.Ceiling(v - 1E-08),
			(double v) => Math.Floor(v + 1E-08)
		};

		/// <summary>
		/// Index 1 (ascending) is true when v1 is below v2, and index 0 (descending) is true when
		/// v1 is above v2. So LESS_COMPARER[ToNo(asc)](a, b) means that a comes before b in the
		/// resample direction. double.Epsilon makes both tests effectively strict.
		/// </summary>
		public static readonly Func<double, double, bool>[] LESS_COMPARER = new Func<double, double, bool>[2] {
			(double v1, double v2) => v1 - v2 > double.Epsilon,
			(double v1, double v2) => double.Epsilon < v2 - v1
		};

		public static bool ResampleTimeTrajectory(ResaveInfo info)
		{
			// The first survey calculator is made current because GetSurveyResults calls
			// AddNewSurvey through the manager.
			SurveyCalcManager.Instance().CurrentCaculator = SurveyCalcManager.Instance().Caculators[0];
			double cursor = -1.0;
			// A record seen for the first time starts at cursor -1, so every depth read from the
			// data counts as new, depth 0 included.
			if (!info.LastCursor.TryGetValue(info.RecordInfo.Name, out cursor))
			{
				cursor = -1.0;
				info.LastCursor.Add(info.RecordInfo.Name, cursor);
			}
			double endCursor;
			// endCursor is the source's position after this read. If it equals the cursor passed
			// in, or no rows come back, nothing new has arrived and the method returns before
			// touching the project.
			DataTable wildData = RTConnectHelper.Instance.GetWildData(new RTDataContract.Contract.SubscribeRecordKey(info.Version, info.SessionID, info.WellCode, info.RecordInfo.Name, RTDataContract.Contract.RTDataType.WLogData), cursor, out endCursor);
			if (Math.Abs(cursor - endCursor) < 1E-06 || wildData == null || wildData.Rows.Count == 0)
			{
				return false;
			}
			OSTProjectWrapper projectWrapper = new OSTProjectWrapper(info.Project);
			DatumReferenceManager datumManager = DatumReferenceManager.Instance;
			StdUnitConverter unitConverter = StdUnitConverter.Instance();
			string mdColumn = "md";
			string incColumn = "incl";
			string aziColumn = "azi";
			// V0 data uses different column names for measured depth, inclination and azimuth.
			if (info.Version == RTDataContract.Contract.WitsVersion.V0)
			{
				mdColumn = "DMEA";
				incColumn = "SINC";
				aziColumn = "SAZC";
			}
			SurveyHeader surveyHeader = projectWrapper.GetSurveyHeader(info.SurveyHeaderId);
			int mdIndex = wildData.Columns.IndexOf(mdColumn);
			int incIndex = wildData.Columns.IndexOf(incColumn);
			int aziIndex = wildData.Columns.IndexOf(aziColumn);
			List<SurveyStation> surveyStations = projectWrapper.GetSurveyStations(info.SurveyHeaderId);
			// The stored stations are converted back to calculation units and grid north, so that
			// the new surveys are appended to a consistent list.
			List<PlanResult> storedResults = FromSurveyStation(projectWrapper.GetAllTargets(), surveyStations, datumManager, unitConverter);
			// GetRepeatData raises cursor to the deepest kept depth. The list returned holds the
			// stored stations followed by the new ones, and all of them are written back below.
			IList<PlanResult> surveyResults = GetSurveyResults(GetRepeatData(wildData, mdIndex, ref cursor), storedResults, mdIndex, incIndex, aziIndex);
			List<SurveyStation> stations = new List<SurveyStation>();
			double ns = 0.0;
			double ew = 0.0;
			double dbNS = 0.0;
			double dbEW = 0.0;
			for (int i = 0; i < surveyResults.Count; i++)
			{
				PlanResult planResult = surveyResults[i];
				SurveyStation surveyStation = new SurveyStation {
					Build = unitConverter.ConvertToDBValByAlgoMeasure(unitConverter.Build, planResult.PlanBuild),
					DLS = unitConverter.ConvertToDBValByAlgoMeasure(unitConverter.DogLeg, planResult.PlanDogleg),
					turn_rate = unitConverter.ConvertToDBValByAlgoMeasure(unitConverter.Turn, planResult.PlanTurn),
					Incl = unitConverter.ConvertToDBValByAlgoMeasure(unitConverter.INC, planResult.PlanINC),
					MD = unitConverter.ConvertToDBValByAlgoMeasure(unitConverter.DEPTH, planResult.PlanMD),
					GTF = unitConverter.ConvertToDBValByAlgoMeasure(unitConverter.TFace, planResult.PlanTFace),
					TVD = unitConverter.ConvertToDBValByAlgoMeasure(unitConverter.TVD, planResult.PlanTVD),
					vertical_sect = planResult.PlanVSec,
					station_type = ((i != 0) ? 0 : 1),
					survey_header_id = surveyHeader.survey_header_id,
					survey_id = Guid.NewGuid().ToString(),
					plan_method = 30
				};
				double gridNorthDegree = unitConverter.ConvertToVisualMeasure(unitConverter.AZIM, planResult.PlanAZI);
				// Azimuth and toolface go from calculation units to display units, and then
				// through the datum manager to the stored north reference.
				surveyStation.Azim = datumManager.ValueToDb(DatumKind.Azimuth, gridNorthDegree);
				double gridFaceDeg = unitConverter.ConvertToVisualMeasure(unitConverter.TFace, planResult.PlanTFace);
				surveyStation.GTF = datumManager.ValueToDb(DatumKind.Face, gridFaceDeg);
				// Coordinates take three steps: grid north to true north, then the visual offset,
				// then the database offset. Only the database pair is stored.
				DatumReferenceManager.Instance.GridNorthToTrueNorth(planResult.PlanNS, planResult.PlanEW, ref ns, ref ew);
				DatumReferenceManager.Instance.CoordVisualOffset(ns, ew, ref ns, ref ew);
				DatumReferenceManager.Instance.CoordDbOffset(ns, ew, ref dbNS, ref dbEW);
				surveyStation.NS = dbNS;
				surveyStation.EW = dbEW;
				surveyStation.Tvdss = surveyStation.TVD * -1.0;
				stations.Add(surveyStation);
			}
			// Every station of this header is deleted and the full recalculated list is inserted.
			// Because surveyResults already contains the earlier stations, none are lost.
			projectWrapper.ProjectInstance().deleteEntity<SurveyStation>($"survey_header_id='{surveyHeader.survey_header_id}'");
			info.Project.addEntityList(stations);
			projectWrapper.UpdateSurveyHeader(surveyHeader, stations);
			SurveyScenario actualSurveyScenario = projectWrapper.GetActualSurveyScenario(surveyHeader.wellbore_id);
			projectWrapper.RebuildSurveyProgram(surveyHeader, actualSurveyScenario.def_survey_header_id);
			projectWrapper.SaveActualDesignData(actualSurveyScenario.def_survey_header_id);
			EventHelper.Instance.Invoke(EventKeyDefine.PROCESS_RESAVE_SURVEYSTATION, surveyHeader.survey_header_id);
			// The cursor is saved last, so a pass that throws before this line reads the same
			// surveys again next time.
			info.LastCursor[info.RecordInfo.Name] = cursor;
			return true;
		}

		/// <summary>
		/// Returns the rows whose depth is greater than maxValue and than every row kept before
		/// them, and raises maxValue to the deepest kept depth. For example, with maxValue 100 and
		/// depths 98, 101, 101, 103, 102, it keeps 101 and 103 and sets maxValue to 103. Clone
		/// copies only the schema, and the reused values buffer is copied into each new row by
		/// Rows.Add. A non-numeric depth throws from double.Parse.
		/// </summary>
		private static DataTable GetRepeatData(DataTable dt, int mdIndex, ref double maxValue)
		{
			DataTable dataTable = dt.Clone();
			List<double> depths = new List<double>();
			depths.Add(maxValue);
			object[] values = new object[dt.Columns.Count];
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				double md = double.Parse(dt.Rows[i][mdIndex].ToString());
				if (!depths.Any() || !(depths.Max() >= md))
				{
					dt.Rows[i].ItemArray.CopyTo(values, 0);
					depths.Add(md);
					dataTable.Rows.Add(values);
				}
			}
			if (depths.Any())
			{
				maxValue = depths.Max();
			}
			return dataTable;
		}

		/// <summary>
		/// Converts each stored station in order with StationToIndexData.
		/// </summary>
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
		/// Reverses the conversion made when stations are saved. Azimuth and toolface go from true
		/// to grid reference, database values go to calculation units, and NS/EW go from true north
		/// to grid north.
		/// </summary>
		public static PlanResult StationToIndexData(SurveyStation data, DatumReferenceManager datumManager, StdUnitConverter unitConverter)
		{
			double gridAzim = datumManager.AzimTureToGrid(data.Azim);
			double gridTFace = datumManager.TfTureToGrid(data.GTF);
			double ns = unitConverter.ConvertToAlgoMeasure(unitConverter.NS, data.NS);
			double ew = unitConverter.ConvertToAlgoMeasure(unitConverter.EW, data.EW);
			datumManager.TrueNorthToGridNorth(ns, ew, ref ns, ref ew);
			return new PlanResult {
				PlanAZI = unitConverter.ConvertToAlgoMeasure(unitConverter.AZIM, gridAzim),
				PlanBuild = unitConverter.ConvertToAlgoMeasure(unitConverter.Build, data.Build),
				PlanDogleg = unitConverter.ConvertToAlgoMeasure(unitConverter.DogLeg, data.DLS),
				PlanTurn = unitConverter.ConvertToAlgoMeasure(unitConverter.Turn, data.turn_rate),
				Flag = (short)data.plan_method,
				PlanINC = unitConverter.ConvertToAlgoMeasure(unitConverter.INC, data.Incl),
				PlanMD = unitConverter.ConvertToAlgoMeasure(unitConverter.DEPTH, data.MD),
				PlanTFace = unitConverter.ConvertToAlgoMeasure(unitConverter.TFace, gridTFace),
				PlanTVD = unitConverter.ConvertToAlgoMeasure(unitConverter.TVD, data.TVD),
				PlanNS = ns,
				PlanEW = ew
			};
		}

		/// <summary>
		/// For each row, depth goes through the datum to the database value and then to calculation
		/// units. Inclination and azimuth are converted too, and AddNewSurvey returns the extended
		/// list, which replaces prs for the next row.
		/// </summary>
		private static IList<PlanResult> GetSurveyResults(DataTable dt, List<PlanResult> prs, int mdIndex, int incIndex, int aziIndex)
		{
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				double md = double.Parse(dt.Rows[i][mdIndex].ToString());
				double inc = double.Parse(dt.Rows[i][incIndex].ToString());
				double azi = double.Parse(dt.Rows[i][aziIndex].ToString());
				md = DatumReferenceManager.Instance.ValueToDb(DatumKind.Depth, md);
				md = StdUnitConverter.Instance().ConvertToAlgoValByDBValue(StdUnitConverter.Instance().DEPTH, md);
				inc = StdUnitConverter.Instance().ConvertToAlgoMeasure(StdUnitConverter.Instance().INC, inc);
				azi = DatumReferenceManager.Instance.AzimToAlgo(azi);
				prs = (SurveyCalcManager.Instance().AddNewSurvey(prs, md, inc, azi, true) as List<PlanResult>);
			}
			return prs;
		}

		public static bool ResampleTimeLog(ResaveInfo info)
		{
			// The table and time column indexes are built by name only, using MakeTableIndex and
			// MakeColIndex.
			TGSTableIndex table = MakeTableIndex(info.WellCode, info.RecordInfo.Name);
			TGSColumnIndex timeField = MakeColIndex(info.WellCode, info.RecordInfo.Name, info.RecordInfo.DynamicField);
			// When the record takes its depths from a different table, each value's depth has to
			// be found by time. That case goes to ResampleTimeLogFormOther.
			if (!string.IsNullOrEmpty(info.RecordInfo.DepthTable) && info.RecordInfo.Name != info.RecordInfo.DepthTable)
			{
				return ResampleTimeLogFormOther(info, table, timeField);
			}
			ICurveList wellDataCurve = info.Project.getWellDataCurve(info.WellCode, info.TargetTable);
			if (wellDataCurve == null)
			{
				// If the target curve list cannot be loaded, the method returns false without
				// reading data or moving any cursor.
				return false;
			}
			foreach (string sampleField in info.RecordInfo.Resample.SampleFields)
			{
				FieldInfo fieldInfo = info.RecordInfo[sampleField];
				if (fieldInfo != null && fieldInfo.IsNeedReceive)
				{
					// Each field reads its own batch from its own cursor, so column values are cached per field.
					Dictionary<string, double[]> colValues = new Dictionary<string, double[]>();
					string relyField = fieldInfo.RelyField;
					TGSColumnIndex relyCol = MakeColIndex(info.WellCode, info.RecordInfo.Name, relyField);
					// A field seen for the first time starts reading at time 0.
					double cursor = 0.0;
					if (!info.LastCursor.TryGetValue(sampleField, out cursor))
					{
						info.LastCursor.Add(sampleField, cursor);
					}
					TGSColumnIndex curveCol = MakeColIndex(info.WellCode, info.RecordInfo.Name, fieldInfo.Name);
					List<TGSColumnIndex> cols = new List<TGSColumnIndex> {
						timeField,
						curveCol,
						relyCol
					};
					// Reads time, value and depth columns from the field's cursor to the end. At
					// least two rows are needed before a curve is resampled.
					DataTable dynamicData = RTConnectHelper.Instance.GetDynamicData(info.SessionID, table, timeField, cols, cursor, double.MaxValue);
					if (dynamicData != null && dynamicData.Rows.Count >= 2 && dynamicData.Columns.Contains(timeField.Name))
					{
						FieldInfo relyInfo = info.RecordInfo.Fields.FirstOrDefault((FieldInfo d) => d.Name == fieldInfo.RelyField);
						LogHelper.Instance.InfoFormat("准备另存实时曲线数据：{0}", sampleField);
						double[] vals;
						if (GetColValues(dynamicData, relyField, colValues, out double[] relys) && GetColValues(dynamicData, sampleField, colValues, out vals))
						{
							ICurve iCurve = ResampleCurve(info, relys, vals, sampleField, relyField, wellDataCurve, relyInfo, fieldInfo);
							if (iCurve != null)
							{
								iCurve.setWellName(info.WellCode);
								info.Project.OnCurveChangedEvent(iCurve.copy());
								// The cursor moves to the time in the last row read, and only when
								// a curve was produced. Otherwise the same rows are read again on
								// the next pass.
								info.LastCursor[sampleField] = GetDataTableLastTime(dynamicData, timeField.Name);
							}
						}
					}
				}
			}
			// The curve list is saved at the end even if no field produced a curve, and the method
			// still returns true.
			info.Project.saveWellDataCurve(info.WellCode, info.TargetTable, false);
			return true;
		}

		/// <summary>
		/// Works like ResampleTimeLog, but each value's depth comes from the record's depth table
		/// by matching or interpolating its time.
		/// </summary>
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
					// A field's cursor is stored as 0 the first time it is seen.
					double cursor = 0.0;
					if (!info.LastCursor.TryGetValue(sampleField, out cursor))
					{
						info.LastCursor.Add(sampleField, cursor);
					}
					TGSColumnIndex curveCol = MakeColIndex(info.WellCode, info.RecordInfo.Name, fieldInfo.Name);
					List<TGSColumnIndex> cols = new List<TGSColumnIndex> {
						timeField,
						curveCol
					};
					DataTable dynamicData = RTConnectHelper.Instance.GetDynamicData(info.SessionID, table, timeField, cols, cursor, double.MaxValue);
					if (dynamicData != null && dynamicData.Rows.Count >= 2 && dynamicData.Columns.Contains(timeField.Name))
					{
						Dictionary<string, double[]> colValues = new Dictionary<string, double[]>();
						if (!GetColValues(dynamicData, timeField.Name, colValues, out double[] times))
						{
							// Returning false here also skips the save at the end, including for
							// fields already handled in this pass.
							return false;
						}
						// On success, cursor is advanced to the last time that could be mapped to a
						// depth. Times past the end of the depth table are kept for the next pass.
						if (!GetDepthByTime(info, fieldInfo, times, ref cursor, out Dictionary<int, double> newDepths))
						{
							return false;
						}
						FieldInfo relyInfo = info.RecordInfo.Fields.FirstOrDefault((FieldInfo d) => d.Name == fieldInfo.RelyField);
						LogHelper.Instance.InfoFormat("准备另存实时曲线数据：{0}", sampleField);
						double[] vals;
						ICurve iCurve;
						if (GetColValues(dynamicData, sampleField, colValues, out vals))
						{
							// Keyed by depth, so two rows that map to the same depth keep only the
							// first value. Indexes past the end of the value array are skipped.
							Dictionary<double, double> depthAndCurve = new Dictionary<double, double>();
							foreach (KeyValuePair<int, double> item in newDepths)
							{
								if (!depthAndCurve.ContainsKey(item.Value) && item.Key < vals.Length)
								{
									depthAndCurve.Add(item.Value, vals[item.Key]);
								}
							}
							iCurve = ResampleCurveByTime(info, depthAndCurve, sampleField, wellDataCurve, relyInfo, fieldInfo);
							if (iCurve != null)
							{
								iCurve.setWellName(info.WellCode);
								info.Project.OnCurveChangedEvent(iCurve.copy());
								// cursor now holds the time set by GetDepthByTime and is stored
								// only if a curve was produced.
								info.LastCursor[sampleField] = cursor;
							}
						}
					}
				}
			}
			info.Project.saveWellDataCurve(info.WellCode, info.TargetTable, false);
			return true;
		}

		/// <summary>
		/// Returns a map from each row index in sourceTimeList to a depth. The method returns false
		/// when the depth table is not found, its data cannot be read, or no time could be mapped.
		/// </summary>
		public static bool GetDepthByTime(ResaveInfo info, FieldInfo curveInfo, double[] sourceTimeList, ref double lastCursor, out Dictionary<int, double> newDepths)
		{
			newDepths = new Dictionary<int, double>();
			TGSTableIndex depthTable = RTManager.Instance.GetWellCodeTables(info.WellCode).FirstOrDefault((TGSTableIndex d) => d.TableName == info.RecordInfo.DepthTable);
			if (depthTable == null)
			{
				return false;
			}
			// The depth column in the depth table has the same name as the field's RelyField.
			TGSColumnIndex depthCol = RTManager.Instance.GetTableCols(depthTable).FirstOrDefault((TGSColumnIndex d) => d.Name == curveInfo.RelyField);
			List<double> times = new List<double>();
			List<double> depths = new List<double>();
			// Only the depth table's entries between the earliest and latest source time are
			// fetched.
			if (!RTManager.Instance.GetDynamicData(depthCol, times, depths, sourceTimeList.Min(), sourceTimeList.Max()))
			{
				return false;
			}
			for (int i = 0; i < sourceTimeList.Length; i++)
			{
				double time = sourceTimeList[i];
				// Times earlier than the first depth entry get no depth and are left out of
				// newDepths.
				if (!(time < times.Min()))
				{
					if (times.Any((double d) => Math.Abs(d - time) < double.Epsilon))
					{
						int index = times.FindIndex((double d) => Math.Abs(d - time) < double.Epsilon);
						newDepths.Add(i, depths[index]);
						continue;
					}
					// before is always found here: time is not below the minimum and matches no
					// entry, so some entry is smaller.
					int before = times.FindLastIndex((double d) => d < time);
					int after = times.FindIndex((double d) => d > time);
					// A time after the last depth entry ends the scan, and later rows are not
					// looked at in this pass.
					if (after < 0)
					{
						if (newDepths.Any())
						{
							lastCursor = sourceTimeList[newDepths.Last().Key];
						}
						return newDepths.Any();
					}
					// before is the last table entry before the time and after the first entry after
					// it; fraction is how far the time lies between them.
					double fraction = (time - times[before]) / (times[after] - times[before]);
					// For example, with times 10 and 20 and depths 100 and 150, time 14 gives
					// fraction 0.4 and a depth of 120.
					double depth = depths[before] + (depths[after] - depths[before]) * fraction;
					newDepths.Add(i, depth);
				}
			}
			if (newDepths.Any())
			{
				lastCursor = sourceTimeList[newDepths.Last().Key];
			}
			return newDepths.Any();
		}

		/// <summary>
		/// Callers pass a table with at least two rows. A value that does not parse gives 0.
		/// </summary>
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
			// An existing curve only needs the depth range covered by the new rows, so its pins
			// are read for that range. A new curve is built from all stored rows.
			ICurve curve = curves.getCurve(curveName, -1);
			List<Tuple<double, double>> allPinDatas = null;
			if (curve != null)
			{
				if (relys == null)
				{
					return null;
				}
				if (curve.getInterval() == 0.0)
				{
					// A curve stored with a zero interval takes the configured sample interval,
					// which ResampleValues and CalcIntervalValue need for snapping.
					curve.setInterval(info.RecordInfo.Resample.SampleInterval);
				}
				double maxRely = relys.Max();
				double minRely = relys.Min();
				allPinDatas = GetRangePinDatas(info, relyField, curveName, minRely, maxRely, relyInfo, fieldInfo);
			}
			else
			{
				curve = curves.newCurve();
				curve.setCurveName(curveName);
				curve.setInterval(info.RecordInfo.Resample.SampleInterval);
				allPinDatas = GetAllPinDatas(info, relyField, curveName, relyInfo, fieldInfo);
			}
			// Interpolation needs at least two pins. With fewer, the curve is not changed, and
			// null tells the caller not to advance the cursor.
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
			// The same pins are built from the depth-to-value map whether or not the curve already
			// exists, since the map already holds only the new rows.
			ICurve curve = curves.getCurve(curveName, -1);
			List<Tuple<double, double>> pins = null;
			if (curve != null)
			{
				if (curve.getInterval() == 0.0)
				{
					curve.setInterval(info.RecordInfo.Resample.SampleInterval);
				}
				pins = GetDtPinDatas(relyAndCurve, relyInfo, fieldInfo);
			}
			else
			{
				curve = curves.newCurve();
				curve.setCurveName(curveName);
				curve.setInterval(info.RecordInfo.Resample.SampleInterval);
				pins = GetDtPinDatas(relyAndCurve, relyInfo, fieldInfo);
			}
			if (pins == null || pins.Count < 2)
			{
				return null;
			}
			double firstPin = pins.First().Item1;
			// If every pin lies within one sample interval of the first, the span is too short to
			// place grid points. The curve is left unchanged so more data can build up first.
			if (pins.All((Tuple<double, double> d) => Math.Abs(d.Item1 - firstPin) < info.RecordInfo.Resample.SampleInterval))
			{
				return null;
			}
			ResampleValues(curve, pins, info.RecordInfo.Resample.OrderAsc);
			curve.setUnit(fieldInfo.SysUnit);
			curves.setCurveData(curve, true);
			return curve;
		}

		/// <summary>
		/// Snaps the pin range outward to the interval grid and merges it into the curve's existing
		/// samples, then recomputes the grid points in that range by interpolation. count is the
		/// number of grid points inclusive: a grid from 10.0 to 12.5 with interval 0.5 gives 6.
		/// </summary>
		private static void ResampleValues(ICurve curve, List<Tuple<double, double>> pins, bool orderASC)
		{
			double interval = curve.getInterval();
			int orderNo = ToNo(orderASC);
			int reverseNo = ToNo(!orderASC);
			double[] data = curve.getData(0u);
			double curveBeg = curve.getStartDepth();
			double curveEnd = curve.getStopDepth();
			// In ascending order gridBeg rounds down and gridEnd rounds up, so the grid covers the
			// pins. In descending order the two roundings swap.
			double gridBeg = CalcIntervalValue(pins.First().Item1, interval, SCOPE_CALC[orderNo]);
			double gridEnd = CalcIntervalValue(pins.Last().Item1, interval, SCOPE_CALC[reverseNo]);
			int count = (int)Math.Round((gridEnd - gridBeg) / interval) + 1;
			int offset = 0;
			if (data != null && data.Length != 0)
			{
				// When the new range starts before the stored curve, the old samples move later in
				// a larger array. For example, with a curve from 11.0 to 12.0 and a grid from 10.0
				// to 11.5 at 0.5, the array holds 5 slots, the old data starts at slot 2, and
				// slots 0 to 3 are recomputed.
				if (LESS_COMPARER[orderNo](gridBeg, curveBeg))
				{
					int shiftedCount = (int)Math.Round(Math.Abs(gridBeg - curveEnd) / interval) + 1;
					double[] shifted = new double[Math.Max(count, shiftedCount)];
					// Buffer.BlockCopy counts in bytes, so the slot shift is multiplied by the
					// size of a double.
					int destinationOffset = (int)Math.Round(Math.Abs((curveBeg - gridBeg) / interval)) * sizeof(double);
					Buffer.BlockCopy(data, 0, shifted, destinationOffset, Buffer.ByteLength(data));
					data = shifted;
					curveBeg = gridBeg;
					if (LESS_COMPARER[reverseNo](gridEnd, curveEnd))
					{
						curveEnd = gridEnd;
					}
				}
				else
				{
					// Otherwise, offset is the slot of gridBeg inside the stored curve. For
					// example, with a curve from 10.0 to 12.0 and a grid from 11.5 to 13.0, offset
					// is 3, the array grows to 7 slots and the curve ends at 13.0.
					offset = (int)Math.Round(Math.Abs((gridBeg - curveBeg) / interval));
					if (LESS_COMPARER[reverseNo](gridEnd, curveEnd))
					{
						Array.Resize(ref data, count + offset);
						curveEnd = gridEnd;
					}
				}
			}
			else
			{
				data = new double[count];
				curveBeg = gridBeg;
				curveEnd = gridEnd;
			}
			// The step has the sign of the grid direction, so curveBeg + pos * sInterval walks
			// from the start toward the end.
			double sInterval = Math.Abs(interval) * ((gridBeg < gridEnd) ? 1 : (-1));
			// Only the slots from offset onward are recomputed, so samples before the new range keep
			// their stored values. Each slot is written by a single iteration, which lets the loop
			// run in parallel.
			Parallel.For(offset, count + offset, delegate(int pos)
			{
				data[pos] = CalcStubValue(pins, curveBeg + pos * sInterval, orderASC);
			});
			curve.setData(data);
			curve.setStartDepth(curveBeg);
			curve.setStopDepth(curveEnd);
		}

		/// <summary>
		/// Linear interpolation at position stub. next is the first pin after stub in the resample
		/// direction, and prev is the pin before it. Before the first pin, the first two pins are
		/// extrapolated; past the last, the last two. Callers guarantee at least two pins. For
		/// example, pins (10,1) and (12,5) at stub 11 give 3, and a stub equal to a pin returns
		/// that pin's value.
		/// </summary>
		private static double CalcStubValue(List<Tuple<double, double>> pins, double stub, bool orderASC)
		{
			int next = pins.FindIndex((Tuple<double, double> p) => LESS_COMPARER[ToNo(orderASC)](stub, p.Item1));
			int prev;
			if (next == -1)
			{
				next = pins.Count - 1;
				prev = pins.Count - 2;
			}
			else if (next == 0)
			{
				prev = next;
				next++;
			}
			else
			{
				prev = next - 1;
			}
			return pins[prev].Item2 + (pins[next].Item2 - pins[prev].Item2) * (stub - pins[prev].Item1) / (pins[next].Item1 - pins[prev].Item1);
		}

		/// <summary>
		/// container caches converted columns by name, so a column is parsed only once per table.
		/// The method returns false only when the column is missing.
		/// </summary>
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
			// Cells that do not parse as numbers become NaN, so the arrays stay aligned with the
			// table rows.
			double[] values = new double[dt.Rows.Count];
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				if (double.TryParse(Convert.ToString(dt.Rows[i][colName]), out double result))
				{
					values[i] = result;
				}
				else
				{
					values[i] = double.NaN;
				}
			}
			return values;
		}

		private static List<Tuple<double, double>> GetRangePinDatas(ResaveInfo info, string relyName, string colName, double start, double end, FieldInfo relyInfo, FieldInfo fieldInfo)
		{
			TGSTableIndex table = MakeTableIndex(info.WellCode, info.RecordInfo.Name);
			List<TGSColumnIndex> cols = new List<TGSColumnIndex> {
				MakeColIndex(info.WellCode, table.TableName, relyName),
				MakeColIndex(info.WellCode, table.TableName, colName)
			};
			// The rows are requested sorted by the depth column in the configured resample
			// direction and limited to the start to end range.
			return GetDtPinDatas(RTConnectHelper.Instance.GetContainRangeData(info.SessionID, table, cols[0], info.RecordInfo.Resample.OrderAsc, cols, start, end), relyName, colName, relyInfo, fieldInfo);
		}

		private static List<Tuple<double, double>> GetAllPinDatas(ResaveInfo info, string relyName, string colName, FieldInfo relyInfo, FieldInfo fieldInfo)
		{
			TGSTableIndex table = MakeTableIndex(info.WellCode, info.RecordInfo.Name);
			List<TGSColumnIndex> cols = new List<TGSColumnIndex> {
				MakeColIndex(info.WellCode, table.TableName, relyName),
				MakeColIndex(info.WellCode, table.TableName, colName)
			};
			// The full depth range is requested, from double.MinValue to double.MaxValue.
			return GetDtPinDatas(RTConnectHelper.Instance.GetDynamicData(info.SessionID, table, cols[0], cols, double.MinValue, double.MaxValue), relyName, colName, relyInfo, fieldInfo);
		}

		/// <summary>
		/// Turns table rows into (depth, value) pins. A value that does not parse, or is at or
		/// below -999, becomes -999.25 and is not scaled; other values are multiplied by the field
		/// coefficient. The field's ZeroLength is added to the depth before it is scaled by the
		/// depth field's coefficient. For example, depth 100 with ZeroLength 0.5 and coefficient 1
		/// gives 100.5.
		/// </summary>
		private static List<Tuple<double, double>> GetDtPinDatas(DataTable dt, string relyName, string colName, FieldInfo relyInfo, FieldInfo info)
		{
			double relyCoefficient = 1.0;
			double coefficient = 1.0;
			if (relyInfo != null)
			{
				relyCoefficient = relyInfo.Coefficient;
			}
			if (info != null)
			{
				coefficient = info.Coefficient;
			}
			List<Tuple<double, double>> list = new List<Tuple<double, double>>(dt.Rows.Count);
			int errorCount = 0;
			string lastError = null;
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				try
				{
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
						result *= coefficient;
					}
					// A depth cell that cannot be converted throws. The row is then skipped and
					// counted, and one log line reports the count and the last message.
					double rely = Convert.ToDouble(dt.Rows[i][relyName]);
					if (info != null && Math.Abs(info.ZeroLength) > 0.001)
					{
						rely += info.ZeroLength;
					}
					Tuple<double, double> pin = new Tuple<double, double>(rely * relyCoefficient, result);
					// A pin whose depth equals the previous kept pin's depth is dropped. Only
					// neighbouring duplicates are caught.
					if (!list.Any() || pin.Item1 != list.Last().Item1)
					{
						list.Add(pin);
					}
				}
				catch (Exception ex)
				{
					errorCount++;
					lastError = ex.Message;
				}
			}
			if (errorCount > 0)
			{
				LogHelper.Instance.ErrorFormat("转换原始数据失败: {0}\r\n{1}", errorCount, lastError);
			}
			return list;
		}

		/// <summary>
		/// Applies the same value limits, coefficients and dropping of neighbouring duplicate
		/// depths as the table overload, to a map of depth to value. No ZeroLength is added here.
		/// </summary>
		private static List<Tuple<double, double>> GetDtPinDatas(Dictionary<double, double> relyAndCurve, FieldInfo relyInfo, FieldInfo info)
		{
			double relyCoefficient = 1.0;
			double coefficient = 1.0;
			if (relyInfo != null)
			{
				relyCoefficient = relyInfo.Coefficient;
			}
			if (info != null)
			{
				coefficient = info.Coefficient;
			}
			List<Tuple<double, double>> list = new List<Tuple<double, double>>(relyAndCurve.Count);
			int errorCount = 0;
			string lastError = null;
			foreach (KeyValuePair<double, double> item in relyAndCurve)
			{
				try
				{
					double value = item.Value;
					if (value <= -999.0)
					{
						value = -999.25;
					}
					else
					{
						value *= coefficient;
					}
					Tuple<double, double> pin = new Tuple<double, double>(item.Key * relyCoefficient, value);
					if (!list.Any() || pin.Item1 != list.Last().Item1)
					{
						list.Add(pin);
					}
				}
				catch (Exception ex)
				{
					errorCount++;
					lastError = ex.Message;
				}
			}
			if (errorCount > 0)
			{
				LogHelper.Instance.ErrorFormat("转换原始数据失败: {0}\r\n{1}", errorCount, lastError);
			}
			return list;
		}

		private static TGSTableIndex MakeTableIndex(string wellCode, string tableName)
		{
			// The alias is set to the table name itself.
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

		/// <summary>
		/// Snaps curValue to a multiple of interval using func. For example, 10.3 with interval 0.5
		/// and floor gives 10.0. A zero or negative interval returns the value unchanged.
		/// </summary>
		private static double CalcIntervalValue(double curValue, double interval, Func<double, double> func)
		{
			if (interval < double.Epsilon)
			{
				return curValue;
			}
			return func(curValue / interval) * interval;
		}

		private static int ToNo(bool orderASC)
		{
			// Ascending order maps to 1 and descending to 0, which selects the entries of
			// SCOPE_CALC and LESS_COMPARER.
			return Convert.ToInt32(orderASC);
		}
	}
}
