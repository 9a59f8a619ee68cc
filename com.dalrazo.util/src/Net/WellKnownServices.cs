/*
 * Indexes services-file lines by "name/protocol" for lookup. Each line goes through Service.Parse,
 * and lines that give null are skipped.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace com.dalrazo.util.Net
{
    public class WellKnownServices
    {
        private Dictionary<string, Service> _services = new Dictionary<string, Service>();


        public WellKnownServices(string[] services)
        {
            foreach (string s in services)
            {
                Service svc = Service.Parse(s);
                if (svc != null)
                {
                    var key = FormatKey(svc.Name, svc.Protocol);
                    // The first entry for a key wins; later duplicates are ignored so Add does not
                    // throw.
                    if (! _services.ContainsKey(key))
                    {
                        _services.Add(key, svc);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the services file under drivers\etc in the system directory; File.ReadAllLines
        /// throws if it is missing.
        /// </summary>
        public WellKnownServices() : 
            this(File.ReadAllLines(Path.Combine(Environment.SystemDirectory,@"drivers\etc\services")))
        {
        }

        public Service GetServiceByName(string name, string protocol)
        {
            var key = FormatKey(name, protocol);
            // Returns null when the key is absent, for example "systat" with "tcp".
            if (_services.ContainsKey(key)) return _services[key];
            return null;
        }

        private string FormatKey(string name, string protocol)
        {
            return string.Format("{0}/{1}", name, protocol);
        }
    }
}
