/*
 * Pairs a valve trim style with one PcRatio value and the SPLDrop value for it, plus a navigation
 * property back to the trim style.
 */
using System;
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations;

namespace QuaraRen.Data.Domain
{
    [Serializable()]
    public class ValveTrimNoiseSPLDrop
    {
        public ValveTrimNoiseSPLDrop() { }

        public int ValveTrimStyleID { get; set; }

        public decimal PcRatio { get; set; }

        public decimal SPLDrop { get; set; }

        public ValveTrimStyle ValveTrimStyle { get; set; }
    }
}
