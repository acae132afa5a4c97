/*
 * Holds string helpers that take a tail, collapse repeated runs or truncate, plus three
 * ForEachAsync overloads that run an async delegate over a sequence. The first overload awaits
 * items strictly one after another. The other two start a wrapper task for every item at once, cap
 * the number of delegates running at the same time with a SemaphoreSlim, and wait for all of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace DortaVan.Flasher.Services
{
    public static class CommonExtensions
    {
        /// <summary>
        /// Returns the last "last" characters; for example, "WBA123456" with 4 gives "3456". A null
        /// or empty source, or one no longer than last, comes back unchanged. A negative last
        /// throws from Substring.
        /// </summary>
        public static string GetLast(this string source, int last)
        {
            if (string.IsNullOrEmpty(source))
                return source;
            if (last < source.Length)
                return source.Substring(source.Length - last);
            return source;
        }
            
        /// <summary>
        /// Collapses three or more underscores, or three or more spaces, into one; for example,
        /// "a___b    c" gives "a_b c". Runs of two are kept. Only one group matches at each hit, so
        /// the other group's reference inserts nothing.
        /// </summary>
        public static string TrimRepeated(this string str) =>
            System.Text.RegularExpressions.Regex.Replace(str, @"(_){3,}|( ){3,}", "$1$2",
                System.Text.RegularExpressions.RegexOptions.Compiled);

        /// <summary>
        /// Keeps at most length characters; for example, "abcdef" with 3 gives "abc". A negative
        /// length throws from Substring.
        /// </summary>
        public static string Truncate(this string str, int length)
        {
            return str == null
                ? null
                : str.Substring(0, Math.Min(length, str.Length));
        }
        
        /// <summary>
        /// Runs the processor for one item after another; the first failure stops the rest.
        /// </summary>
        public static async Task ForEachAsync<TIn>(this IEnumerable<TIn> inputEnumerable, Func<TIn, Task> asyncProcessor)
        {
            foreach (var input in inputEnumerable)
            {
                await asyncProcessor(input).ConfigureAwait(false);
            }
        }

        public static async Task ForEachAsync<TIn>(
            this IEnumerable<TIn> inputEnumerable,
            Func<TIn, Task> asyncProcessor,
            int parallelismCount)
        {
            // Both counts equal parallelismCount, so at most that many delegates run at once. A
            // value of zero or less makes the constructor throw.
            var throttler = new SemaphoreSlim(initialCount: parallelismCount, maxCount: parallelismCount);
            // WhenAll enumerates the lazy Select once and starts every wrapper up front. Each
            // wrapper waits for a slot, and the finally block returns the slot even when the
            // delegate fails.
            await Task.WhenAll(inputEnumerable.Select(async input =>
            {
                await throttler.WaitAsync().ConfigureAwait(false);
                try
                {
                    await asyncProcessor(input).ConfigureAwait(false);
                }
                finally
                {
                    throttler.Release();
                }
            }));
        }
        /// <summary>
        /// Results come back in input order, not completion order, because WhenAll returns them by
        /// task position.
        /// </summary>
        public static async Task<IEnumerable<TResult>> ForEachAsync<TIn, TResult>(
            this IEnumerable<TIn> inputEnumerable,
            Func<TIn, Task<TResult>> asyncProcessor,
            int parallelismCount)
        {
            var throttler = new SemaphoreSlim(initialCount: parallelismCount, maxCount: parallelismCount);
            return await Task.WhenAll(inputEnumerable.Select<TIn, Task<TResult>>(async input =>
            {
                await throttler.WaitAsync().ConfigureAwait(false);
                try
                {
                    return await asyncProcessor(input).ConfigureAwait(false);
                }
                finally
                {
                    throttler.Release();
                }
            }));
        }
    }    
}
