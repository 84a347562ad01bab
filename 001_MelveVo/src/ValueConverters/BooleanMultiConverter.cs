/*
 * Combines several bound values into one Boolean for a multi-binding, reading the operations from
 * the converter parameter as a comma-separated list. Convert first checks that list against the
 * number of values, then folds the values strictly left to right, with no precedence between 'and'
 * and 'or'. As a markup extension it hands back one shared instance, so XAML can use it without
 * declaring a resource. Converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace MelveVo.ValueConverters
{
	public class BooleanMultiConverter : MarkupExtension, IMultiValueConverter
	{
		private static BooleanMultiConverter _converter;

		public BooleanMultiConverter()
		{
		}

		/// <summary>
		/// Every use in markup gets the same lazily made instance held in the static field.
		/// </summary>
		public override Object ProvideValue(IServiceProvider serviceProvider)
		{
			if (_converter == null)
			{
				_converter = new BooleanMultiConverter();
			}
			return _converter;
		}

		#region Convert

		public virtual object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			String[] operations;
			Boolean result = false;

			#region Operations / Validation

			if (parameter != null && !(parameter is String))
			{ throw new ArgumentException("Must be null or string value!", "parameter"); }

			// With no parameter, several values are joined by 'and' and a single value is taken as
			// it is; an empty values array then yields false.
			if (parameter == null)
			{ operations = new String[] { values.Length > 1 ? "and" : "" }; }
			else
			{
				// Case and spaces are dropped, so "Take Not, Or" becomes ["takenot", "or"].
				operations = ((String)parameter).Trim().ToLower().Replace(" ", String.Empty).Split(new Char[] { ',' });
			}

			if (operations.Length == 1)
			{
				if (values.Length > 1)
				{
					if (operations[0] != "and" && operations[0] != "or")
					{
						throw new ArgumentException("If multiple values and boolean operation list has one item it must be either 'and' or 'or'.", "parameter");
					}
				}
				else
				{
					if (operations[0] != "" && operations[0] != "take" && operations[0] != "takenot")
					{
						throw new ArgumentException("If single value the operation must be blank or either 'take' or 'take not'.", "parameter");
					}
				}
			}
			else
			{
				// A list of several operations pairs one with each value: the first says how to
				// take it, and each later one says how to join it to the running result.
				if (operations.Length != values.Length)
				{
					throw new ArgumentException("Boolean operation list length must either be 1 item or match the length of inputs.", "parameter");
				}
				for (Int32 i = 0; i < operations.Length; i++)
				{
					if (i == 0)
					{
						if (operations[0] != "" && operations[0] != "take" && operations[0] != "takenot")
						{
							throw new ArgumentException("First operation in list must be blank or either 'take' or 'take not'.", "parameter");
						}
					}
					else
					{
						if (operations[i] != "and" && operations[i] != "or" && operations[i] != "andnot" && operations[i] != "ornot")
						{
							throw new ArgumentException("If multiple values and boolean operation list has one item it must be either 'and', 'and not', 'or', or 'or not'.", "parameter");
						}
					}
				}
			}

			#endregion

			for (Int32 i = 0; i < values.Length; i++)
			{
				Boolean stepResult;

				#region Parameter Value Validation

				// A null or unset binding value counts as false; any other non-Boolean value
				// throws.
				if (values[i] == null)
					stepResult = false;
				else if (values[i] is Boolean)
					stepResult = (Boolean)values[i];
				else if (Object.ReferenceEquals(values[i], DependencyProperty.UnsetValue))
					stepResult = false;
				else
					throw new Exception(String.Format("Invalid value type {0} of item {1}! Value is {2}",
							values[i].GetType().ToString(), (i + 1).ToString(), values[i]));

				#endregion

				if (i == 0)
				{
					if (operations[0] == "takenot")
						stepResult = !stepResult;

					result = stepResult;
				}
				else
				{
					String operation;

					// Example: values [true, false, true] with "take, and not, or" give true, then
					// true && !false = true, then true || true = true.
					if (operations.Length == 1)
						operation = operations[0];
					else
						operation = operations[i];

					switch (operation)
					{
						case "and":
							result = result && stepResult;
							break;
						case "andnot":
							result = result && !stepResult;
							break;
						case "or":
							result = result || stepResult;
							break;
						case "ornot":
							result = result || !stepResult;
							break;
						default:
							throw new Exception();
					}
				}
			}

			return result;
		}

		public virtual Object[] ConvertBack(Object value, Type[] targetTypes, Object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
