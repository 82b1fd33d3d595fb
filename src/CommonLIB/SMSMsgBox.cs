using System.Windows.Forms;

namespace CommonLIB
{
    /// <summary>
    /// Thin wrappers over MessageBox.Show that fix the icon per message kind and supply default
    /// buttons and captions. Every overload funnels into Show, so behaviour shared by all dialogs
    /// belongs there.
    /// </summary>
    public class SMSMsgBox
    {
        /// <summary>
        /// 显示消息对话。
        /// </summary>
        /// <param name="text"></param>
        /// <param name="caption"></param>
        /// <param name="buttons"></param>
        /// <param name="icon"></param>
        /// <param name="defaultButton"></param>
        /// <returns></returns>
        public static DialogResult Show(string text,string caption,MessageBoxButtons buttons,MessageBoxIcon icon,MessageBoxDefaultButton defaultButton)
        {
            // Modal with no owner window, so the dialog is not tied to a particular form. Call it
            // from the UI thread.
            return MessageBox.Show(text,caption,buttons,icon,defaultButton);
        }

        /// <summary>
        /// 显示询问消息对话。
        /// </summary>
        /// <param name="text"></param>
        /// <param name="caption"></param>
        /// <param name="buttons"></param>
        /// <param name="defaultButton"></param>
        /// <returns></returns>
        public static DialogResult ShowQuestion(string text, string caption, MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton)
        {
            return Show(text, caption, buttons, MessageBoxIcon.Question, defaultButton);
        }

        /// <summary>
        /// 显示询问消息对话，默认有OK和Cancel两个按钮和一个图标。
        /// </summary>
        /// <param name="text"></param>
        /// <param name="caption"></param>
        /// <returns></returns>
        public static DialogResult ShowQuestion(string text, string caption)
        {
            // OKCancel with Button1 as the default, so pressing Enter returns DialogResult.OK. For
            // a destructive question, pass Button2 through the longer overload.
            return ShowQuestion(text, caption, MessageBoxButtons.OKCancel, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// 显示询问消息对话，默认标题为"询问"，有OK和Cancel两个按钮和一个图标。
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static DialogResult ShowQuestion(string text)
        {
            return ShowQuestion(text, "询问");
        }

        /// <summary>
        /// 显示消息提示对话，默认只有OK按钮。
        /// </summary>
        /// <param name="text"></param>
        /// <param name="caption"></param>
        /// <returns></returns>
        public static DialogResult ShowMessage(string text, string caption)
        {
            // Asterisk draws the same icon as Information.
            return Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// 显示消息提示对话，默认标题为"提示"，只有OK按钮。
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static DialogResult ShowMessage(string text)
        {
            return ShowMessage(text, "提示");
        }

        /// <summary>
        /// 显示错误消息提示对话，默认只有OK按钮。
        /// </summary>
        /// <param name="text"></param>
        /// <param name="caption"></param>
        /// <returns></returns>
        public static DialogResult ShowError(string text, string caption)
        {
            return Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// 显示错误消息提示对话，默认标题为"错误"，只有OK按钮。
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static DialogResult ShowError(string text)
        {
            return ShowError(text, "错误");
        }

        /// <summary>
        /// 显示警告消息提示对话，自定义按钮。
        /// </summary>
        /// <param name="text"></param>
        /// <param name="caption"></param>
        /// <param name="buttons"></param>
        /// <param name="defaultButton"></param>
        /// <returns></returns>
        public static DialogResult ShowWarning(string text, string caption, MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton)
        {
            return Show(text, caption, buttons, MessageBoxIcon.Warning, defaultButton);
        }
        /// <summary>
        /// 显示警告消息提示对话，默认只有OK按钮。
        /// </summary>
        /// <param name="text"></param>
        /// <param name="caption"></param>
        /// <returns></returns>
        public static DialogResult ShowWarning(string text, string caption)
        {
            // With only an OK button the result is OK whether the user clicks it, presses Enter or
            // closes the box, so the return value carries no choice.
            return ShowWarning(text, caption, MessageBoxButtons.OK, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// 显示警告消息提示对话，默认标题为"警告"，只有OK按钮。
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static DialogResult ShowWarning(string text)
        {
            return ShowWarning(text, "警告");
        }

    }
}
