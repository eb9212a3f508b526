/*
 * Holds three version numbers and prints them dotted; a System.Version converts to it implicitly,
 * with null staying null.
 */
using System;

namespace CoreFramework
{
    /// <summary>
    /// A major.minor.patch version.
    /// </summary>
    public sealed class SemanticVersion
    {
        public readonly int m_major;
        public readonly int m_minor;
        public readonly int m_patch;

        public SemanticVersion(int major, int minor, int patch)
        {
            m_major = major;
            m_minor = minor;
            m_patch = patch;
        }

        /// <summary>
        /// A version without a build part has patch 0.
        /// </summary>
        public static implicit operator SemanticVersion(Version version)
        {
            // Version.Build is -1 when the version has no build part, so Math.Max turns it into 0:
            // new Version(2, 1) becomes 2.1.0.
            return version == null ? null : new SemanticVersion(version.Major, version.Minor, Math.Max(version.Build, 0));
        }

        public override string ToString()
        {
            return string.Format("{0}.{1}.{2}", m_major, m_minor, m_patch);
        }
    }
}
