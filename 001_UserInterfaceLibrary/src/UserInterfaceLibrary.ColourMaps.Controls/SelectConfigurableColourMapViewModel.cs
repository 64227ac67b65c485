/*
 * Edits one ColourMapRange, holding a minimum, maximum, neutral zone and enabled flag. The range
 * is chosen from a preset list, for a colour map type picked from a short list, and a live preview
 * is shown. Each change goes through RefreshColourMap, which builds a new map for the selected
 * type with ColourMapFactory, applies the range through UpdateColourMapParameters and swaps the
 * preview's renderer view model, disposing the old one. Ranges are held in metres and shown in
 * millimetres, and neutral zones are shown as strings with a ± or < prefix, converted by the two
 * ParseNeutralZone overloads. Dispose releases the last renderer view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PointsLib.ColourMaps;
using PointsLib.Rendering;
using UserInterfaceLibrary.MVVMComponents;
using UserInterfaceLibrary.Localisation;
using System.Collections.ObjectModel;
using Utilities.Enumerations;
using UtilitiesLib.Extensions;

namespace UserInterfaceLibrary.ColourMaps.Controls
{
    /// <summary>
    /// Changes to limits, zone and enabled flag are written into SelectedColourMapRange itself, so
    /// an edited preset object in ColourRange carries them.
    /// </summary>
    public class SelectConfigurableColourMapViewModel : ViewModel, IDisposable
    {
        #region Constructors
        /// <summary>
        /// Throws ArgumentNullException for a null map. The order of assignments matters: the
        /// viewer must exist before any setter reaches RefreshColourMap, and m_AllowNoNeutralZone
        /// and m_ForceTargetThickness are read while the presets are prepared.
        /// </summary>
        public SelectConfigurableColourMapViewModel(ColourMap colourMap, List<ColourMapRange> colourMapPresets = null, bool forceTargetThickness = false, bool canEditPresets = true, bool activeCheckboxVisible = true, bool allowNoNeutralZone = false) : base(false)
        {
            if (colourMap == null)
                throw new ArgumentNullException(nameof(colourMap));

            m_CanEditPresets = canEditPresets;
            m_CurrentColourMap = colourMap;
            m_ColourMapViewer = new ColourMapRendererView();
            m_ForceTargetThickness = forceTargetThickness;
            ActiveCheckboxVisible = activeCheckboxVisible;
            m_AllowNoNeutralZone = allowNoNeutralZone;

            // Must run before the range is selected below, which searches ColourRange.
            SetColourRangePresets(colourMapPresets);

            // Set up our user-facing interface list of available ColourMapTypes
            m_ColourMapTypeOptions = new List<EnumerationWithDescription>
            {
                new EnumerationWithDescription(ColourMapTypes.Strain, ColourMapTypes.Strain.TranslatedDescription()),
                new EnumerationWithDescription(ColourMapTypes.ShotcreteThicknessColourMap, ColourMapTypes.ShotcreteThicknessColourMap.TranslatedDescription()),
            };
            // The view binds to descriptions, and the SelectedColourMapType setter maps a
            // description back to its enumeration.
            ColourMapTypeOptions = m_ColourMapTypeOptions.Select(x => x.Description).ToObservableCollection();

            // Set our currently selected ColourMapType to the root colour map type
            SelectedColourMapType = m_CurrentColourMap.Type.TranslatedDescription();

            // Set our initial backing ColourMapRangeItem
            var neutralZone = colourMap.NeutralZone;
            // When a none zone is not allowed, a map with no zone gets the 5 mm default, which is
            // 0.005 m.
            if (!allowNoNeutralZone && colourMap.NeutralZone == 0)
                neutralZone = ParseNeutralZone(s_DefaultNeutralZone);

            // The range is created as enabled.
            var passedInCMapRange = new ColourMapRange(colourMap.Minimum, colourMap.Maximum, neutralZone, true);

            // Reuses a preset that is equal under ColourMapRange.Equals, so that preset object is
            // the one edited. Otherwise the new range is selected even though it is not in
            // ColourRange.
            SelectedColourMapRange = ColourRange.FirstOrDefault(x => x.Equals(passedInCMapRange)) ?? passedInCMapRange;
        }
        #endregion

        #region Properties

        public ObservableCollection<string> ColourMapTypeOptions { get; private set; }

        public string SelectedColourMapType
        {
            // Returns null when the current type is not among the options. In that case
            // RefreshColourMap does nothing.
            get => m_ColourMapTypeOptions.FirstOrDefault(x => x.EnumerationEquals(m_SelectedColourMapType))?.Description;
            set
            {
                // A description with no matching option is ignored.
                var option = m_ColourMapTypeOptions.FirstOrDefault(x => x.DescriptionEquals(value));
                if (option == null)
                    return;
                var colourMapType = (ColourMapTypes) option.Enumeration;

                // ShotcreteThicknessColourMapMax is edited as Strain.
                if (colourMapType == ColourMapTypes.ShotcreteThicknessColourMapMax)
                    colourMapType = ColourMapTypes.Strain;

                if (colourMapType != m_SelectedColourMapType)
                {
                    m_SelectedColourMapType = colourMapType;
                    RefreshColourMap();

                    // Zone strings depend on the type, so the prefix is reset and both neutral
                    // zone bindings are read again.
                    SetNeutralZoneFormatString(m_SelectedColourMapType);

                    notifyPropertyChanged("SelectedColourMapType");
                }
            }
        }

        /// <summary>
        /// The label follows the layout: target thickness in single-value mode, range otherwise.
        /// </summary>
        public string RangeSettingDisplayName => SingleValueRangeVisibility
            ? UIStrings.TARGET_THICKNESS_MM
            : UIStrings.RANGE_MM;

        public ObservableCollection<string> NeutralZoneOptions
        {
            get
            {
                // Rebuilt on each read. A Maximum of 40 mm gives a TargetThickness of 20, so with
                // the ± prefix the list is ±5, ±10, ±15 and ±20, after None when that is allowed.
                // A Maximum of 8 mm leaves only None.
                var neutralZoneOptions = new List<string>();

                if (m_AllowNoNeutralZone)
                    neutralZoneOptions.Add(s_NoNeutralZoneString);

                // Limit Neutral zone options to 1/2 Customer target range
                neutralZoneOptions.AddRange(s_NeutralZoneValues
                    .Where(x => x <= TargetThickness)
                    .Select(x => $"{m_NeutralZonePrefix}{x}"));

                // Ensure never an empty collection to bind to
                if (!neutralZoneOptions.Any())
                    neutralZoneOptions.Add(s_NoNeutralZoneString);

                return neutralZoneOptions.ToObservableCollection();
            }
        }


        public string SelectedNeutralZone
        {
            // The getter also corrects the range. If its zone has no matching option, such as 30
            // mm when only ±5 to ±20 are offered, the first option is taken and its value is
            // written into SelectedColourMapRange.NeutralZone.
            get
            {
                // Get proper option from our CMapRange value
                var newSelection = NeutralZoneOptions.FirstOrDefault(x => x == ParseNeutralZone(SelectedColourMapRange.NeutralZone));

                // If it doesn't already exist in our options list, default to the first available option
                if (newSelection == null)
                    newSelection = NeutralZoneOptions.FirstOrDefault();

                // Decide if we should reset our CMRange neutral zone to match the current option
                var parsedNeutralZone = ParseNeutralZone(newSelection);
                if (SelectedColourMapRange.NeutralZone != parsedNeutralZone)
                    SelectedColourMapRange.NeutralZone = parsedNeutralZone;

                return newSelection;
            }

            set
            {
                // Compares against the current zone formatted as an option string, so picking the
                // same entry again does nothing.
                if (value != null && (value != ParseNeutralZone(SelectedColourMapRange.NeutralZone)))
                {
                    SelectedColourMapRange.NeutralZone = ParseNeutralZone(value);

                    RefreshColourMap();
                    notifyPropertyChanged("SelectedNeutralZone");
                }
            }
        }

        private double ParseNeutralZone(string selectedNeutralZoneString)
        {
            // Removes a leading ± and then a leading <, so "±10" and "<10" both give 0.01 m. Null,
            // blank or the none text give 0, and other non-numeric text makes double.Parse throw.
            if (selectedNeutralZoneString == null) return 0;

            selectedNeutralZoneString = selectedNeutralZoneString.TrimStart(s_PlusOrMinus);
            selectedNeutralZoneString = selectedNeutralZoneString.TrimStart(s_LessThan);

            return ((selectedNeutralZoneString == s_NoNeutralZoneString) || string.IsNullOrWhiteSpace(selectedNeutralZoneString)) 
                ? 0 
                : double.Parse(selectedNeutralZoneString) / s_MetresToMillimetres;
        }

        private string ParseNeutralZone(double selectedNeutralZone)
        {
            // The inverse of the string overload using the current prefix: 0 gives the none text,
            // and a zone of 10 mm gives "±10" or "<10".
            return (selectedNeutralZone == 0) ? s_NoNeutralZoneString : (m_NeutralZonePrefix + (selectedNeutralZone * s_MetresToMillimetres));

        }

        public double CustomRangeStart
        {
            get => (SelectedColourMapRange.Minimum * s_MetresToMillimetres);
            set
            {
                // The input is in millimetres, so 20 becomes 0.02 m. It is accepted only if it
                // differs from the current minimum and stays below Maximum.
                var parsedValue = value / s_MetresToMillimetres;

                // Check for minimum validity
                if (parsedValue != SelectedColourMapRange.Minimum && SelectedColourMapRange.Maximum > parsedValue)
                {
                    SelectedColourMapRange.Minimum = parsedValue;
                    RefreshColourMap();
                    RefreshRangeDisplayName(SelectedColourMapRange);
                    notifyPropertyChanged("CustomRangeStart");
                }
            }
        }

        public double CustomRangeEnd
        {
            get => (SelectedColourMapRange.Maximum * s_MetresToMillimetres);
            set
            {
                // Accepted only if it differs from the current maximum and stays above Minimum.
                // TargetThickness is notified because it is derived from Maximum.
                var parsedValue = value / s_MetresToMillimetres;

                // Check for maximum validity
                if (parsedValue != SelectedColourMapRange.Maximum && parsedValue > SelectedColourMapRange.Minimum)
                {
                    SelectedColourMapRange.Maximum = parsedValue;
                    RefreshColourMap();
                    RefreshRangeDisplayName(SelectedColourMapRange);
                    notifyPropertyChanged("CustomRangeEnd");
                    notifyPropertyChanged("TargetThickness");
                }
            }
        }

        public uint TargetThickness
        {
            // Half the maximum in whole millimetres. The product is cast to uint before the
            // integer division, so a Maximum of 25 mm gives 12.
            get => (uint)(SelectedColourMapRange.Maximum * s_MetresToMillimetres) / 2;
            set
            {
                // The setter doubles the value into Maximum, so 15 sets Maximum to 0.03 m and
                // leaves Minimum unchanged. The zone bindings are notified because the options are
                // filtered by this value.
                double parsedValue = value / s_MetresToMillimetres;

                // Check for maximum validity
                if ((parsedValue * 2) != SelectedColourMapRange.Maximum)
                {
                    SelectedColourMapRange.Maximum = parsedValue * 2;
                    RefreshRangeDisplayName(SelectedColourMapRange);
                    
                    notifyPropertyChanged("TargetThickness");
                    notifyPropertyChanged("CustomRangeEnd");
                    notifyPropertyChanged("NeutralZoneOptions");
                    notifyPropertyChanged("SelectedNeutralZone");

                    RefreshColourMap();
                }
            }
        }

        public bool Enabled
        {
            get => SelectedColourMapRange.Enabled;
            set
            {
                // Toggles the range's enabled flag and rebuilds the preview.
                if (value != SelectedColourMapRange.Enabled)
                {
                    SelectedColourMapRange.Enabled = value;
                    RefreshColourMap();
                    notifyPropertyChanged("Enabled");
                }
            }
        }

        public ObservableCollection<ColourMapRange> ColourRange { get; private set; }

        public ColourMapRange SelectedColourMapRange
        {
            get => m_SelectedColourMapRange;
            set
            {
                // A null value hides the custom controls and keeps the current range.
                if (value == null)
                {
                    CustomColourRangeVisibility = false;
                    return;
                }
                if (m_SelectedColourMapRange != value)
                {
                    m_SelectedColourMapRange = value;
                    // Shows the custom controls, subject to m_CanEditPresets.
                    CustomColourRangeVisibility = true;

                    notifyPropertyChanged("SelectedColourMapRange");

                    notifyPropertyChanged("NeutralZoneOptions");
                    notifyPropertyChanged("SelectedNeutralZone");

                    notifyPropertyChanged("CustomRangeEnd");
                    notifyPropertyChanged("CustomRangeStart");

                    notifyPropertyChanged("Enabled");

                    notifyPropertyChanged("TargetThickness");

                    // All dependent bindings are notified before the map is rebuilt from the new
                    // range.
                    RefreshColourMap();
                }
            }
        }

        public bool CustomColourRangeVisibility
        {
            get => m_CustomColourRangeVisibility;
            private set
            {
                // if we can't edit presets, we're going to hide the custom stuff regardless...
                if (!m_CanEditPresets)
                    m_CustomColourRangeVisibility = m_CanEditPresets;
                else
                    m_CustomColourRangeVisibility = value;

                notifyPropertyChanged("CustomColourRangeVisibility");
            }
        }

        public bool SingleValueRangeVisibility
        {
            get => m_SingleValueRangeVisibility;
            private set
            {
                // Setting one layout flag sets the other to its inverse. Notifications and the
                // label change only on a real change.
                if (value != m_SingleValueRangeVisibility)
                {
                    m_SingleValueRangeVisibility = value;
                    m_MinMaxRangeVisibility = !m_SingleValueRangeVisibility;
                    notifyPropertyChanged("SingleValueRangeVisibility");
                    notifyPropertyChanged("MinMaxRangeVisibility");
                    notifyPropertyChanged("RangeSettingDisplayName");
                }
            }
        }

        public bool MinMaxRangeVisibility
        {
            get => m_MinMaxRangeVisibility;

            private set
            {
                if (value != m_MinMaxRangeVisibility)
                {
                    m_MinMaxRangeVisibility = value; m_SingleValueRangeVisibility = !m_MinMaxRangeVisibility;
                    notifyPropertyChanged("MinMaxRangeVisibility");
                    notifyPropertyChanged("SingleValueRangeVisibility");
                    notifyPropertyChanged("RangeSettingDisplayName");
                }
            }
        }

        public void RefreshRangeDisplayName(ColourMapRange colourMapRange)
        {
            // With forced target thickness the name is half the maximum without truncation, so 25
            // mm gives 12.5. With a zero minimum the name is the maximum alone; otherwise it is
            // the localised X_TO_Y text with both ends.
            if (m_ForceTargetThickness) 
                colourMapRange.DisplayName = (colourMapRange.Maximum * s_MetresToMillimetres / 2).ToString();
            else if (colourMapRange.Minimum == 0)
                colourMapRange.DisplayName = (colourMapRange.Maximum * s_MetresToMillimetres).ToString();
            else
                colourMapRange.DisplayName = string.Format(UIStrings.X_TO_Y, 
                    (colourMapRange.Minimum * s_MetresToMillimetres).ToString(),
                    (colourMapRange.Maximum * s_MetresToMillimetres).ToString());

            notifyPropertyChanged("ColourRange");
            notifyPropertyChanged("SelectedColourMapRange");
            notifyPropertyChanged("DisplayName");
        }

        public ColourMapRendererView ColourMapViewer
        {
            get => m_ColourMapViewer;
            set
            {
                if (m_ColourMapViewer != value)
                {
                    m_ColourMapViewer = value;
                    notifyPropertyChanged("ColourMapViewer");
                }
            }
        }

        /// <summary>
        /// Gives callers the map built by the last refresh.
        /// </summary>
        public ColourMap ChangeColourMap => m_CurrentColourMap;

        public bool ActiveCheckboxVisible { get; private set; }
        #endregion

        #region Members
        /// <summary>
        /// Default zone in millimetres, used wherever a zone of zero is not allowed.
        /// </summary>
        private const string s_DefaultNeutralZone = "5";
        /// <summary>
        /// Zone choices in millimetres, each offered only up to TargetThickness.
        /// </summary>
        private static readonly int[] s_NeutralZoneValues = { 5, 10, 15, 20, 25, 30 };
        private const double s_MetresToMillimetres = 1000.0;

        private readonly string s_NoNeutralZoneString = UIStrings.NONE;

        private ColourMap m_CurrentColourMap;
        private ColourMapRendererView m_ColourMapViewer;
        
        private ColourMapRange m_SelectedColourMapRange;

        private const char s_PlusOrMinus = '±';
        private const char s_LessThan = '<';
        private bool m_SingleValueRangeVisibility;
        private bool m_MinMaxRangeVisibility;
        private bool m_CustomColourRangeVisibility;

        private bool m_ForceTargetThickness;
        private string m_NeutralZonePrefix = "";

        private ColourMapTypes m_SelectedColourMapType;
        private IEnumerable<EnumerationWithDescription> m_ColourMapTypeOptions;
        /// <summary>
        /// When false, CustomColourRangeVisibility stays false.
        /// </summary>
        private bool m_CanEditPresets;
        private bool m_AllowNoNeutralZone;
        #endregion

        #region Methods

        private void SetNeutralZoneFormatString(ColourMapTypes colourMapType)
        {
            // Uses < for shotcrete thickness or forced target thickness, and ± otherwise.
            m_NeutralZonePrefix = (colourMapType == ColourMapTypes.ShotcreteThicknessColourMap || m_ForceTargetThickness) ? s_LessThan.ToString() : s_PlusOrMinus.ToString();

            notifyPropertyChanged("NeutralZoneOptions");
            notifyPropertyChanged("SelectedNeutralZone");
        }

        private void RefreshColourMap()
        {
            // Try to preserve existing values
            if(SelectedColourMapType != null)
            {
                ColourMapRange cmr;
                // The range is captured before the map is replaced. When no range is selected yet,
                // as during construction, one is built from the current map's limits and zone.
                if (SelectedColourMapRange != null)
                    cmr = SelectedColourMapRange;
                else
                    cmr = new ColourMapRange(m_CurrentColourMap.Minimum, m_CurrentColourMap.Maximum, m_CurrentColourMap.NeutralZone, true);

                // A new map of the selected type replaces the previous instance on each refresh.
                m_CurrentColourMap = ColourMapFactory.CreateColourMap(m_SelectedColourMapType);

                // Forced target thickness always uses the single-value layout, whatever the map
                // allows.
                if (m_CurrentColourMap.AllowedCustomRangeType == CustomColourMapTypes.SINGLE_VALUE_RANGE || m_ForceTargetThickness)
                    SingleValueRangeVisibility = true;
                else if(m_CurrentColourMap.AllowedCustomRangeType == CustomColourMapTypes.MIN_MAX_RANGE)
                    MinMaxRangeVisibility = true;

                UpdateColourMapParameters(cmr);

                // The old renderer view model is disposed before the preview gets one built on the
                // new map.
                if (ColourMapViewer.DataContext != null) (ColourMapViewer.DataContext as ColourMapRendererViewModel).Dispose();
                ColourMapViewer.DataContext = new ColourMapRendererViewModel(m_CurrentColourMap);

                notifyPropertyChanged("ChangeColourMap");
                notifyPropertyChanged("ColourMapViewer");
            }
        }

        private void UpdateColourMapParameters(ColourMapRange newColourMapRange)
        {
            if (newColourMapRange == null) return;
            // Test to see if min / max is being used, then check validity of min/max
            if ((m_MinMaxRangeVisibility && (newColourMapRange.Maximum > newColourMapRange.Minimum)) || (!m_MinMaxRangeVisibility))
            {
                m_CurrentColourMap.ChangeLimits(newColourMapRange.Minimum, newColourMapRange.Maximum);
                m_CurrentColourMap.SetNeutralZone(newColourMapRange.NeutralZone);
            }
        }

        private void SetColourRangePresets(List<ColourMapRange> colourMapPresets)
        {
            // Null or empty input falls back to ColourMapRange.GetDefaults(), whose display names
            // are computed here.
            if (colourMapPresets == null || colourMapPresets.Count < 1)
            {
                ColourRange = ColourMapRange.GetDefaults().ToObservableCollection();
                foreach (var preset in ColourRange) RefreshRangeDisplayName(preset);
            }
            else
            {
                // The caller's presets are replaced by their Clone() results before any zone is
                // changed. They keep whatever DisplayName they carry.
                var newColourMapPresets = colourMapPresets.Select(x => x.Clone()).ToList();

                // we need to 'fix' the neutral zone settings, where some of the presets might not _allow_ it
                if (m_AllowNoNeutralZone == false)
                    foreach (var preset in newColourMapPresets.Where(x => x.NeutralZone == 0))
                        preset.NeutralZone = ParseNeutralZone(s_DefaultNeutralZone);

                ColourRange = newColourMapPresets.ToObservableCollection();
            }
            notifyPropertyChanged("ColourRange");
        }
        #endregion

        #region IDisposable Support
        private bool disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            // disposedValue makes repeated calls do nothing. Only the renderer view model
            // currently on the preview is disposed.
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (ColourMapViewer.DataContext != null) (ColourMapViewer.DataContext as ColourMapRendererViewModel).Dispose();
                }

                disposedValue = true;
            }
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
