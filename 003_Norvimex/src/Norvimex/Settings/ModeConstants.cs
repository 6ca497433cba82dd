/*
 * Off and on mode values; the shared current mode starts on.
 */
namespace Norvimex.Settings
{
	internal static class ModeConstants
	{
		internal const int ModeOff = 0;

		internal const int ModeOn = 1;

		internal static int currentMode = 1;
	}
}
