/*
 * Bit-flag products; the combined value 14 equals 2 | 4 | 8, all three product bits.
 */
#region Using Directives

using System;

#endregion

namespace MireRa.Diagnostor.Models {

  [Flags]
  public enum Product {
    未定义 = 0,
    微课通 = 2,
    互动课堂 = 4,
    教学助手 = 8,
    所有 = 14
  }

}
