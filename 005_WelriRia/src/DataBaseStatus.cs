using System.Data.SQLite;
using WelriRia;

namespace WelriRia
{
    public enum DataBaseStatus
    {
        NOTFOUND,
        SUCCESS
    }
}
