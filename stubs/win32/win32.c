/*
 * 替身（stand-in）：Mono 下代替 Windows 的 user32.dll、kernel32.dll 和 NETAPI32.DLL。
 * 只含 CommonLIB 的 WinAPI 与 DESEncrypt.GetUniqueID 调用的函数；CommonLIB.dll.config 的 dllmap
 * 把这三个 DLL 映射到由本文件编译出的 libwin32.so。
 */
#include <dirent.h>
#include <signal.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/types.h>

/* user32: 按窗口句柄和索引保存的值 */
struct window_long
{
    intptr_t hwnd;
    int index;
    int value;
    struct window_long *next;
};

static struct window_long *window_longs;
static intptr_t locked_window;

static struct window_long *find_window_long(intptr_t hwnd, int index)
{
    struct window_long *p;
    for (p = window_longs; p != NULL; p = p->next)
        if (p->hwnd == hwnd && p->index == index)
            return p;
    return NULL;
}

int GetWindowLong(intptr_t hwnd, int index)
{
    struct window_long *p = find_window_long(hwnd, index);
    return p == NULL ? 0 : p->value;
}

intptr_t SetWindowLong(intptr_t hwnd, int index, int value)
{
    struct window_long *p = find_window_long(hwnd, index);
    int previous = 0;
    if (p == NULL)
    {
        p = calloc(1, sizeof *p);
        if (p == NULL)
            return 0;
        p->hwnd = hwnd;
        p->index = index;
        p->next = window_longs;
        window_longs = p;
    }
    else
        previous = p->value;
    p->value = value;
    return previous;
}

/* 一次只锁定一个窗口；0 解锁 */
int LockWindowUpdate(int hwnd)
{
    if (hwnd == 0)
    {
        locked_window = 0;
        return 1;
    }
    if (locked_window != 0)
        return 0;
    locked_window = hwnd;
    return 1;
}

/* 这里没有动画可做 */
int AnimateWindow(intptr_t hwnd, int time, int flags)
{
    (void)hwnd;
    (void)time;
    (void)flags;
    return 1;
}

/* kernel32: 句柄当作进程号 */
int TerminateProcess(intptr_t process, int exit_code)
{
    (void)exit_code;
    return kill((pid_t)process, SIGKILL) == 0 ? 1 : 0;
}

/* NETAPI32: 与 C# 的 NCB 结构相同的布局 */
#define NCBNAMSZ 16
#define NCBRESET 0x32
#define NCBASTAT 0x33
#define NCBENUM 0x37
#define NRC_GOODRET 0x00
#define NRC_ILLCMD 0x03
#define NRC_BRIDGE 0x23
#define NRC_SYSTEM 0x40

typedef struct
{
    unsigned char ncb_command;
    unsigned char ncb_retcode;
    unsigned char ncb_lsn;
    unsigned char ncb_num;
    unsigned char *ncb_buffer;
    unsigned short ncb_length;
    unsigned char ncb_callname[NCBNAMSZ];
    unsigned char ncb_name[NCBNAMSZ];
    unsigned char ncb_rto;
    unsigned char ncb_sto;
    void *ncb_post;
    unsigned char ncb_lana_num;
    unsigned char ncb_cmd_cplt;
    unsigned char ncb_reserve[10];
    void *ncb_event;
} NCB;

/* /sys/class/net 中按名称排序的第一个非 lo 网卡，没有时返回 0 */
static int first_interface(char *name, size_t size)
{
    DIR *dir = opendir("/sys/class/net");
    struct dirent *entry;
    int found = 0;
    if (dir == NULL)
        return 0;
    while ((entry = readdir(dir)) != NULL)
    {
        if (entry->d_name[0] == '.' || strcmp(entry->d_name, "lo") == 0)
            continue;
        if (!found || strcmp(entry->d_name, name) < 0)
        {
            snprintf(name, size, "%s", entry->d_name);
            found = 1;
        }
    }
    closedir(dir);
    return found;
}

static unsigned char adapter_status(NCB *ncb)
{
    char name[256], path[512];
    unsigned int mac[6];
    FILE *f;
    int i, n;
    if (ncb->ncb_lana_num != 0 || !first_interface(name, sizeof name))
        return NRC_BRIDGE;
    snprintf(path, sizeof path, "/sys/class/net/%s/address", name);
    f = fopen(path, "r");
    if (f == NULL)
        return NRC_SYSTEM;
    n = fscanf(f, "%x:%x:%x:%x:%x:%x", &mac[0], &mac[1], &mac[2], &mac[3], &mac[4], &mac[5]);
    fclose(f);
    if (n != 6 || ncb->ncb_length < 6)
        return NRC_SYSTEM;
    memset(ncb->ncb_buffer, 0, ncb->ncb_length);
    for (i = 0; i < 6; i++)
        ncb->ncb_buffer[i] = (unsigned char)mac[i];
    return NRC_GOODRET;
}

unsigned char Netbios(NCB *ncb)
{
    char name[256];
    unsigned char ret;
    switch (ncb->ncb_command)
    {
    case NCBENUM:
        /* LANA_ENUM: length 后跟 lana 编号 */
        memset(ncb->ncb_buffer, 0, ncb->ncb_length);
        ncb->ncb_buffer[0] = first_interface(name, sizeof name) ? 1 : 0;
        ret = NRC_GOODRET;
        break;
    case NCBRESET:
        ret = NRC_GOODRET;
        break;
    case NCBASTAT:
        ret = adapter_status(ncb);
        break;
    default:
        ret = NRC_ILLCMD;
        break;
    }
    ncb->ncb_retcode = ret;
    return ret;
}
