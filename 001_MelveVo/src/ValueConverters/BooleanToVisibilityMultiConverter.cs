/*
 * Runs the Boolean combination of the base converter and maps true to Visible and false to
 * Collapsed, so a hidden element takes no layout space.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Markup;

namespace MelveVo.ValueConverters
{
	public class BooleanToVisibilityMultiConverter : BooleanMultiConverter
	{
		/// <summary>
		/// This field is separate from the base class's, so markup gets an instance of this type
		/// and not the base one.
		/// </summary>
		private static BooleanToVisibilityMultiConverter _converter;

		public BooleanToVisibilityMultiConverter()
		{
		}

		public override Object ProvideValue(IServiceProvider serviceProvider)
		{
			if (_converter == null)
			{
				_converter = new BooleanToVisibilityMultiConverter();
			}
			return _converter;
		}


		#region IMultiValueConverter

		#region Convert

		public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			Boolean result = (Boolean)base.Convert(values, targetType, parameter, culture);

			return (result ? Visibility.Visible : Visibility.Collapsed);
		}

		public override Object[] ConvertBack(Object value, Type[] targetTypes, Object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
		#endregion

		#endregion
	}
}
