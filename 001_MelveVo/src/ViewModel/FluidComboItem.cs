/*
 * Holds no state; its constructor accepts a Fluid and keeps nothing.
 */
using GalaSoft.MvvmLight;
using QuaraRen.Data.Domain;
using QuaraRen.Units;

namespace MelveVo.ViewModel
{
    public class FluidComboItem
    {
        public FluidComboItem(Fluid fluid)
        { }
    }
}
