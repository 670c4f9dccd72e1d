/*
 * Plain data holders: one for entries with a priority, scale, alignment and download and click
 * links, and a bottom variant with only the two links; each ToString joins its fields into one
 * labeled line.
 */
namespace BrivaRex.MoreApps
{
    public class XmlContent
    {
        public int priority;
        public float scale;
        public string align;
        public string buttonDownloadLink;
        public string buttonClickLink;

        public override string ToString()
        {
            return "priority = " + priority + " scale = " + scale + " align = " + align + " button = " + buttonDownloadLink + " click = " + buttonClickLink;
        }
    }

    public class XmlContentBottom
    {
        public string buttonDownloadLink;
        public string buttonClickLink;

        public override string ToString()
        {
            return "button = " + buttonDownloadLink + " click = " + buttonClickLink;
        }
    }
}
