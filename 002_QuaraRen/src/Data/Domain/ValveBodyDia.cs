/*
 * Records a body diameter for one combination of valve model, nominal size and pressure class,
 * keeping the key values alongside navigation properties to the related model, nominal size and
 * pressure class.
 */
using System;
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations;

namespace QuaraRen.Data.Domain
{
    [Serializable()]
    public class ValveBodyDia
    {
        public ValveBodyDia() { }

        public int ValveModelID { get; set; }

        public decimal NominalSize { get; set; }

        public int PressureClassID { get; set; }
        
        public decimal BodyDiameter { get; set; }

        public virtual ValveModel ValveModel { get; set; }
        public virtual ValveNominalSize ValveNominalSize { get; set; }
        public virtual PressureClass PressureClass { get; set; }
    }
}
