/*
 * Widths of MainWindow's Splitter and Settings columns with the settings panel collapsed and
 * expanded, and whether it is expanded now.
 */
namespace Terminal
{
    public class WindowExpand
    {
        public bool IsExpanded = false;

        /// <summary>
        /// Collapsed widths, as the columns are declared in MainWindow.xaml.
        /// </summary>
        public double Splitter = 0;
        public double Settings = 0;

        /// <summary>
        /// Expanded widths; their sum of 303 is what TabExpand adds to the window, from MinWidth
        /// 477 to 780.
        /// </summary>
        public double ExpandedSplitter = 3;
        public double ExpandedSettings = 300;
    }
}
