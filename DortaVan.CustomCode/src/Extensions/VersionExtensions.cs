/*
 * Turns version text such as "v1.2" into a System.Version by removing every lowercase "v" and
 * parsing the rest. Empty input throws, while text that still fails to parse, including an
 * uppercase "V", returns null.
 */
using System;

namespace DortaVan.CustomCode.Extensions;

public static class VersionExtensions
{
    public static Version ResolveVersionFromString(this string versionString)
    {
        if (string.IsNullOrEmpty(versionString))
        {
            throw new InvalidOperationException("Version cannot be empty");
        }

        Version.TryParse(versionString.Replace("v", ""), out var version);

        return version;
    }
}
