using System.Windows.Controls;
using System.Windows.Data;
using MelveVo.ValueConverters;

namespace MelveVo.MarkupExtensions
{
	/// <summary>
	/// Defines several behaviors that are commonly shared by decimal bindings on a view. These defaults can be overridden if needed.
	/// </summary>
	internal class DecBinding : Binding
	{
		public DecBinding(string path) : base(path)
		{
			Initialize();
		}

		/// <summary>
		/// Because this chains to the path constructor, Initialize runs twice and the shared rule
		/// is added to ValidationRules twice.
		/// </summary>
		public DecBinding()
			: this(null)
		{
			Initialize();
		}

		private void Initialize()
		{
			ValidatesOnDataErrors = true;
			ValidatesOnExceptions = true;
			NotifyOnValidationError = true;
			// A single shared converter instance serves both as the value converter and as a
			// validation rule, so values that fail to convert are reported as validation errors.
			Converter = _nullDec;
			ValidationRules.Add(_nullDec);
		}

		private static NullableDecimalConverter _nullDec = new NullableDecimalConverter();
	}
}
