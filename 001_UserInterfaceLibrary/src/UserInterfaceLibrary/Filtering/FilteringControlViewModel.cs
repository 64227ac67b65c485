 using PointsLib;
using PointsLib.Filtering;
using System;
using System.Collections.Immutable;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Controls;
using System.Windows.Input;
using UserInterfaceLibrary.MVVMComponents;
using UserInterfaceLibrary.Filtering.Controls;
using System.Windows;
using UtilitiesLib;

namespace UserInterfaceLibrary.Filtering
{
    /// <summary>
    /// Represents a view model for a FilteringControl gui.
    /// </summary>
    /// <typeparam name="T">The type of points that the Filtering Control can interface with.</typeparam>
    public class FilteringControlViewModel<T> : MVVMComponents.ViewModel where T : I3DCoordinate
    {
        private UserControl _filter_control;
        private string _selected_filter_name;
        private IPointFilter<T> _selected_filter;
        private ImmutableList<IPointFilter<T>> _point_filters;
        private IImmutableList<string> _applicable_filters;
        private IFilterProvider<T> _filter_provider;

        /// <summary>
        /// A <see cref="GenericCommand"/> that when executed, adds the current viewed <see cref="IPointFilter"/> to the <see cref="PointFilters"/> property's collection.
        /// </summary>
        public ICommand AddFilter => new GenericCommand(new Action(() => { addFilter(); }));

        /// <summary>
        /// Contains the set of filters that exist in the namespace <see cref="PointsLib.Filtering"/> that are applicable to the type T.
        /// </summary>
        public IEnumerable<string> ApplicableFilters => _applicable_filters;

        /// <summary>
        /// States whether the child <see cref="UserControl"/> for the Filtering Control window implements the <see cref="IFilterControl"/> interface.
        /// </summary>
        public bool CanCreate => FilterControl is IFilterControl;

        /// <summary>
        /// The user interface element for configurating filtering parameters.
        /// </summary>
        public UserControl FilterControl
        {
            get { return _filter_control; }
            private set
            {
                _filter_control = value;
                notifyPropertyChanged(nameof(FilterControl));
                notifyPropertyChanged(() => CanCreate);
            }
        }

        /// <summary>
        /// A <see cref="GenericCommand"/> that when executed, deletes the current selected <see cref="IPointFilter"/> in the <see cref="ListBox"/> of applied filters.
        /// </summary>
        public ICommand DeleteFilter => new GenericCommand(new Action(() => { deleteSelectedFilter(); }));

        /// <summary>
        /// A <see cref="GenericCommand"/> that when executed, closes the window without applying filters.
        /// </summary>
        public ICommand DiscardFilterChanges => new GenericCommand(new Action(() => { discardFilterChanges(); }));

        /// <summary>
        /// A <see cref="GenericCommand"/> that when executed, moves the current selected <see cref="IPointFilter"/> in the <see cref="ListBox"/> of applied filters up one.
        /// </summary>
        public ICommand MoveFilterUp => new GenericCommand(new Action(() => { moveSelectedFilterUp(); }));

        /// <summary>
        /// A <see cref="GenericCommand"/> that when executed, moves the current selected <see cref="IPointFilter"/> in the <see cref="ListBox"/> of applied filters down one.
        /// </summary>
        public ICommand MoveFilterDown => new GenericCommand(new Action(() => { moveSelectedFilterDown(); }));

        /// <summary>
        /// Represents all the <see cref="IPointFilter"/>s currently selected by the user.
        /// </summary>
        public IReadOnlyList<IPointFilter<T>> PointFilters
        {
            get
            {
                return _point_filters;
            }
            set
            {
                _point_filters = value.ToImmutableList();
                notifyPropertyChanged(nameof(PointFilters));
            }
        }

        /// <summary>
        /// A <see cref="GenericCommand"/> to save changes to the filters and close down the window.
        /// </summary>
        public ICommand SaveFilterChanges => new GenericCommand(new Action(() => { saveFilters(); }));

        /// <summary>
        /// The selected filter in the list of applied filters
        /// </summary>
        public IPointFilter<T> SelectedFilter
        {
            get { return _selected_filter; }
            set
            {
                _selected_filter = value;

                if (_selected_filter != null)
                {
                    viewFilter(_selected_filter);
                    SelectedFilterName = null;
                }
                
                notifyPropertyChanged(nameof(SelectedFilter));
            }
        }

        /// <summary>
        /// The selected filter to add to the <see cref="PointFilters"/> list.
        /// </summary>
        public string SelectedFilterName
        {
            get { return _selected_filter_name; }
            set
            {
                _selected_filter_name = value;

                if (value != null)
                {
                    setFilterControl(value);
                    SelectedFilter = null;
                }
                
                notifyPropertyChanged(nameof(SelectedFilterName));
            }
        }

        /// <summary>
        /// Initializes a new instance of FilteringControlViewModel.
        /// </summary>
        /// <param name="filter_provder">The filter provider that's performing the filtering.</param>
        public FilteringControlViewModel(IFilterProvider<T> filter_provder) : base(false)
        {
            _filter_provider = filter_provder;
            PointFilters = filter_provder.PointFilters.ToImmutableList();
            _applicable_filters = FilteringControlFactory.GetFilterNamesSupportingCoordinate<T>().ToImmutableList();
        }

        // Adds a filter to the list.
        private void addFilter()
        {
            PointFilters = _point_filters.Add(((FilterControl as IFilterControl).FilterViewModel).CreateFilter<T>());
        }

        // Deletes the user's selected filter from the list.
        private void deleteSelectedFilter()
        {
            PointFilters = PointFilters.Where(fltr => fltr != SelectedFilter).ToImmutableList();
        }

        // Closes the filtering window.
        private void discardFilterChanges()
        {
            Application.Current.Windows.OfType<Window>().Where(wnd => wnd.IsActive).SingleOrDefault()?.Close();
        }

        // Moves a selected filter up one away from the head of the list.
        private void moveSelectedFilterUp()
        {
            if (SelectedFilter == null || PointFilters.Count <= 1) return;

            IPointFilter<T> stored_filter = null;
            PointFilters = PointFilters.Zip(PointFilters.Skip(1).Concat(new IPointFilter<T>[1]), (fltr1, fltr2) =>
            {
                if (fltr2 == SelectedFilter && fltr2 != null)
                {
                    stored_filter = fltr1;
                    return fltr2;
                }
                else if (stored_filter != null && fltr1 == SelectedFilter)
                {
                    return stored_filter;
                }
                else
                {
                    return fltr1;
                }
            }).ToImmutableList();
        }

        // Moves a selected filter down one away from the tail of the list.
        private void moveSelectedFilterDown()
        {
            if (SelectedFilter == null || PointFilters.Count <= 1) return;

            IPointFilter<T> stored_filter = null;
            PointFilters = PointFilters.Skip(1).Concat(new IPointFilter<T>[1]).Zip(PointFilters, (fltr1, fltr2) =>
            {
                if (fltr2 == SelectedFilter && fltr1 != null)
                {
                    stored_filter = fltr1;
                    return fltr1;
                }
                else if (stored_filter != null && fltr2 == stored_filter)
                {
                    return SelectedFilter;
                }
                else
                {
                    return fltr2;
                }
            }).ToImmutableList();
        }

        // Saves current filters to the filter provider.
        private void saveFilters()
        {
            _filter_provider.PointFilters = PointFilters;
            Application.Current.Windows.OfType<Window>().Where(wnd => wnd.IsActive).SingleOrDefault()?.Close();
        }

        // Sets the current filter control to the control associated w/ the given filter name.
        private void setFilterControl(string control_name)
        {
            FilterControl = FilteringControlFactory.CreateFilterControlFromName(control_name);
        }

        // Sets the current filter control to the control associated w/ the given filter.
        private void viewFilter(IPointFilter filter)
        {
            FilterControl = new Controls.FilterView(filter);
        }
    }
}
