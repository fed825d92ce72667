/*
 * Enumerates two status values, NOTFOUND and SUCCESS; NOTFOUND is zero.
 */
using WelriRia;

namespace WelriRia
{
    public enum DataBaseStatus
    {
        NOTFOUND,
        SUCCESS
    }
}
