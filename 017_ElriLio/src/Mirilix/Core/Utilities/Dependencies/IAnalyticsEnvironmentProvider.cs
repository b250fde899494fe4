/*
 * Declares the queries that gather facts about the host machine for analytics: processor and core
 * count, screens, platform and operating system, locales and memory. It also builds an application
 * version string from the product version and build number the caller passes in.
 */
using System;

namespace Mirilix.Core.Utilities.Dependencies
{
    /// <summary>
    /// Describes the machine and environment the program runs on, for analytics.
    /// </summary>
    public interface IAnalyticsEnvironmentProvider
    {
        string GetArchitectureShortString();

        int GetNumberScreens();

        string GetPlatform();

        string GetDotNetVersion();

        string GetOperatingSystemString();

        string GetOperatingSystemVersion();

        string GetOperatingSystemLocale();

        string GetApplicationLocale();

        int GetScreenDpi();

        int GetScreenScale();

        string GetScreenResolution();

        int GetTotalSystemMemory();

        int GetAvailableSystemMemory();

        int GetNumCores();

        string GetApplicationVersion(string productVersion, string productBuildNumber);
    }
}
