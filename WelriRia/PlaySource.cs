namespace WelriRia
{
    // IOpenStrandsBuildable is implemented by items that can be built
    // from an OpenStrands response element
    public interface IOpenStrandsBuildable
    {

        void BuildFromOpenStrandsResponse(System.Xml.XmlElement osElement);
    }
    // PlaySource tells where a media file playback request came from
    public enum PlaySource
    {
        /// <summary>
        /// UNKNOWN is last, so default(PlaySource) is LIBRARY, not UNKNOWN.
        /// </summary>
        LIBRARY,
        PLAYLIST,
        MUSICSTORE,
        SHAREDLIB,
        UNKNOWN
    }
}
