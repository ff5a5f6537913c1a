/*
 * Holds fixed UI text: three window titles and file dialog filter strings, each a description and
 * a wildcard pattern separated by a vertical bar.
 */
namespace ActiveReports_Common
{
    public static class StringConstants
    {
        public static string TitleDesigner { get; } = "ActiveReports Designer";

        public static string TitleViewer { get; } = "ActiveReports Viewer";

        public static string TitlePreview { get; } = "ActiveReports Preview";

        public static string Pdf { get; } = "PDF Files (*.pdf)|*.pdf";

        public static string Rdf { get; } = "RDF Files (*.rdf)|*.rdf";

        public static string Rtf { get; } = "RTF Files (*.rtf)|*.rtf";

        public static string Tiff { get; } = "TIFF Files (*.tif)|*.tif";

        public static string Txt { get; } = "Text Files (*.txt)|*.txt";

        public static string Xls { get; } = "Excel Files (*.xls)|*.xls";

        public static string Html { get; } = "HTML Files (*.html)|*.html";

        /// <summary>
        /// Holds two filter pairs, so a dialog using it offers separate .rpx and .rdf entries.
        /// </summary>
        public static string Docs { get; } = "Reports (*.rpx)|*.rpx|Documents (*.rdf)|*.rdf";

        public static string Xml { get; } = "XML Files (*.xml)|*.xml";

        public static string Rpx { get; } = "RPX Files (*.rpx)|*.rpx";

        /// <summary>
        /// Unlike the entries above, this is not a dialog filter string.
        /// </summary>
        public static string TdotRpx { get; } = "t.rpx";
    }
}
