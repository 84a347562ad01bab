/*
 * A static set of internal entry points that each forward their double arguments, unchanged and in
 * the same order, to a static filterHandle method on another class and return that result as is.
 * No two of the eighteen methods share a callee, and overloads of one name differ only in how many
 * arguments they take, so choosing an overload by the number of values passed picks a separate
 * calculation. Three overloads also take a List<FlowEquationWarnings>, which is handed on as the
 * same list reference rather than a copy. The class holds no state, so calls can come in any
 * order.
 */
using System.Collections.Generic;

namespace QuaraRen.BELLATRO.FlowEq
{
    public static class CorrectionFactors
    {
/// <summary>
/// RebuildEditor has three overloads, taking four doubles, three doubles, or five doubles plus a
/// warnings list, and each one routes to a different class.
/// </summary>
internal static double RebuildEditor(double value1, double value2, double value3, double value4)
		{
			return Bookmark.filterHandle(value1, value2, value3, value4);
		}

		internal static double RebuildEditor(double value1, double value2, double value3)
		{
			return ProcessTree.filterHandle(value1, value2, value3);
		}

		internal static double LoadQueue(double value1, double value2)
		{
			return AssistantManager.filterHandle(value1, value2);
		}

		internal static double OrderNode(double value1, double value2)
		{
			return Partition.filterHandle(value1, value2);
		}

		internal static double NavigateMenu(double value1, double value2)
		{
			return DockingPaneType.filterHandle(value1, value2);
		}

		internal static double UnregisterQueue(double value1, double value2)
		{
			return BookmarkSite.filterHandle(value1, value2);
		}

		internal static double UpdateTreeNode(double value1, double value2, double value3, double value4, double value5, double value6, double value7, double value8)
		{
			return AddinInvoker.filterHandle(value1, value2, value3, value4, value5, value6, value7, value8);
		}

		/// <summary>
		/// Because the warnings list is passed by reference, anything the callee does to it is
		/// visible to the caller after return, and a null list is passed on as null.
		/// </summary>
		internal static double RebuildEditor(double value1, double value2, double value3, double value4, double value5, List<FlowEquationWarnings> warnings)
		{
			return TreeNodeTable.filterHandle(value1, value2, value3, value4, value5, warnings);
		}

		internal static double LoadQueue(double value1, double value2, double value3, List<FlowEquationWarnings> warnings)
		{
			return ToolboxTable.filterHandle(value1, value2, value3, warnings);
		}

		internal static double OrderNode(double value1, double value2, double value3, double value4, double value5, List<FlowEquationWarnings> warnings)
		{
			return DriveAttribute.filterHandle(value1, value2, value3, value4, value5, warnings);
		}

		internal static double LoadQueue(double value1, double value2, double value3, double value4, double value5)
		{
			return ActivityFactory.filterHandle(value1, value2, value3, value4, value5);
		}

		internal static double OrderNode(double value1, double value2, double value3)
		{
			return PcitureSerializer.filterHandle(value1, value2, value3);
		}

		internal static double NavigateMenu(double value1, double value2, double value3, double value4, double value5)
		{
			return AssistantService.filterHandle(value1, value2, value3, value4, value5);
		}

		internal static double UnregisterQueue(double value1, double value2, double value3, double value4, double value5)
		{
			return ActivityEventArgs.filterHandle(value1, value2, value3, value4, value5);
		}

		internal static double UpdateTreeNode(double value1, double value2, double value3)
		{
			return FormSet.filterHandle(value1, value2, value3);
		}

		internal static double IncreaseOutline(double value1, double value2, double value3, double value4, double value5, double value6)
		{
			return ImageOptions.filterHandle(value1, value2, value3, value4, value5, value6);
		}

		internal static double IncreaseAssistant(double value1, double value2)
		{
			return IconDesigner.filterHandle(value1, value2);
		}

		internal static double IncreaseOutline(double value1)
		{
			return SelectionLayout.filterHandle(value1);
		}
    }
}
