/*
 * Builds pack URIs that point at resource files compiled into this assembly, and caches the
 * assembly's short name after the first lookup.
 */
using System;

namespace PelvaFen
{
    /// <summary>
    /// Global Shader Package static methods container.
    /// </summary>
    static class Global
    {
        private static string assemblyShortName;
        private static string AssemblyShortName
        {
            get
            {
                // The name is computed once. For example, a full name such as "Name, Version=...,
                // Culture=neutral" splits on commas, and only "Name" is kept.
                if (assemblyShortName == null)
                {
                    System.Reflection.Assembly a = typeof(Global).Assembly;

                    // Pull out the short name.
                    string[] parts = a.ToString().Split(new char[] { ',' });
                    assemblyShortName = parts[0];
                }   

                return assemblyShortName;
            }
        }
        
        /// <summary>Takes a relative file path and builds a absolute pack URI
        /// that points to a resource in the assembly in which Global.cs is included.
        /// </summary>
        public static Uri MakePackUri(string relativeFile)
        {
            string uriString = "pack://application:,,,/" + AssemblyShortName + ";component/" + relativeFile;
            return new Uri(uriString);
        }
    }
}
