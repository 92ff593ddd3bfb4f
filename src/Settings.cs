/*
 * Reads the extension's settings from the application's appSettings.
 */
using System.Configuration;

namespace RewriteContentExtension
{
    /// <summary>
    /// Settings of the rewrite content extension
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// The ending of incoming catalog paths and outgoing catalog links, such as .html
        /// </summary>
        public static string ContentExtension
        {
            get { return ConfigurationManager.AppSettings["ContentExtension"]; }
        }
    }
}
