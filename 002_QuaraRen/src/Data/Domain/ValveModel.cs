/*
 * Serializable valve model record with an ID, a name, a style and sets of related pressure
 * classes, nominal sizes, Cv data, body diameters and sizings; the constructor makes each set
 * empty so none starts null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.Contracts;
using QuaraRen.BELLATRO;

namespace QuaraRen.Data.Domain {
    [Serializable]
    public class ValveModel {
        public ValveModel()
		{
            PressureClasses = new HashSet<PressureClass>();
            NominalSizes = new HashSet<ValveNominalSize>();
            CvInfo = new HashSet<CvInfo>();
            BodyDiameters = new HashSet<ValveBodyDia>();
            ValveSizings = new HashSet<ValveSizing>();
        }
		
        public int ValveModelID { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Kept out of the database mapping; ValveStyleInt stores it as its integer value instead.
        /// </summary>
        [NotMapped]
        public virtual ValveStyles ValveStyle { get; set; }

        public virtual int ValveStyleInt {
            get { return (int)ValveStyle; }
            // Casts any int as given, without checking it names a ValveStyles member.
            set { ValveStyle = (ValveStyles)value; }
        }

        public virtual HashSet<PressureClass> PressureClasses { get; set; }

        public virtual HashSet<ValveNominalSize> NominalSizes { get; set; }

        public virtual HashSet<CvInfo> CvInfo { get; set; }

        public virtual HashSet<ValveBodyDia> BodyDiameters { get; set; }

        /// <summary>
        /// Left out of XML serialization.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public virtual HashSet<ValveSizing> ValveSizings { get; set; }
    }
}
