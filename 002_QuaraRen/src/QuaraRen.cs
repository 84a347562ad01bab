/*
 * Declares a large set of sealed internal classes and one public static class. Most of the classes
 * hold a single static readonly field typed as the class itself, and a few hold a second one named
 * rootContainer; none of these fields has an initializer and no static constructor appears, so
 * each reads as null. Three classes instead hold pure Func<double> delegates for control valve
 * sizing formulas: SelectionLayout, ProcessTree and PcitureSerializer. These delegates share no
 * state and never call one another, so they can be evaluated in any order or from any thread, and
 * one result can be passed into another, such as the Fγ from SelectionLayout as the fGamma
 * argument of ProcessTree. RegexPatterns holds one pattern that splits a name into a base text and
 * an optional trailing bracketed number.
 */
namespace QuaraRen {

    /// <summary>
    /// The delegate here takes the product FF·pv as one argument and does not take pv alone, so a
    /// caller multiplies FF by pv first. It squares fl and scales the pressure difference p1 −
    /// ffPv; the result is in whatever pressure unit p1 and ffPv share. Worked example: fl = 0.9,
    /// p1 = 10, ffPv = 2 gives 0.81 × (10 − 2) = 6.48. If ffPv is greater than p1 the result is
    /// negative, and fl = 0 gives 0 whatever the pressures. All arithmetic is double, so a NaN or
    /// infinite input flows through to the result with no exception.
    /// </summary>
    internal sealed class PcitureSerializer {
        /// <summary>Choked liquid pressure drop FL² (p1 − FF pv) of the sizing equations (CorrectionFactors).</summary>
        internal static readonly System.Func<double, double, double, double> filterHandle = (fl, p1, ffPv) => fl * fl * (p1 - ffPv);
    }

    internal sealed class PcitureSet {
        internal static readonly PcitureSet filterHandle;
    }

    internal sealed class PcitureSettings {
        protected internal static readonly PcitureSettings filterHandle;
    }

    internal sealed class PcitureSite {
        protected internal static readonly PcitureSite filterHandle;
    }

    internal sealed class PcitureStack {
        internal static readonly PcitureStack filterHandle;
    }

    internal sealed class PcitureStream {
        internal static readonly PcitureStream filterHandle;
    }

    internal sealed class PcitureTable {
        internal static readonly PcitureTable filterHandle;
    }

    internal sealed class PcitureToken {
        internal static readonly PcitureToken filterHandle;
    }

    internal sealed class PcitureType {
        protected internal static readonly PcitureType filterHandle;
    }

    internal sealed class Plugin {
        protected internal static readonly Plugin filterHandle;
    }

    internal sealed class PluginAttribute {
        internal static readonly PluginAttribute filterHandle;
    }

    internal sealed class PluginCollection {
        protected internal static readonly PluginCollection filterHandle;
    }

    internal sealed class PluginContext {
        internal static readonly PluginContext filterHandle;
    }

    internal sealed class PluginConverter {
        protected internal static readonly PluginConverter filterHandle;
    }

    internal sealed class PluginDesigner {
        internal static readonly PluginDesigner filterHandle;
    }

    internal sealed class PluginEditor {
        internal static readonly PluginEditor filterHandle;
    }

    internal sealed class PluginEventArgs {
        protected internal static readonly PluginEventArgs filterHandle;
    }

    internal sealed class PluginFactory {
        internal static readonly PluginFactory filterHandle;
    }

    internal sealed class PluginInfo {
        internal static readonly PluginInfo filterHandle;
    }

    internal sealed class PluginInvoker {
        protected internal static readonly PluginInvoker filterHandle;
    }

    internal sealed class PluginLayout {
        internal static readonly PluginLayout filterHandle;
    }

    internal sealed class PluginList {
        internal static readonly PluginList filterHandle;
    }

    internal sealed class PluginLoader {
        internal static readonly PluginLoader filterHandle;
        protected internal static readonly PluginLoader rootContainer;
    }

    internal sealed class PluginManager {
        internal static readonly PluginManager filterHandle;
    }

    internal sealed class PluginProvider {
        internal static readonly PluginProvider filterHandle;
    }

    internal sealed class PluginQueue {
        internal static readonly PluginQueue filterHandle;
    }

    internal sealed class PluginResolver {
        internal static readonly PluginResolver filterHandle;
    }

    internal sealed class PluginScope {
        internal static readonly PluginScope filterHandle;
    }

    internal sealed class PluginSerializer {
        protected internal static readonly PluginSerializer filterHandle;
    }

    internal sealed class PluginService {
        protected internal static readonly PluginService filterHandle;
    }

    internal sealed class PluginSet {
        protected internal static readonly PluginSet filterHandle;
    }

    internal sealed class PluginSettings {
        internal static readonly PluginSettings filterHandle;
    }

    internal sealed class PluginSite {
        protected internal static readonly PluginSite filterHandle;
    }

    internal sealed class PluginStack {
        protected internal static readonly PluginStack filterHandle;
    }

    internal sealed class PluginStream {
        internal static readonly PluginStream filterHandle;
    }

    internal sealed class PluginToken {
        internal static readonly PluginToken filterHandle;
    }

    internal sealed class PluginType {
        protected internal static readonly PluginType filterHandle;
    }

    internal sealed class Process {
        internal static readonly Process filterHandle;
    }

    internal sealed class ProcessCollection {
        protected internal static readonly ProcessCollection filterHandle;
    }

    internal sealed class ProcessConverter {
        internal static readonly ProcessConverter filterHandle;
    }

    internal sealed class ProcessFactory {
        internal static readonly ProcessFactory filterHandle;
    }

    internal sealed class ProcessHelper {
        protected internal static readonly ProcessHelper filterHandle;
    }

    internal sealed class ProcessInfo {
        internal static readonly ProcessInfo filterHandle;
        protected internal static readonly ProcessInfo rootContainer;
    }

    internal sealed class ProcessInvoker {
        protected internal static readonly ProcessInvoker filterHandle;
    }

    internal sealed class ProcessLayout {
        protected internal static readonly ProcessLayout filterHandle;
    }

    internal sealed class ProcessList {
        internal static readonly ProcessList filterHandle;
    }

    internal sealed class ProcessLoader {
        internal static readonly ProcessLoader filterHandle;
    }

    internal sealed class ProcessProvider {
        protected internal static readonly ProcessProvider filterHandle;
    }

    internal sealed class ProcessQueue {
        internal static readonly ProcessQueue filterHandle;
    }

    internal sealed class ProcessScope {
        internal static readonly ProcessScope filterHandle;
    }

    internal sealed class ProcessSerializer {
        internal static readonly ProcessSerializer filterHandle;
    }

    internal sealed class ProcessSet {
        internal static readonly ProcessSet filterHandle;
    }

    internal sealed class ProcessSettings {
        internal static readonly ProcessSettings filterHandle;
    }

    internal sealed class ProcessSite {
        protected internal static readonly ProcessSite filterHandle;
    }

    internal sealed class ProcessStream {
        internal static readonly ProcessStream filterHandle;
    }

    internal sealed class ProcessToken {
        internal static readonly ProcessToken filterHandle;
    }

    /// <summary>
    /// The delegate evaluates 1 − x / (3·fGamma·xT) directly, with no clamping of x or of the
    /// result. Worked example: x = 0.2, fGamma = 1.0, xT = 0.7 gives 1 − 0.2 / 2.1 ≈ 0.905. When x
    /// equals fGamma·xT the result is exactly 1 − 1/3 ≈ 0.667, and a larger x gives smaller values,
    /// reaching 0 at x = 3·fGamma·xT and going negative beyond it. If fGamma or xT is 0, the double
    /// division gives infinity for a positive x (a result of negative infinity) and NaN for x = 0,
    /// with no exception thrown.
    /// </summary>
    internal sealed class ProcessTree {
        /// <summary>Expansion factor Y(x, Fγ, xT) of the gas sizing equations (CorrectionFactors).</summary>
        internal static readonly System.Func<double, double, double, double> filterHandle = (x, fGamma, xT) => 1 - x / (3 * fGamma * xT);
    }

    internal sealed class ProcessType {
        protected internal static readonly ProcessType filterHandle;
    }

    internal sealed class ProjectAttribute {
        protected internal static readonly ProjectAttribute filterHandle;
    }

    internal sealed class ProjectCollection {
        internal static readonly ProjectCollection filterHandle;
    }

    internal sealed class ProjectDesigner {
        protected internal static readonly ProjectDesigner filterHandle;
    }

    internal sealed class ProjectEditor {
        internal static readonly ProjectEditor filterHandle;
    }

    internal sealed class ProjectEventArgs {
        protected internal static readonly ProjectEventArgs filterHandle;
    }

    internal sealed class ProjectFactory {
        internal static readonly ProjectFactory filterHandle;
    }

    internal sealed class ProjectInvoker {
        protected internal static readonly ProjectInvoker filterHandle;
    }

    internal sealed class ProjectLayout {
        protected internal static readonly ProjectLayout filterHandle;
    }

    internal sealed class ProjectQueue {
        internal static readonly ProjectQueue filterHandle;
    }

    internal sealed class ProjectResolver {
        protected internal static readonly ProjectResolver filterHandle;
    }

    internal sealed class ProjectSerializer {
        protected internal static readonly ProjectSerializer filterHandle;
    }

    internal sealed class ProjectService {
        internal static readonly ProjectService filterHandle;
    }

    internal sealed class ProjectSet {
        protected internal static readonly ProjectSet filterHandle;
    }

    internal sealed class ProjectSite {
        internal static readonly ProjectSite filterHandle;
    }

    internal sealed class ProjectStack {
        internal static readonly ProjectStack filterHandle;
    }

    internal sealed class ProjectTable {
        internal static readonly ProjectTable filterHandle;
    }

    internal sealed class ProjectTree {
        internal static readonly ProjectTree filterHandle;
    }

    internal sealed class ProjectType {
        protected internal static readonly ProjectType filterHandle;
    }


    internal sealed class QueueAttribute {
        protected internal static readonly QueueAttribute filterHandle;
    }

    internal sealed class QueueCollection {
        protected internal static readonly QueueCollection filterHandle;
    }

    internal sealed class QueueEditor {
        protected internal static readonly QueueEditor filterHandle;
    }

    internal sealed class QueueFactory {
        internal static readonly QueueFactory filterHandle;
    }

    internal sealed class QueueHelper {
        protected internal static readonly QueueHelper filterHandle;
    }

    internal sealed class QueueInfo {
        protected internal static readonly QueueInfo filterHandle;
    }

    internal sealed class QueueInvoker {
        internal static readonly QueueInvoker filterHandle;
    }

    internal sealed class QueueLayout {
        internal static readonly QueueLayout filterHandle;
    }

    internal sealed class QueueLoader {
        protected internal static readonly QueueLoader filterHandle;
    }

    internal sealed class QueueOptions {
        protected internal static readonly QueueOptions filterHandle;
    }

    internal sealed class QueueProvider {
        protected internal static readonly QueueProvider filterHandle;
    }

    internal sealed class QueueResolver {
        internal static readonly QueueResolver filterHandle;
    }

    internal sealed class QueueSite {
        internal static readonly QueueSite filterHandle;
    }

    internal sealed class QueueStream {
        internal static readonly QueueStream filterHandle;
    }

    internal sealed class QueueTable {
        protected internal static readonly QueueTable filterHandle;
    }

    internal sealed class QueueTree {
        internal static readonly QueueTree filterHandle;
    }

    internal sealed class ReferenceAttribute {
        internal static readonly ReferenceAttribute filterHandle;
    }

    internal sealed class ReferenceContext {
        internal static readonly ReferenceContext filterHandle;
    }

    internal sealed class ReferenceEventArgs {
        internal static readonly ReferenceEventArgs filterHandle;
    }

    internal sealed class ReferenceFactory {
        internal static readonly ReferenceFactory filterHandle;
    }

    internal sealed class ReferenceHelper {
        protected internal static readonly ReferenceHelper filterHandle;
    }

    internal sealed class ReferenceInfo {
        internal static readonly ReferenceInfo filterHandle;
    }

    internal sealed class ReferenceInvoker {
        internal static readonly ReferenceInvoker filterHandle;
    }

    internal sealed class ReferenceLayout {
        internal static readonly ReferenceLayout filterHandle;
    }

    internal sealed class ReferenceLoader {
        internal static readonly ReferenceLoader filterHandle;
    }

    internal sealed class ReferenceOptions {
        protected internal static readonly ReferenceOptions filterHandle;
    }

    internal sealed class ReferenceProvider {
        protected internal static readonly ReferenceProvider filterHandle;
    }

    internal sealed class ReferenceResolver {
        internal static readonly ReferenceResolver filterHandle;
    }

    internal sealed class ReferenceScope {
        internal static readonly ReferenceScope filterHandle;
    }

    internal sealed class ReferenceService {
        protected internal static readonly ReferenceService filterHandle;
        internal static readonly ReferenceService rootContainer;
    }

    internal sealed class ReferenceSet {
        protected internal static readonly ReferenceSet filterHandle;
    }

    internal sealed class ReferenceSite {
        internal static readonly ReferenceSite filterHandle;
    }

    internal sealed class ReferenceStack {
        protected internal static readonly ReferenceStack filterHandle;
    }

    internal sealed class ReferenceStream {
        internal static readonly ReferenceStream filterHandle;
    }

    internal sealed class ReferenceTable {
        internal static readonly ReferenceTable filterHandle;
    }

    internal sealed class ReferenceToken {
        protected internal static readonly ReferenceToken filterHandle;
    }

    internal sealed class ReferenceTree {
        internal static readonly ReferenceTree filterHandle;
    }

    internal sealed class ReferenceType {
        internal static readonly ReferenceType filterHandle;
    }

    /// <summary>
    /// AutonumberParse is a public const, so C# copies its text into every assembly that references
    /// it at compile time; after a change here, those assemblies must be rebuilt to see the new
    /// pattern.
    /// </summary>
    public static class RegexPatterns {

        /// <summary>
        /// The pattern has two alternatives that both capture a group named basename, and only the
        /// first can capture num. In the first alternative, basename lazily takes one or more
        /// characters, but a '[' is allowed in it only when it does not begin digits, then ']',
        /// then nothing but spaces to the end. An optional spaces-then-[digits] suffix fills num,
        /// and trailing spaces are dropped. Examples: "Valve [12]  " gives basename "Valve" and num
        /// "12"; "Pump[5]" gives "Pump" and "5"; "A [1] [2]" gives "A [1]" and "2", because only
        /// the final bracket qualifies; "Tag [2] end" and "Valve [x]" give the whole text as
        /// basename and no num. When the first alternative cannot match, for example on an empty
        /// string or on "[3]", where no base character can precede the number, the second
        /// alternative takes everything before the trailing spaces as basename with num left empty.
        /// Only literal spaces are trimmed, so tabs stay in basename, and leading spaces are never
        /// removed.
        /// </summary>
        public const string AutonumberParse = @"(?:^(?<basename>(?:[^\[]|\[(?!\d+\][ ]*$))+?)(?:[ ]*\[(?<num>\d+)\])?[ ]*$)|(?:^(?<basename>.*?)[ ]*$)";

    }

    internal sealed class Registry {
        internal static readonly Registry filterHandle;
    }

    internal sealed class RegistryAttribute {
        internal static readonly RegistryAttribute filterHandle;
    }

    internal sealed class RegistryCollection {
        internal static readonly RegistryCollection filterHandle;
    }

    internal sealed class RegistryContext {
        protected internal static readonly RegistryContext filterHandle;
    }


    internal sealed class RegistryConverter {
        protected internal static readonly RegistryConverter filterHandle;
    }

    internal sealed class RegistryDesigner {
        internal static readonly RegistryDesigner filterHandle;
    }

    internal sealed class RegistryEditor {
        protected internal static readonly RegistryEditor filterHandle;
    }

    internal sealed class RegistryEventArgs {
        internal static readonly RegistryEventArgs filterHandle;
    }

    internal sealed class RegistryFactory {
        internal static readonly RegistryFactory filterHandle;
    }

    internal sealed class RegistryHelper {
        internal static readonly RegistryHelper filterHandle;
    }

    internal sealed class RegistryInfo {
        protected internal static readonly RegistryInfo filterHandle;
    }

    internal sealed class RegistryInvoker {
        internal static readonly RegistryInvoker filterHandle;
    }

    internal sealed class RegistryLayout {
        protected internal static readonly RegistryLayout filterHandle;
    }

    internal sealed class RegistryLoader {
        protected internal static readonly RegistryLoader filterHandle;
    }

    internal sealed class RegistryProvider {
        protected internal static readonly RegistryProvider filterHandle;
    }

    internal sealed class RegistryQueue {
        internal static readonly RegistryQueue filterHandle;
    }

    internal sealed class RegistryScope {
        internal static readonly RegistryScope filterHandle;
    }

    internal sealed class RegistryService {
        internal static readonly RegistryService filterHandle;
    }

    internal sealed class RegistrySet {
        internal static readonly RegistrySet filterHandle;
    }

    internal sealed class RegistrySettings {
        internal static readonly RegistrySettings filterHandle;
    }

    internal sealed class RegistryStack {
        protected internal static readonly RegistryStack filterHandle;
    }

    internal sealed class RegistryStream {
        internal static readonly RegistryStream filterHandle;
    }

    internal sealed class RegistryTable {
        internal static readonly RegistryTable filterHandle;
    }

    internal sealed class RegistryTree {
        internal static readonly RegistryTree filterHandle;
    }

    internal sealed class ResourceAttribute {
        protected internal static readonly ResourceAttribute filterHandle;
    }

    internal sealed class ResourceDesigner {
        protected internal static readonly ResourceDesigner filterHandle;
    }

    internal sealed class ResourceEventArgs {
        internal static readonly ResourceEventArgs filterHandle;
    }

    internal sealed class ResourceFactory {
        internal static readonly ResourceFactory filterHandle;
    }

    internal sealed class ResourceHelper {
        internal static readonly ResourceHelper filterHandle;
    }

    internal sealed class ResourceInfo {
        protected internal static readonly ResourceInfo filterHandle;
    }

    internal sealed class ResourceLoader {
        internal static readonly ResourceLoader filterHandle;
    }

    internal sealed class ResourceOptions {
        protected internal static readonly ResourceOptions filterHandle;
    }

    internal sealed class ResourceProvider {
        protected internal static readonly ResourceProvider filterHandle;
    }

    internal sealed class ResourceQueue {
        internal static readonly ResourceQueue filterHandle;
    }

    internal sealed class ResourceScope {
        internal static readonly ResourceScope filterHandle;
    }

    internal sealed class ResourceSerializer {
        internal static readonly ResourceSerializer filterHandle;
    }

    internal sealed class ResourceService {
        protected internal static readonly ResourceService filterHandle;
    }

    internal sealed class ResourceSet {
        internal static readonly ResourceSet filterHandle;
    }

    internal sealed class ResourceSettings {
        internal static readonly ResourceSettings filterHandle;
    }

    internal sealed class ResourceSite {
        internal static readonly ResourceSite filterHandle;
    }

    internal sealed class ResourceStream {
        protected internal static readonly ResourceStream filterHandle;
    }

    internal sealed class Selection {
        internal static readonly Selection filterHandle;
    }

    internal sealed class SelectionContext {
        internal static readonly SelectionContext filterHandle;
    }

    internal sealed class SelectionConverter {
        protected internal static readonly SelectionConverter filterHandle;
    }

    internal sealed class SelectionDesigner {
        protected internal static readonly SelectionDesigner filterHandle;
    }

    internal sealed class SelectionDictionary {
        internal static readonly SelectionDictionary filterHandle;
    }

    internal sealed class SelectionEditor {
        protected internal static readonly SelectionEditor filterHandle;
    }

    internal sealed class SelectionEventArgs {
        internal static readonly SelectionEventArgs filterHandle;
    }

    internal sealed class SelectionHelper {
        internal static readonly SelectionHelper filterHandle;
    }

    internal sealed class SelectionInfo {
        protected internal static readonly SelectionInfo filterHandle;
    }

    internal sealed class SelectionInvoker {
        protected internal static readonly SelectionInvoker filterHandle;
    }

    /// <summary>
    /// The delegate divides gamma by the fixed 1.4, so air at γ = 1.4 gives exactly 1.0, and γ =
    /// 1.3 gives about 0.929. The result is linear in gamma, with 0 for 0 and a negative value for
    /// a negative input. It is the value the expansion factor delegate in ProcessTree takes as its
    /// fGamma argument, so a gamma of 0 here leads to a division by zero there.
    /// </summary>
    internal sealed class SelectionLayout {
        /// <summary>Specific heat ratio factor Fγ = γ / 1.4 of the sizing equations (CorrectionFactors).</summary>
        internal static readonly System.Func<double, double> filterHandle = gamma => gamma / 1.4;
    }

    internal sealed class SelectionManager {
        protected internal static readonly SelectionManager filterHandle;
    }

    internal sealed class SelectionOptions {
        protected internal static readonly SelectionOptions filterHandle;
    }

    internal sealed class SelectionProvider {
        internal static readonly SelectionProvider filterHandle;
    }

    internal sealed class SelectionQueue {
        protected internal static readonly SelectionQueue filterHandle;
    }

    internal sealed class SelectionScope {
        protected internal static readonly SelectionScope filterHandle;
    }

    internal sealed class SelectionSerializer {
        protected internal static readonly SelectionSerializer filterHandle;
    }

    internal sealed class SelectionSettings {
        internal static readonly SelectionSettings filterHandle;
    }

    internal sealed class SelectionSite {
        protected internal static readonly SelectionSite filterHandle;
    }

    internal sealed class SelectionStream {
        protected internal static readonly SelectionStream filterHandle;
    }

    internal sealed class SelectionTable {
        internal static readonly SelectionTable filterHandle;
    }

    internal sealed class Server {
        internal static readonly Server filterHandle;
    }

    internal sealed class ServerAttribute {
        internal static readonly ServerAttribute filterHandle;
    }

    internal sealed class ServerCollection {
        protected internal static readonly ServerCollection filterHandle;
    }

    internal sealed class ServerContext {
        internal static readonly ServerContext filterHandle;
    }

    internal sealed class ServerConverter {
        internal static readonly ServerConverter filterHandle;
        protected internal static readonly ServerConverter rootContainer;
    }

    internal sealed class ServerDictionary {
        protected internal static readonly ServerDictionary filterHandle;
    }

    internal sealed class ServerEditor {
        protected internal static readonly ServerEditor filterHandle;
    }

    internal sealed class ServerEventArgs {
        internal static readonly ServerEventArgs filterHandle;
    }

    internal sealed class ServerFactory {
        protected internal static readonly ServerFactory filterHandle;
    }

    internal sealed class ServerHelper {
        protected internal static readonly ServerHelper filterHandle;
    }

    internal sealed class ServerList {
        internal static readonly ServerList filterHandle;
    }

    internal sealed class ServerManager {
        internal static readonly ServerManager filterHandle;
    }

    internal sealed class ServerProvider {
        internal static readonly ServerProvider filterHandle;
    }

    internal sealed class ServerResolver {
        protected internal static readonly ServerResolver filterHandle;
    }

    internal sealed class ServerScope {
        protected internal static readonly ServerScope filterHandle;
    }

    internal sealed class ServerSerializer {
        internal static readonly ServerSerializer filterHandle;
    }

    internal sealed class ServerService {
        protected internal static readonly ServerService filterHandle;
    }

    internal sealed class ServerSet {
        internal static readonly ServerSet filterHandle;
    }

    internal sealed class ServerSettings {
        internal static readonly ServerSettings filterHandle;
    }

    internal sealed class ServerSite {
        internal static readonly ServerSite filterHandle;
    }

    internal sealed class ServerStream {
        protected internal static readonly ServerStream filterHandle;
    }

    internal sealed class ServerToken {
        internal static readonly ServerToken filterHandle;
    }

    internal sealed class ServerTree {
        protected internal static readonly ServerTree filterHandle;
    }

    internal sealed class ServerType {
        protected internal static readonly ServerType filterHandle;
    }

    internal sealed class Solution {
        internal static readonly Solution filterHandle;
    }

    internal sealed class SolutionCollection {
        protected internal static readonly SolutionCollection filterHandle;
    }

    internal sealed class SolutionContext {
        internal static readonly SolutionContext filterHandle;
    }

    internal sealed class SolutionConverter {
        protected internal static readonly SolutionConverter filterHandle;
    }

    internal sealed class SolutionDesigner {
        internal static readonly SolutionDesigner filterHandle;
    }

    internal sealed class SolutionEditor {
        internal static readonly SolutionEditor filterHandle;
    }

    internal sealed class SolutionHelper {
        internal static readonly SolutionHelper filterHandle;
    }

    internal sealed class SolutionInfo {
        internal static readonly SolutionInfo filterHandle;
    }

    internal sealed class SolutionInvoker {
        protected internal static readonly SolutionInvoker filterHandle;
    }

    internal sealed class SolutionLayout {
        internal static readonly SolutionLayout filterHandle;
    }

    internal sealed class SolutionList {
        internal static readonly SolutionList filterHandle;
    }

    internal sealed class SolutionLoader {
        internal static readonly SolutionLoader filterHandle;
    }

    internal sealed class SolutionOptions {
        internal static readonly SolutionOptions filterHandle;
    }

    internal sealed class SolutionProvider {
        internal static readonly SolutionProvider filterHandle;
    }

    internal sealed class SolutionQueue {
        internal static readonly SolutionQueue filterHandle;
    }

    internal sealed class SolutionScope {
        internal static readonly SolutionScope filterHandle;
    }

    internal sealed class SolutionSet {
        internal static readonly SolutionSet filterHandle;
    }

    internal sealed class SolutionStack {
        protected internal static readonly SolutionStack filterHandle;
    }

    internal sealed class SolutionStream {
        internal static readonly SolutionStream filterHandle;
    }

    internal sealed class SolutionToken {
        internal static readonly SolutionToken filterHandle;
    }

    internal sealed class SolutionTree {
        internal static readonly SolutionTree filterHandle;
    }

    internal sealed class StoreAttribute {
        internal static readonly StoreAttribute filterHandle;
    }

    internal sealed class StoreCollection {
        protected internal static readonly StoreCollection filterHandle;
    }

    internal sealed class StoreConverter {
        internal static readonly StoreConverter filterHandle;
    }

    internal sealed class StoreEditor {
        internal static readonly StoreEditor filterHandle;
    }

    internal sealed class StoreHelper {
        internal static readonly StoreHelper filterHandle;
    }

    internal sealed class StoreInfo {
        protected internal static readonly StoreInfo filterHandle;
    }

    internal sealed class StoreInvoker {
        internal static readonly StoreInvoker filterHandle;
    }

    internal sealed class StoreLoader {
        internal static readonly StoreLoader filterHandle;
    }

    internal sealed class StoreManager {
        internal static readonly StoreManager filterHandle;
    }

    internal sealed class StoreOptions {
        internal static readonly StoreOptions filterHandle;
    }

    internal sealed class StoreProvider {
        internal static readonly StoreProvider filterHandle;
    }

    internal sealed class StoreQueue {
        internal static readonly StoreQueue filterHandle;
    }

    internal sealed class StoreScope {
        internal static readonly StoreScope filterHandle;
    }

    internal sealed class StoreSet {
        internal static readonly StoreSet filterHandle;
    }

    internal sealed class StoreSettings {
        internal static readonly StoreSettings filterHandle;
    }

    internal sealed class StoreStream {
        protected internal static readonly StoreStream filterHandle;
    }

    internal sealed class StoreTable {
        internal static readonly StoreTable filterHandle;
    }

    internal sealed class StoreType {
        protected internal static readonly StoreType filterHandle;
    }

    internal sealed class Stream {
        internal static readonly Stream filterHandle;
    }

    internal sealed class StreamAttribute {
        internal static readonly StreamAttribute filterHandle;
    }

    internal sealed class StreamCollection {
        internal static readonly StreamCollection filterHandle;
    }

    internal sealed class StreamContext {
        internal static readonly StreamContext filterHandle;
    }

    internal sealed class StreamConverter {
        internal static readonly StreamConverter filterHandle;
    }

    internal sealed class StreamDictionary {
        protected internal static readonly StreamDictionary filterHandle;
    }

    internal sealed class StreamEditor {
        protected internal static readonly StreamEditor filterHandle;
    }

    internal sealed class StreamEventArgs {
        protected internal static readonly StreamEventArgs filterHandle;
    }

    internal sealed class StreamFactory {
        internal static readonly StreamFactory filterHandle;
    }

    internal sealed class StreamInfo {
        protected internal static readonly StreamInfo filterHandle;
    }

    internal sealed class StreamInvoker {
        internal static readonly StreamInvoker filterHandle;
    }

    internal sealed class StreamLayout {
        internal static readonly StreamLayout filterHandle;
    }

    internal sealed class StreamManager {
        protected internal static readonly StreamManager filterHandle;
    }

    internal sealed class StreamOptions {
        protected internal static readonly StreamOptions filterHandle;
    }

    internal sealed class StreamQueue {
        internal static readonly StreamQueue filterHandle;
    }

    internal sealed class StreamScope {
        protected internal static readonly StreamScope filterHandle;
    }

    internal sealed class StreamSerializer {
        protected internal static readonly StreamSerializer filterHandle;
    }

    internal sealed class StreamService {
        internal static readonly StreamService filterHandle;
    }

    internal sealed class StreamSet {
        internal static readonly StreamSet filterHandle;
    }

    internal sealed class StreamSettings {
        internal static readonly StreamSettings filterHandle;
    }

    internal sealed class StreamStack {
        protected internal static readonly StreamStack filterHandle;
    }

    internal sealed class StreamStream {
        internal static readonly StreamStream filterHandle;
    }

    internal sealed class StreamToken {
        internal static readonly StreamToken filterHandle;
    }

    internal sealed class StreamTree {
        internal static readonly StreamTree filterHandle;
    }

    internal sealed class StreamType {
        protected internal static readonly StreamType filterHandle;
    }

    internal sealed class Stub {
        internal static readonly Stub filterHandle;
    }

    internal sealed class StubCollection {
        internal static readonly StubCollection filterHandle;
    }

    internal sealed class StubContext {
        protected internal static readonly StubContext filterHandle;
    }

    internal sealed class StubConverter {
        internal static readonly StubConverter filterHandle;
    }

    internal sealed class StubDesigner {
        protected internal static readonly StubDesigner filterHandle;
    }

    internal sealed class StubDictionary {
        protected internal static readonly StubDictionary filterHandle;
    }

    internal sealed class StubEditor {
        internal static readonly StubEditor filterHandle;
    }

    internal sealed class StubHelper {
        protected internal static readonly StubHelper filterHandle;
    }

    internal sealed class StubLayout {
        internal static readonly StubLayout filterHandle;
    }

    internal sealed class StubList {
        internal static readonly StubList filterHandle;
    }

    internal sealed class StubLoader {
        internal static readonly StubLoader filterHandle;
    }

    internal sealed class StubProvider {
        internal static readonly StubProvider filterHandle;
    }

    internal sealed class StubQueue {
        internal static readonly StubQueue filterHandle;
    }

    internal sealed class StubResolver {
        internal static readonly StubResolver filterHandle;
    }

    internal sealed class StubSerializer {
        protected internal static readonly StubSerializer filterHandle;
    }

    internal sealed class StubSet {
        internal static readonly StubSet filterHandle;
    }

    internal sealed class StubSettings {
        internal static readonly StubSettings filterHandle;
    }

    internal sealed class StubSite {
        protected internal static readonly StubSite filterHandle;
    }

    internal sealed class StubStack {
        protected internal static readonly StubStack filterHandle;
    }

    internal sealed class StubStream {
        protected internal static readonly StubStream filterHandle;
    }

    internal sealed class StubTable {
        internal static readonly StubTable filterHandle;
    }

    internal sealed class StubToken {
        protected internal static readonly StubToken filterHandle;
    }

    internal sealed class StubTree {
        internal static readonly StubTree filterHandle;
    }

    internal sealed class StubType {
        internal static readonly StubType filterHandle;
    }

    internal sealed class SymbolAttribute {
        protected internal static readonly SymbolAttribute filterHandle;
    }

    internal sealed class SymbolCollection {
        internal static readonly SymbolCollection filterHandle;
    }

    internal sealed class SymbolContext {
        internal static readonly SymbolContext filterHandle;
    }

    internal sealed class SymbolDesigner {
        protected internal static readonly SymbolDesigner filterHandle;
    }

    internal sealed class SymbolDictionary {
        internal static readonly SymbolDictionary filterHandle;
    }

    internal sealed class SymbolEditor {
        protected internal static readonly SymbolEditor filterHandle;
    }

    internal sealed class SymbolEventArgs {
        internal static readonly SymbolEventArgs filterHandle;
    }

    internal sealed class SymbolFactory {
        internal static readonly SymbolFactory filterHandle;
    }

    internal sealed class SymbolHelper {
        internal static readonly SymbolHelper filterHandle;
    }

    internal sealed class SymbolInvoker {
        internal static readonly SymbolInvoker filterHandle;
    }

    internal sealed class SymbolLayout {
        protected internal static readonly SymbolLayout filterHandle;
    }

    internal sealed class SymbolList {
        internal static readonly SymbolList filterHandle;
    }

    internal sealed class SymbolManager {
        internal static readonly SymbolManager filterHandle;
    }

    internal sealed class SymbolOptions {
        protected internal static readonly SymbolOptions filterHandle;
    }

    internal sealed class SymbolQueue {
        internal static readonly SymbolQueue filterHandle;
    }

    internal sealed class SymbolResolver {
        internal static readonly SymbolResolver filterHandle;
    }

    internal sealed class SymbolScope {
        internal static readonly SymbolScope filterHandle;
    }

    internal sealed class SymbolSerializer {
        protected internal static readonly SymbolSerializer filterHandle;
    }

    internal sealed class SymbolService {
        protected internal static readonly SymbolService filterHandle;
    }

    internal sealed class SymbolSet {
        internal static readonly SymbolSet filterHandle;
    }

    internal sealed class SymbolSettings {
        protected internal static readonly SymbolSettings filterHandle;
    }

    internal sealed class SymbolStack {
        internal static readonly SymbolStack filterHandle;
    }

    internal sealed class SymbolToken {
        internal static readonly SymbolToken filterHandle;
    }

    internal sealed class SymbolType {
        internal static readonly SymbolType filterHandle;
    }

    internal sealed class TemplateCollection {
        internal static readonly TemplateCollection filterHandle;
    }

    internal sealed class TemplateContext {
        internal static readonly TemplateContext filterHandle;
    }

    internal sealed class TemplateDesigner {
        internal static readonly TemplateDesigner filterHandle;
    }

    internal sealed class TemplateEditor {
        internal static readonly TemplateEditor filterHandle;
    }

    internal sealed class TemplateHelper {
        internal static readonly TemplateHelper filterHandle;
        protected internal static readonly TemplateHelper rootContainer;
    }

    internal sealed class TemplateLayout {
        internal static readonly TemplateLayout filterHandle;
    }

    internal sealed class TemplateLoader {
        internal static readonly TemplateLoader filterHandle;
    }

    internal sealed class TemplateProvider {
        internal static readonly TemplateProvider filterHandle;
    }

    internal sealed class TemplateQueue {
        internal static readonly TemplateQueue filterHandle;
    }

    internal sealed class TemplateResolver {
        protected internal static readonly TemplateResolver filterHandle;
    }

    internal sealed class TemplateSerializer {
        internal static readonly TemplateSerializer filterHandle;
    }

    internal sealed class TemplateService {
        internal static readonly TemplateService filterHandle;
    }

    internal sealed class TemplateSet {
        protected internal static readonly TemplateSet filterHandle;
    }

    internal sealed class TemplateSettings {
        protected internal static readonly TemplateSettings filterHandle;
    }

    internal sealed class TemplateTable {
        internal static readonly TemplateTable filterHandle;
    }

    internal sealed class TemplateToken {
        internal static readonly TemplateToken filterHandle;
    }

    internal sealed class TemplateTree {
        internal static readonly TemplateTree filterHandle;
    }

    internal sealed class TemplateType {
        protected internal static readonly TemplateType filterHandle;
    }

    internal sealed class TextFileAttribute {
        internal static readonly TextFileAttribute filterHandle;
    }

    internal sealed class TextFileCollection {
        internal static readonly TextFileCollection filterHandle;
    }
}
