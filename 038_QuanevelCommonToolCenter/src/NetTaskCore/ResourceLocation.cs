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
            return new ResourceLocation { URL = url };
        }
    }
}
