/*
 * Holds shared, public and writable static settings: tolerances for area, length and angle
 * comparisons, a sleep interval, a decimal separator, and assorted string and integer values.
 */
namespace DrawWeldsInDWG {
  internal static class x_Const {
    public static double EpsArea = 0.0001;
    public static double Eps = 0.05;
    public static double EpsAng = 0.018;
    public static double AngRag_80 = 1.39626;  // 80 

    public static int ThreadSleep = 500;
    public static char NumberDecimalSeparator = '.';
    public static string Postfix = "z";
    public static int LicenseVerified = 14;
    public static int Num_0 = 101;
    public static int Num_1 = -10;
    public static int Num_2 = 1;
    public static string PluginParamsDirName = "x_plugins_data";
  }
}
