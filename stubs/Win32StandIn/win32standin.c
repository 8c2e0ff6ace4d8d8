/*
 * Stand-in for the two Windows system calls lordaNor makes at start-up (user32 SetProcessDPIAware,
 * kernel32 AttachConsole), for running under Mono on Linux. lordaNor.exe.config maps them here.
 * Under X11 there is no per-process DPI mode to switch on, and a process started from a terminal
 * already writes to it, so both only report success.
 */

int SetProcessDPIAware(void)
{
    return 1;
}

int AttachConsole(int processId)
{
    (void)processId;
    return 1;
}
