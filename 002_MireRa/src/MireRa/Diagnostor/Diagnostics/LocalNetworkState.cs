/*
 * Network check outcomes numbered from 1, so the default value 0 matches no named member.
 */
namespace MireRa.Diagnostor.Diagnostics {

  public enum LocalNetworkState {
    NotAccess = 1,
    Ambiguity = 2,
    Normal = 3,
    DnsResolveException = 4
  }

}
