using WelriRia;


namespace BelleTra
{
    /// <summary>
    /// Collection of possible response values from Calling OpenStrandsService methods.
    /// </summary>
    public enum ResponseStatus { BADREQUEST, TIMEOUT, OFFLINE, BADRESPONSE, NOINPUT, ERROR, SUCCESS, NOTFOUND };

}
