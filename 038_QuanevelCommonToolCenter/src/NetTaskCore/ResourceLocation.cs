namespace Quanevel.Common.NetTaskCore
{
    /// <summary>
    /// Where a file is downloaded from.
    /// </summary>
    public class ResourceLocation
    {
        public string URL { get; set; }

        public bool Authenticate { get; set; }

        public string ProtocolProviderType { get; set; }

        public static ResourceLocation FromURL(string url)
        {
            // No provider type is named for a plain URL; the download lists save it as an empty
            // attribute, which XAttribute can't take as null.
            return new ResourceLocation { URL = url, ProtocolProviderType = "" };
        }
    }
}
