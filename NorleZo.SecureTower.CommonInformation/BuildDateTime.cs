/*
 * Reads a build timestamp text embedded as a manifest resource in this assembly and returns it
 * with every run of whitespace collapsed to a single space. A missing resource, a short read or
 * any exception gives an empty string instead of an error.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace NorleZo.SecureTower.CommonInformation
{
    public static class BuildDateTime
    {
        public static string StringDateTime
        {
            get
            {
                string resultDateTime = string.Empty;
                Assembly thisAssembly = Assembly.GetAssembly(typeof(BuildDateTime));

                try
                {
                    // The resource name must match the embedded file's namespace-qualified name
                    // exactly; if it does not, the stream is null and the result stays empty.
                    using (Stream stream = thisAssembly.GetManifestResourceStream("NorleZo.SecureTower.CommonInformation.BuildDateTime.DateTime.txt"))
                    {
                        if (stream != null)
                        {
                            long streamSize = stream.Length;
                            var data = new byte[streamSize];
                            // A result is produced only when this single Read fills the whole
                            // buffer; otherwise the empty string is returned.
                            if (stream.Read(data, 0, (int)streamSize) == streamSize)
                            {
                                resultDateTime = Encoding.ASCII.GetString(data);
                                // For example "a\r\n  b\n" becomes "a b ", so a trailing newline
                                // leaves one trailing space, because no trim follows.
                                resultDateTime = Regex.Replace(resultDateTime, @"\s+", " ");
                            }
                        }
                    }
                }
                catch
                {
                }

                return resultDateTime;
            }
        }
    }
}
