/* Windows 的 Iphlpapi.dll 的替身：SendARP 从本机的 ARP 表 /proc/net/arp 回答 */
#include <stdio.h>
#include <arpa/inet.h>

int SendARP(unsigned int destIP, unsigned int srcIP, unsigned char *macAddr, unsigned int *addrLen)
{
    char ip[64], mac[64], line[256];
    unsigned int type, flags, b[6];
    int found = 0;
    FILE *arp = fopen("/proc/net/arp", "r");
    if (arp == NULL)
        return 31; /* ERROR_GEN_FAILURE */
    while (!found && fgets(line, sizeof line, arp))
    {
        found = sscanf(line, "%63s %x %x %63s", ip, &type, &flags, mac) == 4 && (flags & 2)
            && inet_addr(ip) == destIP
            && sscanf(mac, "%x:%x:%x:%x:%x:%x", &b[0], &b[1], &b[2], &b[3], &b[4], &b[5]) == 6;
    }
    fclose(arp);
    if (!found)
        return 67; /* ERROR_BAD_NET_NAME */
    for (int i = 0; i < 6; i++)
        macAddr[i] = (unsigned char)b[i];
    *addrLen = 6;
    return 0;
}
