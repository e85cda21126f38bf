/*
 * Checks the ScriptPath property editor end to end. A WinForms timer drives Mono's folder dialog
 * while EditValue blocks inside ShowDialog: it selects a folder and presses OK, then does the same
 * and presses Cancel.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ObraVex.Tests
{
    public class EditorTests
    {
        [Fact]
        public void ScriptPathEditor_ReturnsTheChosenFolder_OrTheOldValueOnCancel()
        {
            string chosen = Directory.CreateDirectory(Path.Combine(Ui.StartupDir, "Chosen")).FullName;
            // The editor is looked up through TypeDescriptor, so the test fails unless
            // WorkControl.ScriptPath declares an editor.
            UITypeEditor editor = (UITypeEditor)TypeDescriptor.GetProperties(typeof(WorkControl))["ScriptPath"].GetEditor(typeof(UITypeEditor));
            Assert.Equal(UITypeEditorEditStyle.Modal, editor.GetEditStyle());

            // The timer is armed before EditValue is called because ShowDialog blocks, and the
            // tick fires inside the dialog's modal loop.
            Ui.After(500, () => ChooseFolder(chosen, "OK"));
            Assert.Equal(chosen, editor.EditValue(null, null, "Script"));
            Ui.After(500, () => ChooseFolder(chosen, "Cancel"));
            Assert.Equal("Script", editor.EditValue(null, null, "Script"));
        }

        /// <summary>
        /// Selects path in Mono's folder dialog, under My Computer and its root folder, and clicks button.
        /// </summary>
        private static void ChooseFolder(string path, string button)
        {
            Form dialog = Application.OpenForms.Cast<Form>().Single(f => f.Controls.OfType<TreeView>().Any());
            TreeView tree = dialog.Controls.OfType<TreeView>().Single();
            TreeNode node = tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => "MyComputer://".Equals(n.Tag));
            node.Expand();
            node = node.Nodes.Cast<TreeNode>().Single(n => "/".Equals(n.Tag));
            // For example, "/tmp/app/Chosen" splits into "", tmp, app and Chosen, and the empty
            // segment from the leading slash is dropped.
            foreach (string part in path.Split('/').Where(p => p != ""))
            {
                node.Expand();
                node = node.Nodes.Cast<TreeNode>().Single(n => n.Text == part);
            }
            tree.SelectedNode = node;
            dialog.Controls.OfType<Button>().Single(b => b.Text == button).PerformClick();
        }
    }
}
