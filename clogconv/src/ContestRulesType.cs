namespace LogConv
{
    /// <summary>
    /// What a contest's exchange holds: an RST, a serial number, and the QSO field of its extra
    /// item (null for none); SingleBand is the band of a one-band contest, else BandUnknown.
    /// </summary>
    public class ContestRulesType
    {
        public bool exchangeRST;
        public bool exchangeSerialNumber;
        public string extraField;
        public BandType SingleBand;

        public ContestRulesType(bool exchangeRST, bool exchangeSerialNumber, string extraField)
            : this(exchangeRST, exchangeSerialNumber, extraField, BandType.BandUnknown)
        {
        }

        public ContestRulesType(bool exchangeRST, bool exchangeSerialNumber, string extraField, BandType SingleBand)
        {
            this.exchangeRST = exchangeRST;
            this.exchangeSerialNumber = exchangeSerialNumber;
            this.extraField = extraField;
            this.SingleBand = SingleBand;
        }
    }
}
