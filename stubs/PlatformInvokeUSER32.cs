// Stand-in for the program's user32.dll holder, since user32 is not on this machine: the system
// metrics the program asks for are answered from the system's own values.
using System.Windows.Forms;

namespace evlalin
{
    public static class PlatformInvokeUSER32
    {
        public const int SM_CXSCREEN = 0;
        public const int SM_CYSCREEN = 1;
        public const int SM_CXVSCROLL = 2;
        public const int SM_CYHSCROLL = 3;

        /// <summary>
        /// Metrics it does not know answer 0, as GetSystemMetrics does.
        /// </summary>
        public static int GetSystemMetrics(int nIndex)
        {
            switch (nIndex)
            {
                case SM_CXSCREEN: return SystemInformation.PrimaryMonitorSize.Width;
                case SM_CYSCREEN: return SystemInformation.PrimaryMonitorSize.Height;
                case SM_CXVSCROLL: return SystemInformation.VerticalScrollBarWidth;
                case SM_CYHSCROLL: return SystemInformation.HorizontalScrollBarHeight;
            }
            return 0;
        }
    }
}
