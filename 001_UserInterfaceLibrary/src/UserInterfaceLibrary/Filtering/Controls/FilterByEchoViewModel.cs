using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using PointsLib;
using PointsLib.Filtering;
using UserInterfaceLibrary.MVVMComponents;
using UtilitiesLib;

namespace UserInterfaceLibrary.Filtering.Controls
{
    /// <summary>
    /// Represents a view model for a <see cref="FilterByEchoView"/>.
    /// </summary>
    internal class FilterByEchoViewModel : ViewModel, IFilterViewModel
    {
        private bool _single;
        private bool _first;
        private bool _interior;
        private bool _last;

        /// <summary>
        /// States whether this view model can create a filter.
        /// </summary>
        public bool CanCreate => true;

        /// <summary>
        /// Toggles whether to filter "single return" echoes.
        /// </summary>
        public bool IsSingleReturnEnabled
        {
            get => _single;
            set
            {
                _single = value;
                notifyPropertyChanged(nameof(IsSingleReturnEnabled));
            }
        }

        /// <summary>
        /// Toggles whether to filter "first return" echoes.
        /// </summary>
        public bool IsFirstReturnEnabled
        {
            get => _first;
            set
            {
                _first = value;
                notifyPropertyChanged(nameof(IsFirstReturnEnabled));
            }
        }

        /// <summary>
        /// Toggles whether to filter "number in between" echoes.
        /// </summary>
        public bool IsInteriorReturnEnabled
        {
            get => _interior;
            set
            {
                _interior = value;
                notifyPropertyChanged(nameof(IsInteriorReturnEnabled));
            }
        }

        /// <summary>
        /// Toggles whether to filter "last return" echoes.
        /// </summary>
        public bool IsLastReturnEnabled
        {
            get => _last;
            set
            {
                _last = value;
                notifyPropertyChanged(nameof(IsLastReturnEnabled));
            }
        }

        /// <summary>
        /// Initializes a new instance of FilterByEchoViewModel.
        /// </summary>
        public FilterByEchoViewModel() : base (false)
        {
            /* By default, select only the single and last returns. */
            _single = true;
            _first = false;
            _interior = false;
            _last = true;
        }

        public IPointFilter<T> CreateFilter<T>() where T : I3DCoordinate
        {
            return createFilter(typeof(T)) as IPointFilter<T>;
        }

        // Using reflection to resolve the generic types of points, this method will
        // create an instance of IPointFilter<T>.
        private object createFilter(Type type)
        {
            /* Create a set of LaserEchos to have the filtering controller
            operate on; apply the user's preferences. */
            List<LaserEcho> echos_filtered = new List<LaserEcho>();

            if (IsSingleReturnEnabled)
            {
                echos_filtered.Add(LaserEcho.SINGLE_RETURN);
            }

            if (IsFirstReturnEnabled)
            {
                echos_filtered.Add(LaserEcho.FIRST_RETURN_OF_MULTIPLE);
            }

            if (IsInteriorReturnEnabled)
            {
                echos_filtered.Add(LaserEcho.INTERIOR_RETURN_OF_MULTIPLE);
            }

            if (IsLastReturnEnabled)
            {
                echos_filtered.Add(LaserEcho.LAST_OF_MULTIPLE);
            }

            return typeof(FilteringFactory)
                .GetMethod(nameof(FilteringFactory.CreateFilterByEcho), new Type[]{ typeof(IEnumerable<LaserEcho>) })
                .MakeGenericMethod(new Type[]{ type })
                .Invoke(null, new object[]{ echos_filtered });
        }
    }
}
