using System.Linq.Expressions;

namespace LogConv
{
/// <summary>
/// Contest enum type enumerated using XSD file. Do not modify
/// </summary>
public enum ContestType 
{
	/// <summary>
	/// Unknown is first, so it has value 0 and is what default(ContestType) and any unset field
	/// hold. Members take numbers in declaration order: inserting one shifts the numeric value of
	/// every member after it.
	/// </summary>
	Unknown,
	AL_QP,
	ALL_ASIAN,
	AP_SPRINT,
	ARCI,
	ARI,
	ARRL_10M,
	ARRL_160M,
	ARRL_DX,
	ARRLDX_CONTEST_DX,
	ARRL_RTTY,
	ARRL_SS,
	ARRL_UHF,
	ARRL_VHF_QP,
	ARRL_VHF_SS,
	BALTIC,
	CQP,
	CQ_160M,
	CQM,
	CQ_VHF,
	CQ_WPX,
	CQWW,
	CQWW_RTTY,
	CROATIAN,
	DXPEDITION,
	EU_SPRINT,
	ARRL_FD,
	FL_QP,
	GENERAL_QSO,
	GRIDLOC,
	HA_DX,
	HELVETIA,
	IARU,
	IN_QP,
	INT_SPRINT,
	IOTA,
	JIDX,
	JARTS,
	KCJ,
	KIDS_DAY,
	MI_QP,
	MN_QP,
	NA_QP,
	NA_SPRINT,
	NEQP,
	NRAU_BALTIC,
	OCEANIA_DX,
	OH_QP,
	OK_DX,
	QRP_ARCI,
	RAC,
	RUSSIAN_DX,
	SAC,
	SP_DX,
	STEW_PERRY,
	TARA_RTTY,
	TEN_TEN,
	TOEC,
	TX_QP,
	UKRAINIAN,
	VOLTA_RTTY,
	WAE,
	WAG,
	WI_QP,
	YO_DX,
}
/// <summary>
/// Mode enum type enumerated using XSD file. Do not modify
/// </summary>
public enum ModeType 
{
	Unknown,
	AM,
	ASCI,
	ATV,
	CLO,
	CW,
	FAX,
	FM,
	GTOR,
	HELL,
	HFSK,
	JT44,
	MFSK8,
	MFSK16,
	MT63,
	/// <summary>
	/// Mixed sits among the single modes with no separate marker, so code that lists or loops over
	/// all members sees it as one more mode.
	/// </summary>
	Mixed,
	PKT,
	PAC,
	PAC2,
	PAC3,
	PSK31,
	PSK63,
	PSK125,
	Q15,
	RTTY,
	SSB,
	SSTV,
	THRB,
	TOR,
	WSJT,
	FT8,
}
/// <summary>
/// PowerCategoryType enum type enumerated using XSD file. Do not modify
/// </summary>
public enum PowerCategoryType 
{
	/// <summary>
	/// Unknown, QRP, Low and High are 0 to 3, so numeric comparisons rank power by declaration
	/// order.
	/// </summary>
	Unknown,
	QRP,
	Low,
	High,
}
/// <summary>
/// PropagationModeType enum type enumerated using XSD file. Do not modify
/// </summary>
public enum PropagationModeType 
{
	Unknown,
	AUR,
	AUE,
	BS,
	ECH,
	EME,
	ES,
	FAI,
	F2,
	ION,
	IRL,
	MS,
	RS,
	SAT,
	TEP,
	TR,
}
/// <summary>
/// QslMethodType enum type enumerated using XSD file. Do not modify
/// </summary>
public enum QslMethodType 
{
	Unknown,
	B,
	D,
	E,
}
/// <summary>
/// QslStatusType enum type enumerated using XSD file. Do not modify
/// </summary>
public enum QslStatusType 
{
	Unknown,
	Y,
	N,
	R,
	Q,
	I,
}
/// <summary>
/// QsoCompleteType enum type enumerated using XSD file. Do not modify
/// </summary>
public enum QsoCompleteType 
{
	Unknown,
	Y,
	N,
	NIL,
	Uncertain,
}
/// <summary>
/// FieldNameType enum type enumerated using XSD file. Do not modify
/// </summary>
public enum FieldNameType 
{
	/// <summary>
	/// Unknown is not first in this enum, so default(FieldNameType) and an unassigned field equal
	/// Address (value 0), not Unknown. Code that tests for an unset field name must compare against
	/// Unknown explicitly.
	/// </summary>
	Address,
	Age,
	AntennaAzimuth,
	AntennaElevation,
	ArciNum,
	ArrlSection,
	Band,
	BandReceive,
	Callsign,
	CallsignGuest,
	CallsignOwner,
	Category,
	Check,
	City,
	Class,
	Club,
	Comment,
	Contest,
	ContestInformationReceived,
	ContestInformationSent,
	Continent,
	County,
	CQZone,
	Date,
	DXCC,
	DXCCPrefix,
	EndOfFile,
	EndOfHeader,
	EndOfRecord,
	ForceInit,
	Freq,
	FreqReceive,
	GridSquare,
	Iota,
	ITUZone,
	Latitude,
	Longitude,
	MaxBursts,
	MeteorShower,
	Mode,
	Mults,
	Name,
	Notes,
	NumberOfBursts,
	NumberOfPings,
	Operator,
	Points,
	PowerCategory,
	Precedence,
	Prefecture,
	Prefix,
	PublicKey,
	QSLManager,
	QSLMessage,
	QSLRcvd,
	QSLRcvdDate,
	QSLSent,
	QSLSentDate,
	QSODate,
	Qth,
	QsoNum,
	Received,
	Received2,
	Rig,
	RSTSent,
	RSTReceived,
	SatelliteName,
	Sent,
	SerialNumberReceived,
	SerialNumberSent,
	SIG,
	SIGInfo,
	State,
	TimeOff,
	TimeOn,
	TransmitterPower,
	TransmitterPowerReceived,
	TransmitterCount,
	TenTenNum,
	Unknown,
	Year,
	Zone,
}
/// <summary>
/// JAPrefectureType enum type
/// </summary>
public enum JAPrefectureType 
{
	/// <summary>
	/// Unknown is the only member, so any value stored as this type is Unknown.
	/// </summary>
	Unknown,
}
/// <summary>
/// LogFileType enum type enumerated using XSD file. Do not modify
/// </summary>
public enum LogFileType 
{
	/// <summary>
	/// Unknown as 0 lets an unrecognised log file format fall back to the default.
	/// </summary>
	Unknown,
	ADIF,
	ARRL,
	CBR,
	CT7,
	CT8,
	CT9,
	CT10,
	DAT,
	DBF,
	DXCLUS,
	DXINFO,
	EQF,
	NA8,
	NA9,
	SDF,
	WRTC,
}
/// <summary>
/// VEProvinceType enum type enumerated using XSD file. Do not modify
/// </summary>
public enum VEProvinceType 
{
	Unknown,
	AB,
	BC,
	MB,
	NB,
	NL,
	NT,
	NS,
	NU,
	ON,
	PE,
	QC,
	SK,
	YT,
}

/// <summary>
/// ContinentType enum type
/// </summary>
public enum ContinentType 
{
	Unknown,
	AF,
	AN,
	AS,
	EU,
	NA,
	OC,
	SA,
}
/// <summary>
/// StateType enum type: the US states and DC
/// </summary>
public enum StateType 
{
	Unknown,
	AK,
	AL,
	AR,
	AZ,
	CA,
	CO,
	CT,
	DC,
	DE,
	FL,
	GA,
	HI,
	IA,
	ID,
	IL,
	IN,
	KS,
	KY,
	LA,
	MA,
	MD,
	ME,
	MI,
	MN,
	MO,
	MS,
	MT,
	NC,
	ND,
	NE,
	NH,
	NJ,
	NM,
	NV,
	NY,
	OH,
	OK,
	OR,
	PA,
	RI,
	SC,
	SD,
	TN,
	TX,
	UT,
	VA,
	VT,
	WA,
	WI,
	WV,
	WY,
}
/// <summary>
/// MonthType enum type: Jan is 1, so a month number casts to its name
/// </summary>
public enum MonthType 
{
	Jan = 1,
	Feb,
	Mar,
	Apr,
	May,
	Jun,
	Jul,
	Aug,
	Sep,
	Oct,
	Nov,
	Dec,
}


} // namespace LogConv
