using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Xml.Serialization;

namespace QuaraRen.Data.Domain
{
    /// <summary>
    /// CvInfo class for one control valve size and one trim type.
    /// Nominal is the overall size of the valve item.
    /// </summary>
    [Serializable]
    public class CvInfo
    {
        #region CTOR
        /// <summary> Constructor for serialization.
        /// </summary>
        public CvInfo()
        {
        }
        #endregion


        /// <summary>
        /// ValveModelID together with NominalSize is the key pair that ValveNominalSize is found
        /// by.
        /// </summary>
        public int ValveModelID { get; set; }
        public virtual ValveModel ValveModel { get; set; }

        public decimal NominalSize { get; set; }
        public virtual ValveNominalSize ValveNominalSize { get; set; }

        public int ValveTrimStyleID { get; set; }
        public virtual ValveTrimStyle ValveTrimStyle { get; set; }

        /// <summary>
        /// Trim size is mm orifice of plug diameter. 
        /// </summary>
        public decimal TrimSize { get; set; }

        /// <summary> Cv Valve sizing coeficient in defined opening.
        /// </summary>
        public decimal CvRating { get; set; }

        /// <summary> Direction to seat, valve closes when moved down. Default value is false.
        /// </summary>
        public bool FlowDirectionIsUp { get; set; }

        /// <summary> Direction to seat, valve closes when moved up.
        /// </summary>
        [NotMapped]
        public bool FlowDirectionIsDown
        {
            // FlowDirectionIsDown is the negation of FlowDirectionIsUp and has no storage of its
            // own, so setting either property changes the other.
            get { return FlowDirectionIsUp == false; }
            set { FlowDirectionIsUp = (value == true) ? false : true; }
        }

        /// <summary>
        /// Cv at each tenth of travel, 10% to 100%; any step may be null when it was not measured.
        /// </summary>
        public decimal? At10 { get; set; }
        public decimal? At20 { get; set; }
        public decimal? At30 { get; set; }
        public decimal? At40 { get; set; }
        public decimal? At50 { get; set; }
        public decimal? At60 { get; set; }
        public decimal? At70 { get; set; }
        public decimal? At80 { get; set; }
        public decimal? At90 { get; set; }
        public decimal? At100 { get; set; }

        /// <summary>
        /// The opening CvRating is given at, and whether the travel ratings are a percentage of
        /// travel (true) or degrees of rotation (false).
        /// </summary>
        public decimal ValveOpening { get; set; }
        public bool IsPercentageValveOpening { get; set; }

        // Written by the DataImporter from the older version's valve data; no column or project file stores them.
        [NotMapped, XmlIgnore] public decimal? MachinableMin { get; set; }
        [NotMapped, XmlIgnore] public decimal? CoatableMin { get; set; }
        [NotMapped, XmlIgnore] public decimal? CFe { get; set; }
        [NotMapped, XmlIgnore] public decimal? ICFe { get; set; }
        [NotMapped, XmlIgnore] public decimal? CFc { get; set; }
        [NotMapped, XmlIgnore] public decimal? ICFc { get; set; }
        [NotMapped, XmlIgnore] public decimal? CFl { get; set; }
        [NotMapped, XmlIgnore] public decimal? ICFl { get; set; }
        [NotMapped, XmlIgnore] public decimal? CFg { get; set; }
        [NotMapped, XmlIgnore] public decimal? ICFg { get; set; }
        [NotMapped, XmlIgnore] public decimal? OpenAreaFactor { get; set; }
        [NotMapped, XmlIgnore] public decimal? TravelAdj { get; set; }
        [NotMapped, XmlIgnore] public decimal? Xt { get; set; }
        [NotMapped, XmlIgnore] public decimal? Xtp { get; set; }
        [NotMapped, XmlIgnore] public decimal? M3 { get; set; }
        [NotMapped, XmlIgnore] public decimal? Mach1LPCoeff { get; set; }
        [NotMapped, XmlIgnore] public decimal? Mach1HPCoeff { get; set; }
        [NotMapped, XmlIgnore] public decimal? Mach2LPCoeff { get; set; }
        [NotMapped, XmlIgnore] public decimal? Mach2HPCoeff { get; set; }
        [NotMapped, XmlIgnore] public decimal? Cavitation1LPCoeff { get; set; }
        [NotMapped, XmlIgnore] public bool IsActive { get; set; }

    }
}
