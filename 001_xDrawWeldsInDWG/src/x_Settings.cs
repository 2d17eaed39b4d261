/*
 * Holds the plugin's option values: general flags and numbers in x_Settings, plus separate
 * WeldSetting values for shop and site welds.
 */
using System.Windows.Forms;
using Tekla.Structures.Model;
using Tekla.Structures.Drawing;


namespace DrawWeldsInDWG
{
    internal class x_Settings
    {
        public string TestAttr;
        public bool DeleteOnly;
        public bool AssemblyDWG;
        public double WeldSizeDef;
        public WeldSetting ShopWeld;
        public WeldSetting SiteWeld;
        public int WeldPrefix;
        public bool Length;
        public bool TextRef;
        public int ColorIndex;
        public bool WeldSectionSing;
        /// <summary>
        /// Only TestAttr and the two weld settings are set here, so ShopWeld and SiteWeld are never
        /// null after construction; every other field keeps its default of false or 0.
        /// </summary>
        public x_Settings()
        {
            TestAttr = "standard";
            ShopWeld = new WeldSetting();
            SiteWeld = new WeldSetting();
        }
    }

    public class WeldSetting
    {
        public double Symbol_Height = 0;
        public double Symbol_Clearence = 0;
        public double Space_Len = 0;
        public bool Draw = true;
        public bool Sing = true;
    }
}
