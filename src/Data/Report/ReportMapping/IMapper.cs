/*
 * Declares a mapper that builds a sprite of type S from images.
 */
using System.Collections.Generic;

namespace IXRARIX.Data.Report.ReportMapping
{
	public interface IMapper<S> where S : class, ISprite, new()
	{
		S Mapping(IEnumerable<IImageInfo> images);
	}
}
