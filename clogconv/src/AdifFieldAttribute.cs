using System;

namespace LogConv
{
    /// <summary>
    /// Names the ADIF field that a QSO or LogFile member is read from and written to; AdiFile
    /// builds its field tables from it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class AdifFieldAttribute : Attribute
    {
        public string AdifFieldName;

        public AdifFieldAttribute(string adifFieldName)
        {
            AdifFieldName = adifFieldName;
        }
    }
}
