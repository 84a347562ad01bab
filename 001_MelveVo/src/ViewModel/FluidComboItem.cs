using GalaSoft.MvvmLight;
using QuaraRen.Data.Domain;
using QuaraRen.Units;
using QuaraRen.Calculation;

namespace MelveVo.ViewModel
{
    /// <summary>
    /// The fluid argument is taken but not stored.
    /// </summary>
    public class FluidComboItem
    {
        public FluidComboItem(Fluid fluid)
        { }
    }
}
