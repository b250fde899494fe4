/*
 * Builds sort delegates for document lists from five comparers keyed by caller-supplied option
 * names. Each comparer is written so that List.Sort puts the wanted order last. Sort then reverses
 * the result unless reversal was requested, so the default output has folders first, newest and
 * largest items first, and names from A to Z. SortAssistant supplies the folder and on-device
 * tie-breaks, using 2 to mean that a rule does not decide the order.
 */
using Mirilix.Core.Framework;
using Mirilix.Framework.Doc.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Apple.PDF;
using Foundation;

namespace PlatformCommon
{
    public class DateSort : IComparer<ACloudStorageDocument>
    {
        public int Compare(ACloudStorageDocument first, ACloudStorageDocument second)
        {
            // Two folders compare equal here, so folders are never ordered by date among
            // themselves. Otherwise each document's date is the local or server one, whichever it
            // reports as newer.
            int directoryResult = SortAssistant.CompareDirectory(first, second);
            if (directoryResult != 2)
                return directoryResult;

            DateTime firstDate = first.LocalIsNewer ? first.LocalModificationDate : first.ServerModificationDate;
            DateTime secondDate = second.LocalIsNewer ? second.LocalModificationDate : second.ServerModificationDate;

            return firstDate.CompareTo(secondDate);
        }
    }

    public class LocalSort : IComparer<ACloudStorageDocument>
    {
        public int Compare(ACloudStorageDocument first, ACloudStorageDocument second)
        {
            int localResult = SortAssistant.CompareLocal(first, second);
            // A result of 0 (both local) or 2 (neither local) falls through to the folder rule,
            // and documents equal under both rules compare as 0.
            if (localResult != 2 && localResult != 0)
                return localResult;

            int directoryResult = SortAssistant.CompareDirectory(first, second);
            if (directoryResult != 2)
                return directoryResult;

            return 0;
        }
    }

    public class NameSort : IComparer<ACloudStorageDocument>
    {
        public int Compare(ACloudStorageDocument first, ACloudStorageDocument second)
        {
            // The arguments are swapped, so "a" ranks after "b" in List.Sort; after the default
            // reversal the list reads a, b.
            return new CaseInsensitiveComparer().Compare(second.Name, first.Name);
        }
    }

    public class NaturalOrderNameSort : IComparer<ACloudStorageDocument>
    {
        public int Compare(ACloudStorageDocument first, ACloudStorageDocument second)
        {
            var firstName = new NSString(first.Name);
            var secondName = new NSString(second.Name);
            // Numeric search orders "file2" before "file10", and the comparison result cast to int
            // is -1, 0 or 1. The arguments are swapped as in NameSort.
            return (int)secondName.Compare(firstName, NSStringCompareOptions.CaseInsensitiveSearch | NSStringCompareOptions.NumericSearch);
        }
    }

    public class SizeSort : IComparer<ACloudStorageDocument>
    {
        public int Compare(ACloudStorageDocument first, ACloudStorageDocument second)
        {
            int directoryResult = SortAssistant.CompareDirectory(first, second);
            if (directoryResult != 2)
                return directoryResult;

            return first.FileSize.CompareTo(second.FileSize);
        }
    }

    public static class SortAssistant
    {
        /// <summary>
        /// Returns 1 when only the first document is a folder, so folders sort after files until
        /// Sort reverses them to the top.
        /// </summary>
        public static int CompareDirectory(ACloudStorageDocument first, ACloudStorageDocument second)
        {
            if (first.IsDirectory && second.IsDirectory)
                return 0;

            if (first.IsDirectory && !second.IsDirectory)
                return 1;

            if (!first.IsDirectory && second.IsDirectory)
                return -1;

            return 2;
        }

        public static int CompareLocal(ACloudStorageDocument first, ACloudStorageDocument second)
        {
            if (first.IsLocal && second.IsLocal)
                return 0;

            if (first.IsLocal && !second.IsLocal)
                return 1;

            if (!first.IsLocal && second.IsLocal)
                return -1;

            return 2;
        }
    }

    public class SortFilter
    {
        private bool _reverse;
        private IComparer<ACloudStorageDocument> _currentSortingOption;
        private readonly Dictionary<string, IComparer<ACloudStorageDocument>> _sortDict;

        /// <summary>
        /// pSortOptions needs at least five distinct keys, in name, date, size, type, location
        /// order. Fewer keys throw on indexing, and a duplicate key makes Dictionary.Add throw.
        /// </summary>
        public SortFilter(List<string> pSortOptions, bool pNaturalOrder)
        {
            IComparer<ACloudStorageDocument> nameSorting;
            if (pNaturalOrder)
            {
                nameSorting = new NaturalOrderNameSort();
            }
            else
            {
                nameSorting = new NameSort();
            }
            var filters = new Dictionary<string, IComparer<ACloudStorageDocument>>(4);
            filters.Add(pSortOptions[0], nameSorting);
            filters.Add(pSortOptions[1], new DateSort());
            filters.Add(pSortOptions[2], new SizeSort());
            filters.Add(pSortOptions[3], new TypeSort());
            filters.Add(pSortOptions[4], new LocalSort());
            _sortDict = filters;
        }



        /// <summary>
        /// Stores the direction and comparer in fields that the returned Sort delegate reads when
        /// it runs, so a later call changes the behaviour of a delegate handed out earlier. An
        /// unknown key gives NoSort.
        /// </summary>
        public DocumentFilter GetSortFilter(string pSortKey, bool pReverse)
        {
            _reverse = pReverse;
            if (_sortDict.TryGetValue(pSortKey, out _currentSortingOption))
            {
                return Sort;
            }
            return NoSort;
        }

        #region Sort methods
        public List<ACloudStorageDocument> NoSort(List<ACloudStorageDocument> pOriginalList)
        {
            return pOriginalList;
        }

        public List<ACloudStorageDocument> Sort(List<ACloudStorageDocument> pOriginalList)
        {
            // Sorts a copy and leaves the caller's list untouched. List.Sort is not stable, so
            // documents that compare equal may come out in any order.
            var temp = new List<ACloudStorageDocument>(pOriginalList);
            temp.Sort(_currentSortingOption);
            if (!_reverse)
                temp.Reverse();
            return temp;
        }
        #endregion
    }

    public class TypeSort : IComparer<ACloudStorageDocument>
    {
        public int Compare(ACloudStorageDocument first, ACloudStorageDocument second)
        {
            int directoryResult = SortAssistant.CompareDirectory(first, second);
            if (directoryResult != 2)
                return directoryResult;

            // Extensions are compared case-insensitively with the arguments swapped, so by default
            // ".doc" lists before ".pdf". Folders stay on top as in DateSort and SizeSort.
            return new CaseInsensitiveComparer().Compare(Path.GetExtension(second.Name), Path.GetExtension(first.Name));
        }
    }
}
