/*
 * Holds one rating value for a material group and pressure class at a given temperature, with
 * constants fixing the rating units as gauge psi at degrees Fahrenheit.
 */
using System;
using QuaraRen.Units;

namespace QuaraRen.Data.Domain
{
    [Serializable()]
    public class PressureRating
    {
        public PressureRating() { }
        /// <summary>
        /// Copies the IDs out of the passed group and class as well as storing the objects
        /// themselves, so both arguments must be non-null or a NullReferenceException follows.
        /// </summary>
        public PressureRating(MaterialGroup group, PressureClass pressureClass, int temperature, int rating)
        {
            this.MaterialGroup = group;
            this.MaterialGroupID = group.MaterialGroupID;
            this.PressureClassID = pressureClass.PressureClassID;
            this.PressureClass = pressureClass;
            this.Temperature = temperature;
            this.Rating = rating;
        }
        public const TemperatureUnits RatingTempUnits = TemperatureUnits.Fahrenheit;
        public const PressureUnits RatingPressureUnit = PressureUnits.psi;
        public const bool RatingPressureIsGauge = true;
        public int MaterialGroupID { get; set; }

        public int PressureClassID { get; set; }

        public int Temperature { get; set; }

        public int Rating { get; set; }
        public MaterialGroup MaterialGroup { get; set; }
        public PressureClass PressureClass { get; set; }
    }
}
