/*
 * Reads 64-byte QSO records by parsing the 50-byte CT9 layout and then skipping 14 more bytes.
 */
namespace LogConv
{
    class Ct10File : Ct9File
    {
        public Ct10File(string newFileName)
            : base(newFileName)
        {
            CT_QSO_SIZE = 64;
        }

        public override QSO parseQSO()
        {
            var q = base.parseQSO();

            getString(14, false); // receive frequency

            return q;
        }
    }
}
