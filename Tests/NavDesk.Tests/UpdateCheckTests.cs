/*
 * Serves a version feed from a local HttpListener, points the app_update row at it, and checks
 * what CommonService.GetLatestVersionNo parses from it.
 */
using System;
using System.Net;
using System.Text;
using NavDesk.Common;
using Xunit;

namespace NavDesk.Tests
{
    public class UpdateCheckTests
    {
        const string Url = "http://127.0.0.1:18089/";

        /// <summary>
        /// Rewrites app_update row 1 so that its version link points at the listener. It then
        /// serves the given feed to exactly one request while GetLatestVersionNo runs.
        /// </summary>
        static Version LatestVersionFromFeed(string feed)
        {
            Db.Exec("DELETE FROM oms_leopards.app_update WHERE id = 1");
            Db.Exec("INSERT INTO oms_leopards.app_update (id, ver_link, app_link) VALUES (1, @ver, @app)",
                    new { ver = Url + "version.xml", app = Url + "navdesk.zip" });
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(Url);
                listener.Start();
                // GetContextAsync accepts a single request. The continuation writes the feed as
                // UTF-8 XML and closes the response.
                var serve = listener.GetContextAsync().ContinueWith(t =>
                {
                    var body = Encoding.UTF8.GetBytes(feed);
                    t.Result.Response.ContentType = "text/xml";
                    t.Result.Response.OutputStream.Write(body, 0, body.Length);
                    t.Result.Response.Close();
                });
                // The finally block waits up to five seconds for the response to be written, so
                // the listener isn't disposed mid-response. A test that throws still gets the
                // exception from the call.
                try { return new CommonService().GetLatestVersionNo(); }
                finally { serve.Wait(5000); }
            }
        }

        [Fact]
        public void Version_in_the_local_feed_comes_back()
        {
            Assert.True(new CommonService().IsConnectedToInternet());
            Assert.Equal(new Version(1, 2, 3, 4), LatestVersionFromFeed("<item><version>1.2.3.4</version><title>NavDesk</title></item>"));
        }

        [Fact]
        public void Feed_without_a_version_node_throws()
        {
            // With no version node in the feed, the parsing inside GetLatestVersionNo ends in a
            // NullReferenceException, not a default version.
            Assert.Throws<NullReferenceException>(() => LatestVersionFromFeed("<item><title>NavDesk</title></item>"));
        }
    }
}
