// Stand-in for Mono.Android's Android.Net.Uri: a parsed URI string and its last path segment.
namespace Android.Net
{
    public class Uri
    {
        private readonly string text;

        private Uri(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// The last segment of the path, without query or fragment; null when the path is empty.
        /// </summary>
        public string LastPathSegment
        {
            get
            {
                string path = this.text.Split('?', '#')[0];
                int authority = path.IndexOf("://");
                if (authority >= 0)
                {
                    int slash = path.IndexOf('/', authority + 3);
                    path = slash < 0 ? "" : path.Substring(slash);
                }
                string[] segments = path.Split('/', System.StringSplitOptions.RemoveEmptyEntries);
                return segments.Length == 0 ? null : segments[segments.Length - 1];
            }
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public override string ToString()
        {
            return this.text;
        }
    }
}
