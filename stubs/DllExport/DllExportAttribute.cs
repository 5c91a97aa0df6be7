// Stand-in for RGiesecke.DllExport (package "UnmanagedExports"), which is not served here.
// It only marks the method: no native export is made on this machine; managed callers are unaffected.
using System;
using System.Runtime.InteropServices;

namespace RGiesecke.DllExport
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class DllExportAttribute : Attribute
    {
        public DllExportAttribute(string exportName)
        {
            ExportName = exportName;
        }

        public string ExportName { get; }

        public CallingConvention CallingConvention { get; set; }
    }
}
