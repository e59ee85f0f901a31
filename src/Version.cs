/*
 * Holds fixed revision constants next to properties that read, through reflection on every access,
 * the version of the assembly containing this class. The constants are compiled in, while Major,
 * Minor and VersionString come from that assembly's version metadata.
 */
using System;

namespace Melradex.Software.Cad.ComponentManager.Ui.Wpf
{
    public class Version
    {
        public const int REVISION = 379;
        public const string REVISIONSTR = "379";
        public const string AUTOVERSION = "1.03.79";
        public const string SVNVERSION = "r379-dev";
        public const string DATE = "6.1.2016";
        public const string DAYNUMBER = "16006";
        public const string YEAR = "2016";
        public const int MODIFIED = 0;

        public static int Major
        {
            get { return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Major; }
        }

        public static int Minor
        {
            get { return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Minor; }
        }

        public static string VersionString
        {
            get { return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }
    }
}
