using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace IXRARIX.Design.Results
{
    /// <summary>
    /// Immutable, ordered list of details: Add and AddRange return a new collection and leave this
    /// one unchanged.
    /// </summary>
    public sealed class DetailCollection : IReadOnlyCollection<Detail>
    {
        private static readonly DetailCollection sEmpty = new DetailCollection(ImmutableList<Detail>.Empty);

        private readonly ImmutableList<Detail> mDetails;

        private DetailCollection(ImmutableList<Detail> details) => mDetails = details;

        public static DetailCollection Empty => sEmpty;

        public int Count => mDetails.Count;

        public DetailCollection Add(Detail detail) => new DetailCollection(mDetails.Add(detail));

        public DetailCollection AddRange(IEnumerable<Detail> details) => new DetailCollection(mDetails.AddRange(details));

        public IEnumerator<Detail> GetEnumerator() => mDetails.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class DetailCollectionExtensions
    {
        /// <summary>
        /// A collection is returned as is; any other sequence is copied into a new one.
        /// </summary>
        public static DetailCollection ToDetailCollection(this IEnumerable<Detail> details) =>
                details as DetailCollection ?? DetailCollection.Empty.AddRange(details);
    }
}
