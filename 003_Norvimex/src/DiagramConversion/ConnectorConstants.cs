/*
 * Groups fixed separator strings, a kind name and a label length limit as compile-time constants.
 */
namespace DiagramConversion
{
	internal class ConnectorConstants
	{
		internal const string PathSeparator = "::";
		internal const string WordSeparator = "_";
		internal const string TextKind = "Text";
		internal const int MaxLabelLength = 76;
	}
}
