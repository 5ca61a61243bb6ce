/*
 * Bit-flag categories: each named value is a separate bit from 2 upward, and 0 is the empty set.
 */
#region Using Directives

using System;

#endregion

namespace MireRa.Diagnostor.Models {

  [Flags]
  internal enum Category {
    未分类 = 0,
    基础环境与组件 = 2,
    优化配置 = 4,
    使用建议 = 8
  }

}
