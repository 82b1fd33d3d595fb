/*
 * Opens each of SMSMsgBox's four one-argument boxes and answers it like a user through a WinForms
 * timer that clicks the modal form's accept button. The test then checks that the result is OK and
 * that the caption is the default for that kind of box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CommonLIB;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Shares a collection with the WinAPI tests, and xUnit runs the tests of one collection one
    /// after another, never in parallel.
    /// </summary>
    [Collection("Windows Forms")]
    public class SMSMsgBoxTests
    {
        /// <summary>
        /// 像用户一样用默认按钮回答打开的消息框，返回其标题
        /// </summary>
        private static DialogResult Answer(Func<DialogResult> show, out string caption)
        {
            string seen = null;
            // A WinForms timer ticks on the message loop that the modal box runs, so the handler
            // fires while show() is still blocked.
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    foreach (Form form in Application.OpenForms)
                    {
                        if (form.Modal && form.AcceptButton != null)
                        {
                            // Stopped before the click, so a later tick cannot answer a second
                            // form.
                            timer.Stop();
                            seen = form.Text;
                            form.AcceptButton.PerformClick();
                            return;
                        }
                    }
                };
                timer.Start();
                DialogResult result = show();
                caption = seen;
                return result;
            }
        }

        [Fact]
        public void ShortOverloadsShowTheirDefaultCaptions()
        {
            Dictionary<string, Func<DialogResult>> boxes = new Dictionary<string, Func<DialogResult>>
            {
                { "询问", () => SMSMsgBox.ShowQuestion("继续吗？") },
                { "提示", () => SMSMsgBox.ShowMessage("已保存。") },
                { "错误", () => SMSMsgBox.ShowError("保存失败。") },
                { "警告", () => SMSMsgBox.ShowWarning("磁盘将满。") },
            };
            foreach (KeyValuePair<string, Func<DialogResult>> box in boxes)
            {
                string caption;

                Assert.Equal(DialogResult.OK, Answer(box.Value, out caption));
                Assert.Equal(box.Key, caption);
            }
        }
    }
}
