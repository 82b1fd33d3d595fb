/*
 * Declares user32 and kernel32 functions together with the window style and animation flag
 * constants passed to them, used for window styling, animation, redraw locking and process
 * termination.
 */
using System;
using System.Runtime.InteropServices;

namespace CommonLIB
{
    public  class WinAPI
    {
        public const int WS_SYSMENU = 0x00080000;//定义系统菜单样式
        /// <summary>
        /// The AW_ values are bit flags combined with OR into AnimateWindow's dwFlags; for example,
        /// AW_SLIDE | AW_HOR_POSITIVE slides a window in from the left.
        /// </summary>
        public const int AW_HOR_POSITIVE = 0x00000001;//定义动画方式，水平从左到右
        public const int AW_HOR_NEGATIVE = 0x00000002;//定义动画方式，水平从右到左
        public const int AW_VER_POSITIVE = 0x00000004;//定义动画方式，垂直从上到下
        public const int AW_VER_NEGATIVE = 0x00000008;//定义动画方式，垂直从下到上
        public const int AW_CENTER = 0x00000010;//定义动画方式，由中心放大或缩小
        public const int AW_HIDE = 0x00010000;//定义动画过程中隐藏
        public const int AW_ACTIVATE = 0x00020000;//定义动画过程中为活动状态
        public const int AW_SLIDE = 0x00040000;//定义动画过程中为移动
        public const int AW_BLEND = 0x00080000;//定义动画过程中为淡入淡出

        /// <summary>
        /// HandleRef keeps the owning managed object alive until the native call returns.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowLong", CharSet = CharSet.Auto)]
        public static extern int GetWindowLong(HandleRef hWnd, int nIndex);

        [DllImport("user32.dll", EntryPoint = "SetWindowLong", CharSet = CharSet.Auto)]
        public static extern IntPtr SetWindowLong(HandleRef hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// 锁定窗体更新
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "LockWindowUpdate", CharSet = CharSet.Auto)]
        public static extern int LockWindowUpdate(int hWnd);
        /// <summary>
        /// dwTime is the length of the animation in milliseconds.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "AnimateWindow", CharSet = CharSet.Auto)]
        public static extern bool AnimateWindow(IntPtr hwnd, int dwTime, int dwFlags);
        [DllImport("kernel32.dll", EntryPoint = "TerminateProcess", CharSet = CharSet.Auto)]
        public static extern int TerminateProcess(HandleRef hProcess, int uExitCode);
    }
}
