/*
 * Holds the file extensions and base names the program shares, plus static path helpers.
 */
using System;

namespace CRUD.Util
{
    public class FileConst
    {
        public const string FileFormat = ".dat";
        public const string ExpertFormat = ".cts";
        public const string MapFormat = ".amap";
        public const string IndicatorSettingsFormat = ".set";
        public const string ApplicationSettingsFormat = ".ini";

        public const string IndicatorName = "Indicator";
        public const string MapName = "Map";
        public const string ExpertName = "Expert";

        public const string ChangeFileName = "config.cfn";
        
        public static string GetCtsConstructorPath()
        {
            return string.Empty;
        }

        public static string GetCurrentDisk()
        {
            string currentPath = Environment.CurrentDirectory;
            var disk = currentPath.IndexOf("\\", StringComparison.Ordinal);
            // Returns the drive letter without its colon: in "C:\work" the first backslash is at
            // index 2, giving "C". A path with no backslash makes the length -2, and Substring
            // throws.
            return currentPath.Substring(0, (disk - 1));
        }

        public static string GetMetaTraderPath()
        {
            return "";
        }

        public static string GetNQutesPath()
        {
            return "";
        }
    }
}
