/*
 * Keeps a shotcrete project's settings in memory and moves them to and from a ProjectSettings.xml
 * file in a project folder. ShotcreteProjectSettings is the root: it owns a project node, a
 * scanner node, a list of monitoring-area nodes and some process and graph flags. It builds one
 * XML element from its own attributes plus the child elements each node writes. Loading reads the
 * same element back, keeping the current value for any missing root attribute, and then recomputes
 * the monitoring-area ID counter from the loaded areas. ShotcreteProjectNode holds project-level
 * options such as colour map limits, georeferencing flags and alignment data, including a
 * calibration matrix kept as delimited text.
 */
using MathsLib;
using MathsLib.ExtensionMethods;
using Microsoft.Win32;
using PointsLib;
using PointsLib.ColourMaps;
using PointsLib.Rendering;
using Shotcrete.Localisation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using UserInterfaceLibrary;
using UtilitiesLib;
using UtilitiesLib.Extensions;
using UtilitiesLib.Parsers;

namespace Shotcrete.Settings
{
    /// <summary>
    /// ProjectSettings root node
    /// </summary>
    public class ShotcreteProjectSettings
    {
        /// <summary>
        /// Attribute names used only by the root element; the other root attributes take their
        /// names from the properties through nameof, so renaming one of those properties changes
        /// the file format.
        /// </summary>
        private static class XMLNames
        {
            public const string Version = "DocumentVersion";
        }

        /// <summary>
        /// Const string to identify the root node for project settings
        /// </summary>
        const string s_XMLName = "ProjectSettings";

        /// <summary>
        /// File name for project settings
        /// </summary>
        const string s_ProjectSettingsFileNameWithExt = "ProjectSettings.xml";

        /// <summary>
        /// Written as the DocumentVersion attribute of the root element on every save.
        /// </summary>
        private static readonly Version s_XMLVersion = new Version(1, 1);

        /// <summary>
        /// Replaced by a new instance in Load and Copy, so callers holding an earlier reference
        /// keep the old node.
        /// </summary>
        public ShotcreteProjectNode Project { get; private set; }
        public ShotcreteScannerNode Scanner { get; private set; }
        /// <summary>
        /// Each node is written as its own child element of the root, in list order, and read back
        /// from every MonitoringArea child.
        /// </summary>
        public List<MonitoringAreaNode> MonitoringAreas { get; private set; }

        /// <summary>
        /// These flags and the two graph settings are root attributes; Load keeps the current value
        /// of any that is missing from the file.
        /// </summary>
        public bool IsCoarseRegistration { get; set; }
        public bool IsFineRegistration { get; set; }
        public bool IsChangeDetection { get; set; }

        /// <summary>
        /// The number of days for which to retrieve data for the graph output.
        /// </summary>
        public int GraphDays { get; set; }

        /// <summary>
        /// Whether to show all available data points for the graph output (regardless of date) in addition to the above.
        /// </summary>
        public bool ShowAllGraphData { get; set; }

        /// <summary>
        /// Next available ID
        /// </summary>
        public int NextMonitoringAreaID
        {
            // Reading this property changes state: each get increments the counter and returns the
            // new value, so two reads give two different IDs. With areas holding IDs 3 and 7 after
            // a load, the first read returns 8 and the next 9.
            get
            {
                return ++m_CurrentMaxMonitoringAreaID;
            }
        }
        /// <summary>
        /// Highest monitoring-area ID found or handed out; set by SetMaxMonitoringArea and advanced
        /// by NextMonitoringAreaID.
        /// </summary>
        private int m_CurrentMaxMonitoringAreaID = 0;

        /// <summary>
        /// Defaults for a project that has no settings file yet: seven graph days, no extra
        /// all-time data, default project and scanner nodes and no monitoring areas.
        /// </summary>
        public ShotcreteProjectSettings()
        {
            GraphDays = 7;
            ShowAllGraphData = false;

            //Use an empty list of monitoring areas as default
            Project = new ShotcreteProjectNode();
            Scanner = new ShotcreteScannerNode();
            MonitoringAreas = new List<MonitoringAreaNode>();

            // With an empty list this leaves the counter at zero, so the first ID issued is 1.
            SetMaxMonitoringArea();
        }

        /// <summary>
        /// Raises the ID counter to the largest Id among the current areas. When the list is empty
        /// the counter keeps whatever value it had, so loading a file without areas does not reset
        /// it to zero.
        /// </summary>
        void SetMaxMonitoringArea()
        {
            if (MonitoringAreas.Count > 0)
                m_CurrentMaxMonitoringAreaID = MonitoringAreas.Max(x => x.Id);
        }

        /// <summary>
        /// Wraps the area in a new node and appends it; the ID counter is not changed here.
        /// </summary>
        public void AddMonitoringArea(MonitoringArea area)
        {
            var n = new MonitoringAreaNode(area);
            MonitoringAreas.Add(n);
        }

        /// <summary>
        /// Finds the node by Id only, not by reference. Single throws an InvalidOperationException
        /// when no node or more than one node carries that Id.
        /// </summary>
        public void RemoveMonitoringArea(MonitoringArea area)
        {
            var item = MonitoringAreas.Single(x => x.Id == area.Id);

            MonitoringAreas.Remove(item);
        }

        /// <summary>
        /// Builds the whole settings document: root attributes first, then the Project element,
        /// then the Scanner element, then one element per monitoring area. Load finds children by
        /// element name, so this order is not needed for reading.
        /// </summary>
        public XDocument ToXML()
        {
            XElement settingsNode = new XElement(s_XMLName);

            settingsNode.SetAttributeValue(XMLNames.Version, s_XMLVersion);
            settingsNode.SetAttributeValue(nameof(IsCoarseRegistration), IsCoarseRegistration);
            settingsNode.SetAttributeValue(nameof(IsFineRegistration), IsFineRegistration);
            settingsNode.SetAttributeValue(nameof(IsChangeDetection), IsChangeDetection);
            settingsNode.SetAttributeValue(nameof(GraphDays), GraphDays);
            settingsNode.SetAttributeValue(nameof(ShowAllGraphData), ShowAllGraphData);

            // The project node's element is named "Project" and the scanner's must be "Scanner",
            // the names Load looks up.
            settingsNode.Add(Project.ToXML());
            settingsNode.Add(Scanner.ToXML());

            foreach (var area in MonitoringAreas)
            {
                settingsNode.Add(area.ToXML());
            }

            XDocument output = new XDocument();
            output.Add(settingsNode);
            return output;
        }

        /// <summary>
        /// Writes to ProjectSettings.xml inside the given folder, replacing any existing file; the
        /// folder itself must already exist or XDocument.Save throws.
        /// </summary>
        public void Save(string path)
        {
            string filePath = Path.Combine(path, s_ProjectSettingsFileNameWithExt);
            XDocument doc = ToXML();
            doc.Save(filePath);
        }

        /// <summary>
        /// Reads from a ProjectSettings root element. Root attributes are cast to nullable types,
        /// which yields null for a missing attribute, so ?? keeps the value already held; a present
        /// attribute that is not a valid bool or int makes the cast throw a FormatException. The
        /// project and scanner nodes and the area list are replaced on every call.
        /// </summary>
        public void Load(XElement projectSettings)
        {
            IsCoarseRegistration = (bool?)projectSettings.Attribute(nameof(IsCoarseRegistration)) ?? IsCoarseRegistration;
            IsFineRegistration = (bool?)projectSettings.Attribute(nameof(IsFineRegistration)) ?? IsFineRegistration;
            IsChangeDetection = (bool?)projectSettings.Attribute(nameof(IsChangeDetection)) ?? IsChangeDetection;
            GraphDays = (int?)projectSettings.Attribute(nameof(GraphDays)) ?? GraphDays;
            ShowAllGraphData = (bool?)projectSettings.Attribute(nameof(ShowAllGraphData)) ?? ShowAllGraphData;
            // Children are looked up by name, so their order in the file does not matter.
            Scanner = new ShotcreteScannerNode(projectSettings.Element("Scanner"));
            Project = new ShotcreteProjectNode(projectSettings.Element("Project"));
            // A fresh list drops any areas held before the load rather than merging with them.
            this.MonitoringAreas = new List<MonitoringAreaNode>();
            foreach (var areaElement in projectSettings.Elements("MonitoringArea"))
            {
                MonitoringAreas.Add(new MonitoringAreaNode(areaElement));
            }
            // Must run after the list is filled so NextMonitoringAreaID continues above the
            // highest loaded Id.
            SetMaxMonitoringArea();
        }

        /// <summary>
        /// Loads ProjectSettings.xml from the given folder. If the file does not exist the object
        /// is left exactly as it was.
        /// </summary>
        public void Load(string path)
        {
            XDocument doc;

            string filePath = Path.Combine(path, s_ProjectSettingsFileNameWithExt);

            if (File.Exists(filePath) == true) //Check for a file because new projects may not yet have ProjectSettings.xml
                doc = XDocument.Load(filePath);
            else
                return;

            // doc.Root is the ProjectSettings element handed to the element overload.
            Load(doc.Root);
        }

        /// <summary>
        /// Always returns an object: the file's contents when ProjectSettings.xml is present,
        /// otherwise the constructor defaults.
        /// </summary>
        public static ShotcreteProjectSettings LoadFromPath(string path)
        {
            ShotcreteProjectSettings newSettings = new ShotcreteProjectSettings();
            newSettings.Load(path);
            return newSettings;
        }

        /// <summary>
        /// Returns a separate settings object: the project and scanner nodes are copied through
        /// their own Copy methods and the area list is a new list, so adding or removing areas on
        /// one side does not affect the other.
        /// </summary>
        public ShotcreteProjectSettings Copy()
        {
            // The object initialiser runs after the constructor, so its default nodes and empty
            // list are replaced before SetMaxMonitoringArea is called.
            ShotcreteProjectSettings copy = new ShotcreteProjectSettings
            {
                Project = Project.Copy(),
                Scanner = Scanner.Copy(),
                MonitoringAreas = new List<MonitoringAreaNode>(MonitoringAreas)
            };
            // Recomputes the ID counter from the copied areas rather than copying
            // m_CurrentMaxMonitoringAreaID, so IDs already issued by NextMonitoringAreaID but not
            // yet held by any area are not carried over.
            copy.SetMaxMonitoringArea();
            copy.IsChangeDetection = IsChangeDetection;
            copy.IsFineRegistration = IsFineRegistration;
            copy.IsCoarseRegistration = IsCoarseRegistration;
            copy.GraphDays = GraphDays;
            copy.ShowAllGraphData = ShowAllGraphData;
            return copy;
        }
    }

    /// <summary>
    /// Project-level settings stored as the Project element: a child RegistrationSettings element
    /// plus one attribute per persisted property. Instances come from the internal constructors,
    /// either with built-in defaults or read from XML.
    /// </summary>
    public class ShotcreteProjectNode
    {
        /// <summary>
        /// Attribute names in the Project element; changing one stops files written with the old
        /// name from being read for that value.
        /// </summary>
        private static class XMLNames
        {
            public const string ProjectName = "ProjectName";
            public const string ProjectFolder = "ProjectFolder";
            public const string UseDefaultName = "UseDefaultName";

            public const string ColourMapType = "ColourMapType";
            public const string ColourMapMaximum = "ColourMapMaximum";
            public const string ColourMapMinimum = "ColourMapMinimum";
            public const string ColourMapNeutralZone = "ColourMapNeutralZone";
            public const string ColourMapNominalRange = "ColourMapNominalRange";
            
            public const string IsGeoreferencedProject = "IsGeoreferencedProject";
            public const string GeoreferencingOverridden = "GeoreferencingOverridden";

            public const string AlignVMTEnabled = "AlignVMTEnabled";
            public const string TargetControlFileName = "TargetControlFileName";

            public const string AlignProjectCalibrationMatrix = "AlignProjectCalibrationMatrix";
            public const string AlignProjectCalibrationMatrixName = "AlignProjectCalibrationMatrixName";
            public const string AlignFailureReason = "AlignFailureReason";

            public const string AlignMinimumNumberOfPixelsPerTarget = "AlignMinimumNumberOfPixelsPerTarget";
            public const string AlignTargetIntensityLowerLimit = "AlignTargetIntensityLowerLimit";
            public const string AlignTargetIntensityUpperLimit = "AlignTargetIntensityUpperLimit";
            public const string ActiveAlignScanUniqueID = "ActiveAlignScanUniqueID";

            public const string AlignCalibrationMatrixMRSE = "AlignCalibrationMatrixMRSE";
            public const string LatestAlignResult = "LatestAlignResult";
            public const string ICPAlignmentType = "ICPAlignmentType";
            public const string ScanEnvironmentType = "ScanEnvironmentType";
        }

        /// <summary>
        /// Element name used by ToXML; the root Load looks up the same text.
        /// </summary>
        public const string XMLName = "Project";
        /// <summary>
        /// Written as a child element of Project, not as attributes.
        /// </summary>
        public RegistrationNode RegistrationSettings { get; private set; }
        public string ProjectName { get; set; }
        public string ProjectFolder { get; set; }
        public bool UseDefaultName { get; set; }
        /// <summary>
        /// Not written by ToXML or read from XML; it is kept only in memory and passed along by
        /// Copy.
        /// </summary>
        public string ProjectPath { get; set; }

        /// <summary>
        /// Colour mapping for points.
        /// </summary>
        public ColourMapTypes ColourMapType { get; set; }
        /// <summary>
        /// GetColourMap passes Minimum as the lower and Maximum as the upper limit of the map.
        /// </summary>
        public double ColourMapMaximum { get; set; }
        public double ColourMapMinimum { get; set; }
        public double ColourMapNeutralZone { get; set; }
        public double ColourMapNominalRange { get; set; }

        /// <summary>
        /// Used to signify alignment already complete for in-tunnel scans.
        /// </summary>
        public bool IsGeoreferencedProject { get; set; }
        public bool GeoreferencingOverridden { get; set; }

        public bool AlignVMTEnabled { get; set; }

        public string TargetControlFileName { get; set; }

        public string AlignProjectCalibrationMatrix { get; set; }
        public string AlignProjectCalibrationMatrixName { get; set; }
        public string AlignFailureReason { get; set; }

        /// <summary>
        /// Defaults for these three come from ShotcreteAcquisitonSettings.Default both in the
        /// parameterless constructor and when the attribute is missing from XML.
        /// </summary>
        public int AlignMinimumNumberOfPixelsPerTarget { get; set; }
        public byte AlignTargetIntensityLowerLimit { get; set; }
        public byte AlignTargetIntensityUpperLimit { get; set; }
        public double AlignCalibrationMatrixMRSE { get; set; }

        /// <summary>
        /// Guid.Empty means no active scan; the XML reader maps a missing or empty attribute to it.
        /// </summary>
        public Guid ActiveAlignScanUniqueID { get; set; }
        public bool LatestAlignResult { get; set; }

        public ICPAlignmentTypeOptions ICPAlignmentType { get; set; }
        public ScanEnvironmentTypes ScanEnvironmentType { get; set; }

        /// <summary>
        /// Lower bound for the colour map's neutral zone.
        /// </summary>
        public static double MinimumNeutralZone { get; set; }

        /// <summary>
        /// The default value for <see cref="ICPAlignmentType"/> if none was supplied on a node.
        /// </summary>
        private const ICPAlignmentTypeOptions s_DefaultICPAlignmentType = ICPAlignmentTypeOptions.Optimised;

        /// <summary>
        /// The default value for <see cref="ScanEnvironmentType"/> if none was supplied on a node.
        /// </summary>
        private const ScanEnvironmentTypes s_DefaultScanEnvironmentType = ScanEnvironmentTypes.ClosedTunnel;

        /// <summary>
        /// Matrix text layout: columns within a row are separated by commas and rows by semicolons;
        /// only the first character of each string is passed to the parser.
        /// </summary>
        private const string s_MatrixRowDelimiter = ";";
        private const string s_MatrixColumnDelimiter = ",";

        /// <summary>
        /// Set to defaults if not specified explicitly.
        /// </summary>
        internal ShotcreteProjectNode()
        {
            // Defaults for a new project. ColourMapNominalRange, ProjectName, ProjectFolder and
            // the string alignment fields are not set here, so they start as 0 and null.
            RegistrationSettings = new RegistrationNode();
            ColourMapType = ColourMapTypes.summerCool;
            ICPAlignmentType = s_DefaultICPAlignmentType;
            ScanEnvironmentType = s_DefaultScanEnvironmentType;
            ColourMapMaximum = .2;
            ColourMapMinimum = 0.0;
            // Takes the shared minimum at construction time, so the neutral zone starts at the
            // smallest allowed value.
            ColourMapNeutralZone = MinimumNeutralZone;

            IsGeoreferencedProject = false;
            AlignVMTEnabled = false;

            // Target detection defaults come from the acquisition settings, so the same values are
            // used here and when these attributes are absent from a file.
            var defaultSettings = ShotcreteAcquisitonSettings.Default;

            AlignMinimumNumberOfPixelsPerTarget = defaultSettings.LivoxDetectedTargetAreaFilterThreshold;
            AlignTargetIntensityLowerLimit = defaultSettings.TargetDetectionIntensityThreshold;
            AlignTargetIntensityUpperLimit = defaultSettings.TargetDetectionIntensityUpperThreshold;
            ActiveAlignScanUniqueID = Guid.Empty;
        }

        public void SetColourMap(ColourMap colourMap)
        {
            ColourMapType = colourMap.Type;
            ColourMapMinimum = colourMap.Minimum;
            ColourMapMaximum = colourMap.Maximum;
            // The neutral zone is clamped up to MinimumNeutralZone: with a minimum of 0.01, a map
            // zone of 0.005 is stored as 0.01 while 0.02 is stored unchanged.
            ColourMapNeutralZone = Math.Max(MinimumNeutralZone, colourMap.NeutralZone);
            ColourMapNominalRange = colourMap.NominalRange;
        }

        /// <summary>
        /// Builds a new map on each call from the stored type, then applies the stored limits and
        /// neutral zone; the nominal range is not applied to the map.
        /// </summary>
        public ColourMap GetColourMap()
        {
            var colourMap = ColourMapFactory.CreateColourMap(ColourMapType);
            colourMap.ChangeLimits(ColourMapMinimum, ColourMapMaximum);
            colourMap.SetNeutralZone(ColourMapNeutralZone);
            
            return colourMap;
        }

            /// <summary>
            /// Called when reading the project settings file.
            /// </summary>
            /// <param name="xml"></param>
            internal ShotcreteProjectNode(XElement xml)
        {
            // A missing RegistrationSettings child falls back to a default node, so files without
            // it still load.
            if (xml.Element("RegistrationSettings") == null)
            {
                RegistrationSettings = new RegistrationNode();
            }
            else
            {
                RegistrationSettings = new RegistrationNode(xml.Element("RegistrationSettings"));
            }

            {
                // Each block below starts a local at a fallback value, passes it by ref to a
                // helper that may replace it from the named attribute, then copies the local to
                // the property. The braces keep each local in its own scope, so names such as
                // filename and defaults can be reused.
                string name = "";
                xml.TryGetAttributeAsString(XMLNames.ProjectName, ref name);
                ProjectName = name;
            }

            {
                string folder = "";
                xml.TryGetAttributeAsString(XMLNames.ProjectFolder, ref folder);
                ProjectFolder = folder;
            }

            {
                bool useDefaultName = false;
                xml.TryGetAttributeAs(XMLNames.UseDefaultName, bool.Parse, ref useDefaultName);
                UseDefaultName = useDefaultName;
            }

            {
                // The fallback here is grey, unlike the summerCool default of the parameterless
                // constructor, so a file without this attribute gives a different map from a
                // brand-new project.
                var colourMapType = ColourMapTypes.grey;
                xml.TryGetAttributeAsEnum(XMLNames.ColourMapType, ref colourMapType);
                ColourMapType = colourMapType;
            }

            {
                var minimum = 0.0;
                xml.TryGetAttributeAs(XMLNames.ColourMapMinimum, double.Parse, ref minimum);
                ColourMapMinimum = minimum;
            }

            {
                var maximum = 0.0;
                xml.TryGetAttributeAs(XMLNames.ColourMapMaximum, double.Parse, ref maximum);
                ColourMapMaximum = maximum;
            }

            {
                var nominal = 0.0;
                xml.TryGetAttributeAs(XMLNames.ColourMapNeutralZone, double.Parse, ref nominal);
                // Same clamp as SetColourMap: a stored or missing neutral zone below
                // MinimumNeutralZone is raised to it.
                ColourMapNeutralZone = Math.Max(MinimumNeutralZone, nominal);
            }

            {
                var nominalRange = 0.0;
                xml.TryGetAttributeAs(XMLNames.ColourMapNominalRange, double.Parse, ref nominalRange);
                ColourMapNominalRange = nominalRange;
            }

            {
                var isGeoreferenced = false;
                xml.TryGetAttributeAs(XMLNames.IsGeoreferencedProject, bool.Parse, ref isGeoreferenced);
                IsGeoreferencedProject = isGeoreferenced;
            }

            {
                var isOverriden = false;
                xml.TryGetAttributeAs(XMLNames.GeoreferencingOverridden, bool.Parse, ref isOverriden);
                GeoreferencingOverridden = isOverriden;
            }

            {
                var vmtEnabled = false;
                xml.TryGetAttributeAs(XMLNames.AlignVMTEnabled, bool.Parse, ref vmtEnabled);
                AlignVMTEnabled = vmtEnabled;
            }

            {
                var filename = string.Empty;
                xml.TryGetAttributeAsString(XMLNames.TargetControlFileName, ref filename);
                TargetControlFileName = filename;
            }

            {
                var matrix = string.Empty;
                xml.TryGetAttributeAsString(XMLNames.AlignProjectCalibrationMatrix, ref matrix);
                AlignProjectCalibrationMatrix = matrix;
            }

            {
                var filename = string.Empty;
                xml.TryGetAttributeAsString(XMLNames.AlignProjectCalibrationMatrixName, ref filename);
                AlignProjectCalibrationMatrixName = filename;
            }

            {
                var reason = string.Empty;
                xml.TryGetAttributeAsString(XMLNames.AlignFailureReason, ref reason);
                AlignFailureReason = reason;
            }

            {
                // The default is taken from the acquisition settings before the attribute is read,
                // so a missing attribute gives the same value as a new project.
                var defaults = ShotcreteAcquisitonSettings.Default;
                var minimumNumberOfPixels = defaults.LivoxDetectedTargetAreaFilterThreshold;
                xml.TryGetAttributeAs(XMLNames.AlignMinimumNumberOfPixelsPerTarget, int.Parse, ref minimumNumberOfPixels);
                AlignMinimumNumberOfPixelsPerTarget = minimumNumberOfPixels;
            }

            {
                var defaults = ShotcreteAcquisitonSettings.Default;
                var iLower = defaults.TargetDetectionIntensityThreshold;
                xml.TryGetAttributeAs(XMLNames.AlignTargetIntensityLowerLimit, byte.Parse, ref iLower);
                AlignTargetIntensityLowerLimit = iLower;
            }

            {
                var defaults = ShotcreteAcquisitonSettings.Default;
                var iUpper = defaults.TargetDetectionIntensityUpperThreshold;
                xml.TryGetAttributeAs(XMLNames.AlignTargetIntensityUpperLimit, byte.Parse, ref iUpper);
                AlignTargetIntensityUpperLimit = iUpper;
            }

            {
                // Empty or missing text gives Guid.Empty; any other text goes to Guid.Parse, which
                // throws a FormatException when it is not a GUID.
                var uidtext = string.Empty;
                xml.TryGetAttributeAsString(XMLNames.ActiveAlignScanUniqueID, ref uidtext);
                if (uidtext == string.Empty)
                    ActiveAlignScanUniqueID = Guid.Empty;
                else
                    ActiveAlignScanUniqueID = Guid.Parse(uidtext);
            }

            {
                var mrse = 0.0;
                xml.TryGetAttributeAs(XMLNames.AlignCalibrationMatrixMRSE, double.Parse, ref mrse);
                AlignCalibrationMatrixMRSE = mrse;
            }

            {
                var latest = false;
                xml.TryGetAttributeAs(XMLNames.LatestAlignResult, bool.Parse, ref latest);
                LatestAlignResult = latest;
            }

            {
                // Missing enum attributes fall back to the same defaults the parameterless
                // constructor uses.
                var type = s_DefaultICPAlignmentType;
                xml.TryGetAttributeAsEnum(XMLNames.ICPAlignmentType, ref type);
                ICPAlignmentType = type;
            }

            {
                var environment = s_DefaultScanEnvironmentType;
                xml.TryGetAttributeAsEnum(XMLNames.ScanEnvironmentType, ref environment);
                ScanEnvironmentType = environment;
            }
        }

        /// <summary>
        /// Writes every persisted property as an attribute and the registration settings as a child
        /// element. A null string property makes SetAttributeValue leave that attribute out, and
        /// the reader then falls back to an empty string.
        /// </summary>
        internal XElement ToXML()
        {
            XElement projectNode = new XElement(ShotcreteProjectNode.XMLName);
            projectNode.Add(RegistrationSettings.ToXML());

            projectNode.SetAttributeValue(XMLNames.ProjectName, ProjectName);
            projectNode.SetAttributeValue(XMLNames.ProjectFolder, ProjectFolder);
            projectNode.SetAttributeValue(XMLNames.UseDefaultName, UseDefaultName);

            // Enums are written as their integer values, so renumbering ColourMapTypes,
            // ICPAlignmentTypeOptions or ScanEnvironmentTypes changes the meaning of saved files.
            projectNode.SetAttributeValue(XMLNames.ColourMapType, (int)ColourMapType);
            projectNode.SetAttributeValue(XMLNames.ColourMapMaximum, ColourMapMaximum);
            projectNode.SetAttributeValue(XMLNames.ColourMapMinimum, ColourMapMinimum);
            projectNode.SetAttributeValue(XMLNames.ColourMapNeutralZone, ColourMapNeutralZone);
            projectNode.SetAttributeValue(XMLNames.ColourMapNominalRange, ColourMapNominalRange);

            projectNode.SetAttributeValue(XMLNames.IsGeoreferencedProject, IsGeoreferencedProject);
            projectNode.SetAttributeValue(XMLNames.GeoreferencingOverridden, GeoreferencingOverridden);

            projectNode.SetAttributeValue(XMLNames.AlignVMTEnabled, AlignVMTEnabled);
            projectNode.SetAttributeValue(XMLNames.TargetControlFileName, TargetControlFileName);

            projectNode.SetAttributeValue(XMLNames.AlignProjectCalibrationMatrix, AlignProjectCalibrationMatrix);
            projectNode.SetAttributeValue(XMLNames.AlignProjectCalibrationMatrixName, AlignProjectCalibrationMatrixName);
            projectNode.SetAttributeValue(XMLNames.AlignFailureReason, AlignFailureReason);

            projectNode.SetAttributeValue(XMLNames.AlignMinimumNumberOfPixelsPerTarget, AlignMinimumNumberOfPixelsPerTarget);
            projectNode.SetAttributeValue(XMLNames.AlignTargetIntensityLowerLimit, AlignTargetIntensityLowerLimit);
            projectNode.SetAttributeValue(XMLNames.AlignTargetIntensityUpperLimit, AlignTargetIntensityUpperLimit);

            // The Guid is written in its standard text form, which the reader parses with
            // Guid.Parse.
            projectNode.SetAttributeValue(XMLNames.ActiveAlignScanUniqueID, ActiveAlignScanUniqueID);

            projectNode.SetAttributeValue(XMLNames.AlignCalibrationMatrixMRSE, AlignCalibrationMatrixMRSE);
            projectNode.SetAttributeValue(XMLNames.LatestAlignResult, LatestAlignResult);

            projectNode.SetAttributeValue(XMLNames.ICPAlignmentType, (int)ICPAlignmentType);

            projectNode.SetAttributeValue(XMLNames.ScanEnvironmentType, (int)ScanEnvironmentType);

            return projectNode;
        }

        /// <summary>
        /// Returns whether a project-offset matrix exists or not.
        /// </summary>
        /// <returns></returns>
        public bool DoesProjectOffsetMatrixExist()
        {
            // Only checks that matrix text is present; whether it parses is left to
            // GetProjectOffsetMatrix.
            return string.IsNullOrEmpty(AlignProjectCalibrationMatrix) == false;
        }

        /// <summary>
        /// Gets the project's align calibration matrix from settings.
        /// </summary>
        /// <param name="matrix"></param>
        public bool GetProjectOffsetMatrix(out RealMatrix matrix, out string error)
        {
            // Parses the stored matrix text with commas between columns and semicolons between
            // rows. On success error is null and true is returned; on failure error holds the
            // localised calibration-file message, false is returned and matrix is whatever the
            // parser left in it.
            if (MatrixParsers.ParseRealMatrix(AlignProjectCalibrationMatrix, out matrix, s_MatrixColumnDelimiter[0], s_MatrixRowDelimiter[0]))
            {
                error = null;
                return true;
            }

            error = ErrorStrings.COULD_NOT_LOAD_CALIBRATION_FILE;
            return false;
        }

        /// <summary>
        /// Sets the supplied matrix into settings as the project's align calibration file.
        /// </summary>
        /// <param name="matrix"></param>
        public void SetProjectOffsetMatrix(RealMatrix matrix, string matrixFileName, double mrse)
        {
            // Stores the matrix as text in row-major order using the same delimiters
            // GetProjectOffsetMatrix parses with, together with its file name and the given mrse
            // value.
            AlignProjectCalibrationMatrixName = matrixFileName;
            AlignProjectCalibrationMatrix = matrix.ToStringRowMajorOrder(s_MatrixColumnDelimiter, s_MatrixRowDelimiter);
            AlignCalibrationMatrixMRSE = mrse;
        }

        /// <summary>
        /// Returns a new node with every property copied, including ProjectPath, which is not
        /// persisted; the registration settings are copied through their own Copy method.
        /// </summary>
        public ShotcreteProjectNode Copy()
        {
            // The parameterless constructor runs first and the initialiser then overwrites its
            // defaults; the private setter of RegistrationSettings is reachable here because this
            // code is inside the class.
            var copy = new ShotcreteProjectNode
            {
                RegistrationSettings = RegistrationSettings.Copy(),
                ProjectName = ProjectName,
                ProjectFolder = ProjectFolder,
                UseDefaultName = UseDefaultName,
                ProjectPath = ProjectPath,

                ColourMapType = ColourMapType,
                ColourMapMaximum = ColourMapMaximum,
                ColourMapMinimum = ColourMapMinimum,
                ColourMapNeutralZone = ColourMapNeutralZone,
                ColourMapNominalRange = ColourMapNominalRange,

                IsGeoreferencedProject = IsGeoreferencedProject,
                GeoreferencingOverridden = GeoreferencingOverridden,

                AlignVMTEnabled = AlignVMTEnabled,
                TargetControlFileName = TargetControlFileName,

                AlignProjectCalibrationMatrix = AlignProjectCalibrationMatrix,
                AlignProjectCalibrationMatrixName = AlignProjectCalibrationMatrixName,
                AlignFailureReason = AlignFailureReason,

                AlignMinimumNumberOfPixelsPerTarget = AlignMinimumNumberOfPixelsPerTarget,
                AlignTargetIntensityLowerLimit = AlignTargetIntensityLowerLimit,
                AlignTargetIntensityUpperLimit = AlignTargetIntensityUpperLimit,

                ActiveAlignScanUniqueID = this.ActiveAlignScanUniqueID,
                AlignCalibrationMatrixMRSE = AlignCalibrationMatrixMRSE,
                LatestAlignResult = LatestAlignResult,

                ICPAlignmentType = ICPAlignmentType,
                ScanEnvironmentType = ScanEnvironmentType
            };
            return copy;
        }
    }
}
