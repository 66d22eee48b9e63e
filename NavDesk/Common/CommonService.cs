/*
 * Pings a configured host to check internet access, reads the latest published version number from
 * an XML document, and downloads a JSON array into a typed list. The constructor creates the logic
 * object that GetLatestVersionNo uses to find the version document's address. The ping check and
 * the download depend on no shared state. A failed ping yields false, while errors in the version
 * lookup and the download reach the caller.
 */
using ELROLIA_IBusinessLogics.Global;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Xml;
using System.Net;
using System.Text;
using ELROLIA_Models.Global;
using TalroFen;
using Newtonsoft.Json.Linq;

namespace NavDesk.Common
{
    public class CommonService
    {
        /// <summary>
        /// Set by the constructor and read by GetLatestVersionNo for the version document's
        /// address.
        /// </summary>
        public ICommonLogic _ICommonLogic = null;

        public CommonService()
        {
            _ICommonLogic = new QuataTor.Global.CommonLogic();
        }

        public bool IsConnectedToInternet()
        {
            // The host comes from the PingUrl app setting.
            string pingurl = ConfigurationManager.AppSettings["PingUrl"];
            bool result = false;
            Ping p = new Ping();
            try
            {
                // Waits up to 3000 ms. Any exception, such as an unreachable host, is swallowed,
                // so the method returns false.
                PingReply reply = p.Send(pingurl, 3000);
                if (reply.Status == IPStatus.Success)
                    return true;
            }
            catch (Exception) { }
            return result;
        }

        public Version GetLatestVersionNo()
        {
            try
            {
                // Blocks on the task's Result until the update URLs are available.
                NavDeskUpdateModel _mod = _ICommonLogic.GetNavDeskUpdateURLs().Result;
                string _URL = _mod.Ver_Link;
                var request = (HttpWebRequest)WebRequest.Create(_URL);
                request.Method = "Get";
                request.ContentType = "text/xml";
                XmlDocument xml = new XmlDocument();
                // With no resolver, LoadXml does not fetch external resources referenced by the
                // document.
                xml.XmlResolver = null;
                Version newVersion = null;
                string VERSION_HTML = "";
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    if (response != null & response.StatusCode.ToString() == "OK")
                    {
                        using (Stream st = response.GetResponseStream())
                        {
                            int bufferSize = 4096;
                            // Only a content type containing "text", in any case, is parsed.
                            // Otherwise newVersion stays null and null is returned.
                            if (response.ContentType.ToUpper().Contains("TEXT"))
                            {
                                Char[] read = new Char[bufferSize + 1];
                                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                                StreamReader sr = new StreamReader(st, System.Text.Encoding.UTF8);
                                int count = sr.Read(read, 0, bufferSize);
                                while (count > 0)
                                {
                                    String str = new String(read, 0, count);
                                    sb.Append(str);
                                    count = sr.Read(read, 0, 256);
                                }
                                VERSION_HTML = sb.ToString();
                                sr.Close();
                                xml.LoadXml(VERSION_HTML);
                                var node = xml.SelectSingleNode("/item/version");
                                newVersion = new Version(node.InnerText);

                            }
                        }

                    }
                    return newVersion;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Returns an empty list when the status is not OK. Exceptions from the request or from
        /// parsing are not caught here.
        /// </summary>
        public List<T> DataDownload<T>(string URL_ADDRESS)
        {
            var request = (HttpWebRequest)WebRequest.Create(new Uri(URL_ADDRESS));
            request.Method = "GET";
            request.ContentType = "text/json";
            request.Accept = "text/json";

            StringBuilder jsonStr = new StringBuilder();

            var response = (HttpWebResponse)request.GetResponse();

            List<T> _list = new List<T>();
            if (response.StatusCode == HttpStatusCode.OK)
            {
                using (var streamReader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    Char[] read = new Char[4096 + 1];
                    int count = streamReader.Read(read, 0, 4096);
                    while (count > 0)
                    {
                        String str = new String(read, 0, count);
                        jsonStr.Append(str);
                        count = streamReader.Read(read, 0, 4096);
                    }

                    // The body must be a JSON array. A JSON object or any other top-level value
                    // makes JArray.Parse throw.
                    var DataLists = JArray.Parse(jsonStr.ToString());

                    foreach (var dat in DataLists)
                    {
                        // Each element is turned back into JSON text and deserialized on its own.
                        // For example, [{"a":1},{"a":2}] yields two items of T in array order.
                        _list.Add(JsonConvert.DeserializeObject<T>(dat.ToString()));
                    }
                }
            }
            return _list;
        }
    }


}
