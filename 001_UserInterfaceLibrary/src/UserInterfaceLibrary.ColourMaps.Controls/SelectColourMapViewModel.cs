/*
 * Lets a user pick one of three colour map kinds, a preset or custom range and a neutral zone, and
 * keeps a live preview of the resulting map. Values are shown in millimetres and converted to
 * metres when they are pushed into the ColourMap through ChangeRange, ChangeLimits and
 * SetNeutralZone. Each range change goes through CreateCustomColourMap or
 * CreatePredefinedColourMap. Both end in CreateColourMap, which reapplies the neutral zone,
 * disposes the preview's ColourMapRendererViewModel and replaces it. Custom mode uses either a
 * single range value or a min/max pair, and setting either visibility flag sets the other to its
 * opposite. ChangeColourMap exposes the map being edited.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UserInterfaceLibrary.Localisation;
using PointsLib.ColourMaps;
using PointsLib.Monitoring.Colour;
using PointsLib.Rendering;
using UserInterfaceLibrary.MVVMComponents;

namespace UserInterfaceLibrary.ColourMaps.Controls
{
    /// <summary>
    /// Edits m_CurrentColourMap in place. That instance is replaced whenever the user picks another
    /// entry of SelectableColourMaps.
    /// </summary>
    public class SelectColourMapViewModel : ViewModel
    {
        #region Constructors
        /// <summary>
        /// Throws ArgumentNullException for a null map. The order of steps matters:
        /// m_SelectedNeutralZone and ColourMapViewer must be set before SelectedColourRange is
        /// assigned, because that setter reaches CreateColourMap, which parses the zone string and
        /// dereferences the viewer.
        /// </summary>
        public SelectColourMapViewModel(ColourMap colourMap) : base(false)
        {
            if (colourMap == null)
                throw new ArgumentNullException(nameof(colourMap));

            m_CurrentColourMap = colourMap;
            // Picks the list entry whose runtime type exactly matches the given map, or null if
            // none does. The given map stays as m_CurrentColourMap until the user picks another
            // kind.
            m_SelectedColourMap = m_SelectableColourMaps.SingleOrDefault(x => x.GetType() == colourMap.GetType());

            SetNeutralZoneString();
            // Stored without the ± prefix, so a NeutralZone of 0.01 m becomes "10". A zero zone is
            // stored as the localised none text.
            m_SelectedNeutralZone = (m_CurrentColourMap.NeutralZone == 0) ? s_NoNeutralZoneString : (m_CurrentColourMap.NeutralZone*s_MetresToMillimetres).ToString();
            if (ColourMapViewer?.DataContext != null) (ColourMapViewer.DataContext as ColourMapRendererViewModel).Dispose();
            ColourMapViewer = new ColourMapRendererView(){DataContext = new ColourMapRendererViewModel(m_CurrentColourMap)};

            SetPresets();
            // A map whose range is not one of its presets opens in custom mode. The millimetre
            // fields are seeded from its limits or its nominal range, depending on the kind of
            // custom range it allows.
            if (!m_CurrentColourMap.IsAPreset())
            {
                if (colourMap.AllowedCustomRangeType == CustomColourMapTypes.MIN_MAX_RANGE)
                {
                    m_CustomColourRangeStart = m_CurrentColourMap.Minimum * s_MetresToMillimetres;
                    m_CustomColourRangeEnd = m_CurrentColourMap.Maximum * s_MetresToMillimetres;
                }
                else if (colourMap.AllowedCustomRangeType == CustomColourMapTypes.SINGLE_VALUE_RANGE)
                {
                    m_SingleValueCustomColourRange = colourMap.NominalRange * s_MetresToMillimetres;
                }

                // Assigning through the setter turns on the matching single-value or min/max flag,
                // and that flag's setter renders the preview.
                SelectedColourRange = CustomString;
                CustomColourRangeVisibility = true;
            }
            else
            {
                // For example, a NominalRange of 0.1 gives "100", which the setter parses back and
                // applies through CreatePredefinedColourMap.
                SelectedColourRange = (m_CurrentColourMap.NominalRange * s_MetresToMillimetres).ToString();
                CustomColourRangeVisibility = false;
            }
        }
        #endregion


        #region Properties

        public string CustomString => UIStrings.CUSTOM;

        /// <summary>
        /// Holds one instance per kind. Selecting an entry makes that instance the map being
        /// edited, so changes made to it stay on it if the user switches away and back.
        /// </summary>
        private readonly ObservableCollection<ColourMap> m_SelectableColourMaps = new ObservableCollection<ColourMap>
        {
            new ColourMapGradients(),
            new ColourMapDynamicGradients(),
            new ColourMapShotcreteThickness()
        };
        public ObservableCollection<ColourMap> SelectableColourMaps => m_SelectableColourMaps;

        public ColourMap SelectedColourMap
        {
            get => m_SelectedColourMap;
            set
            {
                // The new map takes on the current mode. In custom mode the sub-mode flag is set
                // from the map's AllowedCustomRangeType; otherwise the last chosen preset range is
                // applied. The presets and the zone prefix are then rebuilt for the new kind.
                m_SelectedColourMap = value;
                m_CurrentColourMap = value;
                if (CustomColourRangeVisibility)
                {
                    if (m_CurrentColourMap.AllowedCustomRangeType == CustomColourMapTypes.SINGLE_VALUE_RANGE)                    
                        SingleValueRangeVisibility = true;
                    else if (m_CurrentColourMap.AllowedCustomRangeType == CustomColourMapTypes.MIN_MAX_RANGE)                    
                        MinMaxRangeVisibility = true;

                    CreateCustomColourMap();
                }
                else CreatePredefinedColourMap();

                SetPresets();
                SetNeutralZoneString();
                notifyPropertyChanged("NeutralZoneOptions");
                notifyPropertyChanged("SelectedNeutralZone");
                notifyPropertyChanged("SelectedColourMap");
            }
        }

        /// <summary>
        /// Rebuilt on every read so it uses the current prefix, such as "±10", or a bare "10" for
        /// the shotcrete thickness map.
        /// </summary>
        public List<string> NeutralZoneOptions => new List<string>
        {
            s_NoNeutralZoneString,
            m_NeutralZonePrefix + "5",
            m_NeutralZonePrefix + "10",
            m_NeutralZonePrefix + "15",
            m_NeutralZonePrefix + "20",
            m_NeutralZonePrefix + "25",
            m_NeutralZonePrefix + "30"
        };

        public string SelectedNeutralZone
        {
            // The field holds the bare number and the getter adds the prefix, so "10" reads back
            // as "±10". The none text is returned as is.
            get => (m_SelectedNeutralZone == s_NoNeutralZoneString) ? m_SelectedNeutralZone : m_NeutralZonePrefix + m_SelectedNeutralZone;
            set
            {
                // A null value clears the zone on the map but leaves the stored string and the
                // preview unchanged.
                if (value == null) { m_CurrentColourMap.SetNeutralZone(0); }
                else
                {
                    // For example, "±10" is stored as "10" and applied as 0.01 m, while the none
                    // text clears the zone.
                    m_SelectedNeutralZone = value.TrimStart(s_PlusOrMinus);
                    if (value == s_NoNeutralZoneString) { m_CurrentColourMap.SetNeutralZone(0); }
                    else m_CurrentColourMap.SetNeutralZone(double.Parse(m_SelectedNeutralZone) / s_MetresToMillimetres);

                    // The old renderer view model is disposed before the preview gets one built on
                    // the updated map.
                    if (ColourMapViewer.DataContext != null) (ColourMapViewer.DataContext as ColourMapRendererViewModel).Dispose();
                    ColourMapViewer.DataContext = new ColourMapRendererViewModel(m_CurrentColourMap);
                    notifyPropertyChanged("ColourMapViewer");
                }
            }
        }

        public double CustomRangeStart
        {
            get => m_CustomColourRangeStart;
            set
            {
                // Check for minimum validity
                if (m_MinMaxRangeVisibility && m_CustomColourRangeEnd > value)
                {
                    // The value is accepted only in min/max mode and while it is below the current
                    // end. Any other value is dropped without a change notification.
                    m_CustomColourRangeStart = value;
                    CreateCustomColourMap();
                }
            }
        }

        public double CustomRangeEnd
        {
            get => m_CustomColourRangeEnd;
            set
            {
                // Check for maximum validity
                if (m_MinMaxRangeVisibility && value > m_CustomColourRangeStart)
                {
                    // Accepted only in min/max mode and when above the current start; with a start
                    // of 20, an end of 10 is ignored.
                    m_CustomColourRangeEnd = value;
                    CreateCustomColourMap();
                }
            }
        }

        public double SingleValueCustomRange
        {
            get => m_SingleValueCustomColourRange;
            set
            {
                if (m_SingleValueRangeVisibility)
                {
                    // Millimetres, applied only in single-value mode; otherwise the value is
                    // dropped.
                    m_SingleValueCustomColourRange = value;
                    CreateCustomColourMap();
                }
            }
        }

        public string SelectedColourRange
        {
            get
            {
                // In custom mode the custom text is shown, whatever preset value was chosen last.
                if (CustomColourRangeVisibility) return CustomString;
                else return m_SelectedColourRange.ToString();
            }
            set
            {
                // Check for null input values
                if (value == null) return;

                // Check for custom value
                if (value == CustomString)
                {
                    CustomColourRangeVisibility = true;
                    if (m_CurrentColourMap.AllowedCustomRangeType == CustomColourMapTypes.SINGLE_VALUE_RANGE)
                        SingleValueRangeVisibility = true;
                    else if (m_CurrentColourMap.AllowedCustomRangeType == CustomColourMapTypes.MIN_MAX_RANGE)
                        MinMaxRangeVisibility = true;

                    CreateCustomColourMap();
                }
                else
                {
                    m_SelectedColourRange = double.Parse(value);
                    CreatePredefinedColourMap();
                    CustomColourRangeVisibility = false;
                }
                
                notifyPropertyChanged("SelectedColourRange");
            }
        }

        public bool CustomColourRangeVisibility
        {
            get => m_CustomColourRangeVisibility;
            set
            {
                m_CustomColourRangeVisibility = value;
                notifyPropertyChanged("CustomColourRangeVisibility");
            }
        }

        public bool SingleValueRangeVisibility
        {
            get => m_SingleValueRangeVisibility;
            set
            {
                m_SingleValueRangeVisibility = value;
                // The two range flags are kept opposite. Only switching a mode on rebuilds the
                // custom map.
                m_MinMaxRangeVisibility = !value;
                notifyPropertyChanged("SingleValueRangeVisibility");
                notifyPropertyChanged("MinMaxRangeVisibility");

                if (m_SingleValueRangeVisibility)
                {
                    CreateCustomColourMap();
                    notifyPropertyChanged("ChangeColourMap");
                }
            }
        }

        public bool MinMaxRangeVisibility
        {
            get => m_MinMaxRangeVisibility;
            set
            {
                m_MinMaxRangeVisibility = value;
                // Mirrors SingleValueRangeVisibility with the roles swapped.
                m_SingleValueRangeVisibility = !value;
                notifyPropertyChanged("MinMaxRangeVisibility");
                notifyPropertyChanged("SingleValueRangeVisibility");

                if (m_MinMaxRangeVisibility)
                {
                    CreateCustomColourMap();
                    notifyPropertyChanged("ChangeColourMap");
                }
            }
        }

        public List<string> ColourRange { get; set; }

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
        /// Gives callers the map as it is currently edited.
        /// </summary>
        public ColourMap ChangeColourMap => m_CurrentColourMap;

        #endregion


        #region Members

        /// <summary>
        /// Display values are in millimetres, while the map works in metres.
        /// </summary>
        private const double s_MetresToMillimetres = 1000.0;

        private readonly string s_NoNeutralZoneString = UIStrings.NONE;

        private ColourMap m_CurrentColourMap;
        private ColourMap m_SelectedColourMap;
        private ColourMapRendererView m_ColourMapViewer;

        private double m_SelectedColourRange;

        private double m_CustomColourRangeStart;
        /// <summary>
        /// Default custom end and single range of 100 mm, used when the map starts on a preset.
        /// </summary>
        private double m_CustomColourRangeEnd = 100.0;

        private double m_SingleValueCustomColourRange = 100.0;

        private bool m_SingleValueRangeVisibility;
        private bool m_MinMaxRangeVisibility;
        private bool m_CustomColourRangeVisibility;

        private const char s_PlusOrMinus = '±';
        private string m_SelectedNeutralZone;
        private string m_NeutralZonePrefix = "";

        #endregion


        #region Methods

        private void SetNeutralZoneString()
        {
            // Shotcrete thickness zones show no prefix. Every other case uses ±, including when no
            // kind matched and m_SelectedColourMap is null.
            m_NeutralZonePrefix = (m_SelectedColourMap?.Type != ColourMapTypes.ShotcreteThicknessColourMap)
                ? s_PlusOrMinus.ToString()
                : "";
        }

        private void CreateCustomColourMap()
        {
            // Test to see if min / max is being used, then check validity of min/max
            if (m_MinMaxRangeVisibility && m_CustomColourRangeEnd > m_CustomColourRangeStart)
            {
                m_CurrentColourMap.ChangeLimits(
                    m_CustomColourRangeStart / s_MetresToMillimetres, 
                    m_CustomColourRangeEnd / s_MetresToMillimetres);

                CreateColourMap();
            }
            else if (m_SingleValueRangeVisibility)
            {
                m_CurrentColourMap.ChangeRange(m_SingleValueCustomColourRange / s_MetresToMillimetres);
                CreateColourMap();
            }
        }

        private void CreatePredefinedColourMap()
        {
            // The preset value is in millimetres, so 100 becomes a range of 0.1 m.
            m_CurrentColourMap.ChangeRange(m_SelectedColourRange / s_MetresToMillimetres);
            CreateColourMap();
        }

        private void CreateColourMap()
        {
            // Reapplies the chosen zone after the range change, so "10" is set as 0.01 m. With
            // none selected, the map's zone is left as it is.
            if (m_SelectedNeutralZone != s_NoNeutralZoneString)
                m_CurrentColourMap.SetNeutralZone(double.Parse(m_SelectedNeutralZone)/s_MetresToMillimetres);

            if (ColourMapViewer.DataContext != null) (ColourMapViewer.DataContext as ColourMapRendererViewModel).Dispose();
            ColourMapViewer.DataContext = new ColourMapRendererViewModel(m_CurrentColourMap);
            notifyPropertyChanged("ColourMapViewer");
        }

        private void SetPresets()
        {
            // Preset ranges in metres become millimetre strings, so 0.05 becomes "50". The custom
            // entry is appended last.
            var resultBinding = m_CurrentColourMap
                .Presets.Select(x => (x * s_MetresToMillimetres).ToString())
                .ToList();
            
            resultBinding.Add(CustomString);

            ColourRange = resultBinding;
            notifyPropertyChanged("ColourRange");
        }
        #endregion
    }
}
