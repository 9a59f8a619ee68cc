/* Stand-in for Windows' wsock32.dll, which WSock's static constructor calls through DllImport:
   there is no Winsock to start or stop here, so WSAStartup and WSACleanup succeed. */
int WSAStartup(unsigned short versionRequested, void *data)
{
    return 0;
}

int WSACleanup(void)
{
    return 0;
}

int WSAGetLastError(void)
{
    return 0;
}
