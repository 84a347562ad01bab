/*
 * A Binding whose constructors turn on data-error validation, exception validation and
 * validation-error notification, so markup does not need to set them.
 */
using System.Windows.Data;

namespace MelveVo.MarkupExtensions
{
    public class ValBinding : Binding
    {
        public ValBinding(string path)
            : base(path)
        {
            Initialize();
        }
        public ValBinding()
            : this(null)
        {
            Initialize();
        }

        private void Initialize()
        {
            ValidatesOnDataErrors = true;
            ValidatesOnExceptions = true;
            NotifyOnValidationError = true;
        }
    }
}
