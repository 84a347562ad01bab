/*
 * Predicates and cleanup steps for a data import that matches rows read from an OLE DB source
 * against entities already loaded in memory. Each nested holder class carries the state one search
 * compares against: shared import objects, a reader row or a current entity. Its RebuildEditor,
 * LoadQueue, OrderNode and NavigateMenu methods test one candidate at a time. String comparison
 * modes, substring offsets, column indexes and the value returned on a non-match all come from
 * SolutionAttribute.RebuildEditor with a fixed integer key. TemplateOptions removes a project, its
 * valve sizings and their lookup entries from the in-memory sets, and separately saves the
 * context.
 */
using System;
using System.Text;
using System.Data.OleDb;
using System.Collections.Generic;
using System.Linq;
using QuaraRen.Data.Domain;


namespace QuaraRen
{    
    public partial class DataImporter
    {
        /// <summary>
        /// Every value is a multiple of 1 &lt;&lt; 16 (65536), either positive or negative: 3
        /// &lt;&lt; 18 is 786432, -(15 &lt;&lt; 16) is -983040, and rootCaption is zero.
        /// </summary>
        private enum AspectLoader
        {
            filterHandle = 3 << 18,
            activeSession = 6 << 16,
            rootContainer = 9 << 16,
            childAddress = 3 << 16,
            addressSet = 1 << 17,
            rootCaption = 0,
            propStoreCollection = 1 << 16,
            activeMessage = -(1 << 16),
            parentPath = -(1 << 17),
            windowPosition = -(3 << 16),
            optionsList = -(6 << 16),
            nodeCache = -(9 << 16),
            previousOutput = -(12 << 16),
            rootSession = -(15 << 16),
            generatorToken = -(18 << 16)            
        }


        /// <summary>
        /// Several names share one value (256 and 512 each appear more than once), so casting such
        /// a number to this enum cannot tell which name was meant; filterHandle is 0, the default
        /// for an unset field of this type.
        /// </summary>
        private enum PageConverter
        {
            filterHandle = 0,
            rootContainer = 256,
            activeSession = 512,
            childAddress = 768,
            addressSet = 1024,
            propStoreCollection = 256,
            rootCaption = 512,
            activeMessage = 256,
            parentPath = 512,
            windowPosition = 256,
            optionsList = 512
        }

        /// <summary>
        /// The values are listed out of order but form the contiguous runs 1–16, 101–118, 201–202
        /// and 249–255, with each value used once.
        /// </summary>
        private enum PaneContext
        {
            filterHandle = 1,
            childAddress = 4,
            parentPath = 9,
            optionsList = 11,
            propStoreCollection = 6,
            activeMessage = 8,
            rootSession = 14,
            generatorToken = 15,
            previousOutput = 13,
            rootCaption = 7,
            wrapper = 201,
            rootContainer = 2,
            activeSession = 3,
            addressSet = 5,
            propStoreSet = 113,
            outputInitialized = 117,
            variableCount = 118,
            currentUri = 106,
            variableMap = 108,
            lockID = 116,
            childCancel = 16,
            userData = 109,
            reason = 115,
            sessionHandle = 101,
            nextReason = 103,
            cancelCache = 107,
            urlCache = 102,
            versionHandle = 104,
            childGenerator = 111,
            dataEnabled = 114,
            propStoreDisposed = 105,
            previousVariable = 112,
            nextMessage = 110,
            windowPosition = 10,
            parentSyncObject = 202,
            nodeCache = 12,
            nameAvailable = 252,
            optionsAvailable = 250,
            addressAvailable = 251,
            propStoreList = 253,
            lockCount = 254,
            urlList = 255,
            uriHeader = 249
        }

        /// <summary>
        /// Null on either side counts as the empty string, and both sides are trimmed before
        /// comparing, so null and "   " are equal. The StringComparison comes from casting the
        /// keyed lookup result; a value outside that enum makes String.Equals throw
        /// ArgumentException.
        /// </summary>
        private static bool TrimmedEquals(String left, String right, int comparisonKey)
        {
            return (left ?? "").Trim().Equals(
                (right ?? "").Trim(),
                (StringComparison)SolutionAttribute.RebuildEditor(comparisonKey)
            );
        }

        private sealed partial class TemplateOptions
        {
            /// <summary>
            /// Removes a project, the valve sizings that belong to it and their entries in
            /// lookups.sizings from the in-memory sets; nothing is written until the parameterless
            /// overload runs.
            /// </summary>
            public void RebuildEditor(Project project)
            {
                // The matching sizings are copied to an array first, because removing items from
                // Local while a live query over it is still being enumerated would change the
                // collection mid-enumeration.
                ValveSizing[] sizings = entities.ValveSizings.Local
                    .Where(sizing => sizing.Project == project)
                    .ToArray();

                // The loop's start index and step both come from keyed lookups rather than
                // literals.
                for (int index = SolutionAttribute.RebuildEditor(38516);
                    index < sizings.Length;
                    index += SolutionAttribute.RebuildEditor(38520))
                {
                    ValveSizing sizing = sizings[index];

                    // Single throws InvalidOperationException unless exactly one lookup entry
                    // holds this sizing, so each sizing must be registered once before it is
                    // removed.
                    lookups.sizings.Remove(
                        lookups.sizings.Single(entry => entry.Value == sizing).Key
                    );
                    entities.ValveSizings.Local.Remove(sizing);
                }

                // The project is removed only after its sizings, so no sizing left in Local still
                // points to a removed project.
                entities.Projects.Local.Remove(project);
            }

            public void RebuildEditor()
            {
                // Writes every change the context is tracking in a single call, including any left
                // by the removal method above.
                entities.SaveChanges();
            }
        }

        /// <summary>
        /// Shared state passed to the other holder classes through their filterHandle or vq/vy
        /// fields.
        /// </summary>
        private sealed class TemplateScope
        {
            public TemplateOptions filterHandle;
            public ImportLookups uz;
            public bool va;

            public void RebuildEditor(IAsyncResult result)
            {
                // va records only whether the operation was complete when this callback ran.
                va = result.IsCompleted;
            }
        }

        private sealed class DockingPaneStack
        {
            public TemplateScope filterHandle;
            public TemplateOptions vb;
            public ImportLookups vc;
            public PressureClass vd;

            /// <summary>
            /// Uses string ==, which compares ordinally and is case-sensitive, against the name of
            /// the pressure class held in vd.
            /// </summary>
            public bool RebuildEditor(KeyValuePair<int, String> entry)
            {
                return entry.Value == vd.Name;
            }
        }

        private sealed class ActivityTable
        {
            public TemplateScope filterHandle;
            public TemplateOptions ve;
            public ImportLookups vf;
            public String vg;

            /// <summary>
            /// Only custom fluids are compared; any other fluid gets the keyed fallback result.
            /// </summary>
            public bool RebuildEditor(Fluid fluid)
            {
                if (fluid.IsCustomFluid)
                    return fluid.Name.Equals(
                        vg.Substring(SolutionAttribute.RebuildEditor(38524)),
                        (StringComparison)SolutionAttribute.RebuildEditor(38528)
                    );

                return SolutionAttribute.RebuildEditor(38532) != 0;
            }
        }

        private sealed class PcitureContext
        {
            public TemplateScope filterHandle;
            public TemplateOptions vh;
            public ImportLookups vi;
            public Company vj;

            /// <summary>
            /// Both companies match only when their name and all six address fields agree after
            /// trimming. The &amp;&amp; chain stops at the first field that differs, and the postal
            /// code then decides the result. Once the names agree, both Address objects are
            /// dereferenced, so neither may be null.
            /// </summary>
            public bool RebuildEditor(Company company)
            {
                if (TrimmedEquals(company.Name, vj.Name, 38536)
                    && TrimmedEquals(
                        company.Address.Street,
                        vj.Address.Street, 38540)
                    && TrimmedEquals(
                        company.Address.Street2,
                        vj.Address.Street2, 38544)
                    && TrimmedEquals(
                        company.Address.City,
                        vj.Address.City, 38548)
                    && TrimmedEquals(
                        company.Address.State,
                        vj.Address.State, 38552)
                    && TrimmedEquals(
                        company.Address.Country,
                        vj.Address.Country, 38556))
                {
                    return TrimmedEquals(
                        company.Address.PostalCode,
                        vj.Address.PostalCode, 38560);
                }

                return SolutionAttribute.RebuildEditor(38564) != 0;
            }
        }

        private sealed class TemplateStream
        {
            public TemplateScope filterHandle;
            public TemplateOptions vk;
            public ImportLookups vl;
            public Person vm;
            public Person rootContainer;

            /// <summary>
            /// A non-empty user name that equals vm's decides the match by itself, whatever the
            /// other fields hold. Personal names are compared only when both user names are blank,
            /// and they must also share a CompanyID. A non-empty user name that differs from vm's
            /// fails both tests and falls through to the fallback.
            /// </summary>
            public bool RebuildEditor(Person person)
            {
                String reference = person.UserName ?? "";

                if (reference != ""
                    && person.UserName.Equals(
                        vm.UserName,
                        (StringComparison)SolutionAttribute.RebuildEditor(38568)))
                    return SolutionAttribute.RebuildEditor(38588) != 0;

                if ((person.UserName ?? "") == ""
                    && (vm.UserName ?? "") == ""
                    && TrimmedEquals(person.FirstName, vm.FirstName, 38572)
                    && TrimmedEquals(person.MiddleName, vm.MiddleName, 38576)
                    && TrimmedEquals(person.LastName, vm.LastName, 38580))
                    return person.CompanyID == vm.CompanyID;

                return SolutionAttribute.RebuildEditor(38584) != 0;
            }

            public bool RebuildEditor(int key)
            {
                // True only when the person stored under key is the one held in rootContainer.
                return vl.persons[key] == rootContainer;
            }
        }

        private sealed class PageContext
        {
            public TemplateScope filterHandle;
            public TemplateOptions vn;
            public ImportLookups vo;
            public OleDbDataReader vp;

            /// <summary>
            /// The company name is compared with a trimmed column from the reader's current row; a
            /// name match counts only if the company is a customer. GetString throws
            /// InvalidCastException when that column is DBNull.
            /// </summary>
            public bool RebuildEditor(Company company)
            {
                if (company.Name.Equals(
                        vp.GetString(SolutionAttribute.RebuildEditor(38592)).Trim(),
                        (StringComparison)SolutionAttribute.RebuildEditor(38596)))
                    return company.IsCustomer;

                return SolutionAttribute.RebuildEditor(38600) != 0;
            }
        }

        private sealed class ProjectManager
        {
            public PageContext filterHandle;
            public TemplateScope vq;
            public TemplateOptions vr;
            public ImportLookups vt;
            public Project vu;

            public bool RebuildEditor(Project project)
            {
                // project.Name is dereferenced, so a project with a null name throws here.
                return project.Name.Equals(
                    vu.Name,
                    (StringComparison)SolutionAttribute.RebuildEditor(38604)
                );
            }
        }

        private sealed class BookmarkToken
        {
            public TemplateScope filterHandle;
            public TemplateOptions vv;
            public ImportLookups vw;
            public OleDbDataReader vx;

            /// <summary>
            /// Every predicate here reads the reader's current row again on each call, so the
            /// reader must stay on the same row for the whole search. Project names are trimmed on
            /// both sides, while the pressure-class name comparisons below are exact.
            /// </summary>
            public bool RebuildEditor(Project project)
            {
                return project.Name.Trim()
                    == vx.GetString(SolutionAttribute.RebuildEditor(38608)).Trim();
            }

            public bool RebuildEditor(ImportMapping<ValveModel> model)
            {
                // A mapping matches when its LegacyID equals the integer in the keyed column.
                return model.LegacyID
                    == vx.GetInt32(SolutionAttribute.RebuildEditor(38612));
            }

            public bool RebuildEditor(KeyValuePair<int, PressureClass> entry)
            {
                return entry.Value.Name
                    == vx.GetString(SolutionAttribute.RebuildEditor(38616));
            }

            public bool RebuildEditor(PressureClass pressureClass)
            {
                return pressureClass.Name
                    == vx.GetString(SolutionAttribute.RebuildEditor(38620));
            }

            /// <summary>
            /// Differs from the pressure-class entry predicate above only in the key that chooses
            /// the column.
            /// </summary>
            public bool LoadQueue(KeyValuePair<int, PressureClass> entry)
            {
                return entry.Value.Name
                    == vx.GetString(SolutionAttribute.RebuildEditor(38624));
            }

            public bool RebuildEditor(ImportMapping<ValveTrimStyle> trimStyle)
            {
                return trimStyle.LegacyID
                    == vx.GetInt32(SolutionAttribute.RebuildEditor(38628));
            }
        }

        private sealed class CommandTree
        {
            public BookmarkToken filterHandle;
            public TemplateScope vy;
            public TemplateOptions vz;
            public ImportLookups wa;
            public decimal? wb;
            public String wc;
            public decimal? rootContainer;
            public String wd;
            public String activeSession;
            public String childAddress;
            public ValveSizing we;
            public String addressSet;

            /// <summary>
            /// With wb null, GetValueOrDefault gives 0, so a nominal of size 0 returns HasValue
            /// (false) and any other size gets the fallback; a null wb never matches through this
            /// branch.
            /// </summary>
            public bool RebuildEditor(PipeNominal nominal)
            {
                if (nominal.NominalSize == wb.GetValueOrDefault())
                    return wb.HasValue;

                return SolutionAttribute.RebuildEditor(38632) != 0;
            }

            public bool RebuildEditor(PipeSchedule schedule)
            {
                return schedule.Name.Equals(
                    wc, (StringComparison)SolutionAttribute.RebuildEditor(38636));
            }

            /// <summary>
            /// Same test as above, but against rootContainer instead of wb.
            /// </summary>
            public bool LoadQueue(PipeNominal nominal)
            {
                if (nominal.NominalSize == rootContainer.GetValueOrDefault())
                    return rootContainer.HasValue;

                return SolutionAttribute.RebuildEditor(38640) != 0;
            }

            public bool LoadQueue(PipeSchedule schedule)
            {
                return schedule.Name.Equals(
                    wd, (StringComparison)SolutionAttribute.RebuildEditor(38644));
            }

            /// <summary>
            /// RebuildEditor and LoadQueue check childAddress, while OrderNode and NavigateMenu
            /// check activeSession. A custom fluid is compared after a keyed prefix is cut off; a
            /// standard fluid is compared against the whole string.
            /// </summary>
            public bool RebuildEditor(Fluid fluid)
            {
                if (fluid.IsCustomFluid)
                    return fluid.Name.Equals(
                        childAddress.Substring(SolutionAttribute.RebuildEditor(38648)),
                        (StringComparison)SolutionAttribute.RebuildEditor(38652));

                return SolutionAttribute.RebuildEditor(38656) != 0;
            }

            public bool LoadQueue(Fluid fluid)
            {
                if (!fluid.IsCustomFluid)
                    return fluid.Name.Equals(
                        childAddress,
                        (StringComparison)SolutionAttribute.RebuildEditor(38660));

                return SolutionAttribute.RebuildEditor(38664) != 0;
            }

            public bool OrderNode(Fluid fluid)
            {
                if (fluid.IsCustomFluid)
                    return fluid.Name.Equals(
                        activeSession.Substring(SolutionAttribute.RebuildEditor(38668)),
                        (StringComparison)SolutionAttribute.RebuildEditor(38672));

                return SolutionAttribute.RebuildEditor(38676) != 0;
            }

            public bool NavigateMenu(Fluid fluid)
            {
                if (!fluid.IsCustomFluid)
                    return fluid.Name.Equals(
                        activeSession,
                        (StringComparison)SolutionAttribute.RebuildEditor(38680));

                return SolutionAttribute.RebuildEditor(38684) != 0;
            }

            public bool RebuildEditor(ValveNominalSize size)
            {
                // Same null handling as the pipe nominal tests: a sizing without a valve size
                // never matches through the first branch.
                decimal? sizingSize = we.ValveSize;

                if (size.NominalSize == sizingSize.GetValueOrDefault())
                    return sizingSize.HasValue;

                return SolutionAttribute.RebuildEditor(38688) != 0;
            }

            public bool RebuildEditor(PipeWallThickness thickness)
            {
                decimal? thicknessSize = thickness.PipeNominalSize;
                decimal? sizingSize = we.UpstreamPipeNominalSize;

                // Equal when both values are present and equal, or when both are null. Worked
                // cases: 2 and 2 give true; null and 0 have the same default but different
                // HasValue, so they give false; 2 and 3 take the keyed fallback.
                bool sameSize = thicknessSize.GetValueOrDefault() == sizingSize.GetValueOrDefault()
                    ? thicknessSize.HasValue == sizingSize.HasValue
                    : SolutionAttribute.RebuildEditor(38712) != 0;

                // The schedule names are compared with ==, which is exact and case-sensitive.
                if (sameSize)
                    return thickness.PipeScheduleName == we.UpstreamPipeScheduleName;

                return SolutionAttribute.RebuildEditor(38716) != 0;
            }

            /// <summary>
            /// Mirrors the upstream test but uses the sizing's downstream nominal size and schedule
            /// name.
            /// </summary>
            public bool LoadQueue(PipeWallThickness thickness)
            {
                decimal? thicknessSize = thickness.PipeNominalSize;
                decimal? sizingSize = we.DownstreamPipeNominalSize;

                bool sameSize = thicknessSize.GetValueOrDefault() == sizingSize.GetValueOrDefault()
                    ? thicknessSize.HasValue == sizingSize.HasValue
                    : SolutionAttribute.RebuildEditor(38720) != 0;

                if (sameSize)
                    return thickness.PipeScheduleName == we.DownstreamPipeScheduleName;

                return SolutionAttribute.RebuildEditor(38724) != 0;
            }

            public bool RebuildEditor(ValveSizing sizing)
            {
                // A candidate matches only if it is in the same project and its tag number equals
                // we's tag number with addressSet appended.
                if (sizing.Project == we.Project)
                    return sizing.TagNumber == we.TagNumber + addressSet;

                return SolutionAttribute.RebuildEditor(38728) != 0;
            }
        }
    }
}
