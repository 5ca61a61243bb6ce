/*
 * Ten plain sequential states numbered 0 to 9, not flags; 0 is the default value.
 */
namespace MireRa.Diagnostor.Models {

  internal enum Status {
    准备就绪 = 0,
    正在检测 = 1,
    检测通过 = 2,
    检测失败 = 3,
    点击修复 = 4,
    解决办法 = 5,
    使用建议 = 6,
    正在修复 = 7,
    修复成功 = 8,
    修复失败 = 9
  }

}
