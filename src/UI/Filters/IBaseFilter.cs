/*
 * Defines the drawing quality and color mode options, and the base view filter contract that
 * reports those display settings, raises property changes, and decides for each data object
 * whether it is visible.
 */
using System.ComponentModel;

namespace IXRARIX.UI.Filters
{
    public enum ColorMode
    {
        Default_Colors,
        Name_Colors,
        Material_Colors
    }

    public enum GraphicQuality
    {
        PICTURE_VIEW,
        LINE_VIEW
    }

    /// <summary>
    /// Base interface of the view filters
    /// </summary>
    public interface IBaseFilter
    {
        event PropertyChangedEventHandler PropertyChanged;

        GraphicQuality DrawingQuality { get; }

        bool HighLightViewMode { get; }

        bool FlyByTips { get; }

        ColorMode ColorMode { get; }

        bool Visible(IXRARIX.Data.IBaseData obj);
    }
}
