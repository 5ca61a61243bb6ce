/*
 * Loads one resource dictionary of key-frame animation templates from the assembly on first use of
 * the class and looks templates up by key. Lookup searches only the merged dictionaries, depth
 * first, and returns the first match or null; keys defined directly in the root dictionary are not
 * checked.
 */
using System;
using System.Linq;
using System.Windows;

namespace TeacherAssistant.CoursewareEditor.Core.AnimationLib.Themes
{
    /// <summary>
    /// 动画资源管理器
    /// 【负责对动画资源进行管理，以及动画运行需要的参数和信息】
    /// </summary>
    public class AnimatioanResourceManager
    {
        /// <summary>
        /// 动画关键帧的资源字典
        /// </summary>
        private static ResourceDictionary _resDictionary;

        static AnimatioanResourceManager()
        {
            _resDictionary = Application.LoadComponent(new Uri("/TeacherAssistant.CoursewareEditor.Core;component/AnimationLib/Themes/AnimatioanStoryBoard.xaml", UriKind.RelativeOrAbsolute)) as ResourceDictionary;
        }

        /// <summary>
        /// 得到关键帧动画资源
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static object GetResource(string key)
        {
            return GetResource(_resDictionary, key);
        }

        /// <summary>
        /// 从关键帧动画资源词典中得到关键之动画资源
        /// </summary>
        /// <param name="resDic"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private static object GetResource(ResourceDictionary resDic, string key)
        {
            for (int i = 0; i < resDic.MergedDictionaries.Count; i++)
            {
                // Each merged dictionary is checked before its own merged dictionaries, and an
                // earlier sibling's whole subtree is searched before a later sibling.
                if (resDic.MergedDictionaries[i].Contains(key))
                {
                    return resDic.MergedDictionaries[i][key];
                }
                else
                {
                    object value = GetResource(resDic.MergedDictionaries[i], key);
                    if (value != null)
                    {
                        return value;
                    }
                }
            }
            return null;
        }
    }
}
