/*
 * Drives 主窗口 and 定时设置 as a user would. The first test checks the default ScriptPath and checks
 * that the timer button opens the dialog modally and disposes it after Cancel. The second test
 * seeds RunConfig.ini and checks that the dialog loads those values, that OK writes every field
 * and that Cancel writes nothing.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ObraVex.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void MainWindow_BindsScriptFolder_AndOpensTimerSettingsModally()
        {
            using (主窗口 window = new 主窗口())
            {
                window.Show();
                Assert.Equal("Script", Ui.Find<WorkControl>(window, "workControl").ScriptPath);
                定时设置 dialog = null;
                // PerformClick blocks in ShowDialog, so the checks run from a timer tick inside
                // the modal loop. dialog is captured there so that it can be checked after the
                // click returns.
                Ui.After(300, () =>
                {
                    dialog = Application.OpenForms.OfType<定时设置>().Single();
                    Assert.True(dialog.Modal);
                    Ui.Find<Button>(dialog, "btnCancel").PerformClick();
                });

                Ui.Find<Button>(window, "btnTimerSettings").PerformClick();
                // The click handler's using block has disposed the dialog by the time PerformClick
                // returns.
                Assert.True(dialog.IsDisposed);
            }
        }

        [Fact]
        public void TimerSettings_LoadsSavedValues_OkSavesThemAll_CancelSavesNothing()
        {
            // The values are seeded through the shared 主窗口.iniFile, which is the same file the
            // dialog loads from.
            AppSdk.IniFile ini = 主窗口.iniFile;
            ini.IniWriteValue("定时设置", "定时方式", "间隔运行");
            ini.IniWriteValue("定时设置", "间隔分钟", "35");
            ini.IniWriteValue("定时设置", "启用最大执行次数", "是");
            ini.IniWriteValue("定时设置", "最大执行次数", "7");
            using (定时设置 dialog = new 定时设置())
            {
                dialog.Show();
                Assert.True(Ui.Find<RadioButton>(dialog, "rbEveryTime").Checked);
                Assert.Equal("35", Ui.Find<TextBox>(dialog, "txtMinutes").Text);
                Assert.True(Ui.Find<CheckBox>(dialog, "cbIsLimit").Checked);
                Assert.Equal("7", Ui.Find<TextBox>(dialog, "txtMaxNum").Text);

                Ui.Find<RadioButton>(dialog, "rbEveryDay").Checked = true;
                Ui.Find<DateTimePicker>(dialog, "dtpTime").Text = "08:30";
                Ui.Find<CheckBox>(dialog, "cbIsLimit").Checked = false;
                Ui.Find<Button>(dialog, "btnOK").PerformClick();
                Assert.Equal(DialogResult.OK, dialog.DialogResult);
            }
            Assert.Equal("每天运行", ini.IniReadValue("定时设置", "定时方式"));
            Assert.Equal("08:30", ini.IniReadValue("定时设置", "每天时间"));
            // 间隔分钟 keeps 35 although the daily mode was chosen, so OK writes each field and not
            // only the active mode's fields.
            Assert.Equal("35", ini.IniReadValue("定时设置", "间隔分钟"));
            Assert.Equal("否", ini.IniReadValue("定时设置", "启用最大执行次数"));
            Assert.Equal("7", ini.IniReadValue("定时设置", "最大执行次数"));
            // 指定时间 was never seeded, so a non-empty value shows that OK writes it too.
            Assert.NotEqual("", ini.IniReadValue("定时设置", "指定时间"));

            using (定时设置 dialog = new 定时设置())
            {
                dialog.Show();
                Assert.True(Ui.Find<RadioButton>(dialog, "rbEveryDay").Checked);
                Assert.Equal("08:30", Ui.Find<DateTimePicker>(dialog, "dtpTime").Text);
                Ui.Find<TextBox>(dialog, "txtMaxNum").Text = "9";
                Ui.Find<Button>(dialog, "btnCancel").PerformClick();
            }
            // The 9 typed before Cancel never reached the file.
            Assert.Equal("7", ini.IniReadValue("定时设置", "最大执行次数"));
        }
    }
}
