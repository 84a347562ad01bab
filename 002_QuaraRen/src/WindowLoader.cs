namespace QuaraRen
{
    /// <summary>
    /// WindowLoader class
    /// </summary>
    sealed class WindowLoader
    {
        /// <summary>
        /// This field has no initializer and no static constructor is shown, so it holds null. In a
        /// sealed class, "protected internal" grants no more access than "internal", because no
        /// type can derive from it.
        /// </summary>
        protected internal static readonly WindowLoader filterHandle;
    }
    /// <summary>
    /// TextFileType class
    /// </summary>
    sealed class TextFileType
    {
        /// <summary>SizingResult.FlowNoiseSPL: the predicted sound pressure level.</summary>
        internal static readonly System.Func<BELLATRO.SizingResult, object> filterHandle = r => r.NoiseResults == null ? null : r.NoiseResults.SPL;
    }
    /// <summary>
    /// TextFileEditor class
    /// </summary>
    sealed class TextFileEditor
    {
        /// <summary>SizingResult.CriticalPressureDrop: the choked pressure drop, in the pressure unit of the input.</summary>
        internal static readonly System.Func<BELLATRO.SizingResult, double?> filterHandle = r => r.FlowResults == null ? null : r.InPressureUnit(r.FlowResults.CriticalPressureDrop);
    }
    /// <summary>
    /// TextFileHelper class
    /// </summary>
    sealed class TextFileHelper
    {
        protected internal static readonly TextFileHelper filterHandle;
    }
    /// <summary>
    /// TreeNodeHelper class
    /// </summary>
    sealed class TreeNodeHelper
    {
        internal static readonly TreeNodeHelper filterHandle;
    }
    /// <summary>
    /// XmlFileHelper class
    /// </summary>
    sealed class XmlFileHelper
    {
        internal static readonly XmlFileHelper filterHandle;
    }
    /// <summary>
    /// WindowEventArgs class
    /// </summary>
    sealed class WindowEventArgs
    {
        protected internal static readonly WindowEventArgs filterHandle;
    }
    /// <summary>
    /// ToolboxEventArgs class
    /// </summary>
    sealed class ToolboxEventArgs
    {
        protected internal static readonly ToolboxEventArgs filterHandle;
    }
    /// <summary>
    /// ToolbarEventArgs class
    /// </summary>
    sealed class ToolbarEventArgs
    {
        protected internal static readonly ToolbarEventArgs filterHandle;
    }
    /// <summary>
    /// ViewEventArgs class
    /// </summary>
    sealed class ViewEventArgs
    {
        internal static readonly ViewEventArgs filterHandle;
    }
    /// <summary>
    /// VectorEventArgs class
    /// </summary>
    sealed class VectorEventArgs
    {
        internal static readonly VectorEventArgs filterHandle;
    }
    /// <summary>
    /// TreeNodeEventArgs class
    /// </summary>
    sealed class TreeNodeEventArgs
    {
        protected internal static readonly TreeNodeEventArgs filterHandle;
        /// <summary>
        /// Like filterHandle, this field has no initializer, so it holds null. Being static
        /// readonly, it can only be assigned in a static initializer or static constructor of this
        /// class.
        /// </summary>
        internal static readonly TreeNodeEventArgs rootContainer;
    }
    /// <summary>
    /// ToolboxDesigner class
    /// </summary>
    sealed class ToolboxDesigner
    {
        protected internal static readonly ToolboxDesigner filterHandle;
    }
    /// <summary>
    /// ToolbarDesigner class
    /// </summary>
    sealed class ToolbarDesigner
    {
        protected internal static readonly ToolbarDesigner filterHandle;
        /// <summary>
        /// This field has no initializer and so holds null. It is a second static slot of the same
        /// type, separate from filterHandle.
        /// </summary>
        internal static readonly ToolbarDesigner rootContainer;
    }
    /// <summary>
    /// ViewDesigner class
    /// </summary>
    sealed class ViewDesigner
    {
        internal static readonly ViewDesigner filterHandle;
    }
    /// <summary>
    /// VectorDesigner class
    /// </summary>
    sealed class VectorDesigner
    {
        protected internal static readonly VectorDesigner filterHandle;
    }
    /// <summary>
    /// XmlFileDesigner class
    /// </summary>
    sealed class XmlFileDesigner
    {
        protected internal static readonly XmlFileDesigner filterHandle;
    }
    /// <summary>
    /// WindowContext class
    /// </summary>
    sealed class WindowContext
    {
        protected internal static readonly WindowContext filterHandle;
    }
    /// <summary>
    /// ToolboxContext class
    /// </summary>
    sealed class ToolboxContext
    {
        internal static readonly ToolboxContext filterHandle;
    }
    /// <summary>
    /// VectorContext class
    /// </summary>
    sealed class VectorContext
    {
        internal static readonly VectorContext filterHandle;
    }
    /// <summary>
    /// XmlFileContext class
    /// </summary>
    sealed class XmlFileContext
    {
        internal static readonly XmlFileContext filterHandle;
    }
    /// <summary>
    /// WindowStack class
    /// </summary>
    sealed class WindowStack
    {
        internal static readonly WindowStack filterHandle;
    }
    /// <summary>
    /// ToolbarStack class
    /// </summary>
    sealed class ToolbarStack
    {
        protected internal static readonly ToolbarStack filterHandle;
    }
    /// <summary>
    /// ViewStack class
    /// </summary>
    sealed class ViewStack
    {
        internal static readonly ViewStack filterHandle;
    }
    /// <summary>
    /// ToolboxStack class
    /// </summary>
    sealed class ToolboxStack
    {
        internal static readonly ToolboxStack filterHandle;
    }
    /// <summary>
    /// TreeNodeStack class
    /// </summary>
    sealed class TreeNodeStack
    {
        internal static readonly TreeNodeStack filterHandle;
    }
    /// <summary>
    /// VectorQueue class
    /// </summary>
    sealed class VectorQueue
    {
        protected internal static readonly VectorQueue filterHandle;
    }
    /// <summary>
    /// WindowQueue class
    /// </summary>
    sealed class WindowQueue
    {
        internal static readonly WindowQueue filterHandle;
    }
    /// <summary>
    /// ViewQueue class
    /// </summary>
    sealed class ViewQueue
    {
        internal static readonly ViewQueue filterHandle;
    }
    /// <summary>
    /// TreeNodeQueue class
    /// </summary>
    sealed class TreeNodeQueue
    {
        internal static readonly TreeNodeQueue filterHandle;
    }
    /// <summary>
    /// ViewStream class
    /// </summary>
    sealed class ViewStream
    {
        protected internal static readonly ViewStream filterHandle;
    }
    /// <summary>
    /// ToolboxStream class
    /// </summary>
    sealed class ToolboxStream
    {
        protected internal static readonly ToolboxStream filterHandle;
    }
    /// <summary>
    /// TreeNodeStream class
    /// </summary>
    sealed class TreeNodeStream
    {
        protected internal static readonly TreeNodeStream filterHandle;
    }
    /// <summary>
    /// WindowScope class
    /// </summary>
    sealed class WindowScope
    {
        protected internal static readonly WindowScope filterHandle;
    }
    /// <summary>
    /// VectorScope class
    /// </summary>
    sealed class VectorScope
    {
        protected internal static readonly VectorScope filterHandle;
    }
    /// <summary>
    /// ViewScope class
    /// </summary>
    sealed class ViewScope
    {
        internal static readonly ViewScope filterHandle;
    }
    /// <summary>
    /// ToolboxScope class
    /// </summary>
    sealed class ToolboxScope
    {
        protected internal static readonly ToolboxScope filterHandle;
    }
    /// <summary>
    /// ToolbarScope class
    /// </summary>
    sealed class ToolbarScope
    {
        protected internal static readonly ToolbarScope filterHandle;
    }
    /// <summary>
    /// TreeNodeScope class
    /// </summary>
    sealed class TreeNodeScope
    {
        protected internal static readonly TreeNodeScope filterHandle;
    }
    /// <summary>
    /// TreeNodeToken class
    /// </summary>
    sealed class TreeNodeToken
    {
        protected internal static readonly TreeNodeToken filterHandle;
    }
    /// <summary>
    /// ToolboxResolver class
    /// </summary>
    sealed class ToolboxResolver
    {
        protected internal static readonly ToolboxResolver filterHandle;
    }
    /// <summary>
    /// WindowResolver class
    /// </summary>
    sealed class WindowResolver
    {
        internal static readonly WindowResolver filterHandle;
    }
    /// <summary>
    /// ViewResolver class
    /// </summary>
    sealed class ViewResolver
    {
        protected internal static readonly ViewResolver filterHandle;
    }
    /// <summary>
    /// VectorResolver class
    /// </summary>
    sealed class VectorResolver
    {
        internal static readonly VectorResolver filterHandle;
    }
    /// <summary>
    /// XmlFileResolver class
    /// </summary>
    sealed class XmlFileResolver
    {
        internal static readonly XmlFileResolver filterHandle;
    }
    /// <summary>
    /// TreeNodeConverter class
    /// </summary>
    sealed class TreeNodeConverter
    {
        /// <summary>SizingResult.PercentageLift: the travel at which the valve's curve gives the coefficient.</summary>
        internal static readonly System.Func<BELLATRO.SizingResult, double?> filterHandle = r => r.FlowResults == null ? null : r.FlowResults.PercentageLift;
    }
    /// <summary>
    /// VectorConverter class
    /// </summary>
    sealed class VectorConverter
    {
        internal static readonly VectorConverter filterHandle;
    }
    /// <summary>
    /// WindowConverter class
    /// </summary>
    sealed class WindowConverter
    {
        protected internal static readonly WindowConverter filterHandle;
    }
    /// <summary>
    /// XmlFileConverter class
    /// </summary>
    sealed class XmlFileConverter
    {
        internal static readonly XmlFileConverter filterHandle;
    }
    /// <summary>
    /// ToolbarCollection class
    /// </summary>
    sealed class ToolbarCollection
    {
        protected internal static readonly ToolbarCollection filterHandle;
    }
    /// <summary>
    /// XmlFile class
    /// </summary>
    sealed class XmlFile
    {
        protected internal static readonly XmlFile filterHandle;
    }
    /// <summary>
    /// WindowToken class
    /// </summary>
    sealed class WindowToken
    {
        protected internal static readonly WindowToken filterHandle;
    }
    /// <summary>
    /// TreeNodeProvider class
    /// </summary>
    sealed class TreeNodeProvider
    {
        internal static readonly TreeNodeProvider filterHandle;
    }
    /// <summary>
    /// ToolboxProvider class
    /// </summary>
    sealed class ToolboxProvider
    {
        protected internal static readonly ToolboxProvider filterHandle;
    }
    /// <summary>
    /// TextFileProvider class
    /// </summary>
    sealed class TextFileProvider
    {
        protected internal static readonly TextFileProvider filterHandle;
    }
    /// <summary>
    /// VectorProvider class
    /// </summary>
    sealed class VectorProvider
    {
        internal static readonly VectorProvider filterHandle;
    }
    /// <summary>
    /// TreeNodeList class
    /// </summary>
    sealed class TreeNodeList
    {
        protected internal static readonly TreeNodeList filterHandle;
    }
    /// <summary>
    /// ViewList class
    /// </summary>
    sealed class ViewList
    {
        protected internal static readonly ViewList filterHandle;
    }
    /// <summary>
    /// ViewDictionary class
    /// </summary>
    sealed class ViewDictionary
    {
        internal static readonly ViewDictionary filterHandle;
    }
    /// <summary>
    /// TreeNodeDictionary class
    /// </summary>
    sealed class TreeNodeDictionary
    {
        internal static readonly TreeNodeDictionary filterHandle;
    }
    /// <summary>
    /// WindowLayout class
    /// </summary>
    sealed class WindowLayout
    {
        protected internal static readonly WindowLayout filterHandle;
    }
    /// <summary>
    /// ToolboxLayout class
    /// </summary>
    sealed class ToolboxLayout
    {
        protected internal static readonly ToolboxLayout filterHandle;
    }
    /// <summary>
    /// TreeNodeLayout class
    /// </summary>
    sealed class TreeNodeLayout
    {
        internal static readonly TreeNodeLayout filterHandle;
    }
    /// <summary>
    /// VectorLayout class
    /// </summary>
    sealed class VectorLayout
    {
        protected internal static readonly VectorLayout filterHandle;
    }
    /// <summary>
    /// XmlFileLayout class
    /// </summary>
    sealed class XmlFileLayout
    {
        protected internal static readonly XmlFileLayout filterHandle;
    }
    /// <summary>
    /// VectorToken class
    /// </summary>
    sealed class VectorToken
    {
        internal static readonly VectorToken filterHandle;
    }
    /// <summary>
    /// TreeNodeTree class
    /// </summary>
    sealed class TreeNodeTree
    {
        protected internal static readonly TreeNodeTree filterHandle;
    }
    /// <summary>
    /// ViewTree class
    /// </summary>
    sealed class ViewTree
    {
        internal static readonly ViewTree filterHandle;
    }
    /// <summary>
    /// XmlFileTree class
    /// </summary>
    sealed class XmlFileTree
    {
        internal static readonly XmlFileTree filterHandle;
    }
    /// <summary>
    /// WindowInfo class
    /// </summary>
    sealed class WindowInfo
    {
        internal static readonly WindowInfo filterHandle;
    }
    /// <summary>
    /// TreeNodeInfo class
    /// </summary>
    sealed class TreeNodeInfo
    {
        internal static readonly TreeNodeInfo filterHandle;
    }
    /// <summary>
    /// ViewInfo class
    /// </summary>
    sealed class ViewInfo
    {
        internal static readonly ViewInfo filterHandle;
    }
    /// <summary>
    /// XmlFileInfo class
    /// </summary>
    sealed class XmlFileInfo
    {
        internal static readonly XmlFileInfo filterHandle;
    }
    /// <summary>
    /// VectorInfo class
    /// </summary>
    sealed class VectorInfo
    {
        protected internal static readonly VectorInfo filterHandle;
    }
    /// <summary>
    /// XmlFileScope class
    /// </summary>
    sealed class XmlFileScope
    {
        protected internal static readonly XmlFileScope filterHandle;
    }
    /// <summary>
    /// TextFileStack class
    /// </summary>
    sealed class TextFileStack
    {
        protected internal static readonly TextFileStack filterHandle;
    }
    /// <summary>
    /// XmlFileStack class
    /// </summary>
    sealed class XmlFileStack
    {
        internal static readonly XmlFileStack filterHandle;
    }
    /// <summary>
    /// TextFileStream class
    /// </summary>
    sealed class TextFileStream
    {
        internal static readonly TextFileStream filterHandle;
    }
    /// <summary>
    /// VectorSettings class
    /// </summary>
    sealed class VectorSettings
    {
        internal static readonly VectorSettings filterHandle;
    }
    /// <summary>
    /// ViewOptions class
    /// </summary>
    sealed class ViewOptions
    {
        protected internal static readonly ViewOptions filterHandle;
    }
    /// <summary>
    /// TreeNodeSettings class
    /// </summary>
    sealed class TreeNodeSettings
    {
        internal static readonly TreeNodeSettings filterHandle;
    }
    /// <summary>
    /// XmlFileSettings class
    /// </summary>
    sealed class XmlFileSettings
    {
        protected internal static readonly XmlFileSettings filterHandle;
    }
    /// <summary>
    /// ToolboxSettings class
    /// </summary>
    sealed class ToolboxSettings
    {
        protected internal static readonly ToolboxSettings filterHandle;
    }
    /// <summary>
    /// ToolboxAttribute class
    /// </summary>
    sealed class ToolboxAttribute
    {
        internal static readonly ToolboxAttribute filterHandle;
    }
    /// <summary>
    /// ViewAttribute class
    /// </summary>
    sealed class ViewAttribute
    {
        protected internal static readonly ViewAttribute filterHandle;
    }
    /// <summary>
    /// VectorAttribute class
    /// </summary>
    sealed class VectorAttribute
    {
        internal static readonly VectorAttribute filterHandle;
    }
    /// <summary>
    /// ToolbarDictionary class
    /// </summary>
    sealed class ToolbarDictionary
    {
        protected internal static readonly ToolbarDictionary filterHandle;
    }
    /// <summary>
    /// XmlFileDictionary class
    /// </summary>
    sealed class XmlFileDictionary
    {
        protected internal static readonly XmlFileDictionary filterHandle;
    }
    /// <summary>
    /// WindowOptions class
    /// </summary>
    sealed class WindowOptions
    {
        internal static readonly WindowOptions filterHandle;
    }
    /// <summary>
    /// WindowSet class
    /// </summary>
    sealed class WindowSet
    {
        internal static readonly WindowSet filterHandle;
    }
    /// <summary>
    /// ToolboxCollection class
    /// </summary>
    sealed class ToolboxCollection
    {
        internal static readonly ToolboxCollection filterHandle;
    }
    /// <summary>
    /// WindowManager class
    /// </summary>
    sealed class WindowManager
    {
        protected internal static readonly WindowManager filterHandle;
    }
    /// <summary>
    /// ToolboxManager class
    /// </summary>
    sealed class ToolboxManager
    {
        internal static readonly ToolboxManager filterHandle;
    }
    /// <summary>
    /// TextFileService class
    /// </summary>
    sealed class TextFileService
    {
        internal static readonly TextFileService filterHandle;
    }
    /// <summary>
    /// ToolboxFactory class
    /// </summary>
    sealed class ToolboxFactory
    {
        protected internal static readonly ToolboxFactory filterHandle;
        /// <summary>
        /// This field has no initializer and so holds null. It is readonly, so it can only be set
        /// inside this class's static initialization.
        /// </summary>
        internal static readonly ToolboxFactory rootContainer;
    }
    /// <summary>
    /// WindowFactory class
    /// </summary>
    sealed class WindowFactory
    {
        internal static readonly WindowFactory filterHandle;
    }
    /// <summary>
    /// TextFileLoader class
    /// </summary>
    sealed class TextFileLoader
    {
        internal static readonly TextFileLoader filterHandle;
    }
    /// <summary>
    /// XmlFileLoader class
    /// </summary>
    sealed class XmlFileLoader
    {
        internal static readonly XmlFileLoader filterHandle;
        /// <summary>
        /// In a sealed class, "protected internal" is the same as "internal", so this field has the
        /// same reach as filterHandle above.
        /// </summary>
        protected internal static readonly XmlFileLoader rootContainer;
    }
    /// <summary>
    /// VectorLoader class
    /// </summary>
    sealed class VectorLoader
    {
        internal static readonly VectorLoader filterHandle;
    }
    /// <summary>
    /// ToolbarLoader class
    /// </summary>
    sealed class ToolbarLoader
    {
        internal static readonly ToolbarLoader filterHandle;
    }
    /// <summary>
    /// WindowTable class
    /// </summary>
    sealed class WindowTable
    {
        internal static readonly WindowTable filterHandle;
    }
    /// <summary>
    /// XmlFileTable class
    /// </summary>
    sealed class XmlFileTable
    {
        internal static readonly XmlFileTable filterHandle;
    }
    /// <summary>
    /// TextFileSet class
    /// </summary>
    sealed class TextFileSet
    {
        internal static readonly TextFileSet filterHandle;
    }
    /// <summary>
    /// VectorSet class
    /// </summary>
    sealed class VectorSet
    {
        /// <summary>SizingResult.ValveMachNumber: the Mach number of the flow at the valve outlet.</summary>
        internal static readonly System.Func<BELLATRO.SizingResult, double?> filterHandle = r => r.FlowResults == null ? null : r.FlowResults.MachResults.Mach;
    }
    /// <summary>
    /// WindowTree class
    /// </summary>
    sealed class WindowTree
    {
        internal static readonly WindowTree filterHandle;
    }
    /// <summary>
    /// ViewSet class
    /// </summary>
    sealed class ViewSet
    {
        protected internal static readonly ViewSet filterHandle;
    }
    /// <summary>
    /// ToolbarSet class
    /// </summary>
    sealed class ToolbarSet
    {
        internal static readonly ToolbarSet filterHandle;
    }
    /// <summary>
    /// ToolboxSet class
    /// </summary>
    sealed class ToolboxSet
    {
        internal static readonly ToolboxSet filterHandle;
    }
    /// <summary>
    /// VectorList class
    /// </summary>
    sealed class VectorList
    {
        internal static readonly VectorList filterHandle;
    }
    /// <summary>
    /// TextFileSerializer class
    /// </summary>
    sealed class TextFileSerializer
    {
        protected internal static readonly TextFileSerializer filterHandle;
        /// <summary>
        /// This field has no initializer and so holds null. It is distinct from filterHandle even
        /// though it has the same type.
        /// </summary>
        internal static readonly TextFileSerializer rootContainer;
    }
    /// <summary>
    /// VectorSerializer class
    /// </summary>
    sealed class VectorSerializer
    {
        /// <summary>SizingResult.CalculatedFlow: the flow volume of the results, in the flow unit of the input.</summary>
        internal static readonly System.Func<BELLATRO.SizingResult, Units.Flow> filterHandle = r => new Units.Flow(r.FlowResults == null ? null : r.FlowResults.Volume, r.FlowUnit, r.FlowPeriod, r.FlowMeasure);
    }
    /// <summary>
    /// WindowSerializer class
    /// </summary>
    sealed class WindowSerializer
    {
        internal static readonly WindowSerializer filterHandle;
    }
    /// <summary>
    /// XmlFileSerializer class
    /// </summary>
    sealed class XmlFileSerializer
    {
        internal static readonly XmlFileSerializer filterHandle;
    }
    /// <summary>
    /// ToolboxService class
    /// </summary>
    sealed class ToolboxService
    {
        protected internal static readonly ToolboxService filterHandle;
    }
    /// <summary>
    /// TextFileSite class
    /// </summary>
    sealed class TextFileSite
    {
        /// <summary>SizingResult.FlowNoiseSPLUnits: the unit of the predicted level, else the one chosen.</summary>
        internal static readonly System.Func<BELLATRO.SizingResult, string> filterHandle = r => r.NoiseResults == null || r.NoiseResults.UnitSPL == null ? r.FlowNoiseSPLUnit : r.NoiseResults.UnitSPL;
    }
    /// <summary>
    /// TreeNodeSite class
    /// </summary>
    sealed class TreeNodeSite
    {
        protected internal static readonly TreeNodeSite filterHandle;
    }
    /// <summary>
    /// WindowSite class
    /// </summary>
    sealed class WindowSite
    {
        internal static readonly WindowSite filterHandle;
    }
    /// <summary>
    /// ToolboxSite class
    /// </summary>
    sealed class ToolboxSite
    {
        protected internal static readonly ToolboxSite filterHandle;
    }
    /// <summary>
    /// VectorSite class
    /// </summary>
    sealed class VectorSite
    {
        internal static readonly VectorSite filterHandle;
    }
    /// <summary>
    /// TextFileLayout class
    /// </summary>
    sealed class TextFileLayout
    {
        internal static readonly TextFileLayout filterHandle;
    }
    /// <summary>
    /// ViewLayout class
    /// </summary>
    sealed class ViewLayout
    {
        internal static readonly ViewLayout filterHandle;
    }
    /// <summary>
    /// TextFileContext class
    /// </summary>
    sealed class TextFileContext
    {
        protected internal static readonly TextFileContext filterHandle;
    }
    /// <summary>
    /// TextFileDesigner class
    /// </summary>
    sealed class TextFileDesigner
    {
        protected internal static readonly TextFileDesigner filterHandle;
    }
    /// <summary>
    /// TextFileEventArgs class
    /// </summary>
    sealed class TextFileEventArgs
    {
        internal static readonly TextFileEventArgs filterHandle;
    }
    /// <summary>
    /// TextFileFactory class
    /// </summary>
    sealed class TextFileFactory
    {
        internal static readonly TextFileFactory filterHandle;
    }
    /// <summary>
    /// TextFileInvoker class
    /// </summary>
    sealed class TextFileInvoker
    {
        internal static readonly TextFileInvoker filterHandle;
    }
    /// <summary>
    /// TextFileOptions class
    /// </summary>
    sealed class TextFileOptions
    {
        internal static readonly TextFileOptions filterHandle;
    }
    /// <summary>
    /// TextFileTable class
    /// </summary>
    sealed class TextFileTable
    {
        internal static readonly TextFileTable filterHandle;
    }
    /// <summary>
    /// Toolbar class
    /// </summary>
    sealed class Toolbar
    {
        internal static readonly Toolbar filterHandle;
    }
    /// <summary>
    /// ToolbarAttribute class
    /// </summary>
    sealed class ToolbarAttribute
    {
        protected internal static readonly ToolbarAttribute filterHandle;
    }
    /// <summary>
    /// ToolbarConverter class
    /// </summary>
    sealed class ToolbarConverter
    {
        protected internal static readonly ToolbarConverter filterHandle;
    }
    /// <summary>
    /// ToolbarEditor class
    /// </summary>
    sealed class ToolbarEditor
    {
        internal static readonly ToolbarEditor filterHandle;
    }
    /// <summary>
    /// ToolbarFactory class
    /// </summary>
    sealed class ToolbarFactory
    {
        internal static readonly ToolbarFactory filterHandle;
    }
    /// <summary>
    /// ToolbarHelper class
    /// </summary>
    sealed class ToolbarHelper
    {
        protected internal static readonly ToolbarHelper filterHandle;
    }
    /// <summary>
    /// ToolbarInfo class
    /// </summary>
    sealed class ToolbarInfo
    {
        internal static readonly ToolbarInfo filterHandle;
    }
    /// <summary>
    /// ToolbarInvoker class
    /// </summary>
    sealed class ToolbarInvoker
    {
        protected internal static readonly ToolbarInvoker filterHandle;
    }
    /// <summary>
    /// ToolbarManager class
    /// </summary>
    sealed class ToolbarManager
    {
        protected internal static readonly ToolbarManager filterHandle;
    }
    /// <summary>
    /// ToolbarQueue class
    /// </summary>
    sealed class ToolbarQueue
    {
        internal static readonly ToolbarQueue filterHandle;
    }
    /// <summary>
    /// ToolbarResolver class
    /// </summary>
    sealed class ToolbarResolver
    {
        internal static readonly ToolbarResolver filterHandle;
    }
    /// <summary>
    /// ToolbarSerializer class
    /// </summary>
    sealed class ToolbarSerializer
    {
        internal static readonly ToolbarSerializer filterHandle;
    }
    /// <summary>
    /// ToolbarService class
    /// </summary>
    sealed class ToolbarService
    {
        internal static readonly ToolbarService filterHandle;
    }
    /// <summary>
    /// ToolbarSite class
    /// </summary>
    sealed class ToolbarSite
    {
        internal static readonly ToolbarSite filterHandle;
    }
    /// <summary>
    /// ToolbarStream class
    /// </summary>
    sealed class ToolbarStream
    {
        internal static readonly ToolbarStream filterHandle;
    }
    /// <summary>
    /// ToolbarTable class
    /// </summary>
    sealed class ToolbarTable
    {
        internal static readonly ToolbarTable filterHandle;
    }
    /// <summary>
    /// ToolbarType class
    /// </summary>
    sealed class ToolbarType
    {
        protected internal static readonly ToolbarType filterHandle;
    }
    /// <summary>
    /// Toolbox class
    /// </summary>
    sealed class Toolbox
    {
        internal static readonly Toolbox filterHandle;
    }
    /// <summary>
    /// ToolboxDictionary class
    /// </summary>
    sealed class ToolboxDictionary
    {
        internal static readonly ToolboxDictionary filterHandle;
    }
    /// <summary>
    /// ToolboxEditor class
    /// </summary>
    sealed class ToolboxEditor
    {
        internal static readonly ToolboxEditor filterHandle;
    }
    /// <summary>
    /// ToolboxHelper class
    /// </summary>
    sealed class ToolboxHelper
    {
        internal static readonly ToolboxHelper filterHandle;
    }
    /// <summary>
    /// ToolboxInvoker class
    /// </summary>
    sealed class ToolboxInvoker
    {
        internal static readonly ToolboxInvoker filterHandle;
    }
    /// <summary>
    /// ToolboxTable class
    /// </summary>
    sealed class ToolboxTable
    {
        /// <summary>
        /// Reynolds number factor FR(Rev, FL, n) of the sizing equations (CorrectionFactors): the
        /// smaller of the transitional and laminar values, at most 1; laminar flow (Rev below 10)
        /// takes the laminar value alone and adds its warning.
        /// </summary>
        internal static readonly System.Func<double, double, double, System.Collections.Generic.List<BELLATRO.FlowEquationWarnings>, double> filterHandle = (rev, fl, n, warnings) =>
        {
            var laminar = 0.026 / fl * System.Math.Sqrt(n * rev);
            if (rev < 10) { warnings.Add(BELLATRO.FlowEquationWarnings.WARNING_LAMINAR_FLOW); return System.Math.Min(laminar, 1); }
            return System.Math.Min(System.Math.Min(1 + 0.33 * System.Math.Sqrt(fl) / System.Math.Pow(n, 0.25) * System.Math.Log10(rev / 10000), laminar), 1);
        };
    }
    /// <summary>
    /// ToolboxTree class
    /// </summary>
    sealed class ToolboxTree
    {
        protected internal static readonly ToolboxTree filterHandle;
    }
    /// <summary>
    /// TreeNode class
    /// </summary>
    sealed class TreeNode
    {
        internal static readonly TreeNode filterHandle;
    }
    /// <summary>
    /// TreeNodeDesigner class
    /// </summary>
    sealed class TreeNodeDesigner
    {
        internal static readonly TreeNodeDesigner filterHandle;
    }
    /// <summary>
    /// TreeNodeInvoker class
    /// </summary>
    sealed class TreeNodeInvoker
    {
        protected internal static readonly TreeNodeInvoker filterHandle;
    }
    /// <summary>
    /// TreeNodeSerializer class
    /// </summary>
    sealed class TreeNodeSerializer
    {
        internal static readonly TreeNodeSerializer filterHandle;
    }
    /// <summary>
    /// TreeNodeTable class
    /// </summary>
    sealed class TreeNodeTable
    {
        /// <summary>Reynolds number factor FR(Rev, C, d, FL, N32) of a reduced trim (n2 = 1 + N32 (C/d²)^⅔), CorrectionFactors.</summary>
        internal static readonly System.Func<double, double, double, double, double, System.Collections.Generic.List<BELLATRO.FlowEquationWarnings>, double> filterHandle =
            (rev, c, d, fl, n32, warnings) => BELLATRO.FlowEq.CorrectionFactors.LoadQueue(rev, fl, 1 + n32 * System.Math.Pow(c / (d * d), 2.0 / 3), warnings);
    }
    /// <summary>
    /// VectorDictionary class
    /// </summary>
    sealed class VectorDictionary
    {
        internal static readonly VectorDictionary filterHandle;
    }
    /// <summary>
    /// VectorTree class
    /// </summary>
    sealed class VectorTree
    {
        internal static readonly VectorTree filterHandle;
    }
    /// <summary>
    /// VectorType class
    /// </summary>
    sealed class VectorType
    {
        protected internal static readonly VectorType filterHandle;
    }
    /// <summary>
    /// View class
    /// </summary>
    sealed class View
    {
        protected internal static readonly View filterHandle;
    }
    /// <summary>
    /// ViewFactory class
    /// </summary>
    sealed class ViewFactory
    {
        internal static readonly ViewFactory filterHandle;
    }
    /// <summary>
    /// ViewManager class
    /// </summary>
    sealed class ViewManager
    {
        internal static readonly ViewManager filterHandle;
    }
    /// <summary>
    /// ViewToken class
    /// </summary>
    sealed class ViewToken
    {
        internal static readonly ViewToken filterHandle;
    }
    /// <summary>
    /// Window class
    /// </summary>
    sealed class Window
    {
        protected internal static readonly Window filterHandle;
    }
    /// <summary>
    /// WindowDesigner class
    /// </summary>
    sealed class WindowDesigner
    {
        internal static readonly WindowDesigner filterHandle;
    }
    /// <summary>
    /// WindowDictionary class
    /// </summary>
    sealed class WindowDictionary
    {
        internal static readonly WindowDictionary filterHandle;
    }
    /// <summary>
    /// WindowService class
    /// </summary>
    sealed class WindowService
    {
        internal static readonly WindowService filterHandle;
    }
    /// <summary>
    /// XmlFileInvoker class
    /// </summary>
    sealed class XmlFileInvoker
    {
        protected internal static readonly XmlFileInvoker filterHandle;
    }
    /// <summary>
    /// XmlFileOptions class
    /// </summary>
    sealed class XmlFileOptions
    {
        protected internal static readonly XmlFileOptions filterHandle;
    }
    /// <summary>
    /// XmlFileProvider class
    /// </summary>
    sealed class XmlFileProvider
    {
        internal static readonly XmlFileProvider filterHandle;
        /// <summary>
        /// In a sealed class, "protected internal" is the same as "internal". Without an
        /// initializer this field holds null.
        /// </summary>
        protected internal static readonly XmlFileProvider rootContainer;
    }
    /// <summary>
    /// XmlFileService class
    /// </summary>
    sealed class XmlFileService
    {
        internal static readonly XmlFileService filterHandle;
    }
}
