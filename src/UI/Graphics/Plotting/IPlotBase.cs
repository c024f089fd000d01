/*
 * Describes the shared contract of plots: display toggles, grid and shadow styles from the
 * ProEssentials charting enums, a customize dialog, a visibility flag and export to a bitmap
 * image.
 */
using System.Windows.Media.Imaging;
using Gigasoft.ProEssentials.Enums;

namespace IXRARIX.UI.Graphics.Plotting
{
    /// <summary>
    /// Base interface of the plots
    /// </summary>
    public interface IPlotBase
    {
        bool Annotations { get; set; }

        bool DataPoints { get; set; }

        GridStyle GridLines { get; set; }

        DataShadows Shadows { get; set; }

        void DoCustomizeDialog();

        bool IsVisible { get; }

        BitmapSource GetImage();
    }
}
