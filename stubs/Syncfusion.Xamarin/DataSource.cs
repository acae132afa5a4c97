// Stands in for Syncfusion.DataSource's DataSource (the filter of an SfListView) and its extensions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Syncfusion.DataSource.Extensions;

namespace Syncfusion.DataSource
{
    public class DataSource
    {
        private readonly Action _refreshed;

        internal DataSource(Action refreshed) => _refreshed = refreshed;

        /// <summary>Items pass when this answers true; null keeps every item.</summary>
        public Predicate<object> Filter { get; set; }

        internal IEnumerable Source { get; set; }

        internal IEnumerable DisplayItems => Filter == null || Source == null ? Source : Source.ApplyFilter(Filter);

        /// <summary>Runs the filter again over the source and shows the result.</summary>
        public void RefreshFilter() => _refreshed();
    }
}

namespace Syncfusion.DataSource.Extensions
{
    public static class DataSourceExtensions
    {
        /// <summary>The items of <paramref name="source"/> the filter keeps, in their order.</summary>
        public static List<object> ApplyFilter(this IEnumerable source, Predicate<object> filter)
            => source.Cast<object>().Where(item => filter(item)).ToList();
    }
}
