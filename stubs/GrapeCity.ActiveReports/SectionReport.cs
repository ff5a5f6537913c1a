// Stand-in for the ActiveReports report class: only the members that ActiveReports_Common calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace GrapeCity.ActiveReports
{
    public class SectionReport
    {
        /// <summary>
        /// The assembly paths that the report's script engine took, in the order they came.
        /// </summary>
        public List<string> ScriptReferences { get; } = new List<string>();

        /// <summary>
        /// Takes the path only when it names a .NET assembly; anything else is a ReportException.
        /// </summary>
        public void AddScriptReference(string path)
        {
            try
            {
                AssemblyName.GetAssemblyName(path);
            }
            catch (Exception error) when (error is BadImageFormatException || error is IOException)
            {
                throw new ReportException($"{path} is not a .NET assembly.", error);
            }
            ScriptReferences.Add(path);
        }
    }

    public class ReportException : Exception
    {
        public ReportException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
