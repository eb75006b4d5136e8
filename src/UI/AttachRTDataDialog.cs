/*
 * Configures how real-time well data is received, for a WITS0 link or a WITSML service. Picking a
 * version switches the form between the two modes. WITS0 mode takes an "IP:port" that a validation
 * rule writes into Params.Wits0Info. WITSML mode logs in through WitsmlServiceWrapper, then well
 * and wellbore choices load log, realtime and trajectory records into curveTree. The tree has
 * record nodes at the root and field nodes as their children, each tagged with the WitsRecordInfo
 * or FieldInfo that cell edits and check changes update. OK copies those tags back into Params,
 * checks them (WITSML only) and closes. InitTemplateManager must run before LoadData or any tree
 * rebuild, because building field rows reads _templateManager and _logTemplateList.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DotNetUtilites.UnitConversion;
using RTDataContract.Config;
using RTDataContract.Contract;
using RTDataContract.Witsml;
using TGS.Controls.MessageForm;
using TGS.Template;
using TGS.Template.WellLogTemplate;
using TGS.Utility;
using TGS.Utility.Net;
using Convert = System.Convert;

namespace RTDataManager.UI
{
    public partial class AttachRTDataDialog : XtraForm
    {
        private static readonly string[] WITSML_COLUMN_NAMES = {"col_name", "col_pos"};

        /// <summary>
        /// Created on the first connect and reused for every later login; ConnectService calls Init
        /// on it each time with the current URL, user and password.
        /// </summary>
        private WitsmlServiceWrapper serviceWraper;
        /// <summary>
        /// Version-specific WITSML reader that supplies well ids, wellbore ids and record infos.
        /// CreateWitsmlVersionObjWraper replaces it only when the selected version changes, and
        /// ConnectService attaches serviceWraper to it.
        /// </summary>
        private WitsmlObjWrapper objWrapper;

        /// <summary>
        /// Set by InitTemplateManager; used for template matching and for template unit lookups.
        /// </summary>
        private TemplateManager _templateManager;

        /// <summary>
        /// All well log template entries, cached once. They are the candidate list for
        /// MatchLogTemplate and the rows of the template lookup editor.
        /// </summary>
        private List<WellLogData> _logTemplateList;

        private readonly TreeListColumn[] WITS_COLUMNS = new[]
        {
            new TreeListColumn {Name = WITS_NAME, Caption = WITS_NAME, Visible = true, VisibleIndex = 0},
            new TreeListColumn {Name = WITS_SOURCE, Caption = WITS_SOURCE, Visible = true, VisibleIndex = 1},
            new TreeListColumn {Name = WITS0_RESAMPLE, Caption = WITS0_RESAMPLE, Visible = true, VisibleIndex = 2},
            new TreeListColumn {Name = WITS0_RELYFIELD, Caption = WITS0_RELYFIELD, Visible = true, VisibleIndex = 2}
        };

        /// <summary>
        /// Connection settings the dialog edits. LoadData replaces the whole object, and the
        /// handlers write user, password, URL, uids, mode and selections into it as they fire.
        /// </summary>
        public ConnectParams Params { get; set; }

        /// <summary>
        /// Column Name values. The switches on e.Column.Name compare against these constants, so
        /// they must equal the Name properties the designer gives col_name, col_pos, 是否采样 and 深度字段.
        /// </summary>
        private const string WITS_NAME = "col_name";
        private const string WITS_SOURCE = "col_pos";

        private const string WITS0_RESAMPLE = "是否采样";
        private const string WITS0_RELYFIELD = "深度字段";
        /// <summary>
        /// Record nodes are tree roots (level 0), and their fields are direct children (level 1).
        /// There is no deeper level.
        /// </summary>
        private const int RECORD_NODE_LEVEL = 0;
        private const int FIELD_NODE_LEVEL = 1;

        public delegate void StopServer(String sessionID);

        /// <summary>
        /// Assigned by the owner of the dialog; btn_stop_Click invokes it with SessionID.
        /// </summary>
        public StopServer StopServerEvent;

        public String SessionID = "";

        /// <summary>
        /// Saved table and curve lists that SetLogInfosCheck uses to pre-check records and fields
        /// after a wellbore is loaded.
        /// </summary>
        private ReceiveRtDataList _receiveRtDataList;

        /// <summary>
        /// Every unit code with its type alias, sorted by type. It is the data source for both unit
        /// lookup editors.
        /// </summary>
        private List<UnitAndType> _allUnitAndTypes;

        /// <summary>
        /// True while a WITSML service connection is held. Only Login changes it, and
        /// SetControlEnable reflects it in the UI.
        /// </summary>
        private bool _isLogin;
        public String ConnectParamsGuid = "";

        /// <summary>
        /// Setup order matters. Params must exist before the validation callback can write into it,
        /// and the unit list must be filled before any unit cell can be edited.
        /// </summary>
        public AttachRTDataDialog()
        {
            InitializeComponent();

            Params = new ConnectParams();
            // Refills the history drop-downs for the selected version. It does nothing while no
            // version item is selected.
            ChangVersion();

            // OK stays disabled until a valid WITS0 address is entered, a wellbore with records is
            // loaded, or LoadData enables it. Stop is disabled until a session is running.
            btnOK.Enabled = false;

            btn_stop.Enabled = false;

            _receiveRtDataList = ReceiveRtDataConfig.Instance;

            var validation = new IPPortValidationRule();
            // The callback reads the Params property each time it runs, so after LoadData swaps in
            // another ConnectParams the validated IP and port go into the new object.
            validation.ValidateIPAndPort += (ip, port) =>
            {
                Params.Wits0Info.IP = ip;
                Params.Wits0Info.Port = port;
            };
            // From here on, ipportValidation.Validate() on serverEditor runs this rule, and the
            // rule reports the parsed address through the callback above.
            ipportValidation.SetValidationRule(serverEditor, validation);

            ChangeTreeToWitsml();

            InitAllUnit();
        }

        /// <summary>
        /// Restores a saved connection into the controls. connectServer true means a session is
        /// already receiving, so the form opens locked with only Stop and Cancel usable. Any
        /// exception is logged and the form stays in whatever state it reached.
        /// </summary>
        public void LoadData(String connectParamsGuid, ConnectParams connectParams, Boolean connectServer)
        {
            try
            {
                ConnectParamsGuid = connectParamsGuid;

                Params = connectParams;
                // This branch handles WITSML versions. OSTRQ has no branch and leaves the controls
                // at their defaults.
                if (Params.Version != WitsVersion.NONE && Params.Version != WitsVersion.OSTRQ)
                {
                    // The enum value is used as the item index, so the enum order must match the
                    // versionEditor items. Setting the index runs
                    // versionEditor_SelectedIndexChanged, which switches the UI to WITSML mode and
                    // creates objWrapper.
                    versionEditor.SelectedIndex = (int) connectParams.Version;
                    serverEditor.EditValue = Params.WitsmlInfo.ServiceUrl;
                    userEditror.EditValue = Params.WitsmlInfo.User;
                    passwordEditor.EditValue = Params.WitsmlInfo.Password;

                    // Logs in silently (no failure prompt). If the connection fails, the saved
                    // well, wellbore and curve selection are not shown at all.
                    Login(false);
                    if (!_isLogin)
                    {
                        return;
                    }

                    uidEditor.EditValue = Params.WitsmlInfo.UidWell;

                    // The wellbore handler is detached while the saved uid is set. That handler
                    // would clear SelectedInfos and reload it from the server, replacing the saved
                    // checks and edits that the next call shows.
                    uidWellboreEditor.SelectedIndexChanged -= uidWellboreEditor_SelectedIndexChanged;
                    uidWellboreEditor.EditValue = Params.WitsmlInfo.UidWellBore;
                    uidWellboreEditor.SelectedIndexChanged += uidWellboreEditor_SelectedIndexChanged;

                    RefreshWitsConfigTree(Params.WitsmlInfo.SelectedInfos, Params.Version);
                    // OK is enabled only when the saved selection holds at least one record.
                    btnOK.Enabled = Params.WitsmlInfo.SelectedInfos.Infos.Count > 0;
                }
                else if (Params.Version == WitsVersion.NONE)
                {
                    // The version handler is detached here because it would call
                    // ChangeUIToWits0ServerMode, which sets IsNeedReceive on every record and
                    // field. The manual steps below keep the saved checks instead.
                    versionEditor.SelectedIndexChanged -= versionEditor_SelectedIndexChanged;

                    versionEditor.SelectedIndex = (int) connectParams.Version;
                    ChangVersion();

                    wits0ModeGroup.Enabled = true;
                    wits0ModeGroup.EditValue = Params.Wits0Info.IsServerMode;
                    var info = Params.Wits0Info;
                    // Setting the text runs serverEditor_EditValueChanged, which validates the
                    // address, writes IP and port back through the rule and sets OK's enabled
                    // state.
                    serverEditor.EditValue = string.Format("{0}:{1}", info.IP, info.Port);
                    ChangeTreeToWits0();
                    RefreshWitsConfigTree(Params.Wits0Info.SelectedInfos, WitsVersion.NONE);

                    ControlEnabled(WitsVersion.NONE);

                    versionEditor.SelectedIndexChanged += versionEditor_SelectedIndexChanged;
                }

                // This is the same locked state btnOK_Click sets before closing, so reopening a
                // running session looks the same as right after starting it.
                if (connectServer)
                {
                    btnOK.Enabled = false;
                    curveTree.Enabled = false;
                    uidEditor.Enabled = false;
                    uidWellboreEditor.Enabled = false;
                    btn_stop.Enabled = true;
                    btnLogin.Enabled = false;
                }
            }
            catch (Exception e)
            {
                LogHelper.Instance.Error("加载实时数据挂接记录错误", e);
            }
        }

        /// <summary>
        /// Must run before LoadData or any wellbore or WITS0 selection, because the tree rows match
        /// templates against this cached list.
        /// </summary>
        public void InitTemplateManager(TemplateManager templateManager)
        {
            _templateManager = templateManager;
            _logTemplateList = templateManager.GetWellLogTemplateManager().GetAllWellLogDatas("");
        }

        /// <summary>
        /// Parses the selected text into WitsVersion. If the text does not parse, Params.Version
        /// and the UI are left as they were.
        /// </summary>
        private void versionEditor_SelectedIndexChanged(object sender, EventArgs e)
        {
            WitsVersion ver;
            if (!Enum.TryParse(GetTrimStr(versionEditor.EditValue), out ver))
            {
                LogHelper.Instance.WarnFormat("WITS版本\"{0}\"转换失败！", versionEditor.SelectedText);
                return;
            }
            // The history lists are refilled before Params.Version changes. ChangVersion reads
            // only the editor index, so the order has no effect on which entries appear.
            ChangVersion();
            Params.Version = ver;
            switch (ver)
            {
                case WitsVersion.NONE:
                    ChangeUIToWits0ServerMode();
                    break;
                case WitsVersion.WITSML_VER_1_2:
                case WitsVersion.WITSML_VER_1_3:
                case WitsVersion.WITSML_VER_1_4_1:
                    // If no wrapper exists for this version, the tree and uid lists stay as they
                    // were, but ControlEnabled below still enables the login controls.
                    if (CreateWitsmlVersionObjWraper())
                    {
                        ChangeUIToWitsmlServerMode();
                    }
                    break;
                default:
                    // This returns before ControlEnabled, so the enabled state of the login
                    // controls stays as it was.
                    LogHelper.Instance.WarnFormat("不支持的WITS版本：{0}", ver);
                    return;
            }

            ControlEnabled(ver);
        }

        /// <summary>
        /// WITS0 has no login or well selection, so those controls are disabled. Every other
        /// version enables all six.
        /// </summary>
        private void ControlEnabled(WitsVersion ver)
        {
            if (ver == WitsVersion.NONE)
            {
                userEditror.Enabled = false;
                passwordEditor.Enabled = false;
                btnLogin.Enabled = false;
                directLoginEdit.Enabled = false;
                uidEditor.Enabled = false;
                uidWellboreEditor.Enabled = false;
            }
            else
            {
                userEditror.Enabled = true;
                passwordEditor.Enabled = true;
                btnLogin.Enabled = true;
                directLoginEdit.Enabled = true;
                uidEditor.Enabled = true;
                uidWellboreEditor.Enabled = true;
            }
        }

        /// <summary>
        /// Fills the server, user and password drop-downs from saved records whose VersionNo equals
        /// the editor index. Users and passwords are added per record in the same order, duplicates
        /// included. URLs are deduplicated: two records on one URL for users a and b give one
        /// server entry and two user entries.
        /// </summary>
        private void ChangVersion()
        {
            var version = versionEditor.SelectedIndex;
            if (version < 0)
            {
                return;
            }
            serverEditor.Properties.Items.Clear();
            userEditror.Properties.Items.Clear();
            passwordEditor.Properties.Items.Clear();
            // This is a deferred query, so Any, the loop and Select below each re-run the filter
            // over ImportFilters.
            var iterator = RtDataRecordConfig.Instance.ImportFilters.Where(d => d.VersionNo == version);
            if (!iterator.Any())
            {
                return;
            }
            foreach (var d in iterator)
            {
                userEditror.Properties.Items.Add(d.User);
                passwordEditor.Properties.Items.Add(d.Password);
            }
            serverEditor.Properties.Items.AddRange(
                iterator.Select(d => d.ServiceUrl).Distinct().ToList());
        }

        /// <summary>
        /// Returns false when the factory gives null for Params.Version. A newly created wrapper
        /// has no ServiceWraper until ConnectService attaches one.
        /// </summary>
        private bool CreateWitsmlVersionObjWraper()
        {
            if (objWrapper == null || objWrapper.Version != Params.Version)
            {
                objWrapper = WitsmlObjWrapper.CreateObjWrapper(Params.Version);
            }
            return objWrapper != null;
        }

        private void ChangeUIToWitsmlServerMode()
        {
            // User, password and URL handlers write straight into WitsmlInfo, so it must exist
            // once WITSML mode is active.
            if (Params.WitsmlInfo == null)
            {
                Params.WitsmlInfo = new WitsmlParams();
            }

            wits0ModeGroup.Enabled = false;
            if (!String.IsNullOrEmpty(Params.WitsmlInfo.ServiceUrl))
            {
                serverEditor.EditValue = Params.WitsmlInfo.ServiceUrl.Trim();
            }
            // Well and wellbore ids belong to a previous connection, so both lists are emptied.
            uidEditor.Properties.Items.Clear();
            uidWellboreEditor.Properties.Items.Clear();

            ChangeTreeToWitsml();
        }

        /// <summary>
        /// Removes every node and re-adds the designer's twelve columns, with the source column
        /// read-only. ChangeTreeToWits0 leaves the same columns but makes the source column
        /// editable.
        /// </summary>
        private void ChangeTreeToWitsml()
        {
            curveTree.ClearNodes();
            curveTree.Columns.Clear();
            curveTree.Columns.AddRange(new[] {col_name, col_pos, 是否采样,深度字段, col_template, col_unitRt, col_unitsys, col_coefficient, col_strat, col_end,col_depthTable,col_zeroLength});
            col_pos.OptionsColumn.ReadOnly = true;
        }

        /// <summary>
        /// A new Wits0Info defaults to the host's IPv4 address, port 12346 and the configured WITS0
        /// record list. An existing Wits0Info keeps its address and records.
        /// </summary>
        private void ChangeUIToWits0ServerMode()
        {
            if (Params.Wits0Info == null)
            {
                Params.Wits0Info = new Wits0Params
                {
                    IP = NetUtility.GetHostIpAddress(System.Net.Sockets.AddressFamily.InterNetwork),
                    Port = 12346,
                    SelectedInfos = new WitsRecordInfos(Wits0RecordInfoConfig.Instance)
                };
            }

            wits0ModeGroup.Enabled = true;
            wits0ModeGroup.EditValue = Params.Wits0Info.IsServerMode;

            // Every record and field is set to be received, so entering WITS0 mode through the
            // version editor resets all checks to checked.
            foreach (var ri in Params.Wits0Info.SelectedInfos.Infos)
            {
                ri.IsNeedReceive = true;
                foreach (var fi in ri.Fields)
                {
                    fi.IsNeedReceive = true;
                }
            }
            var info = Params.Wits0Info;
            // The combined "IP:port" text runs the server handler, so the address is validated and
            // OK's enabled state is recomputed.
            serverEditor.EditValue = string.Format("{0}:{1}", info.IP, info.Port);
            ChangeTreeToWits0();
            RefreshWitsConfigTree(Params.Wits0Info.SelectedInfos, WitsVersion.NONE);
        }

        private void ChangeTreeToWits0()
        {
            curveTree.Columns.Clear();
            curveTree.Columns.AddRange(WITS_COLUMNS);
            curveTree.ClearNodes();
            curveTree.Columns.Clear();
            curveTree.Columns.AddRange(new[] {col_name, col_pos, 是否采样, 深度字段, col_template, col_unitRt, col_unitsys, col_coefficient, col_strat, col_end, col_depthTable, col_zeroLength});
            // In WITS0 mode the source cell is editable, and GetSourceEditItem gives it the
            // integer spin editor.
            col_pos.OptionsColumn.ReadOnly = false;
        }

        /// <summary>
        /// Rebuilds every node from infos. Each record's name is also added to the depth-table
        /// choices, so any record can be chosen as another record's depth table.
        /// </summary>
        private void RefreshWitsConfigTree(WitsRecordInfos infos, WitsVersion witsVersion)
        {
            Com_depthTab.Items.Clear();
            curveTree.ClearNodes();
            repositoryItemCom_template.EditValueChanging -= repositoryItemCom_template_EditValueChanging;
            foreach (var ri in infos.Infos)
            {
                Com_depthTab.Items.Add(ri.Name);
                // The node is tagged with a WitsRecordInfo built from ri, and the field nodes are
                // tagged with that object's Fields. Later edits change these tags, and
                // GetTreeRecoredInfos puts the tags back into the collection on OK.
                var witsRecordInfo = new WitsRecordInfo(ri);
                var parent = curveTree.AppendNode(new object[] {ri.Name}, null, witsRecordInfo);
                // The depth-table cell starts out showing the record's own name.
                parent.SetValue(col_depthTable, ri.Name);
                parent.CheckState = ri.IsNeedReceive ? CheckState.Checked : CheckState.Unchecked;
                foreach (var fi in witsRecordInfo.Fields)
                {
                    // MakeFieldTreeData also writes the matched template, system unit and
                    // coefficient into fi before the node is added.
                    curveTree.AppendNode(MakeFieldTreeData(ri, fi, witsVersion), parent, fi).Checked = fi.IsNeedReceive;
                }
            }
            repositoryItemCom_template.EditValueChanging += repositoryItemCom_template_EditValueChanging;
        }

        /// <summary>
        /// Matches a log template by field name and unit, then derives the conversion coefficient
        /// from the field's unit to the template's unit. Template, system unit and coefficient are
        /// stored on fi. The returned values follow the column order name, source, resample, rely,
        /// template, RT unit, system unit, coefficient, start, end, so the array must stay aligned
        /// with the order the columns are added in.
        /// </summary>
        private object MakeFieldTreeData(WitsRecordInfo ri, FieldInfo fi, WitsVersion witsVersion)
        {
            var template = _templateManager.GetWellLogTemplateManager()
                .MatchLogTemplate(fi.Name, fi.Unit, "", _logTemplateList);
            var tempData = _templateManager.GetWellLogTemplateManager().GetWelLogTempData(template);

            // The coefficient stays 1.0 unless both units are known. For example, a field with no
            // unit keeps 1.0 whatever template it matches.
            var coefficient = 1.0;
            if (!string.IsNullOrEmpty(fi.Unit) && !string.IsNullOrEmpty(tempData.Unit))
            {
                var type = UnitManager.getInstance().GetUnitTypeByUnit(tempData.Unit);
                var standard = UnitManager.getInstance().GetStandardUnit(fi.Unit);
                var target = tempData.Unit;
                coefficient = UnitManager.getInstance().GetConvertCoefficient(type, standard, target);
            }
            fi.Coefficient = coefficient;
            fi.LogTemplate = template;
            fi.SysUnit = tempData.Unit;
            // WITS0 rows show the numeric range unformatted.
            if (witsVersion == WitsVersion.NONE)
            {
                return new object[]
                {
                    fi.Name, fi.SourceName, ri.Resample.SampleFields.Contains(fi.Name),
                    fi.RelyField,
                    template, fi.Unit, tempData.Unit, coefficient, ri.MinValue, ri.MaxValue
                };
            }

            // The invariant culture keeps the decimal point fixed, so 1234.5 is shown as "1234.5"
            // whatever the machine's regional settings.
            var min = ri.MinValue.ToString(CultureInfo.InvariantCulture);
            var max = ri.MaxValue.ToString(CultureInfo.InvariantCulture);
            // Any index type containing "date" counts as a time index, so the first test adds no
            // extra case.
            if (!string.IsNullOrEmpty(ri.LogIndexType))
            {
                if (ri.LogIndexType == "date time" || ri.LogIndexType.Contains("date"))
                {
                    // MinValue and MaxValue are OLE Automation dates for date-indexed logs, so
                    // FromOADate turns them into readable times, with the hour on the 24-hour
                    // clock.
                    min = DateTime.FromOADate(ri.MinValue).ToString("yyyy-M-d HH:mm:ss");
                    max = DateTime.FromOADate(ri.MaxValue).ToString("yyyy-M-d HH:mm:ss");
                }
            }
            return new object[]
            {
                fi.Name, fi.SourceName, ri.Resample.SampleFields.Contains(fi.Name),
                fi.RelyField,
                template, fi.Unit, tempData.Unit, coefficient, min, max
            };
        }

        /// <summary>
        /// A field node's record is its parent. Calling this with a record node returns null,
        /// because roots have no parent.
        /// </summary>
        private TreeListNode GetRecordNode(TreeListNode fNode)
        {
            return fNode.ParentNode;
        }

        /// <summary>
        /// Returns null when the tag is not a WitsRecordInfo, and the other tag helpers do the
        /// same.
        /// </summary>
        private WitsRecordInfo GetRecordNodeInfo(TreeListNode rNode)
        {
            return rNode.Tag as WitsRecordInfo;
        }

        private FieldInfo GetFieldNodeInfo(TreeListNode fNode)
        {
            return fNode.Tag as FieldInfo;
        }

        private WitsRecordInfo GetWitsRecordInfo(TreeListNode fNode)
        {
            return GetRecordNodeInfo(GetRecordNode(fNode));
        }

        /// <summary>
        /// Looks only at root nodes and returns the first record whose Name equals depthTable. It
        /// returns null when none matches, including for a null or empty name.
        /// </summary>
        private WitsRecordInfo GetWitsRecordInfo(String depthTable)
        {
            foreach (TreeListNode node in curveTree.Nodes)
            {
                var rData = node.Tag as WitsRecordInfo;
                if (rData != null)
                {
                    if (rData.Name == depthTable)
                        return rData;
                }
            }
            return null;
        }

        /// <summary>
        /// Only the name and depth-table cells can be edited on a record (see
        /// curveTree_ShowingEditor). Any column other than the depth table is therefore taken as a
        /// rename.
        /// </summary>
        private void OnRecordColumnChanged(TreeListNode node, TreeListColumn column, Object value)
        {
            var rData = node.Tag as WitsRecordInfo;
            if (rData != null)
            {
                if (column == col_depthTable)
                {
                    rData.DepthTable = GetTrimStr(value);
                }
                else
                {
                    rData.Name = GetTrimStr(value);
                }
            }
        }

        /// <summary>
        /// Dispatches a field cell edit by column Name, and columns not listed are ignored. Updates
        /// are batched because renames and source swaps also rewrite cells of sibling nodes.
        /// </summary>
        private void OnFieldColumnChanged(TreeListNode fNode, string colName, object value)
        {
            curveTree.BeginUpdate();
            switch (colName)
            {
                case WITS_NAME:
                    ChangeFieldNodeName(fNode, GetTrimStr(value));
                    break;
                case WITS_SOURCE:
                    ChangeFieldNodeSourceName(fNode, GetTrimStr(value));
                    break;

                case WITS0_RESAMPLE:
                    ChangeFieldNodeResample(fNode, Convert.ToBoolean(value));
                    break;
                case WITS0_RELYFIELD:
                    ChangeNodeRelyName(fNode, GetTrimStr(value));
                    break;
            }

            curveTree.EndUpdate();
        }

        private void repositoryComboRely_EditValueChanging(object sender, ChangingEventArgs e)
        {
            // The shared combo is not tied to a row, so the focused node is the one being edited.
            var node = curveTree.FocusedNode;
            if (node == null)
            {
                return;
            }
            // Choosing a rely field also checks the field of that name in the record the choices
            // come from (the depth table, or this record), so the dependency is received as well.
            SetRelyCheck(GetTrimStr(e.NewValue), node);
        }

        /// <summary>
        /// Starts from the field's own record. It switches to the root whose tag is the same object
        /// GetRelyfieldEditor stored in the combo's Tag, which is the depth-table record when one
        /// was used. Every field there whose Name equals relyName is then checked and set to be
        /// received.
        /// </summary>
        private void SetRelyCheck(String relyName, TreeListNode fNode)
        {
            var rNode = GetRecordNode(fNode);
            foreach (TreeListNode node in curveTree.Nodes)
            {
                if (node.Tag == repositoryComboRely.Tag)
                {
                    rNode = node;
                }
            }
            foreach (TreeListNode node in rNode.Nodes)
            {
                var nData = GetFieldNodeInfo(node);
                if (nData != null)
                {
                    if (nData.Name == relyName)
                    {
                        node.Checked = true;
                        nData.IsNeedReceive = true;
                    }
                }
            }
        }

        private void ChangeNodeRelyName(TreeListNode fNode, String relyName)
        {
            var fData = GetFieldNodeInfo(fNode);
            fData.RelyField = relyName;
        }

        /// <summary>
        /// Keeps SampleFields free of duplicates when a field is added. Removal takes out the name
        /// if it is present and does nothing otherwise.
        /// </summary>
        private void ChangeFieldNodeResample(TreeListNode fNode, bool needResample)
        {
            var fData = GetFieldNodeInfo(fNode);
            var rData = GetWitsRecordInfo(fNode);
            if (needResample)
            {
                if (!rData.Resample.SampleFields.Contains(fData.Name))
                {
                    rData.Resample.SampleFields.Add(fData.Name);
                }
            }
            else
            {
                rData.Resample.SampleFields.Remove(fData.Name);
            }
        }

        /// <summary>
        /// Keeps source names unique within a record by swapping. If A has source x and B has y,
        /// setting A to y gives B x and A y. Only the first match swaps. Choosing the current
        /// source matches the field itself and changes nothing.
        /// </summary>
        private void ChangeFieldNodeSourceName(TreeListNode fNode, string newSource)
        {
            var fData = GetFieldNodeInfo(fNode);
            var oldSource = fData.SourceName;
            var rNode = GetRecordNode(fNode);
            foreach (TreeListNode node in rNode.Nodes)
            {
                var nData = GetFieldNodeInfo(node);
                if (nData.SourceName == newSource)
                {
                    nData.SourceName = oldSource;
                    node.SetValue(WITS_SOURCE, oldSource);
                    break;
                }
            }
            fData.SourceName = newSource;
        }

        /// <summary>
        /// A rename swaps names with any sibling already using the new name, and rely references,
        /// the main field and the resample list follow the swap. Because SwapFieldNodeName has
        /// already renamed fData, the template is matched against the new name. A different match
        /// replaces the template cell and recomputes units and coefficient.
        /// </summary>
        private void ChangeFieldNodeName(TreeListNode fNode, string newName)
        {
            var fData = fNode.Tag as FieldInfo;
            var oldName = fData.Name;
            var rNode = GetRecordNode(fNode);
            SwapFieldNodeName(rNode, newName, oldName);
            SwapFieldNodeRelyName(rNode, newName, oldName);
            var riData = GetRecordNodeInfo(rNode);
            SwapMainFieldName(riData, newName, oldName);
            SwapResampleName(riData, newName, oldName);
            var matchedLogTemplate = _templateManager.GetWellLogTemplateManager()
                .MatchLogTemplate(fData.Name, fData.Unit, "", _logTemplateList);
            if (matchedLogTemplate != fData.LogTemplate)
            {
                fNode.SetValue(col_template, matchedLogTemplate);
                ChangTemplate(fNode, matchedLogTemplate);
            }
        }

        /// <summary>
        /// Runs over every sibling. References to either name are exchanged, so a field relying on
        /// the old name now relies on the new one, and the reverse.
        /// </summary>
        private static void SwapFieldNodeRelyName(TreeListNode rNode, String newName, String oldName)
        {
            foreach (TreeListNode node in rNode.Nodes)
            {
                var nData = node.Tag as FieldInfo;
                if (nData.RelyField == oldName)
                {
                    nData.RelyField = newName;
                    node.SetValue(WITS0_RELYFIELD, newName);
                }
                else if (nData.RelyField == newName)
                {
                    nData.RelyField = oldName;
                    node.SetValue(WITS0_RELYFIELD, oldName);
                }
            }
        }

        /// <summary>
        /// Swaps two names in place. Renaming GR to DEPT in a record holding DEPT and GR turns the
        /// DEPT node into GR and the GR node into DEPT. The loop stops once two nodes have changed.
        /// When no sibling holds the new name, only the edited node changes.
        /// </summary>
        private static void SwapFieldNodeName(TreeListNode rNode, string newName, string oldName)
        {
            int switchedNodes = 0;
            foreach (TreeListNode node in rNode.Nodes)
            {
                var nData = node.Tag as FieldInfo;
                if (nData.Name == oldName)
                {
                    nData.Name = newName;
                    node.SetValue(WITS_NAME, newName);
                    switchedNodes++;
                }
                else if (nData.Name == newName)
                {
                    nData.Name = oldName;
                    node.SetValue(WITS_NAME, oldName);
                    switchedNodes++;
                }
                if (switchedNodes == 2)
                {
                    return;
                }
            }
        }

        private static void SwapMainFieldName(WitsRecordInfo ri, string newName, string oldName)
        {
            if (ri.MainField == oldName)
            {
                ri.MainField = newName;
            }
            else if (ri.MainField == newName)
            {
                ri.MainField = oldName;
            }
        }

        /// <summary>
        /// Keeps resample membership attached to the fields. [GR] with GR renamed to RHOB becomes
        /// [RHOB]. When both names are already listed, the list stays as it is, because both
        /// swapped fields remain sampled. When only the new name is listed, it is replaced by the
        /// old name.
        /// </summary>
        private static void SwapResampleName(WitsRecordInfo ri, string newName, string oldName)
        {
            var index = ri.Resample.SampleFields.IndexOf(oldName);
            if (index != -1)
            {
                if (!ri.Resample.SampleFields.Contains(newName))
                {
                    ri.Resample.SampleFields[index] = newName;
                }
            }
            else
            {
                index = ri.Resample.SampleFields.IndexOf(newName);
                if (index != -1)
                {
                    ri.Resample.SampleFields[index] = oldName;
                }
            }
        }

        #region Edit For All

        /// <summary>
        /// Template and unit cells are not handled here. Their lookup editors apply changes in
        /// Lookup_EditValueChanging as the value is picked.
        /// </summary>
        private void curveTree_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            switch (e.Node.Level)
            {
                case RECORD_NODE_LEVEL:
                    OnRecordColumnChanged(e.Node, e.Column, e.Value);
                    break;
                case FIELD_NODE_LEVEL:
                    if (e.Column == col_coefficient)
                    {
                        var fData = GetFieldNodeInfo(e.Node);
                        double coefficient;
                        // Text that is not a number keeps the previous coefficient; the zero-length
                        // branch below falls back to 0 instead.
                        if (fData != null && double.TryParse(e.Value.ToString(), out coefficient))
                        {
                            fData.Coefficient = coefficient;
                        }
                    }
                    // Any field column other than zero length, coefficient included, goes on to
                    // OnFieldColumnChanged. Its switch ignores the coefficient column, so
                    // coefficient edits are stored only by the block above.
                    if (e.Column == col_zeroLength)
                    {
                        var fData = GetFieldNodeInfo(e.Node);
                        if (fData != null)
                        {
                            double length = 0;
                            // Text that does not parse stores a zero length of 0.
                            if (!double.TryParse(e.Value.ToString(), out length))
                                length = 0;
                            fData.ZeroLength = length;
                        }
                    }
                    else
                    {
                        OnFieldColumnChanged(e.Node, e.Column.Name, e.Value);
                    }
                    break;
            }
        }

        /// <summary>
        /// Sets the field's RT unit and recomputes the coefficient toward its current system unit.
        /// With no system unit the coefficient becomes 1.0. Unlike template matching, the unit type
        /// here comes from the RT unit. Both the cells and the FieldInfo are updated.
        /// </summary>
        private void ChangRtUnit(TreeListNode node, Object value)
        {
            var fd = GetFieldNodeInfo(node);
            if (fd == null)
            {
                return;
            }
            fd.Unit = value.ToString();
            var coe = 1.0;
            if (!string.IsNullOrEmpty(fd.SysUnit))
            {
                var type = UnitManager.getInstance().GetUnitTypeByUnit(fd.Unit);
                var standard = UnitManager.getInstance().GetStandardUnit(fd.Unit);
                var target = fd.SysUnit;
                coe = UnitManager.getInstance().GetConvertCoefficient(type, standard, target);
            }
            node.SetValue(col_unitRt, fd.Unit);
            node.SetValue(col_coefficient, coe);
            fd.Coefficient = coe;
        }

        /// <summary>
        /// Sets the system unit and recomputes the coefficient from the RT unit to it. If the field
        /// has no RT unit, the coefficient falls back to 1.0.
        /// </summary>
        private void ChangSysUnit(TreeListNode node, Object value)
        {
            var fd = GetFieldNodeInfo(node);
            if (fd == null)
            {
                return;
            }
            fd.SysUnit = value.ToString();
            var coe = 1.0;
            if (!string.IsNullOrEmpty(fd.Unit))
            {
                var type = UnitManager.getInstance().GetUnitTypeByUnit(fd.Unit);
                var standard = UnitManager.getInstance().GetStandardUnit(fd.Unit);
                var target = fd.SysUnit;
                coe = UnitManager.getInstance().GetConvertCoefficient(type, standard, target);
            }
            node.SetValue(col_unitsys, fd.SysUnit);
            node.SetValue(col_coefficient, coe);
            fd.Coefficient = coe;
        }

        /// <summary>
        /// Applies a template: its unit becomes the system unit, and the coefficient is recomputed
        /// as in MakeFieldTreeData. A template with no unit leaves the system unit empty and the
        /// coefficient at 1.0. Cells and FieldInfo are both updated.
        /// </summary>
        private void ChangTemplate(TreeListNode node, Object value)
        {
            var fd = GetFieldNodeInfo(node);
            if (fd == null)
            {
                return;
            }
            var template = value.ToString();
            var tempData = _templateManager.GetWellLogTemplateManager().GetWelLogTempData(template);
            var coe = 1.0;
            if (!string.IsNullOrEmpty(fd.Unit) && !string.IsNullOrEmpty(tempData.Unit))
            {
                var type = UnitManager.getInstance().GetUnitTypeByUnit(tempData.Unit);
                var standard = UnitManager.getInstance().GetStandardUnit(fd.Unit);
                var target = tempData.Unit;
                coe = UnitManager.getInstance().GetConvertCoefficient(type, standard, target);
            }
            node.SetValue(col_unitsys, tempData.Unit);
            node.SetValue(col_coefficient, coe);
            node.SetValue(col_template, template);
            fd.Coefficient = coe;
            fd.LogTemplate = template;
            fd.SysUnit = tempData.Unit;
        }

        /// <summary>
        /// Check changes are handled differently per mode, and Params.Version decides which handler
        /// runs.
        /// </summary>
        private void curveTree_AfterCheckNode(object sender, NodeEventArgs e)
        {
            var ver = Params.Version;
            if (ver == WitsVersion.NONE)
            {
                AfterCheckWits0Node(e.Node);
                return;
            }
            AfterCheckWitsmlNode(e.Node);
        }

        #region 模式-WITS0

        /// <summary>
        /// Only record checks count in WITS0. Field checkboxes are not drawn in that mode, so field
        /// flags keep the values set when the tree was built.
        /// </summary>
        private void AfterCheckWits0Node(TreeListNode node)
        {
            if (node.Level != RECORD_NODE_LEVEL)
            {
                return;
            }
            var ri = node.Tag as WitsRecordInfo;
            ri.IsNeedReceive = node.Checked;
        }

        #endregion

        #region 模式-WITSML

        /// <summary>
        /// A field that is the record's main field, by name or by source name, cannot be unchecked:
        /// the check is restored and a prompt is shown. A record check updates only the record's
        /// own flag, and its fields keep their flags.
        /// </summary>
        private void AfterCheckWitsmlNode(TreeListNode node)
        {
            if (node.Level == FIELD_NODE_LEVEL)
            {
                var nData = node.Tag as FieldInfo;
                if (nData != null)
                {
                    var mainField = GetMainField(node);
                    if (!node.Checked)
                    {
                        if (nData.Name == mainField || nData.SourceName == mainField)
                        {
                            XtraMessageBox.Show(@"深度字段【" + mainField + @"】必须勾选", @"提示", MessageBoxButtons.OK);
                            node.Checked = true;
                            nData.IsNeedReceive = true;
                            return;
                        }
                    }
                    nData.IsNeedReceive = node.Checked;
                }
            }
            else if (node.Level == RECORD_NODE_LEVEL)
            {
                var nData = node.Tag as WitsRecordInfo;
                nData.IsNeedReceive = node.Checked;
            }
        }

        /// <summary>
        /// Returns "" when the parent's tag is not a WitsRecordInfo.
        /// </summary>
        private string GetMainField(TreeListNode node)
        {
            var data = node.ParentNode.Tag as WitsRecordInfo;
            return data == null ? "" : data.MainField;
        }

        #endregion

        /// <summary>
        /// Setting Handled without drawing anything hides the checkbox, so in WITS0 only record
        /// nodes show one.
        /// </summary>
        private void curveTree_CustomDrawNodeCheckBox(object sender, CustomDrawNodeCheckBoxEventArgs e)
        {
            if (Params.Version == WitsVersion.NONE)
            {
                if (e.Node.Level != RECORD_NODE_LEVEL)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Chooses the editors used to display cells. The source column passes false, so drawing a
        /// cell never refills the shared source combo. Its items are loaded when editing starts
        /// instead.
        /// </summary>
        private void curveTree_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            switch (e.Node.Level)
            {
                case RECORD_NODE_LEVEL:
                    if (e.Column.Name == WITS_NAME)
                    {
                        e.RepositoryItem = repositoryText;
                    }
                    else if (e.Column == col_depthTable)
                    {
                        e.RepositoryItem = Com_depthTab;
                    }
                    break;
                case FIELD_NODE_LEVEL:
                    switch (e.Column.Name)
                    {
                        case WITS_NAME:
                            e.RepositoryItem = repositoryText;
                            break;
                        case WITS_SOURCE:
                            e.RepositoryItem = GetSourceEditItem(e.Node, false);
                            break;
                        case WITS0_RESAMPLE:
                            e.RepositoryItem = repositoryCheck;
                            break;
                        case WITS0_RELYFIELD:
                            e.RepositoryItem = repositoryComboRely;
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Fills the template combo for a node. It lists all templates when the current one has no
        /// data or is "通用曲线". Otherwise it lists templates sharing its MainFamilyName, or all of
        /// them if that family name is empty.
        /// </summary>
        private void InitTemplateCombox(TreeListNode node)
        {
            var template = node.GetValue(col_template).ToString();
            repositoryItemCom_template.Items.Clear();
            var temData = _templateManager.GetWellLogTemplateManager().GetWelLogTempData(template);
            if (temData == null || template == "通用曲线")
            {
                repositoryItemCom_template.Items.AddRange(_logTemplateList.Select(d => d.Name).ToList());
            }
            else
            {
                if (!string.IsNullOrEmpty(temData.MainFamilyName))
                {
                    var data =
                        _logTemplateList.Where(d => d.MainFamilyName == temData.MainFamilyName);
                    repositoryItemCom_template.Items.AddRange(data.Select(d => d.Name).ToList());
                }
                else
                {
                    repositoryItemCom_template.Items.AddRange(_logTemplateList.Select(d => d.Name).ToList());
                }
            }
        }

        /// <summary>
        /// Chooses the editors used while editing. Template and unit cells get a new search lookup
        /// editor every time editing starts. Their choices apply through Lookup_EditValueChanging.
        /// </summary>
        private void curveTree_CustomNodeCellEditForEditing(object sender, GetCustomNodeCellEditEventArgs e)
        {
            switch (e.Node.Level)
            {
                case RECORD_NODE_LEVEL:
                    if (e.Column.Name == WITS_NAME)
                    {
                        e.RepositoryItem = repositoryText;
                    }
                    else
                    {
                        // On record nodes, only the name cell is given an editor here.
                        e.RepositoryItem = null;
                    }
                    break;
                case FIELD_NODE_LEVEL:
                    var fname = e.Column.Name;
                    switch (fname)
                    {
                        case WITS_NAME:
                            e.RepositoryItem = repositoryText;
                            break;
                        case WITS_SOURCE:
                            e.RepositoryItem = GetSourceEditItem(e.Node, true);
                            break;
                        case WITS0_RESAMPLE:
                            e.RepositoryItem = repositoryCheck;
                            break;
                        case WITS0_RELYFIELD:
                            e.RepositoryItem = GetRelyfieldEditor(e.Node);
                            break;
                        case "col_template":
                            List<string> ss = _logTemplateList.Select(d => d.Name).ToList();
                            e.RepositoryItem = GetTemplateEdit(ss);
                            break;
                        case "col_unitRt":
                            e.RepositoryItem = GetTemplateEdit(_allUnitAndTypes, "UnitName", "UnitName", true);
                            break;
                        case "col_unitsys":
                            e.RepositoryItem = GetTemplateEdit(_allUnitAndTypes, "UnitName", "UnitName", true);
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// One entry per unit, code plus type alias. The stable sort groups units by type and keeps
        /// UnitManager's order within each type.
        /// </summary>
        private void InitAllUnit()
        {
            _allUnitAndTypes = new List<UnitAndType>();

            foreach (var unit in UnitManager.getInstance().GetAllUnits())
            {
                var sub = new UnitAndType {UnitName = unit.code, UnitType = unit.subType.unitType.alias};
                _allUnitAndTypes.Add(sub);
            }
            _allUnitAndTypes =
                _allUnitAndTypes.OrderBy(d => d.UnitType).ToList();
        }

        /// <summary>
        /// 创建lookupEdit
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="valueMember"></param>
        /// <param name="displayMember"></param>
        /// <param name="showColumnHeaders"></param>
        /// <returns></returns>
        private RepositoryItemSearchLookUpEdit GetTemplateEdit(object dataSource, string valueMember = "",
            string displayMember = "", bool showColumnHeaders=false)
        {
            var repository = new RepositoryItemSearchLookUpEdit();
            var gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();

           
            // Values are applied as soon as the user picks them, before the cell commits, so the
            // other cells and the FieldInfo update right away.
            repository.EditValueChanging+=Lookup_EditValueChanging;
            repository.AutoHeight = false;
            repository.View = gridView1;
            // Without a clear button, a template or unit cannot be set to empty from the editor.
            repository.ShowClearButton = false;

            gridView1.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
            gridView1.OptionsSelection.EnableAppearanceFocusedCell = false;
            gridView1.OptionsView.ShowGroupPanel = false;
            gridView1.OptionsView.ShowIndicator = false;
            gridView1.OptionsView.ShowColumnHeaders = showColumnHeaders;
            gridView1.OptionsView.ShowFooter = false;

            repository.DataSource = dataSource;
            repository.ValueMember = valueMember;
            repository.DisplayMember = displayMember;
            return repository;
        }

        /// <summary>
        /// One handler serves all lookup editors, and the focused column decides whether a
        /// template, RT unit or system unit change is applied.
        /// </summary>
        private void Lookup_EditValueChanging(object sender, ChangingEventArgs e)
        {
            var node = curveTree.FocusedNode;
            if (node == null)
            {
                return;
            }
            if (curveTree.FocusedColumn == col_template)
            {
                ChangTemplate(node, e.NewValue);
            }
            else if (curveTree.FocusedColumn == col_unitRt)
            {
                ChangRtUnit(node, e.NewValue);
            }
            else if (curveTree.FocusedColumn == col_unitsys)
            {
                ChangSysUnit(node, e.NewValue);
            }
        }

        /// <summary>
        /// Record rows allow editing only the name and the depth table. Field rows never allow the
        /// depth table. The rely-field cell opens only when that row's resample cell is true, so
        /// with resample unchecked the rely field cannot be chosen.
        /// </summary>
        private void curveTree_ShowingEditor(object sender, CancelEventArgs e)
        {
            //控制只读
            var node = curveTree.FocusedNode;
            var col = curveTree.FocusedColumn;
            if (node == null || col == null)
            {
                return;
            }
            var level = node.Level;
            if (level == RECORD_NODE_LEVEL)
            {
                e.Cancel = col.Name != WITS_NAME && col != col_depthTable;
                return;
            }
            if (col == col_depthTable)
            {
                e.Cancel = true;
            }
            if (col.Name == WITS0_RELYFIELD)
            {
                var resample = Convert.ToBoolean(node.GetValue(WITS0_RESAMPLE));
                e.Cancel = !resample;
            }
        }

        /// <summary>
        /// The rely choices are the fields of the record named by DepthTable when that differs from
        /// the record's own name and matches a root. Otherwise they come from the record itself.
        /// For example, a null DepthTable finds no root and falls back to the record itself.
        /// </summary>
        private RepositoryItem GetRelyfieldEditor(TreeListNode fNode)
        {
            var ri = GetWitsRecordInfo(fNode);
            if (ri.DepthTable != ri.Name)
            {
                var info = GetWitsRecordInfo(ri.DepthTable);
                if (info != null)
                {
                    ri = info;
                }
            }
            repositoryComboRely.Items.Clear();
            repositoryComboRely.Items.AddRange(ri.Fields.Select(p => p.Name).ToArray());
            // SetRelyCheck compares against this Tag to find which record's field should be
            // checked.
            repositoryComboRely.Tag = ri;
            return repositoryComboRely;
        }

        /// <summary>
        /// WITS0 sources use the integer spin editor, limited to 1 through 100000000. WITSML
        /// sources use a combo of the record's field names, refilled only when updateData is true.
        /// </summary>
        private RepositoryItem GetSourceEditItem(TreeListNode fNode, bool updateData = true)
        {
            var ver = Params.Version;
            if (ver == WitsVersion.NONE)
            {
                return repositorySpinInt;
            }
            if (updateData)
            {
                var ri = GetWitsRecordInfo(fNode);
                repositoryComboSource.Items.Clear();
                repositoryComboSource.Items.AddRange(ri.Fields.Select(p => p.Name).ToArray());
                repositoryComboSource.Tag = ri;
            }
            return repositoryComboSource;
        }

        /// <summary>
        /// In WITS0 mode, OK is enabled only when the address validates. In WITSML mode the URL is
        /// stored and ok stays false, so any URL edit disables OK until a wellbore load enables it
        /// again.
        /// </summary>
        private void serverEditor_EditValueChanged(object sender, EventArgs e)
        {
            bool ok = false;
            switch (Params.Version)
            {
                case WitsVersion.NONE:
                    ok = GetWits0ServerInfo();
                    break;
                case WitsVersion.WITSML_VER_1_2:
                case WitsVersion.WITSML_VER_1_3:
                case WitsVersion.WITSML_VER_1_4_1:
                    Params.WitsmlInfo.ServiceUrl = GetTrimStr(serverEditor.EditValue);
                    break;
            }
            btnOK.Enabled = ok;
        }

        private bool GetWits0ServerInfo()
        {
            return ipportValidation.Validate();
        }

        /// <summary>
        /// Collects the tree into Params, and if validation fails the dialog stays open with
        /// nothing changed. On success it locks the editors as a running session and closes with
        /// OK.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            bool ok = false;
            if (Params.Version == WitsVersion.NONE)
            {
                ok = GetWits0Params();
            }
            else
            {
                ok = GetWitsmlParams();
            }
            if (!ok)
            {
                return;
            }

            btnOK.Enabled = !ok;
            curveTree.Enabled = !ok;
            uidEditor.Enabled = !ok;
            uidWellboreEditor.Enabled = !ok;
            btn_stop.Enabled = ok;
            btnLogin.Enabled = !ok;

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Copies the tree tags into SelectedInfos first, so the checks below see the current edits
        /// and check states.
        /// </summary>
        private bool GetWitsmlParams()
        {
            GetTreeRecoredInfos(Params.WitsmlInfo.SelectedInfos);

            // Only the first Well-type record is updated. Its main field becomes the field whose
            // source is "md", or null when there is none.
            var logData = Params.WitsmlInfo.SelectedInfos.Infos.FirstOrDefault(p => p.DataType == RTDataType.Well);
            if (logData != null)
            {
                var mdField = logData.Fields.FirstOrDefault(p => p.SourceName == "md");
                logData.MainField = mdField != null ? mdField.Name : null;
            }
            // If fields are checked but no record is, the user is asked to check a table. When
            // nothing at all is checked, this passes and the final prompt below handles it.
            if (Params.WitsmlInfo.SelectedInfos.Infos.All(d => !d.IsNeedReceive))
            {
                foreach (var info in Params.WitsmlInfo.SelectedInfos.Infos)
                {
                    if (info.Fields.Any(d => d.IsNeedReceive))
                    {
                        XtraMessageBox.Show(@"请勾选曲线表", @"提示", MessageBoxButtons.OK);
                        return false;
                    }
                }
            }
            bool hasReceiveTable = false;
            foreach (var info in Params.WitsmlInfo.SelectedInfos.Infos)
            {
                if (info.IsNeedReceive)
                {
                    var receiveFields = info.Fields.Where(d => d.IsNeedReceive).ToList();
                    if (!receiveFields.Any())
                    {
                        XtraMessageBox.Show(string.Format("表[{0}]没有勾选任何曲线", info.Name), @"提示", MessageBoxButtons.OK);
                        return false;
                    }
                    // Each checked record needs its main field checked and at least one other
                    // field. A record whose only checked field is the main field is refused.
                    if (receiveFields.All(d => d.Name != info.MainField))
                    {
                        XtraMessageBox.Show(string.Format("表[{0}]没有勾选主字段[{1}]", info.Name, info.MainField), @"提示",
                            MessageBoxButtons.OK);
                        return false;
                    }
                    if (receiveFields.All(d => d.Name == info.MainField))
                    {
                        XtraMessageBox.Show(string.Format("表[{0}]只勾选了主字段[{1}]", info.Name, info.MainField), @"提示",
                            MessageBoxButtons.OK);
                        return false;
                    }
                    // Rely fields are looked up in the depth-table record. That is the record
                    // itself when DepthTable is empty or equals its own name, and the depth table
                    // must be checked too.
                    var depthTableInfo = info;
                    if (!string.IsNullOrEmpty(info.DepthTable) && info.DepthTable != info.Name)
                    {
                        depthTableInfo =
                            Params.WitsmlInfo.SelectedInfos.Infos.FirstOrDefault(d => d.Name == info.DepthTable);
                        if (depthTableInfo == null || !depthTableInfo.IsNeedReceive)
                        {
                            XtraMessageBox.Show(string.Format("表[{0}]对应的深度表[{1}]没有勾选",
                                info.Name, info.DepthTable), @"提示", MessageBoxButtons.OK);
                            return false;
                        }
                    }
                    var depthTableReceiveFields =
                        depthTableInfo.Fields.Where(d => d.IsNeedReceive)
                            .ToList();
                    foreach (var fieldInfo in receiveFields)
                    {
                        if (info.Resample.SampleFields.Contains(fieldInfo.Name))
                        {
                            // A resampled field's RelyField must name a checked field of the
                            // depth-table record. For example, resampling GR against DEPT fails if
                            // DEPT is unchecked there.
                            if (depthTableReceiveFields.All(d => d.Name != fieldInfo.RelyField))
                            {
                                XtraMessageBox.Show(string.Format("表[{0}]中的曲线[{1}],对应的重采样字段[{2}],当前没有勾选",
                                    info.Name, fieldInfo.Name, fieldInfo.RelyField), @"提示", MessageBoxButtons.OK);
                                return false;
                            }
                        }
                    }

                    // Any checked record that gets this far already has checked fields, so this
                    // flag ends up false only when no record is checked.
                    if (!hasReceiveTable)
                    {
                        if (info.Fields.Any(d => d.IsNeedReceive))
                        {
                            hasReceiveTable = true;
                        }
                    }
                }
            }
            if (!hasReceiveTable)
            {
                XtraMessageBox.Show(@"请勾选曲线表及对应的曲线", @"提示", MessageBoxButtons.OK);
                return false;
            }

            return true;
        }

        /// <summary>
        /// WITS0 selections are collected without any validation.
        /// </summary>
        private bool GetWits0Params()
        {
            GetTreeRecoredInfos(Params.Wits0Info.SelectedInfos);

            return true;
        }

        /// <summary>
        /// Replaces the collection's contents with the root nodes' tags, in tree order. The saved
        /// selection therefore becomes the objects edited in the tree.
        /// </summary>
        private void GetTreeRecoredInfos(WitsRecordInfos records)
        {
            records.Infos.Clear();
            foreach (TreeListNode node in curveTree.Nodes)
            {
                records.Infos.Add(node.Tag as WitsRecordInfo);
            }
        }

        /// <summary>
        /// Convert.ToString turns null into "", so a null value yields "".
        /// </summary>
        private string GetTrimStr(object value)
        {
            return Convert.ToString(value).Trim();
        }

        private void Login(bool prompt = true)
        {
            // _isLogin is toggled, so the same button logs in when disconnected and disconnects
            // when logged in, without connecting again; a failed connect always leaves it false.
            _isLogin = !_isLogin;
            if (_isLogin && !ConnectService(prompt))
            {
                _isLogin = false;
            }

            // On disconnect, the uid handlers are detached while the lists are emptied, so
            // clearing does not start a wellbore query. The tree is also reset and the login
            // fields become editable again.
            if (!_isLogin)
            {
                uidWellboreEditor.SelectedIndexChanged -= uidWellboreEditor_SelectedIndexChanged;
                uidEditor.SelectedIndexChanged -= uidEditor_SelectedIndexChanged;
                uidEditor.Text = "";
                uidWellboreEditor.Text = "";
                uidEditor.Properties.Items.Clear();
                uidWellboreEditor.Properties.Items.Clear();
                uidWellboreEditor.SelectedIndexChanged += uidWellboreEditor_SelectedIndexChanged;
                uidEditor.SelectedIndexChanged += uidEditor_SelectedIndexChanged;
                ChangeTreeToWitsml();
                SetControlEnable();
                return;
            }

            // Connection history is saved only after a successful connect.
            SaveRtDataRecord();
            var ids = objWrapper.GetWellIds();
            if (ids == null)
            {
                return;
            }
            uidEditor.Properties.Items.Clear();
            uidWellboreEditor.Properties.Items.Clear();
            uidEditor.Properties.Items.AddRange(ids);

            SetControlEnable();
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            Login(true);
        }

        /// <summary>
        /// While connected, the button reads as disconnect and the version, server, user and
        /// password fields are read-only. Changing them would not affect the open connection.
        /// </summary>
        private void SetControlEnable()
        {
            btnLogin.Text = _isLogin ? "断开" : "登录";
            versionEditor.Properties.ReadOnly = _isLogin;
            serverEditor.Properties.ReadOnly = _isLogin;
            userEditror.Properties.ReadOnly = _isLogin;
            passwordEditor.Properties.ReadOnly = _isLogin;
        }

        /// <summary>
        /// Keeps at most one saved record per version, URL and user. Logging in again as the same
        /// user on the same URL replaces the stored password. The drop-down items are added without
        /// checking for duplicates.
        /// </summary>
        private void SaveRtDataRecord()
        {
            var version = versionEditor.SelectedIndex;
            var url = serverEditor.Text.Trim();
            var user = userEditror.Text;
            var password = passwordEditor.Text;

            RtDataRecordConfig.Instance.ImportFilters.RemoveAll(d => d.VersionNo == version && d.ServiceUrl == url &&
                                                                     d.User == user);

            var record = new RtDataRecord(version, url, user, password);
            RtDataRecordConfig.Instance.ImportFilters.Add(record);
            RtDataRecordConfig.Instance.SaveAllData();
            serverEditor.Properties.Items.Add(url);
            userEditror.Properties.Items.Add(user);
            passwordEditor.Properties.Items.Add(password);
        }

        /// <summary>
        /// Connects with the URL, user and password in Params.WitsmlInfo. A failed Init prompts
        /// only when prompt is true. A service reporting a different URL always prompts and fails.
        /// Success also needs objWrapper for the selected version, which receives the service
        /// wrapper if it has none.
        /// </summary>
        private bool ConnectService(bool prompt = true)
        {
            if (serviceWraper == null)
            {
                serviceWraper = new WitsmlServiceWrapper();
            }
            var info = Params.WitsmlInfo;
            if (info == null)
            {
                return false;
            }
            var ok = serviceWraper.Init(info.ServiceUrl, info.User, info.Password);
            if (!ok)
            {
                if (prompt)
                {
                    MessagePrompt.Message("登录失败！请检查网络连接状态及服务权限设置！", null,
                        string.Format("井:{0}", Params.WellName));
                }
                return false;
            }
            if (serviceWraper.GetUrl() != info.ServiceUrl)
            {
                MessagePrompt.Message("登录失败！服务地址不正确！", null, "提示");
                return false;
            }

            if (objWrapper != null)
            {
                // serviceWraper is the same instance across logins, so an already attached wrapper
                // is the current one.
                if (objWrapper.ServiceWraper == null)
                {
                    objWrapper.ServiceWraper = serviceWraper;
                }
                return true;
            }
            if (prompt)
            {
                MessagePrompt.Message("无法创建对应版本的WITSML数据处理对象！", null, "提示");
            }

            return false;
        }

        /// <summary>
        /// User and password are written straight into Params, and ConnectService reads them there.
        /// </summary>
        private void userEditror_EditValueChanged(object sender, EventArgs e)
        {
            Params.WitsmlInfo.User = Convert.ToString(userEditror.EditValue);
        }

        private void passwordEditor_EditValueChanged(object sender, EventArgs e)
        {
            Params.WitsmlInfo.Password = Convert.ToString(passwordEditor.EditValue);
        }

        /// <summary>
        /// Stores the well uid and reloads the wellbore list for it. A null result leaves the list
        /// empty.
        /// </summary>
        private void uidEditor_SelectedIndexChanged(object sender, EventArgs e)
        {
            var uid = Convert.ToString(uidEditor.EditValue);
            uidWellboreEditor.Properties.Items.Clear();
            Params.WitsmlInfo.UidWell = uid;
            var ids = objWrapper.GetWellboreIds(uid);
            if (ids == null)
            {
                return;
            }
            uidWellboreEditor.Properties.Items.AddRange(ids);
        }

        /// <summary>
        /// Rebuilds the selection from the server: logs, then realtime, then trajectory records.
        /// The saved checks are then applied and the tree is redrawn. Any non-WITS0 version passed
        /// to the refresh gives formatted ranges.
        /// </summary>
        private void uidWellboreEditor_SelectedIndexChanged(object sender, EventArgs e)
        {
            var wellBoreId = Convert.ToString(uidWellboreEditor.EditValue);
            this.curveTree.Nodes.Clear();
            Params.WitsmlInfo.UidWellBore = wellBoreId;
            var uidWell = Params.WitsmlInfo.UidWell;
            Params.WitsmlInfo.SelectedInfos.Infos.Clear();
            Params.WitsmlInfo.SelectedInfos.Infos.AddRange(objWrapper.GetLogInfos(uidWell, wellBoreId, ""));
            Params.WitsmlInfo.SelectedInfos.Infos.AddRange(objWrapper.GetRealtimeInfos(uidWell, wellBoreId));
            Params.WitsmlInfo.SelectedInfos.Infos.AddRange(objWrapper.GetTrajectoryInfos(uidWell, wellBoreId));
            SetLogInfosCheck();
            RefreshWitsConfigTree(Params.WitsmlInfo.SelectedInfos, WitsVersion.WITSML_VER_1_3);
            btnOK.Enabled = Params.WitsmlInfo.SelectedInfos.Infos.Count > 0;
        }

        //根据提供的表名及曲线名 选中相关表及曲线
        private void SetLogInfosCheck()
        {
            // SetLogInfosCheck decides each record's checks in one of two ways. A saved entry with
            // the record's exact name checks the record and its main field. It also checks fields
            // whose Name or SourceName is listed, with case-sensitive matching, and unchecks the
            // rest. Otherwise fields match the combined curve list by their upper-cased names, and
            // the record is checked only if some non-main field matched. For example, a record
            // whose only match is its main field stays unchecked.
            var curvelistAll = _receiveRtDataList.GetAllCurveList();

            foreach (var recordInfo in Params.WitsmlInfo.SelectedInfos.Infos)
            {
                var tableInfo =
                    _receiveRtDataList.ReceiveRtDatas.FirstOrDefault(d => d.TableName == recordInfo.Name);
                if (tableInfo != null)
                {
                    recordInfo.IsNeedReceive = true;
                    foreach (var fieldInfo in recordInfo.Fields)
                    {
                        if (recordInfo.MainField == fieldInfo.Name || recordInfo.MainField == fieldInfo.SourceName)
                        {
                            fieldInfo.IsNeedReceive = true;
                        }
                        else if (tableInfo.CurveList.Contains(fieldInfo.Name) ||
                                 tableInfo.CurveList.Contains(fieldInfo.SourceName))
                        {
                            fieldInfo.IsNeedReceive = true;
                        }
                        else
                        {
                            fieldInfo.IsNeedReceive = false;
                        }
                    }
                }
                else
                {
                    var check = false;
                    foreach (var fieldInfo in recordInfo.Fields)
                    {
                        // The null-conditional makes a null MainField compare unequal, so with no
                        // main field only list matches are checked.
                        if (recordInfo.MainField?.ToUpper() == fieldInfo.Name.ToUpper() ||
                            recordInfo.MainField?.ToUpper() == fieldInfo.SourceName.ToUpper())
                        {
                            fieldInfo.IsNeedReceive = true;
                        }
                        else if (curvelistAll.Contains(fieldInfo.Name.ToUpper()) ||
                                 curvelistAll.Contains(fieldInfo.SourceName.ToUpper()))
                        {
                            fieldInfo.IsNeedReceive = true;
                            check = true;
                        }
                        else
                        {
                            fieldInfo.IsNeedReceive = false;
                        }
                    }

                    recordInfo.IsNeedReceive = check;
                }
            }
        }

        /// <summary>
        /// Picking a user fills in the password saved for the same version, URL and user, if any.
        /// </summary>
        private void userEditror_SelectedIndexChanged(object sender, EventArgs e)
        {
            var version = versionEditor.SelectedIndex;
            var url = serverEditor.Text.Trim();
            var user = userEditror.Text;
            var record =
                RtDataRecordConfig.Instance.ImportFilters.FirstOrDefault(
                    d => d.VersionNo == version && d.ServiceUrl == url && d.User == user);

            if (record != null)
            {
                passwordEditor.Text = record.Password;
            }
        }

        /// <summary>
        /// The first radio item carries true (server mode) and the second false (client mode).
        /// Nothing is stored until Params and its Wits0Info exist.
        /// </summary>
        private void Wits0ModeGroup_EditValueChanged(object sender, EventArgs e)
        {
            if (Params?.Wits0Info == null)
            {
                return;
            }
            Params.Wits0Info.IsServerMode = Convert.ToBoolean(wits0ModeGroup.EditValue);
        }

        private void repositoryItemCom_template_EditValueChanging(object sender, ChangingEventArgs e)
        {
            var node = curveTree.FocusedNode;
            if (node == null)
            {
                return;
            }
            ChangTemplate(node, e.NewValue);
        }

        /// <summary>
        /// Reverses the locking from btnOK_Click and asks the owner to stop the session identified
        /// by SessionID.
        /// </summary>
        private void btn_stop_Click(object sender, EventArgs e)
        {
            curveTree.Enabled = true;
            btnLogin.Enabled = true;
            uidEditor.Enabled = true;
            uidWellboreEditor.Enabled = true;
            btn_stop.Enabled = false;
            btnOK.Enabled = true;
            StopServerEvent.Invoke(SessionID);
        }
    }

    #endregion
}
