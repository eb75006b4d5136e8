namespace RTDataManager.UI
{
    partial class AttachRTDataDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.wits0ModeGroup = new DevExpress.XtraEditors.RadioGroup();
            this.curveTree = new DevExpress.XtraTreeList.TreeList();
            this.col_name = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.col_pos = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.col_template = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.col_unitRt = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.col_unitsys = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.col_coefficient = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.repositoryItemSpinEdit = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
            this.col_strat = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.col_end = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.是否采样 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.深度字段 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.col_depthTable = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.repositoryText = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.repositoryCheck = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.repositorySpinInt = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
            this.repositoryComboRely = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.repositoryComboSource = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.repositoryItemCom_template = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.Com_depthTab = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.uidWellboreEditor = new DevExpress.XtraEditors.ComboBoxEdit();
            this.uidEditor = new DevExpress.XtraEditors.ComboBoxEdit();
            this.directLoginEdit = new DevExpress.XtraEditors.CheckEdit();
            this.btnLogin = new DevExpress.XtraEditors.SimpleButton();
            this.passwordEditor = new DevExpress.XtraEditors.ComboBoxEdit();
            this.userEditror = new DevExpress.XtraEditors.ComboBoxEdit();
            this.serverEditor = new DevExpress.XtraEditors.ComboBoxEdit();
            this.versionEditor = new DevExpress.XtraEditors.ComboBoxEdit();
            this.btn_stop = new DevExpress.XtraEditors.SimpleButton();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.loginGroup = new DevExpress.XtraLayout.LayoutControlGroup();
            this.versionItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.serverItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.userItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.passwordItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.wits0ModeGroupItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.importSettingGroup = new DevExpress.XtraLayout.LayoutControlGroup();
            this.uiidWellItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.uidWellBoreItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem3 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.curveListGroup = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem2 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem6 = new DevExpress.XtraLayout.LayoutControlItem();
            this.ipportValidation = new DevExpress.XtraEditors.DXErrorProvider.DXValidationProvider(this.components);
            this.col_zeroLength = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.wits0ModeGroup.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.curveTree)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryText)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryCheck)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositorySpinInt)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryComboRely)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryComboSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCom_template)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Com_depthTab)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uidWellboreEditor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uidEditor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.directLoginEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.passwordEditor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.userEditror.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.serverEditor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.versionEditor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.loginGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.versionItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.serverItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.userItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.passwordItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.wits0ModeGroupItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.importSettingGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uiidWellItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uidWellBoreItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.curveListGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ipportValidation)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutControl1
            // 
            this.layoutControl1.Controls.Add(this.wits0ModeGroup);
            this.layoutControl1.Controls.Add(this.curveTree);
            this.layoutControl1.Controls.Add(this.btnCancel);
            this.layoutControl1.Controls.Add(this.btnOK);
            this.layoutControl1.Controls.Add(this.uidWellboreEditor);
            this.layoutControl1.Controls.Add(this.uidEditor);
            this.layoutControl1.Controls.Add(this.directLoginEdit);
            this.layoutControl1.Controls.Add(this.btnLogin);
            this.layoutControl1.Controls.Add(this.passwordEditor);
            this.layoutControl1.Controls.Add(this.userEditror);
            this.layoutControl1.Controls.Add(this.serverEditor);
            this.layoutControl1.Controls.Add(this.versionEditor);
            this.layoutControl1.Controls.Add(this.btn_stop);
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl1.Location = new System.Drawing.Point(0, 0);
            this.layoutControl1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(1378, 319, 425, 500);
            this.layoutControl1.Root = this.layoutControlGroup1;
            this.layoutControl1.Size = new System.Drawing.Size(1138, 659);
            this.layoutControl1.TabIndex = 0;
            this.layoutControl1.Text = "layoutControl1";
            // 
            // wits0ModeGroup
            // 
            this.wits0ModeGroup.Location = new System.Drawing.Point(882, 91);
            this.wits0ModeGroup.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.wits0ModeGroup.Name = "wits0ModeGroup";
            this.wits0ModeGroup.Properties.Columns = 1;
            this.wits0ModeGroup.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(true, "服务端模式"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(false, "客户端模式")});
            this.wits0ModeGroup.Size = new System.Drawing.Size(232, 56);
            this.wits0ModeGroup.StyleController = this.layoutControl1;
            this.wits0ModeGroup.TabIndex = 19;
            this.wits0ModeGroup.EditValueChanged += new System.EventHandler(this.Wits0ModeGroup_EditValueChanged);
            // 
            // curveTree
            // 
            this.curveTree.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.col_name,
            this.col_pos,
            this.col_template,
            this.col_unitRt,
            this.col_unitsys,
            this.col_coefficient,
            this.col_strat,
            this.col_end,
            this.是否采样,
            this.深度字段,
            this.col_depthTable,
            this.col_zeroLength});
            this.curveTree.Cursor = System.Windows.Forms.Cursors.Default;
            this.curveTree.Location = new System.Drawing.Point(24, 285);
            this.curveTree.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.curveTree.Name = "curveTree";
            this.curveTree.OptionsView.ShowCheckBoxes = true;
            this.curveTree.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryText,
            this.repositoryCheck,
            this.repositorySpinInt,
            this.repositoryComboRely,
            this.repositoryComboSource,
            this.repositoryItemCom_template,
            this.repositoryItemSpinEdit,
            this.Com_depthTab});
            this.curveTree.Size = new System.Drawing.Size(1090, 317);
            this.curveTree.TabIndex = 18;
            this.curveTree.CustomNodeCellEdit += new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(this.curveTree_CustomNodeCellEdit);
            this.curveTree.CustomNodeCellEditForEditing += new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(this.curveTree_CustomNodeCellEditForEditing);
            this.curveTree.AfterCheckNode += new DevExpress.XtraTreeList.NodeEventHandler(this.curveTree_AfterCheckNode);
            this.curveTree.CustomDrawNodeCheckBox += new DevExpress.XtraTreeList.CustomDrawNodeCheckBoxEventHandler(this.curveTree_CustomDrawNodeCheckBox);
            this.curveTree.CellValueChanged += new DevExpress.XtraTreeList.CellValueChangedEventHandler(this.curveTree_CellValueChanged);
            this.curveTree.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.curveTree_ShowingEditor);
            // 
            // col_name
            // 
            this.col_name.AppearanceCell.Options.UseTextOptions = true;
            this.col_name.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.col_name.AppearanceHeader.Options.UseTextOptions = true;
            this.col_name.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.col_name.Caption = "选择";
            this.col_name.FieldName = "名称";
            this.col_name.MinWidth = 34;
            this.col_name.Name = "col_name";
            this.col_name.Visible = true;
            this.col_name.VisibleIndex = 0;
            this.col_name.Width = 173;
            // 
            // col_pos
            // 
            this.col_pos.AppearanceCell.Options.UseTextOptions = true;
            this.col_pos.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.col_pos.AppearanceHeader.Options.UseTextOptions = true;
            this.col_pos.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.col_pos.Caption = "数据来源";
            this.col_pos.FieldName = "数据位置";
            this.col_pos.Name = "col_pos";
            this.col_pos.OptionsColumn.ReadOnly = true;
            this.col_pos.Visible = true;
            this.col_pos.VisibleIndex = 1;
            this.col_pos.Width = 56;
            // 
            // col_template
            // 
            this.col_template.Caption = "模板";
            this.col_template.FieldName = "模板";
            this.col_template.Name = "col_template";
            this.col_template.Visible = true;
            this.col_template.VisibleIndex = 4;
            this.col_template.Width = 90;
            // 
            // col_unitRt
            // 
            this.col_unitRt.Caption = "单位<RT>";
            this.col_unitRt.FieldName = "单位<RT>";
            this.col_unitRt.Name = "col_unitRt";
            this.col_unitRt.Visible = true;
            this.col_unitRt.VisibleIndex = 5;
            this.col_unitRt.Width = 72;
            // 
            // col_unitsys
            // 
            this.col_unitsys.Caption = "单位(SYS)";
            this.col_unitsys.FieldName = "单位(SYS)";
            this.col_unitsys.Name = "col_unitsys";
            this.col_unitsys.Visible = true;
            this.col_unitsys.VisibleIndex = 6;
            this.col_unitsys.Width = 65;
            // 
            // col_coefficient
            // 
            this.col_coefficient.Caption = "转换系数";
            this.col_coefficient.ColumnEdit = this.repositoryItemSpinEdit;
            this.col_coefficient.FieldName = "转换系数";
            this.col_coefficient.Name = "col_coefficient";
            this.col_coefficient.Visible = true;
            this.col_coefficient.VisibleIndex = 7;
            this.col_coefficient.Width = 76;
            // 
            // repositoryItemSpinEdit
            // 
            this.repositoryItemSpinEdit.AutoHeight = false;
            this.repositoryItemSpinEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemSpinEdit.Name = "repositoryItemSpinEdit";
            // 
            // col_strat
            // 
            this.col_strat.Caption = "开始深度/时间";
            this.col_strat.FieldName = "开始深度";
            this.col_strat.Name = "col_strat";
            this.col_strat.OptionsColumn.AllowEdit = false;
            this.col_strat.Visible = true;
            this.col_strat.VisibleIndex = 8;
            this.col_strat.Width = 90;
            // 
            // col_end
            // 
            this.col_end.Caption = "结束深度/时间";
            this.col_end.FieldName = "结束深度";
            this.col_end.Name = "col_end";
            this.col_end.OptionsColumn.AllowEdit = false;
            this.col_end.Visible = true;
            this.col_end.VisibleIndex = 9;
            this.col_end.Width = 103;
            // 
            // 是否采样
            // 
            this.是否采样.Caption = "是否采样";
            this.是否采样.FieldName = "是否采样";
            this.是否采样.Name = "是否采样";
            this.是否采样.Visible = true;
            this.是否采样.VisibleIndex = 2;
            this.是否采样.Width = 62;
            // 
            // 深度字段
            // 
            this.深度字段.Caption = "深度字段";
            this.深度字段.FieldName = "深度字段";
            this.深度字段.Name = "深度字段";
            this.深度字段.Visible = true;
            this.深度字段.VisibleIndex = 3;
            this.深度字段.Width = 62;
            // 
            // col_depthTable
            // 
            this.col_depthTable.Caption = "深度来源";
            this.col_depthTable.FieldName = "深度来源";
            this.col_depthTable.Name = "col_depthTable";
            this.col_depthTable.Visible = true;
            this.col_depthTable.VisibleIndex = 10;
            // 
            // repositoryText
            // 
            this.repositoryText.Name = "repositoryText";
            // 
            // repositoryCheck
            // 
            this.repositoryCheck.AutoHeight = false;
            this.repositoryCheck.Name = "repositoryCheck";
            // 
            // repositorySpinInt
            // 
            this.repositorySpinInt.AutoHeight = false;
            this.repositorySpinInt.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositorySpinInt.IsFloatValue = false;
            this.repositorySpinInt.Mask.EditMask = "d";
            this.repositorySpinInt.MaxValue = new decimal(new int[] {
            100000000,
            0,
            0,
            0});
            this.repositorySpinInt.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.repositorySpinInt.Name = "repositorySpinInt";
            // 
            // repositoryComboRely
            // 
            this.repositoryComboRely.AutoHeight = false;
            this.repositoryComboRely.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryComboRely.Name = "repositoryComboRely";
            this.repositoryComboRely.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.repositoryComboRely.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.repositoryComboRely_EditValueChanging);
            // 
            // repositoryComboSource
            // 
            this.repositoryComboSource.AutoHeight = false;
            this.repositoryComboSource.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryComboSource.Name = "repositoryComboSource";
            this.repositoryComboSource.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // repositoryItemCom_template
            // 
            this.repositoryItemCom_template.AutoHeight = false;
            this.repositoryItemCom_template.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemCom_template.Name = "repositoryItemCom_template";
            this.repositoryItemCom_template.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.repositoryItemCom_template.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.repositoryItemCom_template_EditValueChanging);
            // 
            // Com_depthTab
            // 
            this.Com_depthTab.AutoHeight = false;
            this.Com_depthTab.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.Com_depthTab.Name = "Com_depthTab";
            this.Com_depthTab.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(1002, 618);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(124, 29);
            this.btnCancel.StyleController = this.layoutControl1;
            this.btnCancel.TabIndex = 17;
            this.btnCancel.Text = "取消";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(12, 618);
            this.btnOK.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(114, 29);
            this.btnOK.StyleController = this.layoutControl1;
            this.btnOK.TabIndex = 16;
            this.btnOK.Text = "开始接收";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // uidWellboreEditor
            // 
            this.uidWellboreEditor.Location = new System.Drawing.Point(104, 218);
            this.uidWellboreEditor.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.uidWellboreEditor.Name = "uidWellboreEditor";
            this.uidWellboreEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.uidWellboreEditor.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.uidWellboreEditor.Size = new System.Drawing.Size(420, 20);
            this.uidWellboreEditor.StyleController = this.layoutControl1;
            this.uidWellboreEditor.TabIndex = 11;
            this.uidWellboreEditor.SelectedIndexChanged += new System.EventHandler(this.uidWellboreEditor_SelectedIndexChanged);
            // 
            // uidEditor
            // 
            this.uidEditor.Location = new System.Drawing.Point(104, 194);
            this.uidEditor.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.uidEditor.Name = "uidEditor";
            this.uidEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.uidEditor.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.uidEditor.Size = new System.Drawing.Size(420, 20);
            this.uidEditor.StyleController = this.layoutControl1;
            this.uidEditor.TabIndex = 10;
            this.uidEditor.SelectedIndexChanged += new System.EventHandler(this.uidEditor_SelectedIndexChanged);
            // 
            // directLoginEdit
            // 
            this.directLoginEdit.Location = new System.Drawing.Point(488, 91);
            this.directLoginEdit.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.directLoginEdit.Name = "directLoginEdit";
            this.directLoginEdit.Properties.Caption = "免密登录";
            this.directLoginEdit.Size = new System.Drawing.Size(310, 19);
            this.directLoginEdit.StyleController = this.layoutControl1;
            this.directLoginEdit.TabIndex = 9;
            // 
            // btnLogin
            // 
            this.btnLogin.Location = new System.Drawing.Point(407, 91);
            this.btnLogin.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new System.Drawing.Size(77, 56);
            this.btnLogin.StyleController = this.layoutControl1;
            this.btnLogin.TabIndex = 8;
            this.btnLogin.Text = "登录";
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // passwordEditor
            // 
            this.passwordEditor.Location = new System.Drawing.Point(104, 115);
            this.passwordEditor.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.passwordEditor.Name = "passwordEditor";
            this.passwordEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.passwordEditor.Properties.UseSystemPasswordChar = true;
            this.passwordEditor.Size = new System.Drawing.Size(299, 20);
            this.passwordEditor.StyleController = this.layoutControl1;
            this.passwordEditor.TabIndex = 7;
            this.passwordEditor.EditValueChanged += new System.EventHandler(this.passwordEditor_EditValueChanged);
            // 
            // userEditror
            // 
            this.userEditror.Location = new System.Drawing.Point(104, 91);
            this.userEditror.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.userEditror.Name = "userEditror";
            this.userEditror.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.userEditror.Size = new System.Drawing.Size(299, 20);
            this.userEditror.StyleController = this.layoutControl1;
            this.userEditror.TabIndex = 6;
            this.userEditror.SelectedIndexChanged += new System.EventHandler(this.userEditror_SelectedIndexChanged);
            this.userEditror.EditValueChanged += new System.EventHandler(this.userEditror_EditValueChanged);
            // 
            // serverEditor
            // 
            this.serverEditor.Location = new System.Drawing.Point(104, 67);
            this.serverEditor.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.serverEditor.Name = "serverEditor";
            this.serverEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.serverEditor.Size = new System.Drawing.Size(1010, 20);
            this.serverEditor.StyleController = this.layoutControl1;
            this.serverEditor.TabIndex = 5;
            this.serverEditor.EditValueChanged += new System.EventHandler(this.serverEditor_EditValueChanged);
            // 
            // versionEditor
            // 
            this.versionEditor.Location = new System.Drawing.Point(104, 43);
            this.versionEditor.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.versionEditor.Name = "versionEditor";
            this.versionEditor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.versionEditor.Properties.Items.AddRange(new object[] {
            "WITS0",
            "WITSML1_2",
            "WITSML1_3"});
            this.versionEditor.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.versionEditor.Size = new System.Drawing.Size(1010, 20);
            this.versionEditor.StyleController = this.layoutControl1;
            this.versionEditor.TabIndex = 4;
            this.versionEditor.SelectedIndexChanged += new System.EventHandler(this.versionEditor_SelectedIndexChanged);
            // 
            // btn_stop
            // 
            this.btn_stop.Location = new System.Drawing.Point(130, 618);
            this.btn_stop.Name = "btn_stop";
            this.btn_stop.Size = new System.Drawing.Size(118, 29);
            this.btn_stop.StyleController = this.layoutControl1;
            this.btn_stop.TabIndex = 20;
            this.btn_stop.Text = "停止接收";
            this.btn_stop.Click += new System.EventHandler(this.btn_stop_Click);
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.loginGroup,
            this.importSettingGroup,
            this.curveListGroup,
            this.layoutControlItem5,
            this.emptySpaceItem2,
            this.layoutControlItem4,
            this.layoutControlItem6});
            this.layoutControlGroup1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup1.Name = "Root";
            this.layoutControlGroup1.OptionsItemText.TextToControlDistance = 4;
            this.layoutControlGroup1.Size = new System.Drawing.Size(1138, 659);
            this.layoutControlGroup1.TextVisible = false;
            // 
            // loginGroup
            // 
            this.loginGroup.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.versionItem,
            this.serverItem,
            this.userItem,
            this.layoutControlItem1,
            this.passwordItem,
            this.layoutControlItem2,
            this.wits0ModeGroupItem});
            this.loginGroup.Location = new System.Drawing.Point(0, 0);
            this.loginGroup.Name = "loginGroup";
            this.loginGroup.OptionsItemText.TextToControlDistance = 4;
            this.loginGroup.Size = new System.Drawing.Size(1118, 151);
            this.loginGroup.Text = "登录";
            // 
            // versionItem
            // 
            this.versionItem.Control = this.versionEditor;
            this.versionItem.Location = new System.Drawing.Point(0, 0);
            this.versionItem.Name = "versionItem";
            this.versionItem.Size = new System.Drawing.Size(1094, 24);
            this.versionItem.Text = "版本号：";
            this.versionItem.TextSize = new System.Drawing.Size(76, 14);
            // 
            // serverItem
            // 
            this.serverItem.Control = this.serverEditor;
            this.serverItem.Location = new System.Drawing.Point(0, 24);
            this.serverItem.Name = "serverItem";
            this.serverItem.Size = new System.Drawing.Size(1094, 24);
            this.serverItem.Text = "服务器地址：";
            this.serverItem.TextSize = new System.Drawing.Size(76, 14);
            // 
            // userItem
            // 
            this.userItem.Control = this.userEditror;
            this.userItem.Location = new System.Drawing.Point(0, 48);
            this.userItem.Name = "userItem";
            this.userItem.Size = new System.Drawing.Size(383, 24);
            this.userItem.Text = "用户名：";
            this.userItem.TextSize = new System.Drawing.Size(76, 14);
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.btnLogin;
            this.layoutControlItem1.ControlAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.layoutControlItem1.Location = new System.Drawing.Point(383, 48);
            this.layoutControlItem1.MaxSize = new System.Drawing.Size(81, 60);
            this.layoutControlItem1.MinSize = new System.Drawing.Size(81, 60);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Size = new System.Drawing.Size(81, 60);
            this.layoutControlItem1.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem1.TextVisible = false;
            this.layoutControlItem1.TrimClientAreaToControl = false;
            // 
            // passwordItem
            // 
            this.passwordItem.Control = this.passwordEditor;
            this.passwordItem.Location = new System.Drawing.Point(0, 72);
            this.passwordItem.Name = "passwordItem";
            this.passwordItem.Size = new System.Drawing.Size(383, 36);
            this.passwordItem.Text = "密码：";
            this.passwordItem.TextSize = new System.Drawing.Size(76, 14);
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.directLoginEdit;
            this.layoutControlItem2.Location = new System.Drawing.Point(464, 48);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Size = new System.Drawing.Size(314, 60);
            this.layoutControlItem2.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem2.TextVisible = false;
            // 
            // wits0ModeGroupItem
            // 
            this.wits0ModeGroupItem.Control = this.wits0ModeGroup;
            this.wits0ModeGroupItem.Location = new System.Drawing.Point(778, 48);
            this.wits0ModeGroupItem.Name = "wits0ModeGroupItem";
            this.wits0ModeGroupItem.Size = new System.Drawing.Size(316, 60);
            this.wits0ModeGroupItem.Text = "WITS0模式";
            this.wits0ModeGroupItem.TextSize = new System.Drawing.Size(76, 14);
            // 
            // importSettingGroup
            // 
            this.importSettingGroup.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.uiidWellItem,
            this.uidWellBoreItem,
            this.emptySpaceItem3});
            this.importSettingGroup.Location = new System.Drawing.Point(0, 151);
            this.importSettingGroup.Name = "importSettingGroup";
            this.importSettingGroup.OptionsItemText.TextToControlDistance = 4;
            this.importSettingGroup.Size = new System.Drawing.Size(1118, 91);
            this.importSettingGroup.Text = "导入设置";
            // 
            // uiidWellItem
            // 
            this.uiidWellItem.Control = this.uidEditor;
            this.uiidWellItem.Location = new System.Drawing.Point(0, 0);
            this.uiidWellItem.Name = "uiidWellItem";
            this.uiidWellItem.Size = new System.Drawing.Size(504, 24);
            this.uiidWellItem.Text = "uidWell：";
            this.uiidWellItem.TextSize = new System.Drawing.Size(76, 14);
            // 
            // uidWellBoreItem
            // 
            this.uidWellBoreItem.Control = this.uidWellboreEditor;
            this.uidWellBoreItem.Location = new System.Drawing.Point(0, 24);
            this.uidWellBoreItem.Name = "uidWellBoreItem";
            this.uidWellBoreItem.Size = new System.Drawing.Size(504, 24);
            this.uidWellBoreItem.Text = "uidWellBore：";
            this.uidWellBoreItem.TextSize = new System.Drawing.Size(76, 14);
            // 
            // emptySpaceItem3
            // 
            this.emptySpaceItem3.AllowHotTrack = false;
            this.emptySpaceItem3.Location = new System.Drawing.Point(504, 0);
            this.emptySpaceItem3.Name = "emptySpaceItem3";
            this.emptySpaceItem3.Size = new System.Drawing.Size(590, 48);
            this.emptySpaceItem3.TextSize = new System.Drawing.Size(0, 0);
            // 
            // curveListGroup
            // 
            this.curveListGroup.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem3});
            this.curveListGroup.Location = new System.Drawing.Point(0, 242);
            this.curveListGroup.Name = "curveListGroup";
            this.curveListGroup.OptionsItemText.TextToControlDistance = 4;
            this.curveListGroup.Size = new System.Drawing.Size(1118, 364);
            this.curveListGroup.Text = "曲线列表";
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.Control = this.curveTree;
            this.layoutControlItem3.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.Size = new System.Drawing.Size(1094, 321);
            this.layoutControlItem3.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem3.TextVisible = false;
            // 
            // layoutControlItem5
            // 
            this.layoutControlItem5.Control = this.btnCancel;
            this.layoutControlItem5.Location = new System.Drawing.Point(990, 606);
            this.layoutControlItem5.MaxSize = new System.Drawing.Size(128, 33);
            this.layoutControlItem5.MinSize = new System.Drawing.Size(128, 33);
            this.layoutControlItem5.Name = "layoutControlItem5";
            this.layoutControlItem5.Size = new System.Drawing.Size(128, 33);
            this.layoutControlItem5.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem5.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem5.TextVisible = false;
            // 
            // emptySpaceItem2
            // 
            this.emptySpaceItem2.AllowHotTrack = false;
            this.emptySpaceItem2.Location = new System.Drawing.Point(240, 606);
            this.emptySpaceItem2.Name = "emptySpaceItem2";
            this.emptySpaceItem2.Size = new System.Drawing.Size(750, 33);
            this.emptySpaceItem2.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlItem4
            // 
            this.layoutControlItem4.Control = this.btnOK;
            this.layoutControlItem4.Location = new System.Drawing.Point(0, 606);
            this.layoutControlItem4.MaxSize = new System.Drawing.Size(118, 33);
            this.layoutControlItem4.MinSize = new System.Drawing.Size(118, 33);
            this.layoutControlItem4.Name = "layoutControlItem4";
            this.layoutControlItem4.Size = new System.Drawing.Size(118, 33);
            this.layoutControlItem4.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem4.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem4.TextVisible = false;
            // 
            // layoutControlItem6
            // 
            this.layoutControlItem6.Control = this.btn_stop;
            this.layoutControlItem6.Location = new System.Drawing.Point(118, 606);
            this.layoutControlItem6.MinSize = new System.Drawing.Size(91, 26);
            this.layoutControlItem6.Name = "layoutControlItem6";
            this.layoutControlItem6.Size = new System.Drawing.Size(122, 33);
            this.layoutControlItem6.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem6.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem6.TextVisible = false;
            // 
            // col_zeroLength
            // 
            this.col_zeroLength.Caption = "零长";
            this.col_zeroLength.FieldName = "零长";
            this.col_zeroLength.Name = "col_zeroLength";
            this.col_zeroLength.Visible = true;
            this.col_zeroLength.VisibleIndex = 11;
            // 
            // AttachRTDataDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(1138, 659);
            this.Controls.Add(this.layoutControl1);
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "AttachRTDataDialog";
            this.ShowIcon = false;
            this.Text = "实时数据挂接";
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.wits0ModeGroup.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.curveTree)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryText)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryCheck)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositorySpinInt)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryComboRely)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryComboSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCom_template)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Com_depthTab)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uidWellboreEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uidEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.directLoginEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.passwordEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.userEditror.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.serverEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.versionEditor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.loginGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.versionItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.serverItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.userItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.passwordItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.wits0ModeGroupItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.importSettingGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uiidWellItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uidWellBoreItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.curveListGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ipportValidation)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraEditors.CheckEdit directLoginEdit;
        private DevExpress.XtraEditors.SimpleButton btnLogin;
        private DevExpress.XtraEditors.ComboBoxEdit passwordEditor;
        private DevExpress.XtraEditors.ComboBoxEdit userEditror;
        private DevExpress.XtraEditors.ComboBoxEdit serverEditor;
        private DevExpress.XtraEditors.ComboBoxEdit versionEditor;
        private DevExpress.XtraLayout.LayoutControlGroup loginGroup;
        private DevExpress.XtraLayout.LayoutControlItem versionItem;
        private DevExpress.XtraLayout.LayoutControlItem serverItem;
        private DevExpress.XtraLayout.LayoutControlItem userItem;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraLayout.LayoutControlItem passwordItem;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraEditors.ComboBoxEdit uidWellboreEditor;
        private DevExpress.XtraEditors.ComboBoxEdit uidEditor;
        private DevExpress.XtraLayout.LayoutControlGroup importSettingGroup;
        private DevExpress.XtraLayout.LayoutControlItem uiidWellItem;
        private DevExpress.XtraLayout.LayoutControlItem uidWellBoreItem;
        private DevExpress.XtraLayout.LayoutControlGroup curveListGroup;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem2;
        private DevExpress.XtraTreeList.TreeList curveTree;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colName;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryText;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryCheck;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colPosition;
        private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit repositorySpinInt;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryComboRely;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryComboSource;
        private DevExpress.XtraTreeList.Columns.TreeListColumn col_name;
        private DevExpress.XtraTreeList.Columns.TreeListColumn col_pos;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn col_template;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemCom_template;
        private DevExpress.XtraTreeList.Columns.TreeListColumn col_unitRt;
        private DevExpress.XtraTreeList.Columns.TreeListColumn col_unitsys;
        private DevExpress.XtraTreeList.Columns.TreeListColumn col_coefficient;
        private DevExpress.XtraTreeList.Columns.TreeListColumn col_strat;
        private DevExpress.XtraTreeList.Columns.TreeListColumn col_end;
        private DevExpress.XtraTreeList.Columns.TreeListColumn 是否采样;
        private DevExpress.XtraTreeList.Columns.TreeListColumn 深度字段;
        private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit repositoryItemSpinEdit;
        private DevExpress.XtraEditors.DXErrorProvider.DXValidationProvider ipportValidation;
        private DevExpress.XtraEditors.RadioGroup wits0ModeGroup;
        private DevExpress.XtraLayout.LayoutControlItem wits0ModeGroupItem;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem3;
        private DevExpress.XtraTreeList.Columns.TreeListColumn col_depthTable;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox Com_depthTab;
        private DevExpress.XtraEditors.SimpleButton btn_stop;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem6;
        private DevExpress.XtraTreeList.Columns.TreeListColumn col_zeroLength;
    }
}
