/*
 * Plain data holders for weld-drawing options: run-wide flags and defaults, plus separate per-kind
 * settings for shop and site welds.
 */
namespace DrawWeldsInDWG
{
    internal class x_Settings
    {
        public string TestAttr = "standard";
        public bool DeleteOnly = false;
        public bool AssemblyDWG = false;

        public double WeldSizeDef;
        public int WeldPrefix = 0;
        public bool Length = false;
        public bool TextRef = false;
        public int ColorIndex;
        public bool WeldSectionSing = false;

        /// <summary>
        /// Each weld kind gets its own WeldSetting instance at construction, so neither field
        /// starts out null.
        /// </summary>
        public WeldSetting ShopWeld = new WeldSetting();
        public WeldSetting SiteWeld = new WeldSetting();
    }
    public class WeldSetting
    {
        public bool Draw = true;
        public bool Sing = true;
        public double Symbol_Height;
        public double Symbol_Clearence;
        public double Space_Len;
    }
}
