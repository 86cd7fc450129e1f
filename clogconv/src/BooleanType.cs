/*
 * Yes/no flag whose zero value, Unknown, stands for unset.
 */
namespace LogConv
{
    public enum BooleanType
    {
        Unknown = 0,
        Y,
        N
    }
}
