/*
 * Names four pointer kinds as byte values, explicitly numbered 0 to 3.
 */
namespace FluxShared
{
    public enum PointerType : byte
    {
        Simple=0,
        Local=1,
        SizedByAddress=2,
        OWExit=3,
    }
}
