// Stand-in for AppSdk's CtrlSet: sets a property on controls as a runner's message asks.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace AppSdk
{
    public class CtrlSet
    {
        /// <summary>
        /// data is "controlType[§]property[§]value": every control of that type name on the form that
        /// holds ctrl (ctrl itself when it has none) gets the property set from the value's text.
        /// </summary>
        public static void EditCtrlAttr(Control ctrl, string data, IntPtr dwData)
        {
            string[] parts = data.Split(new string[] { "[§]" }, StringSplitOptions.None);
            EditAll(ctrl.FindForm() ?? ctrl, parts[0], parts[1], parts[2]);
        }

        private static void EditAll(Control ctrl, string controlType, string property, string value)
        {
            if (ctrl.GetType().Name == controlType)
            {
                PropertyDescriptor descriptor = TypeDescriptor.GetProperties(ctrl)[property];
                if (descriptor == null)
                {
                    throw new ArgumentException(controlType + " 没有属性 " + property);
                }
                descriptor.SetValue(ctrl, descriptor.Converter.ConvertFromString(value));
            }
            foreach (Control child in ctrl.Controls)
            {
                EditAll(child, controlType, property, value);
            }
        }
    }
}
