namespace LogConv
{
    /// <summary>
    /// This enumeration gives codes for all possible ARRL Sections
    /// </summary>
    public enum ArrlSectionType
    {
        /// <summary>
        /// Unknown is 0, so an unset field reads as Unknown. Later values are implicit and
        /// consecutive, so inserting a member renumbers all that follow.
        /// </summary>
        Unknown = 0,    // Unknown section
        AB,             // Alberta
        AK,             // Alaska
        AL,             // Alabama
        AR,             // Arkansas
        AZ,             // Arizona
        BC,             // British Columbia
        CO,             // Colorado
        CT,             // Conneticut
        DE,             // Delaware
        EB,             // East Bay
        EMA,            // Eastern Massachussetts
        ENY,            // Eastern New York
        EPA,            // Eastern Pennsylvania
        EWA,            // Eastern Washington
        GA,             // Georgia
        ID,             // Idaho
        IL,             // Illinois
        IN,             // Indiana
        IA,             // Iowa
        KS,             // Kansas
        KY,             // Kentucky
        LA,             // Louisiana
        LAX,            // Los Angeles
        MAR,            // Maritime
        ME,             // Maine
        MB,             // Manitoba
        MDC,            // Maryland/D.C.
        MI,             // Michigan
        MN,             // Minnesota
        MS,             // Mississippi
        MO,             // Missouri
        MT,             // Montana
        NE,             // Nebraska
        NL,             // Newfoundland/Labrador
        NH,             // New Hampshire
        NM,             // New Mexico
        NLI,            // Northern Long Island
        NC,             // North Carolina
        ND,             // North Dakota
        NTX,            // Northern Texas
        NFL,            // Northern Florida
        NNJ,            // Northern New Jersey
        NNY,            // Northern New York
        NV,             // Nevada
        NWT,            // Northwest Territories
        OH,             // Ohio
        OK,             // Oklahoma
        ON,             // Ontario
        OR,             // Oregon
        ORG,            // Orange
        PAC,            // Pacific
        PR,             // Puerto Rico
        QC,             // Quebec
        RI,             // Rhode Island
        SB,             // Santa Barbara
        SC,             // South Carolina
        SCV,            // Santa Clara Valley
        SD,             // South Dakota
        SDG,            // San Diego
        SF,             // San Francisco
        SJV,            // San Joaquin Valley
        SK,             // Saskatchewan
        SV,             // Sacramento Valley
        STX,            // Southern Texas
        SFL,            // Southern Florida
        SNJ,            // Southern New Jersey
        TN,             // Tennessee
        UT,             // Utah
        VA,             // Virginia
        VI,             // US Virgin Islands
        VT,             // Vermont
        WI,             // Wisconsin
        WCF,            // West Central Florida
        WMA,            // Western Massachussetts
        WNY,            // Western New York
        WPA,            // Western Pennsylvania
        WTX,            // Western Texas
        WWA,            // Western Washington
        WV,             // West Virginia
        WY              // Wyoming
    }
}
