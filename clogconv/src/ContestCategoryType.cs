/*
 * Codes for contest entry categories. Unknown is zero, so a category that was never set reads as
 * Unknown.
 */
namespace LogConv
{
	public enum ContestCategoryType
	{
        Unknown = 0,
        Checklog, 
        MultiLimited, 
        MultiMulti, 
        MultiSingle,
        MultiTwo, 
        MultiUnlimited, 
        QRPSingleOp,
        Rover, 
        SchoolClub, 
        SingleOp,
        SingleOpHighPower, 
        SingleOpLowPower, 
        SingleOpPortable,
        SingleOpSingleBand,
        SingleOpUnlimited,
        SWL
    }
}
