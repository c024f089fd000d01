/*
 * Displays one limit state as a title, a unity value and colour-coded text, and opens that limit
 * state's report on request. All instances share one static report window. Each constructor sets
 * its size and adds a Closing handler. Closing the window is cancelled and the window is hidden
 * instead, so it can be shown again with new content.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace IXRARIX.VAConnect
{
    public partial class StatusItem : UserControl, INotifyPropertyChanged
    {
        private static readonly SolidColorBrush mHighlightBackground = new SolidColorBrush(Colors.LightBlue);
        private static readonly SolidColorBrush mDoesNotApply = new SolidColorBrush(Colors.Gray);
        private static readonly SolidColorBrush mFails = new SolidColorBrush(Colors.Red);
        private static readonly SolidColorBrush mPasses = new SolidColorBrush(Colors.Black);

        /// <summary>
        /// Shared by every StatusItem, so only one report window exists and each ShowReport
        /// replaces its content.
        /// </summary>
        private static readonly Window mReportWindow = new Window();

        private readonly BaseLS mWrappedInstance;


        public StatusItem(BaseLS ls)
        {
            mWrappedInstance = ls;
            mReportWindow.Width = 750;
            mReportWindow.Height = 500;
            mReportWindow.Closing += ReportWindow_Closing;
            DataContext = this;

            InitializeComponent();
        }

        #region Properties

        public string Title
        {
            get { return mWrappedInstance.Title; }
        }

        public string UnityDisplay
        {
            get
            {
                // A limit state that does not apply shows 0.000. Values above 100 are capped for
                // display: 250 shows 9.999, while 1.25 shows the limit state's own text.
                if (!mWrappedInstance.Applies)
                    return "0.000";

                if (UnityValue > 100)
                    return "9.999";

                return mWrappedInstance.UnityDisplay;
            }
        }

        public double UnityValue
        {
            get { return mWrappedInstance.UnityValue; }
        }

        public SolidColorBrush TextColor
        {
            get
            {
                if (!mWrappedInstance.Applies)
                {
                    return mDoesNotApply;
                }

                // A unity value above 1.0 is shown in red. Exactly 1.0 still counts as passing and
                // is shown in black.
                if (UnityValue > 1.0)
                {
                    return mFails;
                }

                return mPasses;
            }
        }

        #endregion

        #region Events

        private void ShowReport(object sender, RoutedEventArgs e)
        {
            if (mWrappedInstance != null && mWrappedInstance.Applies)
            {
                mReportWindow.Content = new StatusReportViewer(mWrappedInstance);
                // ShowDialog blocks until the window is closed, and ReportWindow_Closing turns
                // that close into a hide.
                mReportWindow.ShowDialog();
            }
        }

        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            if (mWrappedInstance != null)
            {
                Background = mHighlightBackground;
            }
        }

        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            if (Background != null)
            {
                Background = null;
            }
        }

        private void ReportWindow_Closing(object sender, CancelEventArgs e)
        {
            mReportWindow.Hide();
            // Cancelling the close keeps the static window usable, because a WPF Window that has
            // been closed cannot be shown again.
            e.Cancel = true;
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

    }
}
