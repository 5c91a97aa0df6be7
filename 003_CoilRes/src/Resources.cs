/*
 * Opens a XAML resource stored in the CoilRes assembly's Resources folder, picked by its short
 * name, and returns its stream through WPF's application resource lookup.
 */
using System.IO;
using System.Windows;

namespace CoilRes
{
    /// <summary>
    /// 资源管理
    /// </summary>
	public static class Resources
    {
        /// <summary>
        /// 获取资源
        /// </summary>
        /// <param name="resourceName">资源名称</param>
        /// <returns>返回资源</returns>
        public static Stream GetResource(string resourceName)
        {
            // The caller passes the name without its extension, so "Coil" resolves to the relative
            // URI "CoilRes;component/Resources/Coil.xaml".
            return Application.GetResourceStream(new System.Uri("CoilRes;component/Resources/" + resourceName + ".xaml", System.UriKind.Relative)).Stream;
        }
    }
}
