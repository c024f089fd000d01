/*
 * Extends IMapper with a Mapping overload that takes a stats object and a width.
 */
using System.Collections.Generic;

namespace IXRARIX.Data.Report.ReportMapping
{
	public interface IMapperReturningStats<S> : IMapper<S> where S : class, ISprite, new()
	{
		S Mapping(IEnumerable<IImageInfo> images, IMapperStats mapperStats, int width);
	}
}
