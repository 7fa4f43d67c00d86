// Stand-in for the RTF-to-HTML converter the program names: the conversion is RtfPipe's.
namespace MarkupConverter
{
    public class MarkupConverter1
    {
        public string ConvertRtfToHtml(string rtfText)
        {
            return RtfPipe.Rtf.ToHtml(rtfText);
        }
    }
}
