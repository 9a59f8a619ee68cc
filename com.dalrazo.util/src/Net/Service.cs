/*
 * Turns one services-file line into a name, port and protocol. Text from the first '#' on is
 * dropped. A line that is then blank, has no second field, or has no '/' after the first character
 * of that field gives null. Fields after the port/protocol pair are ignored.
 */
namespace com.dalrazo.util.Net
{
    public class Service
    {
        public string Name;
        public string Protocol;
        public int Port;

        public static Service Parse(string serviceLine)
        {
            int pos = serviceLine.IndexOf('#');
            if (pos >= 0)
            {
                //kill the comment
                serviceLine = serviceLine.Substring(0, pos);
            }

            if (serviceLine.Trim().Length != 0)
            {
                Service rtrn = new Service();
                string[] nameAndPort = serviceLine.Split(new char[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (nameAndPort.Length != 0)
                {
                    rtrn.Name = nameAndPort[0];
                }
                if (nameAndPort.Length > 1)
                {
                    int slashPos = nameAndPort[1].IndexOf('/');
                    if (slashPos > 0)
                    {
                        // "7/tcp" gives Port 7 and Protocol "tcp"; int.Parse throws
                        // FormatException when the text before '/' is not a number.
                        rtrn.Port = int.Parse(nameAndPort[1].Substring(0, slashPos));
                        rtrn.Protocol = nameAndPort[1].Substring(slashPos + 1);
                        return rtrn;
                    }
                }
            }
            return null;
        }
    }
}
