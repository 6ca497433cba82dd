/*
 * Small HTTP helpers built on WebRequest and WebClient that turn failed requests into false or
 * null results.
 */
namespace Web
{
    using Norvimex.Logging;
    using System.IO;
    using System.Net;

    internal class WebHelper
    {
        /// <summary>
        /// Sends a HEAD request, so no body is downloaded. HttpWebRequest raises WebException for
        /// error statuses such as 404, which leaves response null and the result false. An invalid
        /// URL throws from WebRequest.Create, which is outside the try.
        /// </summary>
        internal static bool UrlExists(string url)
        {
            HttpWebResponse response = null;
            HttpWebRequest request = (HttpWebRequest) WebRequest.Create(url);
            request.Method = "HEAD";
            try
            {
                response = (HttpWebResponse) request.GetResponse();
            }
            catch (WebException)
            {
            }
            finally
            {
                if (response != null)
                {
                    response.Close();
                }
            }
            return (response != null);
        }

        /// <summary>
        /// Any failure yields null; the error is logged only when bShowErrorIfNotFound is set.
        /// </summary>
        internal static string DownloadText(string uriString, bool bShowErrorIfNotFound = false)
        {
            try
            {
                WebClient client = new WebClient();
                return client.DownloadString(uriString);
            }
            catch
            {
                if (bShowErrorIfNotFound)
                {
                    Logger.LogError("Cannot read content at url:\r\n\r\n" + uriString, false);
                }
                return null;
            }
        }

        /// <summary>
        /// Null content returns false without making a request; UploadString sends the text with
        /// POST, and failures are always logged.
        /// </summary>
        internal static bool UploadText(string uriString, string strContent)
        {
            if (strContent == null)
            {
                return false;
            }
            try
            {
                WebClient client = new WebClient();
                client.UploadString(uriString, strContent);
                return true;
            }
            catch
            {
                Logger.LogError("Cannot write content at url:\r\n\r\n" + uriString, false);
                return false;
            }
        }
    }
}
