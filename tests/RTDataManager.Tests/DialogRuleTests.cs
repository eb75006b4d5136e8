/*
 * Exercises the rules of the attach dialog's curve tree through real UI edits on the shared test
 * UI thread. Each test builds a dialog switched to WITS0 over the default layout, finds field
 * nodes by their FieldInfo tag, and edits cells the way a user would. The tests then read the
 * record and field objects held in node tags to see what followed from each edit. The last test
 * loads small hand-built WITSML layouts through private methods and compares the message box text
 * recorded by Ui with the expected complaint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using RTDataContract.Config;
using RTDataContract.Contract;
using RTDataManager.UI;
using TGSProjectManage;
using Xunit;

namespace RTDataManager.Tests
{
    public class DialogRuleTests
    {
        /// <summary>
        /// One project in a fresh temporary folder, shared by every test, supplies the template
        /// manager each dialog needs.
        /// </summary>
        private static readonly TGSProject Project = new TGSProject(Folders.Temp());

        /// <summary>
        /// A dialog switched to WITS0 by the user, with the default layout in its tree.
        /// </summary>
        private static AttachRTDataDialog Wits0Dialog()
        {
            AttachRTDataDialog dlg = new AttachRTDataDialog();
            dlg.InitTemplateManager(Project.GetTemplateManager());
            dlg.Show();
            // Choosing the first version entry is what switches the dialog to WITS0 and fills its
            // tree with the default layout.
            Sessions.Control<ComboBoxEdit>(dlg, "versionEditor").SelectedIndex = 0;
            return dlg;
        }

        private static TreeListNode Field(TreeList tree, string record, string field)
        {
            // The record is matched by its col_name cell but the field by its tag's Name, so a
            // node is still found by its current name after a rename; First throws when either is
            // missing.
            return tree.Nodes.First(n => (string)n.GetValue("col_name") == record).Nodes.First(n => ((FieldInfo)n.Tag).Name == field);
        }

        /// <summary>
        /// Edits a cell as a user would: focus, open the editor, set its value, post; true when the
        /// cell holds the value afterwards.
        /// </summary>
        private static bool Edit(TreeList tree, TreeListNode node, string column, object value)
        {
            tree.FocusedNode = node;
            tree.FocusedColumn = tree.Columns[column];
            tree.ShowEditor();
            // For a check cell, Edit(tree, node, "是否采样", true) compares "True" with the cell's
            // text; for a refused edit the old value stays and false comes back.
            if (tree.ActiveEditor == null)
            {
                // No editor: cancelled, or a check cell that toggled at once.
                return Convert.ToString(node.GetValue(column)) == Convert.ToString(value);
            }
            // The tree's in-place editors are plain WinForms controls, so each kind is set through
            // its own property.
            NumericUpDown spin = tree.ActiveEditor as NumericUpDown;
            ComboBox combo = tree.ActiveEditor as ComboBox;
            if (spin != null)
            {
                spin.Value = Convert.ToDecimal(value);
            }
            else if (combo != null && combo.DropDownStyle == ComboBoxStyle.DropDownList)
            {
                // A drop-down list only accepts offered items, so an unoffered value fails the
                // test here rather than silently leaving the old one.
                Assert.Contains(value, combo.Items.Cast<object>());
                combo.SelectedItem = value;
            }
            else
            {
                tree.ActiveEditor.Text = Convert.ToString(value);
            }
            // Posting writes the editor value into the node, which is what triggers the dialog's
            // rules; closing then ends the edit before the next focus change.
            tree.PostEditor();
            tree.CloseEditor();
            // Once an editor opened, true is returned without rereading the cell; callers check
            // the outcome through the tag asserts that follow.
            return true;
        }

        [Fact]
        public void RenamesAndSourcesSwapWithinRecord()
        {
            Ui.Run(() =>
            {
                AttachRTDataDialog dlg = Wits0Dialog();
                TreeList tree = Sessions.Control<TreeList>(dlg, "curveTree");
                TreeListNode rop = Field(tree, "WITS01", "ROPA");
                TreeListNode wob = Field(tree, "WITS01", "WOBA");
                WitsRecordInfo record = (WitsRecordInfo)rop.ParentNode.Tag;

                // Taking a name already used in the record swaps names: WOBA's node becomes ROPA,
                // both in its cell and its tag.
                Assert.True(Edit(tree, rop, "col_name", "WOBA"));
                Assert.Equal("WOBA", ((FieldInfo)rop.Tag).Name);
                Assert.Equal("ROPA", wob.GetValue("col_name"));
                Assert.Equal("ROPA", ((FieldInfo)wob.Tag).Name);

                // DMEA is the record's main field here, so renaming it to DEPTH also updates the
                // record's MainField and every field's RelyField and 深度字段 cell.
                Assert.True(Edit(tree, Field(tree, "WITS01", "DMEA"), "col_name", "DEPTH"));
                Assert.Equal("DEPTH", record.MainField);
                Assert.Equal("DEPTH", ((FieldInfo)rop.Tag).RelyField);
                Assert.Equal("DEPTH", rop.GetValue("深度字段"));

                // Positions swap too: the field that held 117 takes over ROPA's old position 113.
                Assert.True(Edit(tree, rop, "col_pos", 117));
                Assert.Equal("117", ((FieldInfo)rop.Tag).SourceName);
                Assert.Equal("113", ((FieldInfo)wob.Tag).SourceName);
                Assert.Equal("113", wob.GetValue("col_pos"));
                dlg.Close();
            });
        }

        [Fact]
        public void UnitsTemplateAndNumbersFollowEdits()
        {
            Ui.Run(() =>
            {
                AttachRTDataDialog dlg = Wits0Dialog();
                TreeList tree = Sessions.Control<TreeList>(dlg, "curveTree");
                TreeListNode spp = Field(tree, "WITS01", "SPPA");
                FieldInfo fi = (FieldInfo)spp.Tag;
                Assert.Equal(0.001, fi.Coefficient, 9);

                // Picking psi as the receiving unit recomputes the coefficient from the old 0.001
                // to 0.006894757.
                Assert.True(Edit(tree, spp, "col_unitRt", "psi"));
                Assert.Equal("psi", fi.Unit);
                Assert.Equal(0.006894757, fi.Coefficient, 9);
                Assert.Equal(0.006894757, (double)spp.GetValue("col_coefficient"), 9);

                // Switching the system unit to kPa scales the coefficient by 1000, to 6.894757.
                Assert.True(Edit(tree, spp, "col_unitsys", "kPa"));
                Assert.Equal(6.894757, fi.Coefficient, 9);

                // The 通用曲线 template has no system unit, so SysUnit becomes empty and the
                // coefficient falls back to 1.
                Assert.True(Edit(tree, spp, "col_template", "通用曲线"));
                Assert.Equal("通用曲线", fi.LogTemplate);
                Assert.Equal("", fi.SysUnit);
                Assert.Equal(1.0, fi.Coefficient);

                Assert.True(Edit(tree, spp, "col_coefficient", 2.5));
                Assert.Equal(2.5, fi.Coefficient);
                Assert.True(Edit(tree, spp, "col_zeroLength", "1.5"));
                Assert.Equal(1.5, fi.ZeroLength);
                // Text that does not parse leaves a zero length of 0, not the previous 1.5.
                Assert.True(Edit(tree, spp, "col_zeroLength", "x"));
                Assert.Equal(0, fi.ZeroLength);
                dlg.Close();
            });
        }

        [Fact]
        public void ResampleRelyAndDepthTableEditsAndTheirLocks()
        {
            Ui.Run(() =>
            {
                AttachRTDataDialog dlg = Wits0Dialog();
                TreeList tree = Sessions.Control<TreeList>(dlg, "curveTree");
                TreeListNode dbtm = Field(tree, "WITS01", "DBTM");
                TreeListNode recordNode = dbtm.ParentNode;
                WitsRecordInfo record = (WitsRecordInfo)recordNode.Tag;

                // The depth field stays locked until the field is marked for resampling, so this
                // edit is refused and the cell keeps its value.
                Assert.False(Edit(tree, dbtm, "深度字段", "DMEA"));
                Assert.True(Edit(tree, dbtm, "是否采样", true));
                Assert.Contains("DBTM", record.Resample.SampleFields);
                Assert.True(Edit(tree, dbtm, "深度字段", "DMEA"));
                Assert.Equal("DMEA", ((FieldInfo)dbtm.Tag).RelyField);
                Assert.True(Edit(tree, dbtm, "是否采样", false));
                Assert.DoesNotContain("DBTM", record.Resample.SampleFields);

                // A depth table can only be set on a record node and a unit only on a field node;
                // the reverse edits are refused.
                Assert.False(Edit(tree, dbtm, "col_depthTable", "WITS07"));
                Assert.False(Edit(tree, recordNode, "col_unitRt", "m"));
                Assert.True(Edit(tree, recordNode, "col_depthTable", "WITS07"));
                Assert.Equal("WITS07", record.DepthTable);

                // The record starts checked and DBTM unchecked, so one toggle each flips
                // IsNeedReceive to false and true.
                tree.ToggleNodeCheck(recordNode);
                Assert.False(record.IsNeedReceive);
                tree.ToggleNodeCheck(dbtm);
                Assert.True(((FieldInfo)dbtm.Tag).IsNeedReceive);
                dlg.Close();
            });
        }

        /// <summary>
        /// A WITSML record R (main field md, curves a and b) and a record D.
        /// </summary>
        private static WitsRecordInfos Records(bool r, bool md, bool a, bool b, string depthTable = null, bool d = false, string rely = null)
        {
            // R's main field is md; a rely name also puts a in R's resample list, as the dialog
            // does when resampling is checked.
            WitsRecordInfo rec = new WitsRecordInfo { Name = "R", MainField = "md", IsNeedReceive = r, DepthTable = depthTable };
            rec.Fields.Add(new FieldInfo { Name = "md", SourceName = "md", IsNeedReceive = md });
            rec.Fields.Add(new FieldInfo { Name = "a", SourceName = "a", IsNeedReceive = a, RelyField = rely });
            rec.Fields.Add(new FieldInfo { Name = "b", SourceName = "b", IsNeedReceive = b });
            if (rely != null)
            {
                rec.Resample.SampleFields.Add("a");
            }
            WitsRecordInfo dep = new WitsRecordInfo { Name = "D", MainField = "md", IsNeedReceive = d };
            dep.Fields.Add(new FieldInfo { Name = "md", SourceName = "md", IsNeedReceive = d });
            dep.Fields.Add(new FieldInfo { Name = "dept", SourceName = "dept", IsNeedReceive = d });
            return new WitsRecordInfos { Infos = { rec, dep } };
        }

        [Fact]
        public void WitsmlSelectionChecksTellWhatIsMissing()
        {
            // Each layout maps to the exact message GetWitsmlParams should show, with empty text
            // meaning it accepts the layout.
            Dictionary<WitsRecordInfos, string> cases = new Dictionary<WitsRecordInfos, string>
            {
                { Records(false, true, true, false), "请勾选曲线表" },
                { Records(true, false, true, false), "表[R]没有勾选主字段[md]" },
                { Records(true, true, false, false), "表[R]只勾选了主字段[md]" },
                { Records(true, true, true, false, "D"), "表[R]对应的深度表[D]没有勾选" },
                { Records(true, true, true, false, "D", true, "x"), "表[R]中的曲线[a],对应的重采样字段[x],当前没有勾选" },
                { Records(false, false, false, false), "请勾选曲线表及对应的曲线" },
                { Records(true, true, true, false, "D", true, "dept"), "" },
            };
            // A trajectory whose md field the user renamed: its main field follows the name.
            WitsRecordInfos renamed = Records(true, true, true, false);
            // For a Well record, renaming the md field to MD must still count as the main field
            // being checked.
            renamed.Infos[0].DataType = RTDataType.Well;
            renamed.Infos[0].Fields[0].Name = "MD";
            cases.Add(renamed, "");
            // Clears messages left by earlier tests so only this loop's boxes are compared.
            Ui.TakeMessages();
            foreach (KeyValuePair<WitsRecordInfos, string> c in cases)
            {
                bool ok = Ui.Run(() =>
                {
                    AttachRTDataDialog dlg = new AttachRTDataDialog();
                    dlg.InitTemplateManager(Project.GetTemplateManager());
                    dlg.Params.Version = WitsVersion.WITSML_VER_1_3;
                    // The private tree refresh loads the layout as if read from a WITSML source;
                    // the check then runs on it and any complaint appears as a message box that Ui
                    // answers and records.
                    Priv.Call(dlg, "RefreshWitsConfigTree", c.Key, WitsVersion.WITSML_VER_1_3);
                    return (bool)Priv.Call(dlg, "GetWitsmlParams");
                });
                Assert.Equal(c.Value, Ui.TakeMessages());
                Assert.Equal(c.Value == "", ok);
            }
        }
    }
}
