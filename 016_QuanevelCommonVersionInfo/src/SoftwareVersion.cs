/*
 * Numbers the product editions; VersionManager parses SoftType strings such as "13" into these
 * values, so each member's number must stay fixed.
 */
namespace Quanevel.Common.VersionInfo
{
    /// <summary>
    /// 软件版本
    /// </summary>
    public enum SoftwareVersion
    {
        StandardVersion = 0,
        CountryVersion = 1,
        WelneTecVersion = 6,
        InternationalVersion = 7,
        ChangJiangVersion = 8,
        NingXiaVersion = 9,
        PrimaryVersion = 12,
        MidevelVersion = 13,
        RalriBexVersion = 15,
        FenveTorVersion = 18,
        AnHuiVersion = 17,
        ShangHaiVersion = 19,
        ZenveLinVersion = 20,
    }
}
