/*
 * Declares a sprite: its width, height and area, and the list of images mapped into it.
 */
using System.Collections.Generic;

namespace IXRARIX.Data.Report.ReportMapping
{
	public interface ISprite
	{
		int Width { get; }
		int Height { get; }
		int Area { get; }
		List<IMappedImageInfo> MappedImages { get; }

		void AddMappedImage(IMappedImageInfo mappedImage);
	}
}
