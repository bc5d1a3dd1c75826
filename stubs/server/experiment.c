/* 示例实验：服务器上的实验程序是另外的程序，这个只在运行时占着自己的进程名 */
#include <stdio.h>
#include <unistd.h>

int main(void)
{
    puts("experiment running");
    fflush(stdout);
    sleep(30);
    return 0;
}
