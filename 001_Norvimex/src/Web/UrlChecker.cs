/*
 * Thin wrappers over HttpWebRequest, WebClient and Process.Start that turn failures into false or
 * null, with an optional error box.
 */
using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Diagnostics;
using Utilities;

namespace Web
{
    class WebResourceClient
    {
        /// <summary>
        /// Sends a HEAD request. Any WebException, such as a 404 or a network failure, counts as
        /// missing. WebRequest.Create runs outside the try, so a malformed address throws to the
        /// caller.
        /// </summary>
        internal static bool UrlExists(string url)
        {
            HttpWebResponse response = null;
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "HEAD";

            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException)
            {
                /* A WebException will be thrown if the status of the response is not `200 OK` */
            }
            finally
            {
                // Don't forget to close your response.
                if (response != null)
                {
                    response.Close();
                }
            }

            // The reference stays non-null after Close, so any response that was received gives
            // true.
            return response != null;
        }
	
        internal static string DownloadText(string uriString, bool bShowErrorIfNotFound = false)
        {
            try
            {
                WebClient wc = new WebClient();
                // Any failure, including an unreachable host, gives null, with an error box only
                // when bShowErrorIfNotFound is set.
                return wc.DownloadString(uriString);
            }
            catch
            {
                if (bShowErrorIfNotFound)
                {
                    MessageHelper.ShowError("Cannot read content at url:\r\n\r\n" + uriString);
                }
                return null;
            }
        }
	
        internal static bool UploadText(string uriString, string strContent)
        {
            // Null content returns false without sending a request; an empty string is still
            // uploaded.
            if (strContent == null)
            {
                return false;
            }
            try
            {
                WebClient wc = new WebClient();
                wc.UploadString(uriString, strContent);
                return true;
            }
            catch
            {
                // Upload failures always show an error box, unlike DownloadText, which shows one
                // only on request.
                MessageHelper.ShowError("Cannot write content at url:\r\n\r\n" + uriString);
                return false;
            }
        }
    }

    class UrlLauncher
    {
        internal static bool OpenUrl(string sUrl)
        {
            try
            {
                // The address is handed to the shell, which opens it with the handler registered
                // for it.
                Process.Start(sUrl);
            }
            catch (Exception)
            {
                // No browser or handler takes the address here: the address is printed instead.
                Console.WriteLine("URL: " + sUrl);
                return false;
            }
            return true;
        }
    }
}
