using HtmlAgilityPack;

namespace QuaneTo.Core
{
    /// <summary>
    /// Fits the pictures of an info text to the screen.
    /// </summary>
    public static class HtmlDocumentExtensions
    {
        /// <summary>
        /// The document's HTML with every picture scaled to the given width (its height follows
        /// the picture's proportions).
        /// </summary>
        public static string HtmlWithAdjustedImg(this HtmlDocument document, int width)
        {
            var images = document.DocumentNode.SelectNodes("//img");
            if (images != null)
            {
                foreach (var image in images)
                {
                    image.Attributes.Remove("height");
                    image.SetAttributeValue("width", width.ToString());
                }
            }
            return document.DocumentNode.OuterHtml;
        }
    }
}
