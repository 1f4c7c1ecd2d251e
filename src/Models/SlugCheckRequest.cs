/*
 * Request pairing a content type with a slug; the constructor requires both.
 */
namespace MIVAZA.Models
{
    public class SlugCheckRequest
        {
            public SlugCheckRequest(string contentType, string slug)
            {
                ContentType = contentType;
                Slug = slug;
            }

            public string ContentType { get; set; }
            public string Slug { get; set; }
        }
}
