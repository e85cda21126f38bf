using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace ObraVex
{
    /// <summary>
    /// ScriptPath 的编辑器：在属性表中用文件夹对话框选择脚本文件夹
    /// </summary>
    public class Editor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Returns the chosen folder on OK, or the value it was given on cancel.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.SelectedPath = value as string;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    return dialog.SelectedPath;
                }
            }
            return value;
        }
    }
}
