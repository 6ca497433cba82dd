/*
 * COM enumeration of product editions: piLite is -1, and the rest count up from 0 through
 * piUltimate at 5.
 */
using System.Runtime.InteropServices;

namespace EA
{
	[Guid("F9EC07CE-9853-42C0-A19D-7AF9C49D704A")]
	[TypeIdentifier("64FB2BF4-9EFA-11D2-8307-C45586000000", "EA.EAEditionTypes")]
	public enum EAEditionTypes
	{
		piLite = -1, // 0xFFFFFFFF
		piDesktop,   //  = 0
		piProfessional, // = 1
		piCorporate, // = 2
		piBusiness, // = 3
		piSystemEng, // = 4
		piUltimate // = 5
	}
}
