/*
 * Holds one valve trim style: sizing coefficients in open and closed pairs, an orifice count,
 * noise attenuation settings and a set of SPL drop entries. The noise attenuation ratio is held as
 * a nullable enum for code and exposed as a nullable int for storage, with the int property
 * converting both ways. A further block of values is excluded from both the database mapping and
 * XML serialization.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Xml.Serialization;

namespace QuaraRen.Data.Domain
{
    [Serializable]
    public class ValveTrimStyle
    {

        /// <summary>
        /// No member has the value 0; stored rows hold these numbers, so renumbering them would
        /// change the meaning of saved data.
        /// </summary>
        public enum NoiseAttenuationRatioTypes
        {
            DeltaPActToDeltaPCrit = 1,
            InletPToOutletP = 2,
            Competitor = 3,
            X = 4,
        }

        /// <summary>
        /// Starting with an empty set lets callers add SPL drops before anything is loaded or
        /// assigned.
        /// </summary>
        public ValveTrimStyle()
        {
            NoiseSPLDrops = new HashSet<ValveTrimNoiseSPLDrop>();
        }

        public int ValveTrimStyleID { get; set; }

        public string Name { get; set; }
        public string Description { get; set; }

        public decimal FsubLOpen { get; set; }
        public decimal FsubLClose { get; set; }
        public decimal Ksubc { get; set; }
        public decimal xsubTOpen { get; set; }
        public decimal xsubTClose { get; set; }
        public decimal FO { get; set; }
        public int NumberOfOrifices { get; set; }
        public decimal FsubdOpen { get; set; }
        public decimal FsubdClose { get; set; }

        public bool NoiseAttenuation { get; set; }

        /// <summary>
        /// NotMapped keeps EF from mapping the enum itself; NoiseAttenuationRatioTypeInt below
        /// carries the value to the database.
        /// </summary>
        [NotMapped]
        public virtual NoiseAttenuationRatioTypes? NoiseAttenuationRatioType { get; set; }

        public virtual int? NoiseAttenuationRatioTypeInt
        {
            get
            {
                var naR = NoiseAttenuationRatioType;
                if (naR != null)
                {
                    // For example, InletPToOutletP returns 2, and an unset ratio returns null.
                    return (int)naR;
                }

                return null;
            }
            set
            {
                // A number with no matching member is still cast, so 7 yields an enum value
                // holding 7 rather than an error.
                NoiseAttenuationRatioType =
                    (value != null)
                        ? (NoiseAttenuationRatioTypes)value
                        : (NoiseAttenuationRatioTypes?)null;
            }
        }

        public string SeatingGeometry { get; set; }

        /// <summary>
        /// Virtual so EF can override it on proxies; as a HashSet, adding the same instance twice
        /// keeps a single entry.
        /// </summary>
        public virtual HashSet<ValveTrimNoiseSPLDrop> NoiseSPLDrops { get; set; }

        // Read by the legacy DataImporter only; no column or project file stores them.
        [NotMapped, XmlIgnore] public decimal St88 { get; set; }
        [NotMapped, XmlIgnore] public decimal St85 { get; set; }
        [NotMapped, XmlIgnore] public decimal St79 { get; set; }
        [NotMapped, XmlIgnore] public decimal St82 { get; set; }
        [NotMapped, XmlIgnore] public decimal St75 { get; set; }
        [NotMapped, XmlIgnore] public decimal St72 { get; set; }
        [NotMapped, XmlIgnore] public int NumOfStages { get; set; }
        [NotMapped, XmlIgnore] public decimal Ci0 { get; set; }
        [NotMapped, XmlIgnore] public decimal B1 { get; set; }
        [NotMapped, XmlIgnore] public bool IsActive { get; set; }
        [NotMapped, XmlIgnore] public string BestStatusDescription { get; set; }
        [NotMapped, XmlIgnore] public decimal NoiseAtten { get; set; }
        [NotMapped, XmlIgnore] public decimal NoiseAttenHP { get; set; }
        [NotMapped, XmlIgnore] public decimal Angle_90 { get; set; }
        [NotMapped, XmlIgnore] public decimal Angle_60 { get; set; }
        [NotMapped, XmlIgnore] public decimal Angle_45 { get; set; }
        [NotMapped, XmlIgnore] public decimal Angle_30 { get; set; }
        [NotMapped, XmlIgnore] public bool IsCage { get; set; }
        [NotMapped, XmlIgnore] public string Notes { get; set; }
    }
}
