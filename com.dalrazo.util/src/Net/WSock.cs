/*
 * Starts Winsock 1.1 through a count of WSock instances kept in a shared static counter. Each
 * constructor increments the counter, and only the one that takes it from 0 to 1 runs WSAStartup.
 * Only the finalizer that brings it back to 0 runs WSACleanup. GetServicePort does not call into
 * Winsock: on every call it reads the services file through WellKnownServices and returns the port
 * or throws.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace com.dalrazo.util.Net
{
    /// <summary>
    /// Plain field holder for a service entry: name, aliases text, port and protocol.
    /// </summary>
    public class Sevent
    {
        public string	Name;
        public string	Aliases;
        public short	Port;
        public string	Protocul;
    }

    public class WSock
    {
        /// <summary>
        /// Held in a static field, so this instance stays reachable and the count it added stays in
        /// place while the type is loaded.
        /// </summary>
        private static WSock sm_WSock = new WSock();
        /// <summary>
        /// Shared by all instances and changed only through Interlocked, so constructors and
        /// finalizers on different threads see one consistent count.
        /// </summary>
        private static int  sm_ciInitializeCounter;

        //typedef struct WSAData {
        private struct WSADATA
        {
            /// <summary>
            /// Field order and types follow the native WSAData so WSAStartup can fill it through
            /// the ref parameter; only the returned error code is used here.
            /// </summary>
            public Int16 wVersion;
            public Int16 wHighVersion;
            /// <summary>
            /// Marshalled as inline character buffers of WSADESCRIPTION_LEN + 1 = 257 characters.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=WSADESCRIPTION_LEN+1)]
            public string szDescription;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=WSADESCRIPTION_LEN+1)]
            public string szSystemStatus;
            public int wMaxSockets;
            public int wMAXUDPDG;
            public IntPtr dwVendorInfo;
        }

        [DllImport("Ws2_32.dll", EntryPoint="getservbyname", ExactSpelling=true, CharSet=CharSet.Ansi, SetLastError=true, CallingConvention=CallingConvention.StdCall)]
        private static extern IntPtr getservbyname(string strName, string strProto);

        /// <summary>
        /// Returns the Winsock error for the calling thread; Shutdown reads it after a failed
        /// cleanup.
        /// </summary>
        [DllImport("Ws2_32.dll", EntryPoint="WSAGetLastError", ExactSpelling=true, CharSet=CharSet.Ansi, SetLastError=true, CallingConvention=CallingConvention.StdCall)]
        private static extern int WSAGetLastError();

        // typedef struct servent {
        //     char FAR*  s_name;	    /* official service name */
        //     char FAR*  FAR* s_aliases;   /* alias list */
        //     #ifdef _WIN64
        //         char FAR*  s_proto;/* protocol to use */
        //         short s_port;    /* port # */
        //     #else /* _WIN64 ) */
        //         short s_port;    /* port # */
        //         char FAR*  s_proto;	/* protocol to use */
        //     #endif /* _WIN64 ) */
        // }	servent;
        private struct servent
        {
            public string	s_name;
            public IntPtr	s_aliases;
            public short	s_port;
            public string	s_proto;
        }

        // Last error ís specific to the calling thread
        // so retrieve it using DLLImport.
        [DllImport("wsock32.dll", EntryPoint="WSAStartup")]
        private static extern int WSAStartup(ushort wVersionRequired, ref WSADATA lpWSDATA);

        /// <summary>
        /// Each successful WSAStartup needs one matching WSACleanup, which Shutdown issues.
        /// </summary>
        [DllImport("wsock32.dll", EntryPoint="WSACleanup")]
        private static extern int WSACleanup();

        private const int WSADESCRIPTION_LEN = 256;
        public WSock()
        {
            // Increment returns the new value, so startup runs only when the count goes from 0 to
            // 1.
            if (1 == Interlocked.Increment(ref sm_ciInitializeCounter))
                Initialize();
        }

        ~WSock()
        {
            // Runs on the finalizer thread at a time the garbage collector picks.
            if (0 == Interlocked.Decrement(ref sm_ciInitializeCounter))
                Shutdown();
        }

        static void Initialize()
        {
            WSADATA wsadata=new WSADATA();
            // MAKEWORD(1, 1) = 1 + (1 << 8) = 257, that is 0x0101, asking for version 1.1; a
            // nonzero result is the error code itself.
            int iError = WSAStartup(WSock.MAKEWORD(1, 1), ref wsadata);
            // WSAStartup returns its error code itself.
            if (0 != iError)
                throw new System.ComponentModel.Win32Exception(iError);
        }

        static void Shutdown()
        {
            // WSACleanup returns 0 on success.
            int iError = WSACleanup();

            if (iError != 0) 
                Marshal.ThrowExceptionForHR(WSAGetLastError());
        }

        //get port number for given name and protocol
        static public int GetServicePort(string name, string protocol)
        {
            // Reads and parses the whole services file again on every call.
            WellKnownServices knowns = new WellKnownServices();
            Service match = knowns.GetServiceByName(name, protocol);
            if (match != null)
            {
                return match.Port;
            }
            // Thrown when no entry matches both name and protocol, for example "hub" with "udp"
            // when only hub/tcp is listed.
            throw new ApplicationException("No port found for service "+name);
        }

        static private UInt16 MAKEWORD(byte LoByte, byte HiByte)
        {
            return (UInt16) (LoByte + (HiByte << 8));
        }

        static private UInt32 MAKEDWORD(UInt16 LoWord, UInt16 HiWord)
        {
            // The cast makes the shift and sum unsigned 32-bit: MAKEDWORD(0x0001, 0x0002) = 1 +
            // 0x20000 = 0x00020001.
            return LoWord + ((UInt32)HiWord << 16);
        }
    }
}
